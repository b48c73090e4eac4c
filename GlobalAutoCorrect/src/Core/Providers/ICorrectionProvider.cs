/*
 * A named provider that offers a try-pattern correction for one word.
 */
namespace GlobalAutoCorrect.Core.Providers
{
    public interface ICorrectionProvider
    {
        bool TryCorrect(string possibleIncorrectWord, out string corrected);

        string Name { get; }
    }
}
