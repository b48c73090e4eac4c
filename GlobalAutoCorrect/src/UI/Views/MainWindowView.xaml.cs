/*
 * Code-behind for a WPF user control whose constructor only loads the markup defined with it.
 */
using System.Windows.Controls;

namespace GlobalAutoCorrect.UI.Views
{
    /// <summary>
    /// Interaction logic for MainWindowView.xaml
    /// </summary>
    public partial class MainWindowView : UserControl
    {
        public MainWindowView()
        {
            InitializeComponent();
        }

        private void NavigationView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }
    }
}
