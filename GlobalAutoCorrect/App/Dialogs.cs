using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GlobalAutoCorrect.UI.MVVM;
using MVVM;

namespace GlobalAutoCorrect
{
    /// <summary>
    /// Shows the program's dialogs, and dialog view models through their views, each in a window of its own.
    /// </summary>
    internal class Dialogs : IShowDialog, IVisualize
    {
        public Task ShowDialog(FormatStringCommand title, FormatStringCommand message, params DialogAction[] actions)
        {
            Show(title, message, actions);
            return Task.CompletedTask;
        }

        public Task<bool> ShowConfirmDialog(FormatStringCommand title, FormatStringCommand body, FormatStringCommand yes, FormatStringCommand no)
        {
            var confirmed = false;
            Show(title, body, new DialogAction(yes, () => confirmed = true), new DialogAction(no, () => confirmed = false));
            return Task.FromResult(confirmed);
        }

        /// <summary>
        /// The view model's own commands are its only way out, beside the program's shutdown (which closes every window).
        /// </summary>
        public void ShowModalDialog(DialogViewModel dialogViewModel)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var window = new Window
                {
                    WindowStyle = WindowStyle.None,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Topmost = true,
                    Content = dialogViewModel
                };
                var closedByDialog = false;
                dialogViewModel.CloseDialog = () =>
                {
                    closedByDialog = true;
                    window.Close();
                };
                window.Closing += (sender, closing) => closing.Cancel = !closedByDialog;
                window.ShowDialog();
            });
        }

        private static void Show(FormatStringCommand title, FormatStringCommand message, params DialogAction[] actions)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var window = new Window
                {
                    Title = title.ToString(),
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Topmost = true
                };
                var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
                foreach (var action in actions)
                {
                    var button = new Button { Content = action.Caption.ToString(), Margin = new Thickness(4), Padding = new Thickness(12, 2, 12, 2) };
                    button.Click += (sender, click) =>
                    {
                        window.Close();
                        action.OnClick();
                    };
                    buttons.Children.Add(button);
                }

                var content = new StackPanel { Margin = new Thickness(12) };
                content.Children.Add(new TextBlock { Text = message.ToString(), TextWrapping = TextWrapping.Wrap, MaxWidth = 400 });
                content.Children.Add(buttons);
                window.Content = content;
                window.ShowDialog();
            });
        }
    }
}
