/*
 * Strips one trailing full stop before correction and appends it after the inner formatter
 * restores the corrected word, remembering from the last RemoveAndRemember call whether a full
 * stop was present.
 */
using System.Linq;

namespace GlobalAutoCorrect.Core.Formatting
{
	internal class FullStopFormatter : IRemoveAndRestoreFormatting
	{
		private readonly IRemoveAndRestoreFormatting formatting;
		private bool containsFullStop;        

		public FullStopFormatter()            : this(new NullFormatter())
		{
		}

		public FullStopFormatter(IRemoveAndRestoreFormatting formatting)
		{
			this.formatting = formatting;
		}

		public string RemoveAndRemember(string input)
		{
			// For empty input LastOrDefault yields '\0', so nothing is stripped.
			containsFullStop = input.LastOrDefault() == '.';
			if (containsFullStop)
			{
				var wordWithoutFullStop = input.Substring(0, input.Length - 1);
				return formatting.RemoveAndRemember(wordWithoutFullStop);
			}
			return formatting.RemoveAndRemember(input);
		}

		public string Restore(string newWord)
		{
			if (string.IsNullOrEmpty(newWord))
			{
				// Null or empty stays null and no full stop is added.
				return null;
			}
			if (containsFullStop)
			{
				// For example "teh." is passed inward as "teh", and Restore("the") gives "the.".
				return formatting.Restore(newWord) + ".";
			}
			return formatting.Restore(newWord);
		}
	}
}
