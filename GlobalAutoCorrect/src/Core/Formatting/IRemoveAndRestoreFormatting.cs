/*
 * Removes formatting from a string and keeps it, so Restore can reapply it to a replacement word.
 */
namespace GlobalAutoCorrect.Core.Formatting
{
    public interface IRemoveAndRestoreFormatting
    {
         string RemoveAndRemember(string input);
        string Restore(string newWord);
     }
}
