using System.Windows;
using System.Windows.Input;
using MVVM;

namespace GlobalAutoCorrect.UI.ViewModels
{
    /// <summary>
    /// Tells that the user database was restored; its command closes the window.
    /// </summary>
    public class RestoreSuccessViewModel : ViewModel
    {
        public RestoreSuccessViewModel(Window window, FormatStringCommand message)
        {
            Message = message;
            CloseCommand = new DelegateCommand(_ => window.Close());
        }

        public FormatStringCommand Message { get; }

        public ICommand CloseCommand { get; }
    }

    public class WorkInProgressViewModel : ViewModel
    {
    }

    public class DebuggerViewModel : ViewModel
    {
    }
}
