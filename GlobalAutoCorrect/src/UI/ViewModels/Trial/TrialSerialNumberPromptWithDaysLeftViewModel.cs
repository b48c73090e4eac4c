using System;
using MVVM;

namespace GlobalAutoCorrect.UI.ViewModels.Trial
{
    /// <summary>
    /// The trial prompt while days of the trial are left: Close closes only the prompt, and the trial goes on.
    /// </summary>
    class TrialSerialNumberPromptWithDaysLeftViewModel : TrialSerialNumberPromptWhenExpiredViewModel
    {
        public TrialSerialNumberPromptWithDaysLeftViewModel(int daysLeft, Action closeAction)
            : base(closeAction)
        {
            DaysLeft = daysLeft;
            CloseCommand = new DelegateCommand(_ => CloseDialog());
        }

        public int DaysLeft { get; }
    }
}
