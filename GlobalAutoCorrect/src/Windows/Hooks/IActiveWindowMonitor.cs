using System;

namespace GlobalAutoCorrect.Windows.Hooks
{
    public interface IActiveWindowMonitor
    {
        event EventHandler<ActiveWindowChangedEventArgs> ActiveWindowHasChanged;
    }

    public class ActiveWindowChangedEventArgs : EventArgs
    {
        public ActiveWindowChangedEventArgs(string processName)
        {
            ProcessName = processName;
        }

        public string ProcessName { get; }
    }
}
