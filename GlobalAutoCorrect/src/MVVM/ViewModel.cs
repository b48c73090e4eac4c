using System;
using System.ComponentModel;
using System.Threading;

namespace MVVM
{
    public abstract class ViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected ViewModel()
        {
            SynchronizationContext = SynchronizationContext.Current ?? new SynchronizationContext();
        }

        /// <summary>
        /// The context the view model was made on, to which changes for the view are posted.
        /// </summary>
        protected SynchronizationContext SynchronizationContext { get; }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public abstract class DialogViewModel : ViewModel
    {
        /// <summary>
        /// Closes the window the dialog is shown in: set by whoever shows it.
        /// </summary>
        public Action CloseDialog { get; set; } = () => { };
    }
}
