/*
 * The outcome of one correction attempt: whether a correction was made, the input and output
 * words, the unsuccessful providers, the correction source and the failed filter.
 */
using GlobalAutoCorrect.Core.Providers;
using GlobalAutoCorrect.Core.Filters;
using System.Collections.Generic;

namespace GlobalAutoCorrect.Core.Notifications
{
    internal interface IAttemptedCorrectionsEventArgs
    {
        bool CorrectionMade { get; }

        string IncorrectWord { get; }

        string CorrectedWord { get; }

        List<ICorrectionProvider> UnsuccessfulProviders { get; }

        ICorrectionProvider CorrectionSource { get; }

        ICorrectionFilter FailedFilter { get; }
    }
}
