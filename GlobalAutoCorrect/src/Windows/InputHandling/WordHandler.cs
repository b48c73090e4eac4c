using System.Text;
using GlobalAutoCorrect.Core;

namespace GlobalAutoCorrect.Windows.InputHandling
{
    /// <summary>
    /// Replaces text the user has just typed in the focused program.
    /// </summary>
    public interface IReplaceTypedText
    {
        void Replace(int charactersToRemove, string replacement);
    }

    /// <summary>
    /// Gathers the word being typed and, when it ends, has it corrected and replaced.
    /// </summary>
    public class WordHandler
    {
        private readonly AutoCorrect autoCorrect;
        private readonly IReplaceTypedText replaceTypedText;
        private readonly StringBuilder word = new StringBuilder();

        public WordHandler(AutoCorrect autoCorrect, IReplaceTypedText replaceTypedText)
        {
            this.autoCorrect = autoCorrect;
            this.replaceTypedText = replaceTypedText;
        }

        public void Type(char character)
        {
            word.Append(character);
            if (!IsWordEnding(character))
            {
                return;
            }

            string correctedWord;
            if (autoCorrect.TryCorrect(word.ToString(), out correctedWord))
            {
                replaceTypedText.Replace(word.Length, correctedWord);
            }
            word.Clear();
        }

        public void Backspace()
        {
            if (word.Length > 0)
            {
                word.Length--;
            }
        }

        public void NewWord()
        {
            word.Clear();
        }

        private static bool IsWordEnding(char character)
        {
            // Apostrophes, hyphens and @ belong to the words that CorrectableWordFilter accepts.
            return char.IsWhiteSpace(character) || (char.IsPunctuation(character) && "'-@".IndexOf(character) < 0);
        }
    }
}
