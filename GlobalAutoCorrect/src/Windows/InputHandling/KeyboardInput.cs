using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GlobalAutoCorrect.Windows.InputHandling
{
    /// <summary>
    /// Replaces typed text in the focused program by sending backspaces and then the replacement as keyboard input.
    /// </summary>
    public class KeyboardInput : IReplaceTypedText
    {
        /// <summary>
        /// The dwExtraInfo of every key this class sends, so that the keyboard hook can leave them out.
        /// </summary>
        internal static readonly IntPtr Mark = new IntPtr(0x47414331);

        private const uint InputKeyboard = 1;
        private const uint KeyEventKeyUp = 0x0002;
        private const uint KeyEventUnicode = 0x0004;
        private const ushort VirtualKeyBack = 0x08;
        private const ushort VirtualKeyTab = 0x09;
        private const ushort VirtualKeyReturn = 0x0D;

        public void Replace(int charactersToRemove, string replacement)
        {
            var inputs = new List<Input>();
            for (var i = 0; i < charactersToRemove; i++)
            {
                AddKey(inputs, VirtualKeyBack, 0, 0);
            }
            foreach (var character in replacement.Replace("\r\n", "\n"))
            {
                if (character == '\r' || character == '\n')
                {
                    AddKey(inputs, VirtualKeyReturn, 0, 0);
                }
                else if (character == '\t')
                {
                    AddKey(inputs, VirtualKeyTab, 0, 0);
                }
                else
                {
                    AddKey(inputs, 0, character, KeyEventUnicode);
                }
            }

            SendInput((uint)inputs.Count, inputs.ToArray(), Marshal.SizeOf(typeof(Input)));
        }

        private static void AddKey(List<Input> inputs, ushort virtualKey, ushort scanCode, uint flags)
        {
            foreach (var upFlag in new[] { 0u, KeyEventKeyUp })
            {
                var input = new Input { Type = InputKeyboard };
                input.Union.Keyboard = new KeyboardInputData { VirtualKey = virtualKey, ScanCode = scanCode, Flags = flags | upFlag, ExtraInfo = Mark };
                inputs.Add(input);
            }
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern uint SendInput(uint numberOfInputs, Input[] inputs, int sizeOfInput);

        [StructLayout(LayoutKind.Sequential)]
        private struct Input
        {
            public uint Type;
            public InputUnion Union;
        }

        // The union must be as large as its largest member, MOUSEINPUT, for SendInput to accept the size of INPUT.
        [StructLayout(LayoutKind.Explicit)]
        private struct InputUnion
        {
            [FieldOffset(0)]
            public MouseInputData Mouse;

            [FieldOffset(0)]
            public KeyboardInputData Keyboard;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MouseInputData
        {
            public int X;
            public int Y;
            public uint MouseData;
            public uint Flags;
            public uint Time;
            public IntPtr ExtraInfo;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct KeyboardInputData
        {
            public ushort VirtualKey;
            public ushort ScanCode;
            public uint Flags;
            public uint Time;
            public IntPtr ExtraInfo;
        }
    }
}
