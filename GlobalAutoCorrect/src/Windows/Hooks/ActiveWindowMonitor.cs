using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using GlobalAutoCorrect.Core.Logging;

namespace GlobalAutoCorrect.Windows.Hooks
{
    /// <summary>
    /// Reports the process name of the window that comes to the foreground, and keeps
    /// <see cref="LogProvider.ActiveWindow"/> current.
    /// </summary>
    public class ActiveWindowMonitor : IActiveWindowMonitor, IDisposable
    {
        private const uint EventSystemForeground = 0x0003;
        private const uint WinEventOutOfContext = 0x0000;

        // Kept in a field so that the garbage collector does not take it while Windows calls it.
        private readonly WinEventProc winEventProc;
        private IntPtr winEventHook = IntPtr.Zero;

        public ActiveWindowMonitor()
        {
            winEventProc = ForegroundChanged;
        }

        public event EventHandler<ActiveWindowChangedEventArgs> ActiveWindowHasChanged = delegate { };

        /// <summary>
        /// Installs the hook. Call it on a thread that runs a message loop, such as the UI thread.
        /// </summary>
        public void Start()
        {
            winEventHook = SetWinEventHook(EventSystemForeground, EventSystemForeground, IntPtr.Zero, winEventProc, 0, 0, WinEventOutOfContext);
        }

        public void Dispose()
        {
            if (winEventHook != IntPtr.Zero)
            {
                UnhookWinEvent(winEventHook);
                winEventHook = IntPtr.Zero;
            }
        }

        private void ForegroundChanged(IntPtr hook, uint eventType, IntPtr window, int objectId, int childId, uint eventThread, uint eventTime)
        {
            uint processId;
            GetWindowThreadProcessId(window, out processId);
            string processName;
            try
            {
                processName = Process.GetProcessById((int)processId).ProcessName;
            }
            catch (Exception e) when (e is ArgumentException || e is InvalidOperationException)
            {
                // The process has already ended.
                return;
            }

            LogProvider.ActiveWindow = processName;
            ActiveWindowHasChanged(this, new ActiveWindowChangedEventArgs(processName));
        }

        private delegate void WinEventProc(IntPtr hook, uint eventType, IntPtr window, int objectId, int childId, uint eventThread, uint eventTime);

        [DllImport("user32.dll")]
        private static extern IntPtr SetWinEventHook(uint eventMin, uint eventMax, IntPtr module, WinEventProc proc, uint processId, uint threadId, uint flags);

        [DllImport("user32.dll")]
        private static extern bool UnhookWinEvent(IntPtr hook);

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr window, out uint processId);
    }
}
