/*
 * End of a formatter chain: both directions return the string unchanged.
 */
namespace GlobalAutoCorrect.Core.Formatting
{
	internal class NullFormatter : IRemoveAndRestoreFormatting
	{
		public string RemoveAndRemember(string input)
		{
			return input;
		}
		public string Restore(string newWord) { return newWord; }
	}
}
