using System;
using System.Windows.Input;
using MVVM;

namespace GlobalAutoCorrect.UI.ViewModels.Trial
{
    /// <summary>
    /// Tells that the licence does not allow Read&amp;Write AutoCorrect to run.
    /// </summary>
    class InvalidLicenseTypeToRunRwAutoCorrectViewModel : DialogViewModel
    {
        public InvalidLicenseTypeToRunRwAutoCorrectViewModel(Action closeAction, string errorMessage)
        {
            if (closeAction == null)
            {
                throw new ArgumentNullException(nameof(closeAction));
            }

            ErrorMessage = errorMessage;
            CloseCommand = new DelegateCommand(_ => closeAction());
        }

        public string ErrorMessage { get; }

        public ICommand CloseCommand { get; }
    }
}
