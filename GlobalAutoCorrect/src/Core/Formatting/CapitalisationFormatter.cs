/*
 * Lower-cases a word's first letter before correction and upper-cases the corrected word's first
 * letter afterwards if the input's first letter was upper case, passing through an inner formatter
 * in both directions. The flag set by RemoveAndRemember is read by the next Restore, so the calls
 * must be paired.
 */
using System.Linq;

namespace GlobalAutoCorrect.Core.Formatting
{
	internal class CapitalisationFormatter : IRemoveAndRestoreFormatting
	{
		private readonly IRemoveAndRestoreFormatting removeAndRestoreFormatter;
		private bool wasCapitalised;

		public CapitalisationFormatter()
			: this(new NullFormatter())
		{
		}

		public CapitalisationFormatter(IRemoveAndRestoreFormatting removeAndRestoreFormatter)
		{
			this.removeAndRestoreFormatter = removeAndRestoreFormatter;
		}

		public string RemoveAndRemember(string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				// Empty or null input returns here without updating wasCapitalised.
				return string.Empty;
			}
			this.wasCapitalised = input.Substring(0, 1).Any(char.IsUpper);
			var output = input.Substring(0, 1).ToLower() + input.Substring(1, input.Length - 1);
			return removeAndRestoreFormatter.RemoveAndRemember(output);
		}

		public string Restore(string newWord)
		{
			if (string.IsNullOrEmpty(newWord))
			{
				return null;
			}
			if (wasCapitalised)
			{
				// For example "Teh" is passed on as "teh", and Restore("the") then yields "The".
				return removeAndRestoreFormatter.Restore(
					  newWord.First().ToString().ToUpper() + newWord.Substring(1));
			}
			return removeAndRestoreFormatter.Restore(newWord);
		}
	}
}
