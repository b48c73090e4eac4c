using System;

namespace GlobalAutoCorrect.UI.ViewModels.Trial
{
    /// <summary>
    /// The trial prompt while days of the trial are left.
    /// </summary>
    class TrialSerialNumberPromptWithDaysLeftViewModel : TrialSerialNumberPromptWhenExpiredViewModel
    {
        public TrialSerialNumberPromptWithDaysLeftViewModel(int daysLeft, Action closeAction)
            : base(closeAction)
        {
            DaysLeft = daysLeft;
        }

        public int DaysLeft { get; }
    }
}
