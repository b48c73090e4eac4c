/*
 * Removes leading and trailing whitespace before passing the word to the next formatter, and wraps
 * the next formatter's restored result in the same characters.
 */
using System.Linq;

namespace GlobalAutoCorrect.Core.Formatting
{
    public class WhiteSpaceFormatter : IRemoveAndRestoreFormatting
    {
        private readonly IRemoveAndRestoreFormatting nextFormmatter;
        private char[] leadingSpace;
        private char[] trailingSpace;

        public WhiteSpaceFormatter(IRemoveAndRestoreFormatting nextFormmatter)
        {
            this.nextFormmatter = nextFormmatter;
        }

        public string RemoveAndRemember(string input)
        {
            leadingSpace = input.TakeWhile(char.IsWhiteSpace).ToArray();
            // The trailing run is counted only after the leading run, so all-whitespace input is
            // not counted twice: "   " gives 3 leading and 0 trailing.
            trailingSpace = input.Skip(leadingSpace.Length).Reverse().TakeWhile(char.IsWhiteSpace).Reverse().ToArray();
            string output = string.Empty;
            // Keeps Substring in range; for empty or all-whitespace input the output stays empty.
            if(leadingSpace.Length < input.Length && (trailingSpace.Length < input.Length) && leadingSpace.Length + trailingSpace.Length <= input.Length)
            output = input.Substring(leadingSpace.Length, input.Length - leadingSpace.Length - trailingSpace.Length);
            return nextFormmatter.RemoveAndRemember(output);
        }

        public string Restore(string newWord)
        {
            // Continuing that example, Restore("the") gives "  the ".
            return new string(leadingSpace) + nextFormmatter.Restore(newWord) + new string(trailingSpace);
        }
    }
}
