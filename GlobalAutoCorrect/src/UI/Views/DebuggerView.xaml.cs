/*
 * Code-behind that only loads the debugger control's markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace GlobalAutoCorrect.UI.Views
{
    public partial class DebuggerView : UserControl
    {
        public DebuggerView()
        {
            InitializeComponent();
        }
    }
}
