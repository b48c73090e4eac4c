using System;
using System.Configuration;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using GlobalAutoCorrect.Core.Activation;
using GlobalAutoCorrect.Core.Restore;
using GlobalAutoCorrect.Core.ShareMyDataPrompt;
using GlobalAutoCorrect.Core.StartUp;
using GlobalAutoCorrect.Core.SystemInformation;
using GlobalAutoCorrect.Core.Updater;
using GlobalAutoCorrect.Core.UserSettings;
using GlobalAutoCorrect.Database;
using GlobalAutoCorrect.Resources;
using GlobalAutoCorrect.UI;
using GlobalAutoCorrect.UI.ViewModels;
using GlobalAutoCorrect.UI.ViewModels.HelpModule;
using GlobalAutoCorrect.UI.ViewModels.Navigation;
using GlobalAutoCorrect.UI.ViewModels.PrintModule;
using GlobalAutoCorrect.UI.ViewModels.Settings;
using GlobalAutoCorrect.UI.ViewModels.ShareMyData;
using GlobalAutoCorrect.UI.ViewModels.Trial;
using GlobalAutoCorrect.UI.Views;
using GlobalAutoCorrect.UI.Views.Balloon;
using GlobalAutoCorrect.UI.Views.Settings;
using GlobalAutoCorrect.Utils;
using GlobalAutoCorrect.Windows.Hooks;
using GlobalAutoCorrect.Windows.InputHandling;
using Licensing.SingleUser;
using MVVM;
using Language = GlobalAutoCorrect.Core.Language.Language;

namespace GlobalAutoCorrect
{
    /// <summary>
    /// The program: Read&amp;Write AutoCorrect when started as ReadAndWriteAutoCorrect.exe, else Global AutoCorrect.
    /// </summary>
    public class App : Application
    {
        public static readonly string ReadAndWriteAutoCorrectExecutable = "ReadAndWriteAutoCorrect.exe";
        public static readonly int TrialDays = 30;
        public static readonly TimeSpan LapsedRenewalTime = TimeSpan.FromDays(7);

        private ProgramServices services;
        private ActiveWindowMonitor activeWindowMonitor;
        private KeyboardCorrection keyboardCorrection;
        private System.Windows.Forms.NotifyIcon trayIcon;
        private Window mainWindow;

        [STAThread]
        public static void Main()
        {
            new App().Run();
        }

        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            var isRwAutoCorrect = AppDomain.CurrentDomain.FriendlyName == ReadAndWriteAutoCorrectExecutable;

            ResourceDictionaryManager.LoadXamlResources(!isRwAutoCorrect);
            RegisterViews();

            var userDatabase = UserDatabase.CreateDatabase(Guid.NewGuid, ProgramServices.UploadInterval, Language.English.ToString(), ProgramServices.SchemaVersion, isRwAutoCorrect);
            if (e.Args.Length > 0 && File.Exists(e.Args[0]))
            {
                new RestorePostRestart().TryRestoreDatabase(e.Args[0], UserDatabase.UserDbPath())?.Show();
            }

            services = new ProgramServices(userDatabase, AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["UploadUrl"]);

            var dialogs = new Dialogs();
            var registry = new RegistryValues(isRwAutoCorrect
                ? @"HKEY_LOCAL_MACHINE\SOFTWARE\Jalnetro\Read&Write AutoCorrect"
                : @"HKEY_LOCAL_MACHINE\SOFTWARE\Jalnetro\Global AutoCorrect");
            var serialNumberChecker = new SerialNumberChecker();
            var activation = new Activation(
                new SerialNumberActivation(
                    services.UserSettings,
                    StoppedTimer(TimeSpan.Parse(services.UserSettings.GetOrDefault(UserSettingKeys.ActivationFailedElapseTime, "01:00:00"))),
                    StoppedTimer(TimeSpan.Parse(services.UserSettings.GetOrDefault(UserSettingKeys.ActivationRetryElapseTime, "01:02:00:00"))),
                    registry,
                    ConfigurationManager.AppSettings["ActivationUrl"],
                    LapsedRenewalTime),
                services.UserSettings,
                dialogs,
                new Trial(TrialDays),
                registry,
                SerialNumberChecker.ProductCheckers(),
                serialNumberChecker,
                dialogs,
                CloseApplication);

            if (isRwAutoCorrect)
            {
                var licence = new SingleUserLicense(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Jalnetro\\ReadAndWrite\\12\\ReadAndWrite.licence");
                if (!licence.IsLicenseCorrectForRwAutoCorrect(licence.GetLicenseData()))
                {
                    activation.InvalidLicenseType(new FormatStringCommand("InvalidLicenceMessage").ToString());
                    return;
                }
            }
            else
            {
                await activation.Activate();
                if (Dispatcher.HasShutdownStarted)
                {
                    return;
                }
            }

            await services.CorrectionsLoaded;
            activeWindowMonitor = new ActiveWindowMonitor();
            activeWindowMonitor.Start();
            keyboardCorrection = new KeyboardCorrection(services.AutoCorrect, activeWindowMonitor);
            keyboardCorrection.Start();

            new ShareMyData(() => { }, services.UserSettings).ShowInitialShareDataPrompt();
            services.Upload.UploadTables().IgnoreOutCome();
            if (!isRwAutoCorrect)
            {
                if (!services.UserSettings.GetOrDefault(UserSettingKeys.StartOnStartup_NeverAsk, false))
                {
                    new StartupPrompt(services.UserSettings).ShowStartupPrompt();
                }

                var startUp = new StartUp();
                KeepStartupShortcut(startUp, services.UserSettings.GetOrDefault(UserSettingKeys.StartOnStartup, false));
                services.UserSettings.Observe<bool>(UserSettingKeys.StartOnStartup, startOnStartup => KeepStartupShortcut(startUp, startOnStartup));
            }

            ShowMainWindow(dialogs, isRwAutoCorrect, isRwAutoCorrect ? ResourceFormatStringCommands.Title().ToString() : SerialTitle(registry, serialNumberChecker));
        }

        /// <summary>
        /// The title, followed by the licence type of a v4 serial in the registry that passes the checksum
        /// (CheckIfV4SerialAndType checks it: any other serial gives the title alone).
        /// </summary>
        private static string SerialTitle(IRegistryValues registry, ISerialNumberChecker serialNumberChecker)
        {
            var title = serialNumberChecker.GetV4SerialTitle(serialNumberChecker.CheckIfV4SerialAndType(registry.GetValue(RegistryValue.Serial)));
            return string.IsNullOrEmpty(title.LicenceType) ? title.Title : $"{title.Title} - {title.LicenceType}";
        }

        private void ShowMainWindow(Dialogs dialogs, bool isRwAutoCorrect, string title)
        {
            var progress = new Progress<double>();
            var upgradeRepository = new SoftwareUpgradeRepository(ConfigurationManager.AppSettings["UpdateVersionUrl"], ConfigurationManager.AppSettings["UpdateInstallerUrl"]);
            var navigation = new NavigationViewModel(
                services.TotalCorrectionsCounter,
                services.UserSettings,
                upgradeRepository,
                dialogs,
                new GlobalAutoCorrectUpdater(upgradeRepository, services.UserSettings, progress, ConfigurationManager.AppSettings["UpdateVerificationUrl"]),
                progress,
                new AssemblyInformation(),
                StoppedTimer(TimeSpan.FromDays(1)),
                StoppedTimer(TimeSpan.FromHours(1)),
                isRwAutoCorrect);
            var page = new ContentControl();
            navigation.Menu = new SelectableMenu
            {
                MenuItem("MenuCorrections", () => page.Content = new CorrectionSummaryView()),
                MenuItem("MenuDictionary", () => page.Content = new DictionaryView()),
                MenuItem("MenuShortcuts", () => page.Content = new ShortcutsView()),
                MenuItem("MenuPrint", () => page.Content = new PrintViewModel(services.History)),
                MenuItem("MenuHelp", () => page.Content = new HelpViewModel(services.RemoveCorrectionsService)),
                MenuItem("MenuTrace", ShowTraceWindow)
            };

            var layout = new DockPanel();
            var navigationView = new MainWindowView { DataContext = navigation };
            DockPanel.SetDock(navigationView, Dock.Left);
            layout.Children.Add(navigationView);
            layout.Children.Add(page);
            mainWindow = new Window { Title = title, Width = 900, Height = 600, Content = layout };
            mainWindow.Closing += (sender, closing) =>
            {
                closing.Cancel = true;
                mainWindow.Hide();
                ShowCloseBalloon();
            };

            var trayMenu = (ContextMenu)FindResource("TrayMenu");
            trayMenu.ItemsSource = new[]
            {
                new ContextMenuItem(new FormatStringCommand("TrayOpen"), mainWindow.Show),
                new ContextMenuItem(new FormatStringCommand("TrayExit"), CloseApplication)
            };
            trayIcon = new System.Windows.Forms.NotifyIcon
            {
                Icon = System.Drawing.SystemIcons.Application,
                Text = title,
                Visible = true
            };
            trayIcon.MouseClick += (sender, click) => trayMenu.IsOpen = true;

            if (services.UserSettings.GetOrDefault(UserSettingKeys.ShowOnStartup, true))
            {
                mainWindow.Show();
            }

            if (!isRwAutoCorrect)
            {
                navigation.AutoUpdate().IgnoreOutCome();
            }
        }

        private static SelectableMenuItem MenuItem(string description, Action onSelect)
        {
            return new SelectableMenuItem { Description = new FormatStringCommand(description), OnSelect = onSelect };
        }

        private void ShowTraceWindow()
        {
            var traceWindow = new TraceWindow();
            traceWindow.SetLogViewModel(new LoggerViewModel(services.AutoCorrect, activeWindowMonitor));
            traceWindow.SetDebugViewModel(new DebuggerViewModel());
            traceWindow.Show();
        }

        private void ShowCloseBalloon()
        {
            var workArea = SystemParameters.WorkArea;
            var balloon = new Window
            {
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                Topmost = true,
                Width = 300,
                Height = 80,
                Left = workArea.Right - 300,
                Top = workArea.Bottom - 80,
                Content = new WindowCloseBalloon()
            };
            var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };
            timer.Tick += (sender, tick) =>
            {
                timer.Stop();
                balloon.Close();
            };
            balloon.Show();
            timer.Start();
        }

        private static void KeepStartupShortcut(StartUp startUp, bool startOnStartup)
        {
            if (startOnStartup)
            {
                startUp.TryCreateV4Shortcut();
            }
            else
            {
                startUp.DeleteShortcutFromShortcutFolder(StartUp.StartupShortcutName);
            }
        }

        private static GacTimer StoppedTimer(TimeSpan period)
        {
            var timer = new GacTimer(period);
            timer.Stop();
            return timer;
        }

        /// <summary>
        /// Each view model is shown through the template of its type's name in Resources/Views.xaml.
        /// </summary>
        private void RegisterViews()
        {
            Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/Resources/Views.xaml") });
            foreach (var viewModel in new[]
            {
                typeof(ShareMyDataViewModel), typeof(StartupPromptViewModel), typeof(RestoreSuccessViewModel),
                typeof(TrialSerialNumberPromptWithDaysLeftViewModel), typeof(TrialSerialNumberPromptWhenExpiredViewModel),
                typeof(InvalidLicenseTypeToRunRwAutoCorrectViewModel), typeof(PrintViewModel), typeof(HelpViewModel),
                typeof(LoggerViewModel), typeof(DebuggerViewModel), typeof(WorkInProgressViewModel)
            })
            {
                Resources.Add(new DataTemplateKey(viewModel), FindResource(viewModel.Name));
            }
        }

        private void CloseApplication()
        {
            Dispatcher.Invoke(() =>
            {
                trayIcon?.Dispose();
                keyboardCorrection?.Dispose();
                activeWindowMonitor?.Dispose();
                services?.Dispose();
                Shutdown();
            });
        }
    }
}
