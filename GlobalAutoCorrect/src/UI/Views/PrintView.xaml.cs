/*
 * Fills a text block named Body from the view model's ToPrint word pairs, and prints the flow
 * document named reader through the standard print dialog. Each DataContext change casts the new
 * context to PrintViewModel and rebuilds the text. Printing sizes the pages to the printer's
 * printable area before paginating.
 */
using GlobalAutoCorrect.Core.Logging;
using GlobalAutoCorrect.UI.ViewModels.PrintModule;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace GlobalAutoCorrect.UI.Views
{
    /// <summary>
    /// Interaction logic for PrintView.xaml
    /// </summary>
    public partial class PrintView : UserControl
    {
        private PrintViewModel printViewModel;
        public PrintView()
        {
            InitializeComponent();
            DataContextChanged += (s,e) => { printViewModel = (PrintViewModel)DataContext; AddAndClearCorrections(); };
            
        }
        public void AddAndClearCorrections ()
        {
            // Clearing first keeps repeated rebuilds from stacking old entries; with no model or
            // no list, the text stays empty.
            Body.Inlines.Clear();
            var toPrint = printViewModel?.ToPrint;
            if (toPrint == null)
            {
                return;
            }
            // Each pair shows the correct word at size 46, then the incorrect word in parentheses
            // at size 30, then a blank line.
            foreach (PrintWords wordSet in toPrint)
            {
                Body.FontFamily = new System.Windows.Media.FontFamily("sans serif");
                Body.TextAlignment = System.Windows.TextAlignment.Center;
                Body.FontSize = 46;
                Body.Inlines.Add(wordSet.Correct + "\n");

                Run run = new Run();
                run.Text = "(" + wordSet.Incorrect +")";
                run.FontSize = 30;
                Body.Inlines.Add(run);
                Body.Inlines.Add("\n");
                Body.Inlines.Add("\n");
            }
        }
        private void PrintMe(object sender, RoutedEventArgs e)
        {

            System.Windows.Controls.PrintDialog pd = new System.Windows.Controls.PrintDialog();

            FlowDocument flowDocument = reader;

            if (pd.ShowDialog() == true)
            {
                LogProvider.LogGa4Event(EventName.CorrectionsPrinted, EventCategory.Feature, EventFeature.Correction);
                // The page size follows the printable area of the printer chosen in the dialog, so
                // the document paginates to fit it.
                flowDocument.PageHeight = pd.PrintableAreaHeight;
                flowDocument.PageWidth = pd.PrintableAreaWidth;

                System.Windows.Documents.IDocumentPaginatorSource idocument = flowDocument as System.Windows.Documents.IDocumentPaginatorSource;
                pd.PrintDocument(idocument.DocumentPaginator, "Printing Document ...");
            }
        }
    }
}
