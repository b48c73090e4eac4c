using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GlobalAutoCorrect.Core.IntelligentWordCorrection
{
    /// <summary>
    /// The suggested corrections, and their <see cref="More"/>, that pass a filter.
    /// </summary>
    public class SuggestedCorrectionsFilter : ISuggestedCorrections
    {
        private readonly ISuggestedCorrections suggestedCorrections;
        private readonly Func<ISuggestedCorrection, bool> filter;

        public SuggestedCorrectionsFilter(ISuggestedCorrections suggestedCorrections, Func<ISuggestedCorrection, bool> filter)
        {
            this.suggestedCorrections = suggestedCorrections;
            this.filter = filter;
        }

        public IEnumerable<ISuggestedCorrection> More => suggestedCorrections.More.Where(filter);

        public IEnumerator<ISuggestedCorrection> GetEnumerator()
        {
            return suggestedCorrections.Where(filter).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
