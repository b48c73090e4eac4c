using System;
using System.Runtime.InteropServices;
using GlobalAutoCorrect.Windows.InputHandling;

namespace GlobalAutoCorrect.Windows.Hooks
{
    /// <summary>
    /// Low-level keyboard and mouse hooks reporting the characters the user types, backspaces, and clicks and keys that
    /// move the caret in any program. Keys sent by <see cref="KeyboardInput"/> are left out.
    /// </summary>
    public class KeyboardHook : IDisposable
    {
        private const int WhKeyboardLowLevel = 13;
        private const int WhMouseLowLevel = 14;
        private const int WmKeyDown = 0x0100;
        private const int WmLeftButtonDown = 0x0201;
        private const int WmRightButtonDown = 0x0204;
        private const int WmMiddleButtonDown = 0x0207;
        private const uint VirtualKeyBack = 0x08;
        private const uint VirtualKeyShift = 0x10;
        private const uint VirtualKeyPageUp = 0x21;
        private const uint VirtualKeyDown = 0x28;
        private const uint VirtualKeyDelete = 0x2E;
        private const uint DoNotChangeKeyboardState = 0x4;

        // Kept in fields so that the garbage collector does not take them while Windows calls them.
        private readonly HookProc keyboardProc;
        private readonly HookProc mouseProc;
        private IntPtr keyboardHook = IntPtr.Zero;
        private IntPtr mouseHook = IntPtr.Zero;

        public KeyboardHook()
        {
            keyboardProc = KeyboardProc;
            mouseProc = MouseProc;
        }

        public event EventHandler<char> CharacterTyped = delegate { };

        public event EventHandler Backspace = delegate { };

        /// <summary>
        /// A click, or Page Up, Page Down, End, Home, an arrow or Delete: the caret leaves the word being typed.
        /// </summary>
        public event EventHandler CaretMoved = delegate { };

        /// <summary>
        /// Installs the hooks. Call it on a thread that runs a message loop, such as the UI thread.
        /// </summary>
        public void Start()
        {
            var module = GetModuleHandle(null);
            keyboardHook = SetWindowsHookEx(WhKeyboardLowLevel, keyboardProc, module, 0);
            mouseHook = SetWindowsHookEx(WhMouseLowLevel, mouseProc, module, 0);
        }

        public void Dispose()
        {
            if (keyboardHook != IntPtr.Zero)
            {
                UnhookWindowsHookEx(keyboardHook);
                keyboardHook = IntPtr.Zero;
            }
            if (mouseHook != IntPtr.Zero)
            {
                UnhookWindowsHookEx(mouseHook);
                mouseHook = IntPtr.Zero;
            }
        }

        private IntPtr KeyboardProc(int code, IntPtr message, IntPtr data)
        {
            if (code >= 0 && (int)message == WmKeyDown)
            {
                var key = (KeyboardHookData)Marshal.PtrToStructure(data, typeof(KeyboardHookData));
                if (key.ExtraInfo != KeyboardInput.Mark)
                {
                    ReportKey(key);
                }
            }
            return CallNextHookEx(IntPtr.Zero, code, message, data);
        }

        private void ReportKey(KeyboardHookData key)
        {
            if (key.VirtualKey == VirtualKeyBack)
            {
                Backspace(this, EventArgs.Empty);
                return;
            }

            if ((key.VirtualKey >= VirtualKeyPageUp && key.VirtualKey <= VirtualKeyDown) || key.VirtualKey == VirtualKeyDelete)
            {
                CaretMoved(this, EventArgs.Empty);
                return;
            }

            // GetKeyState first brings this thread's keyboard state up to date with the keys held down.
            var keyboardState = new byte[256];
            GetKeyState(VirtualKeyShift);
            GetKeyboardState(keyboardState);
            var layout = GetKeyboardLayout(GetWindowThreadProcessId(GetForegroundWindow(), IntPtr.Zero));
            var characters = new char[8];
            var count = ToUnicodeEx(key.VirtualKey, key.ScanCode, keyboardState, characters, characters.Length, DoNotChangeKeyboardState, layout);
            if (count == 1 && (!char.IsControl(characters[0]) || char.IsWhiteSpace(characters[0])))
            {
                CharacterTyped(this, characters[0]);
            }
        }

        private IntPtr MouseProc(int code, IntPtr message, IntPtr data)
        {
            var button = (int)message;
            if (code >= 0 && (button == WmLeftButtonDown || button == WmRightButtonDown || button == WmMiddleButtonDown))
            {
                CaretMoved(this, EventArgs.Empty);
            }
            return CallNextHookEx(IntPtr.Zero, code, message, data);
        }

        private delegate IntPtr HookProc(int code, IntPtr message, IntPtr data);

        [StructLayout(LayoutKind.Sequential)]
        private struct KeyboardHookData
        {
            public uint VirtualKey;
            public uint ScanCode;
            public uint Flags;
            public uint Time;
            public IntPtr ExtraInfo;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetWindowsHookEx(int hookId, HookProc proc, IntPtr module, uint threadId);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnhookWindowsHookEx(IntPtr hook);

        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hook, int code, IntPtr message, IntPtr data);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr GetModuleHandle(string moduleName);

        [DllImport("user32.dll")]
        private static extern short GetKeyState(uint virtualKey);

        [DllImport("user32.dll")]
        private static extern bool GetKeyboardState(byte[] keyState);

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr window, IntPtr processId);

        [DllImport("user32.dll")]
        private static extern IntPtr GetKeyboardLayout(uint threadId);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int ToUnicodeEx(uint virtualKey, uint scanCode, byte[] keyState, [Out] char[] buffer, int bufferSize, uint flags, IntPtr layout);
    }
}
