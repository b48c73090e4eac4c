using System.Windows.Controls;

namespace GlobalAutoCorrect.UI.Views.Settings
{
    /// <summary>
    /// Interaction logic for ShortcutsView.xaml
    /// </summary>
    public partial class ShortcutsView : UserControl
    {
        public ShortcutsView()
        {
            // Loads the XAML markup; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
