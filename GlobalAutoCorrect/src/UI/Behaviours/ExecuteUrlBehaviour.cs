/*
 * Attaches to a Hyperlink and, on each Click, passes its NavigateUri string to Process.Start,
 * which hands the link to the system's default handler. Detaching removes the Click handler.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Interactivity;

namespace GlobalAutoCorrect.UI.Behaviours
{
    /// <summary>
    /// Adds the ability to have a hyperlink execute a href event.
    /// </summary>
    public class ExecuteUrlBehaviour : Behavior<Hyperlink>
    {
        protected override void OnDetaching()
        {
            AssociatedObject.Click -= ExecuteUrl;
            base.OnDetaching();
        }

        protected override void OnAttached()
        {
            if (AssociatedObject != null)
            {
                AssociatedObject.Click += ExecuteUrl;
            }

            base.OnAttached();
        }

        private void ExecuteUrl(object sender, RoutedEventArgs e)
        {
            // NavigateUri must be set, since calling ToString on a null Uri throws.
            Process.Start(AssociatedObject.NavigateUri.ToString());
        }
    }
}
