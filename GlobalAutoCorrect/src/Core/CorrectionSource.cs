using System.Collections.Generic;
using GlobalAutoCorrect.Core.Filters;
using GlobalAutoCorrect.Core.Providers;

namespace GlobalAutoCorrect.Core
{
    /// <summary>
    /// A correction provider with the filters its corrections must pass.
    /// </summary>
    public class CorrectionSource
    {
        public CorrectionSource(ICorrectionProvider correctionProvider, IEnumerable<ICorrectionFilter> correctionFilter)
        {
            CorrectionProvider = correctionProvider;
            CorrectionFilter = correctionFilter;
        }

        public ICorrectionProvider CorrectionProvider { get; }

        public IEnumerable<ICorrectionFilter> CorrectionFilter { get; }
    }
}
