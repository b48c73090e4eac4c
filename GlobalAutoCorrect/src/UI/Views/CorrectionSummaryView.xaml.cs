/*
 * Code-behind that only loads the correction summary control's markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace GlobalAutoCorrect.UI.Views
{
    public partial class CorrectionSummaryView : UserControl
    {
        public CorrectionSummaryView()
        {
            InitializeComponent();
        }
    }
}
