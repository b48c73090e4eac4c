using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using GlobalAutoCorrect.Core.Activation;
using GlobalAutoCorrect.Resources;
using MVVM;

namespace GacRegister
{
    /// <summary>
    /// Takes Global AutoCorrect's serial number: one that passes the checksum is written and the program started again.
    /// </summary>
    public class App : Application
    {
        public static readonly string GlobalAutoCorrectExecutable = "GlobalAutoCorrect.exe";

        [STAThread]
        public static void Main()
        {
            new App().Run();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/Resources/Text.xaml") });

            var registration = new SerialRegistration(SerialNumberChecker.ProductCheckers());
            var serial = new TextBox { Width = 260, Margin = new Thickness(4) };
            var ok = new Button { Content = new FormatStringCommand("Ok").ToString(), IsDefault = true, Margin = new Thickness(4), Padding = new Thickness(12, 2, 12, 2) };
            var content = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(8) };
            content.Children.Add(serial);
            content.Children.Add(ok);
            var window = new Window
            {
                Title = ResourceFormatStringCommands.ClientActivationEnterSerial().ToString(),
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Content = content
            };
            ok.Click += (sender, click) =>
            {
                if (!registration.TryRegister(serial.Text))
                {
                    MessageBox.Show(window, ResourceFormatStringCommands.InvalidSerialMessage(serial.Text).ToString(), window.Title);
                    return;
                }

                Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, GlobalAutoCorrectExecutable));
                Shutdown();
            };
            window.Show();
            serial.Focus();
        }
    }
}
