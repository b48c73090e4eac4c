using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using GacServer;
using GlobalAutoCorrect.Core;
using GlobalAutoCorrect.Core.Activation;
using GlobalAutoCorrect.Core.Certificate;
using GlobalAutoCorrect.Core.Providers;
using GlobalAutoCorrect.Core.ShareMyDataPrompt;
using GlobalAutoCorrect.Core.SystemInformation;
using GlobalAutoCorrect.Core.Updater;
using GlobalAutoCorrect.Core.Upload;
using GlobalAutoCorrect.Core.UserSettings;
using GlobalAutoCorrect.Database;
using GlobalAutoCorrect.UI.MVVM;
using GlobalAutoCorrect.UI.ViewModels;
using GlobalAutoCorrect.UI.ViewModels.Trial;
using Microsoft.Win32;
using MVVM;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The activation, upload and update jobs against the stand-in for the maker's servers.
    /// </summary>
    public class ServerJobsTests : IDisposable
    {
        private const string RegistryKey = @"Software\GlobalAutoCorrectServerJobsTests";

        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        private readonly StandInServer server;
        private readonly string address;
        private readonly SQLiteConnection connection;
        private readonly SqlExecution sqlExecution;
        private readonly ObservableUserSettingsRepository settings;
        private readonly RegistryValues registry = new RegistryValues(@"HKEY_CURRENT_USER\" + RegistryKey);
        private readonly Ui ui = new Ui();

        /// <summary>
        /// A port on 127.0.0.1 that nothing listens on, for a stand-in server of a test's own.
        /// </summary>
        internal static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public ServerJobsTests()
        {
            var port = FreePort();
            server = new StandInServer(port, folder);
            address = $"http://127.0.0.1:{port}";

            connection = UserDatabase.CreateDatabase(Path.Combine(folder, "Users.db"), Guid.NewGuid, TimeSpan.FromDays(7), "English", "4.0");
            connection.Open();
            sqlExecution = new SqlExecution(2, () => connection);
            settings = new ObservableUserSettingsRepository(new SqlUserSettingsRepository(sqlExecution));
        }

        public void Dispose()
        {
            server.Dispose();
            sqlExecution.Dispose();
            connection.Close();
            Registry.CurrentUser.DeleteSubKeyTree(RegistryKey, false);
            Directory.Delete(folder, true);
        }

        [Fact]
        public async Task ActivationAndTheRenewalAfterItAreRefusedByTheLicenceServer()
        {
            registry.SetValue(RegistryValue.Serial, "12345");
            registry.SetValue(RegistryValue.InstallDate, DateTime.Now.ToString("yyyyMMdd"));
            var hourly = new TestTimer();
            var weekly = new TestTimer();
            var activation = new SerialNumberActivation(settings, hourly, weekly, registry, address + "/activation", TimeSpan.FromDays(7));

            var activated = await activation.TryActivate();
            settings.Set(UserSettingKeys.RenewalDate, DateTime.Now.AddDays(-1));
            var renewed = await activation.TryRenew();

            Assert.Equal(409, activated.StatusCode);
            Assert.Equal(StandInServer.RefusalMessage, activated.Message);
            Assert.Equal(409, renewed.StatusCode);
            Assert.Equal("InvalidSerialMessage", renewed.Message);
            Assert.False(hourly.Started || weekly.Started);
            Assert.False(settings.HasValue(UserSettingKeys.ActivationDate));
        }

        [Theory]
        [InlineData("12345", 0, 30)]
        [InlineData("0000000000000000000000000", 29, 1)]
        [InlineData("0000000000000000000000000", 30, 0)]
        [InlineData("12345", -1, 0)]
        public async Task AMalformedSerialLeavesTheTrialPromptWhoseCloseEndsTheProgramOnlyOnceTheTrialHasEnded(string serial, int installedDaysAgo, int daysLeft)
        {
            registry.SetValue(RegistryValue.Serial, serial);
            registry.SetValue(RegistryValue.InstallDate, DateTime.Now.AddDays(-installedDaysAgo).ToString("yyyyMMdd"));
            var closed = false;
            var activation = NewActivation(() => closed = true);

            await activation.Activate();

            var prompt = Assert.IsAssignableFrom<TrialSerialNumberPromptWhenExpiredViewModel>(ui.Modal);
            Assert.Equal(daysLeft > 0, prompt is TrialSerialNumberPromptWithDaysLeftViewModel);
            Assert.Equal(daysLeft, (prompt as TrialSerialNumberPromptWithDaysLeftViewModel)?.DaysLeft ?? 0);
            Assert.Empty(ui.Dialogs);
            var promptClosed = false;
            prompt.CloseDialog = () => promptClosed = true;
            prompt.CloseCommand.Execute(null);
            Assert.Equal(new[] { daysLeft > 0, daysLeft == 0 }, new[] { promptClosed, closed });
        }

        [Fact]
        public void AnInvalidLicenceTypeShowsItsMessageAndClosesTheProgram()
        {
            var closed = false;

            NewActivation(() => closed = true).InvalidLicenseType("No AutoCorrect feature");

            var prompt = Assert.IsType<InvalidLicenseTypeToRunRwAutoCorrectViewModel>(ui.Modal);
            Assert.Equal("No AutoCorrect feature", prompt.ErrorMessage);
            prompt.CloseCommand.Execute(null);
            Assert.True(closed);
        }

        [Fact]
        public async Task AgreedUsageDataIsUploadedAsCsvWhenDue()
        {
            using (var insert = new SQLiteCommand("insert into AutoCorrections values ('teh', 'the', 0), ('adn', 'and', 1), ('thier', 'their, \"there\"', 0)", connection))
            {
                insert.ExecuteNonQuery();
            }
            var guid = settings.GetOrDefault(UserSettingKeys.Guid, string.Empty);
            var uploads = Path.Combine(folder, "uploads", guid);
            var tables = new List<UserTableName> { UserTableName.AutoCorrections, UserTableName.IAC_banned };
            var upload = new ClientTablesUpload(new ExportAsCsv(new SQLiteConnection(connection.ConnectionString)), settings, new TestTimer(), TimeSpan.FromDays(7), tables, address + "/upload", guid);
            settings.Set(UserSettingKeys.UploadDate, DateTime.Now.AddDays(-1));

            settings.Set(UserSettingKeys.ShareDataPrompt, ShareMyData.Disagree);
            await upload.UploadTables();
            Assert.False(Directory.Exists(uploads));

            settings.Set(UserSettingKeys.ShareDataPrompt, ShareMyData.Agree);
            await upload.UploadTables();
            Assert.Equal(new[] { "Incorrect,Correct,Removed", "teh,the,0", "adn,and,1", "thier,\"their, \"\"there\"\"\",0" }, File.ReadAllLines(Path.Combine(uploads, "AutoCorrections.csv")));
            Assert.Equal(new[] { "Word" }, File.ReadAllLines(Path.Combine(uploads, "IAC_banned.csv")));
            Assert.True(settings.GetOrDefault(UserSettingKeys.UploadDate, DateTime.MinValue) > DateTime.Now.AddDays(6));

            Directory.Delete(uploads, true);
            await upload.UploadTables();
            Assert.False(Directory.Exists(uploads));
        }

        [Fact]
        public async Task UpdateFollowsTheServedVersionAndRetriesAFailedDownloadHourly()
        {
            var updater = NewUpdater("0.1.0.0", new Progress<double>(), out var updates);
            Func<Task<bool>> unexpectedPrompt = () => throw new InvalidOperationException("asked with no update");
            var leftInTemp = Directory.GetFiles(Path.GetTempPath(), "GAC*.exe").Length;

            Assert.False(await updater.IsUpdateRequired());
            Assert.Equal("0.1.0.0", settings.GetOrDefault(UserSettingKeys.LatestVersion, string.Empty));
            Assert.True((await updater.Update(unexpectedPrompt, CancellationToken.None)).WasSuccesful);

            File.WriteAllText(Path.Combine(updates, "GACcurrentversion.txt"), "99.0.0.0");
            await Assert.ThrowsAsync<OperationCanceledException>(() => updater.Update(() => Task.FromResult(false), CancellationToken.None));
            Assert.Equal("99.0.0.0", settings.GetOrDefault(UserSettingKeys.LastPromptedVersion, string.Empty));

            var failed = await updater.Update(() => Task.FromResult(true), CancellationToken.None);
            Assert.Equal("UpdateErrorDownloadingLatestVersion", failed.ErrorMessage.ToString());
            Assert.Equal(RetrySeverity.Hourly, failed.ErrorRetrySeverity);
            Assert.Equal(leftInTemp, Directory.GetFiles(Path.GetTempPath(), "GAC*.exe").Length);
        }

        [Fact]
        public void ADownloadedInstallerReportsItsProgressAndUnsignedIsRefused()
        {
            SynchronizationContext.SetSynchronizationContext(ui);
            var reports = new List<double>();
            var updater = NewUpdater("99.0.0.0", new Progress<double>(reports.Add), out var updates);
            File.WriteAllBytes(Path.Combine(updates, "GlobalAutoCorrect.exe"), new byte[200000]);
            var downloaded = Path.Combine(folder, "GlobalAutoCorrect.exe");

            var download = updater.DownloadMsi(downloaded, CancellationToken.None);
            ui.RunUntil(() => download.IsCompleted && reports.LastOrDefault() == 1);

            Assert.Equal(200000, new FileInfo(downloaded).Length);
            Assert.True(reports.Count >= 4);
            Assert.Equal(reports.OrderBy(r => r), reports);
            Assert.False(new CertificateVerification().CheckCertificateOnMsi(downloaded));
        }

        [Fact]
        public async Task AnUnsignedInstallerTheServerDoesNotVouchForIsRemovedAndRetriedDaily()
        {
            var updater = NewUpdater("99.0.0.0", new Progress<double>(), out var updates);
            File.WriteAllBytes(Path.Combine(updates, "GlobalAutoCorrect.exe"), new byte[1000]);
            File.WriteAllText(Path.Combine(updates, "GAC_Win_novalidate.txt"), "not the updater's text");
            var leftInTemp = Directory.GetFiles(Path.GetTempPath(), "GAC*.exe").Length;
            var ran = new List<string>();

            var refused = await updater.Update(() => Task.FromResult(true), CancellationToken.None, ran.Add);

            Assert.Equal("UpdateErrorCertificateVerification", refused.ErrorMessage.ToString());
            Assert.Equal(RetrySeverity.Daily, refused.ErrorRetrySeverity);
            Assert.Empty(ran);

            File.Delete(Path.Combine(updates, "GAC_Win_novalidate.txt"));
            var unverified = await updater.Update(() => Task.FromResult(true), CancellationToken.None, ran.Add);
            Assert.Equal("UpdateErrorCertificateVerification", unverified.ErrorMessage.ToString());
            Assert.Empty(ran);
            Assert.Equal(leftInTemp, Directory.GetFiles(Path.GetTempPath(), "GAC*.exe").Length);
        }

        [Theory]
        [InlineData("0.1.0.0", false, "UpdateCheckButtonPromptTitle: UpdateCheckButtonPromptMessage")]
        [InlineData("99.0.0.0", true, "UpdateErrorTitle: UpdateErrorDownloadingLatestVersion")]
        public void TheWindowsUpdateButtonsFollowTheServedVersion(string served, bool upgrade, string dialogAfterPress)
        {
            SynchronizationContext.SetSynchronizationContext(ui);
            var progress = new Progress<double>();
            var updater = NewUpdater(served, progress, out _);
            var counter = new TotalCorrectionsCounter(new DatabaseHistoricCorrectionsProvider(sqlExecution, settings), settings);
            var navigation = new NavigationViewModel(counter, settings, new SoftwareUpgradeRepository(address + "/updates/GACcurrentversion.txt", address + "/updates/GlobalAutoCorrect.exe"),
                ui, updater, progress, new AssemblyInformation(), new TestTimer(), new TestTimer(), false);
            // The stand-in may answer before the constructor returns; then the check ended within it.
            var checkedVersion = settings.GetOrDefault(UserSettingKeys.LatestVersion, string.Empty) == served;
            navigation.PropertyChanged += (s, e) => checkedVersion |= e.PropertyName == nameof(NavigationViewModel.LatestVersion);

            ui.RunUntil(() => checkedVersion);
            Assert.Equal(served.Substring(0, served.Length - 2), navigation.LatestVersion);
            Assert.Equal(new[] { upgrade, !upgrade }, new[] { navigation.UpgradeButtonState, navigation.CheckButtonState });

            ui.Accept = true;
            navigation.BuildButton.Execute(null);
            ui.RunUntil(() => ui.Dialogs.Contains(dialogAfterPress));
            Assert.Equal(new[] { upgrade, !upgrade, false }, new[] { navigation.UpgradeButtonState, navigation.CheckButtonState, navigation.CancelButtonState });
        }

        private Activation NewActivation(Action closeApplication)
        {
            var serialActivation = new SerialNumberActivation(settings, new TestTimer(), new TestTimer(), registry, address + "/activation", TimeSpan.FromDays(7));
            var checkers = new List<ISerialCheckers> { SerialNumberChecker.V41Windows, SerialNumberChecker.V4Windows };
            return new Activation(serialActivation, settings, ui, new Trial(30), registry, checkers, new SerialNumberChecker(), ui, closeApplication);
        }

        private GlobalAutoCorrectUpdater NewUpdater(string servedVersion, Progress<double> progress, out string updates)
        {
            updates = Directory.CreateDirectory(Path.Combine(folder, "updates")).FullName;
            File.WriteAllText(Path.Combine(updates, "GACcurrentversion.txt"), servedVersion);
            var repository = new SoftwareUpgradeRepository(address + "/updates/GACcurrentversion.txt", address + "/updates/GlobalAutoCorrect.exe");
            return new GlobalAutoCorrectUpdater(repository, settings, progress, address + "/updates/GAC_Win_novalidate.txt");
        }

        /// <summary>
        /// The window's thread, run by the test, and the dialogs it shows.
        /// </summary>
        private class Ui : SynchronizationContext, IShowDialog, IVisualize
        {
            private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

            public List<string> Dialogs { get; } = new List<string>();

            public DialogViewModel Modal { get; private set; }

            public bool Accept { get; set; }

            public override void Post(SendOrPostCallback d, object state)
            {
                queue.Add(() => d(state));
            }

            public void RunUntil(Func<bool> done)
            {
                var deadline = DateTime.Now.AddSeconds(10);
                while (!done())
                {
                    Assert.True(DateTime.Now < deadline, "the window's thread waited too long");
                    if (queue.TryTake(out var next, 20))
                    {
                        next();
                    }
                }
            }

            public Task ShowDialog(FormatStringCommand title, FormatStringCommand message, params DialogAction[] actions)
            {
                Dialogs.Add($"{title}: {message}");
                return Task.CompletedTask;
            }

            public Task<bool> ShowConfirmDialog(FormatStringCommand title, FormatStringCommand body, FormatStringCommand yes, FormatStringCommand no)
            {
                Dialogs.Add($"{title}: {body}");
                return Task.FromResult(Accept);
            }

            public void ShowModalDialog(DialogViewModel dialogViewModel)
            {
                Modal = dialogViewModel;
            }
        }

        private class TestTimer : IGacTimer
        {
            public bool Started { get; private set; }

            public event ElapsedEventHandler Elapsed;

            public void Start()
            {
                Started = true;
            }

            public void Stop()
            {
                Started = false;
            }

            public void SetTimer(int intervalInMilliseconds)
            {
            }
        }
    }
}
