/*
 * Code-behind for a window with two content areas, filled by assigning a log view model and a
 * debugger view model to them.
 */
using GlobalAutoCorrect.UI.ViewModels;
using MVVM;
using System.Windows;
using System.Windows.Controls;

namespace GlobalAutoCorrect.UI
{
    /// <summary>
    /// Interaction logic for TraceWindow.xaml
    /// </summary>
    public partial class TraceWindow
    {
        public TraceWindow()
        {
            InitializeComponent();
        }

        public void SetLogViewModel(object o)
        {
            logArea.Content = o;
        }

        internal void SetDebugViewModel(DebuggerViewModel debuggerViewModel)
        {
            debugArea.Content = debuggerViewModel;
        }
    }
}
