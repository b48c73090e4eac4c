using System.Windows.Input;
using GlobalAutoCorrect.Core.Filters;

namespace GlobalAutoCorrect.UI.Controls
{
    /// <summary>
    /// A control to filter and limit the word that can be added.
    /// </summary>
    public class IncorrectWordTextBox : System.Windows.Controls.TextBox
    {
        private ICorrectableWordFilter correctWordFilter = new CorrectableWordFilter();

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // Marking the event handled keeps input the filter rejects from being inserted into
            // the text box.
            e.Handled = !correctWordFilter.IsCorrectable(e.Text);
            base.OnPreviewTextInput(e);
        }
    }
}
