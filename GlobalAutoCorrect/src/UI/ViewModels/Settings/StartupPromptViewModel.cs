using System;
using System.Windows;
using System.Windows.Input;
using MVVM;

namespace GlobalAutoCorrect.UI.ViewModels.Settings
{
    /// <summary>
    /// Asks whether to start with Windows: each answer runs its action, then closes.
    /// </summary>
    public class StartupPromptViewModel : ViewModel
    {
        public StartupPromptViewModel(Window window, Action yes, Action askLater, Action never, Action close)
        {
            Yes = new DelegateCommand(_ => { yes(); close(); });
            AskLater = new DelegateCommand(_ => { askLater(); close(); });
            Never = new DelegateCommand(_ => { never(); close(); });
        }

        public ICommand Yes { get; }

        public ICommand AskLater { get; }

        public ICommand Never { get; }
    }
}
