/*
 * An enumerable of word-and-distance suggestions, plus a More sequence of further ones.
 */
using System.Collections.Generic;

namespace GlobalAutoCorrect.Core.IntelligentWordCorrection
{
    public interface ISuggestedCorrections : IEnumerable<ISuggestedCorrection>
    {
        IEnumerable<ISuggestedCorrection> More { get; }
    }
}
