/*
 * Selected text with a native-sized origin value, its original text, and a Replace method that
 * reports success.
 */
namespace GlobalAutoCorrect.Core
{
    public interface ISelectedText
    {
        nint GetTextOrigin();

        string OriginalText { get; }

        bool Replace(string replacementText);
    }
}
