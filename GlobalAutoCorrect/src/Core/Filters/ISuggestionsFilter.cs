/*
 * Takes suggested corrections and returns an ISuggestedCorrections produced by the filter.
 */
using GlobalAutoCorrect.Core.IntelligentWordCorrection;

namespace GlobalAutoCorrect.Core.Filters
{
    public interface ISuggestionsFilter
    {
        ISuggestedCorrections ApplyFilter(ISuggestedCorrections suggestedCorrections);
    }
}
