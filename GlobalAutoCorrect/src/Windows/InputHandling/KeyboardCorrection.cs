using System;
using GlobalAutoCorrect.Core;
using GlobalAutoCorrect.Windows.Hooks;

namespace GlobalAutoCorrect.Windows.InputHandling
{
    /// <summary>
    /// Corrects words as they are typed in any program: the keyboard hook feeds a <see cref="WordHandler"/>, which
    /// replaces the corrected words through <see cref="KeyboardInput"/>.
    /// </summary>
    public class KeyboardCorrection : IDisposable
    {
        private readonly KeyboardHook keyboardHook = new KeyboardHook();

        public KeyboardCorrection(AutoCorrect autoCorrect, IActiveWindowMonitor activeWindowMonitor)
        {
            var wordHandler = new WordHandler(autoCorrect, new KeyboardInput());
            keyboardHook.CharacterTyped += (s, character) => wordHandler.Type(character);
            keyboardHook.Backspace += (s, e) => wordHandler.Backspace();
            keyboardHook.CaretMoved += (s, e) => wordHandler.NewWord();
            activeWindowMonitor.ActiveWindowHasChanged += (s, e) => wordHandler.NewWord();
        }

        /// <summary>
        /// Starts the keyboard hook. Call it on the UI thread.
        /// </summary>
        public void Start()
        {
            keyboardHook.Start();
        }

        public void Dispose()
        {
            keyboardHook.Dispose();
        }
    }
}
