/*
 * One suggested word paired with an integer distance.
 */
namespace GlobalAutoCorrect.Core.IntelligentWordCorrection
{
    public interface ISuggestedCorrection
    {
        string Word { get; }
        int Distance { get; }
    }
}
