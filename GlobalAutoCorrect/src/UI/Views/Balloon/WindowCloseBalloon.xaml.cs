using System.Windows.Controls;

namespace GlobalAutoCorrect.UI.Views.Balloon
{
    /// <summary>
    /// Interaction logic for WindowCloseBalloon.xaml
    /// </summary>
    public partial class WindowCloseBalloon : UserControl
    {
        public WindowCloseBalloon()
        {
            // Loads the XAML markup; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
