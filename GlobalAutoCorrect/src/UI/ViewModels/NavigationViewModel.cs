/*
 * Drives the navigation pane's update area: it shows the running total of corrections and the
 * installed and latest versions, and runs the check, download and cancel flow behind a single
 * button. The Upgrade, Cancel and Check flags form the button's state, and ButtonStateChange acts
 * on whichever is set; the preset methods and progress reports switch between them. Two timers
 * retry automatic updates, their handlers posting work to the synchronization context captured at
 * construction, and each update run gets a fresh CancellationTokenSource that the cancel state
 * triggers. A log view model here records each attempted correction with the active process name.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using GlobalAutoCorrect.Core;
using GlobalAutoCorrect.Core.Activation;
using GlobalAutoCorrect.Core.SystemInformation;
using GlobalAutoCorrect.Core.UserSettings;
using GlobalAutoCorrect.Core.Services;
using GlobalAutoCorrect.Core.Updater;
using GlobalAutoCorrect.Database;
using GlobalAutoCorrect.Resources;
using GlobalAutoCorrect.UI.ViewModels.Navigation;
using GlobalAutoCorrect.Utils;
using GlobalAutoCorrect.Windows.Hooks;
using GlobalAutoCorrect.Windows.InputHandling;
using MVVM;

namespace GlobalAutoCorrect.UI.ViewModels
{
    public class NavigationViewModel : ViewModel, INotifyPropertyChanged
    {
        private readonly IAssemblyInformation assemblyInformation;
        private readonly IGacTimer failedTimer;
        private readonly IGlobalAutoCorrectUpdater globalAutoCorrectUpdater;
        private readonly IGacTimer retryTimer;
        private readonly IShowDialog shell;
        private readonly ITotalCorrectionsCounter totalCorrectionsCounter;
        private readonly IObservableUserSettingsRepository userSettingsRepository;
        private readonly ISoftwareUpgradeRepository softwareUpgradeRepository;

        /// <summary>
        /// Production entry point: supplies the default upgrade repository and assembly
        /// information, then chains to the full constructor.
        /// </summary>
        internal NavigationViewModel(
            ITotalCorrectionsCounter totalCorrectionsCounter,
            IObservableUserSettingsRepository userSettingsRepository,
            IShowDialog shell,
            IGlobalAutoCorrectUpdater globalAutoCorrectUpdater,
            Progress<double> progressIndicator,
            IGacTimer retryTimer,
            IGacTimer failedTimer,
            bool isRwAutoCorrect) 
            : this(
                  totalCorrectionsCounter,
                  userSettingsRepository,
                  new SoftwareUpgradeRepository(),
                  shell, 
                  globalAutoCorrectUpdater,
                  progressIndicator,
                  new AssemblyInformation(),
                  retryTimer,
                  failedTimer,
                  isRwAutoCorrect)
        {
        }

        /// <summary>
        /// Progress reports arrive as fractions and are scaled by 100, so this is the value at
        /// which a download counts as finished.
        /// </summary>
        public int Maximum { get; } = 100;

        internal NavigationViewModel(
            ITotalCorrectionsCounter totalCorrectionsCounter, 
            IObservableUserSettingsRepository userSettingsRepository, 
            ISoftwareUpgradeRepository softwareUpgradeRepository, 
            IShowDialog shell, 
            IGlobalAutoCorrectUpdater globalAutoCorrectUpdater,
            Progress<double> progressIndicator,
            IAssemblyInformation assemblyInformation, 
            IGacTimer retryTimer, 
            IGacTimer failedTimer,
            bool isRwAutoCorrect)
        {
            // Guard clauses throw ArgumentNullException naming the missing collaborator before
            // anything is stored or subscribed.
            if (userSettingsRepository == null) throw new ArgumentNullException("userSettingsRepository");
            if (softwareUpgradeRepository == null) throw new ArgumentNullException("softwareUpgradeRepository");
            if (shell == null) throw new ArgumentNullException("shell");
            if (globalAutoCorrectUpdater == null) throw new ArgumentNullException("globalAutoCorrectUpdater");
            if (progressIndicator == null) throw new ArgumentNullException("progressIndicator");
            if (assemblyInformation == null) throw new ArgumentNullException("assemblyInformation");
            if (retryTimer == null) throw new ArgumentNullException("retryTimer");
            if (failedTimer == null) throw new ArgumentNullException("failedTimer");

            this.totalCorrectionsCounter = totalCorrectionsCounter;
            this.userSettingsRepository = userSettingsRepository;
            this.softwareUpgradeRepository = softwareUpgradeRepository;
            this.shell = shell;
            this.globalAutoCorrectUpdater = globalAutoCorrectUpdater;
            this.assemblyInformation = assemblyInformation;
            this.retryTimer = retryTimer;
            this.failedTimer = failedTimer;
            // The constructor is expected to run on the UI thread, because both timer handlers
            // post their update work to this captured context.
            uiCtx = SynchronizationContext.Current;
            this.isRwAutoCorrect = isRwAutoCorrect;
            // TotalNumberOfCorrections is computed on read, so a change notification is all that
            // is needed to refresh the formatted count.
            totalCorrectionsCounter.TotalCorrectionsChanged += _ => OnPropertyChanged(nameof(TotalNumberOfCorrections));
            progressIndicator.ProgressChanged += ProgressIndicatorOnProgressChanged;
            
            Update = new DelegateCommand(_ => DoUpdate());

            // One command for the main button; what it does is decided by the state flags at the
            // moment it runs.
            BuildButton = ButtonStatusChange();
            
            retryTimer.Elapsed += RetryTimerOnElapsed;
            failedTimer.Elapsed += CallUpdate_TimerElapsed;

            cancellationTokenSource = new CancellationTokenSource();
            cancellationToken = cancellationTokenSource.Token;

            // Started without being awaited, so construction finishes before the server check;
            // failures here have no dialog to show.
            InitaliseButtonState(globalAutoCorrectUpdater).IgnoreOutCome();
        }

        /// <summary>
        /// Shows the check state first, then lets InitaliseUpdate switch to the upgrade state if
        /// the server reports a newer version.
        /// </summary>
        private async Task InitaliseButtonState(IGlobalAutoCorrectUpdater globalAutoCorrectUpdater)
        {
            CheckForUpdatesButtonState();
            await InitaliseUpdate(globalAutoCorrectUpdater, null);
        }

        /// <summary>
        /// Starts automatic updating: it returns at once, without arming the retry timer, when
        /// isRwAutoCorrect is set, and a ServerVersionException propagates before the timer starts.
        /// Otherwise it downloads when needed and then arms retryTimer whether or not an update
        /// ran.
        /// </summary>
        public async Task AutoUpdate()
        {
            var updateRequired = false;
            try
            {
                if (isRwAutoCorrect)
                {
                    return;
                }

                updateRequired = await globalAutoCorrectUpdater.IsUpdateRequired();
            }
            catch(ServerVersionException)
            {
                throw;
            }
           

            if (updateRequired) 
            {
                ShowUpdateInformation = true;
                await PerformAutoUpdate();
            }
            retryTimer.Start();
        }

        /// <summary>
        /// Timer callback; the public overload takes the update routine as a parameter so a caller
        /// can supply a different one.
        /// </summary>
        private void RetryTimerOnElapsed(object sender, System.Timers.ElapsedEventArgs elapsedEventArgs)
        {
            RetryTimerOnElapsed(PerformAutoUpdate).IgnoreOutCome();
        }

        /// <summary>
        /// Skipped while a download is in progress. It acts only when LastPromptedVersion is stored
        /// and the server version parses: stored 2.1.0 and server 2.2.0 compare below zero, so the
        /// update is posted to the UI context; stored 2.2.0 against 2.2.0 does nothing.
        /// </summary>
        public async Task RetryTimerOnElapsed(Func<Task<UpdateResult>> performUpdate)
        {

            if (CancelButtonState is false)
            {
                string versionBeingDownloaded = await softwareUpgradeRepository.GetLatestVersion();
                if (userSettingsRepository.TryGet(UserSettingKeys.LastPromptedVersion, out string lastPromptedVersion))
                {
                    if (!Version.TryParse(versionBeingDownloaded, out var versionToInstall))
                    {
                        return;
                    }

                    // Unlike the server string, the stored value is parsed with the constructor,
                    // which throws rather than returning on a malformed string.
                    var lastPromptedversion = new Version(lastPromptedVersion);
                    if (lastPromptedversion.CompareTo(versionToInstall) < 0)
                    {
                        uiCtx.Post(_ =>
                        {
                            performUpdate.Invoke().IgnoreOutCome();
                        }, null);
                    }
                }
            }
        }

        /// <summary>
        /// Hourly retry after a failed update: posts a full automatic update to the UI context
        /// unless the cancel state shows a download running.
        /// </summary>
        private void CallUpdate_TimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (CancelButtonState is false)
            {
                uiCtx.Post(_ =>
                {
                    PerformAutoUpdate().IgnoreOutCome();
                }, null);
            }
        }

        public SelectableMenu Menu { get; set; }

        /// <summary>
        /// Formatted with the current culture's group separators, so 12345 reads 12,345 under an
        /// English culture.
        /// </summary>
        public string TotalNumberOfCorrections => totalCorrectionsCounter.TotalCorrections.ToString("N0");

        /// <summary>
        /// Trims the stored LatestVersion to three parts, so 4.2.7.1234 shows as 4.2.7; a missing
        /// or unparsable value falls back to the installed version.
        /// </summary>
        public string LatestVersion
        {
            get
            {
                if (userSettingsRepository.TryGet(UserSettingKeys.LatestVersion, out string latestVersion))
                {
                    if (Version.TryParse(latestVersion, out var version))
                    {
                        return $"{version.Major}.{version.Minor}.{version.Build}";
                    }
                }
                return InstalledVersion;
            }
        }

        public string InstalledVersion
        {
            get
            {
                var version = assemblyInformation.VersionNumber();

                if (string.IsNullOrWhiteSpace(version))
                {
                    return "0.0.0.0";
                }

                var parsedVersion = new Version(version);

                return $"{parsedVersion.Major}.{parsedVersion.Minor}.{parsedVersion.Build}";
            }
        }

        public DelegateCommand Update { get; private set; }

        public DelegateCommand BuildButton { get; private set; }
        
        /// <summary>
        /// False only when the AutomaticUpdate setting cannot be set and its stored value is false;
        /// a missing value counts as true.
        /// </summary>
        public bool AllowManualUpdate => userSettingsRepository.CanSet(UserSettingKeys.AutomaticUpdate) ||
                                         userSettingsRepository.GetOrDefault(UserSettingKeys.AutomaticUpdate, true);

        private bool upgradeButtonState;

        public bool UpgradeButtonState
        {
            get => upgradeButtonState;
            set
            {
                upgradeButtonState = value;
                OnPropertyChanged(nameof(UpgradeButtonState));
            }
        }

        private bool cancelButtonState;

        public bool CancelButtonState
        {
            get => cancelButtonState;
            set
            {
                cancelButtonState = value;
                OnPropertyChanged(nameof(CancelButtonState));
            }
        }

        private bool checkButtonState;

        public bool CheckButtonState
        {
            get => checkButtonState;
            set
            {
                checkButtonState = value;
                OnPropertyChanged(nameof(CheckButtonState));
            }
        }

        private bool checkButtonEnabled = true;

        public bool CheckButtonEnabled
        {
            get => checkButtonEnabled;
            set
            {
                checkButtonEnabled = value;
                OnPropertyChanged(nameof(CheckButtonEnabled));
            }
        }

        private bool progressBar;

        public bool ProgressBar
        {
            get => progressBar;
            set
            {
                progressBar = value;
                OnPropertyChanged(nameof(ProgressBar));
            }
        }

        private int progress;
        public int Progress
        {
            get => progress;
            set
            {
                progress = value;
                OnPropertyChanged(nameof(Progress));
            }
        }

        private CancellationToken cancellationToken;
        private CancellationTokenSource cancellationTokenSource;
        private SynchronizationContext uiCtx;
        private bool showUpdateInformation;
        private bool isRwAutoCorrect;

        public bool ShowUpdateInformation
        {
            get => showUpdateInformation;
            set
            {
                showUpdateInformation = value;
                OnPropertyChanged(nameof(ShowUpdateInformation));
            }
        }

        /// <summary>
        /// Wraps ButtonStateChange so the same handler serves every button state.
        /// </summary>
        private DelegateCommand ButtonStatusChange()
        {
            return new DelegateCommand(ButtonStateChange);
        }

        /// <summary>
        /// Async void because it is a command handler. In the upgrade state it resets progress and
        /// downloads; in the cancel state it flips the flags back to upgrade before cancelling the
        /// current token source, so the button changes at once; otherwise it runs a server check
        /// with the error dialog.
        /// </summary>
        private async void ButtonStateChange(object o)
        {
            if (UpgradeButtonState)
            {
                // Writes the field, so no Progress notification is raised until the next report.
                progress = 0;
                cancellationTokenSource = new CancellationTokenSource();
                cancellationToken = cancellationTokenSource.Token;
                await DoUpdate();
            }
            else if(CancelButtonState)
            {
                UpdateButtonState();
                cancellationTokenSource.Cancel();
            }
            else
            {
                CheckForUpdatesButtonState();
                // Keeps the check from being started again until the continuation re-enables it.
                CheckButtonEnabled = false;
                Func<Task> showdialog = () => shell.ShowDialog(ResourceFormatStringCommands.UpdateErrorTitle(), ResourceFormatStringCommands.UpdateErrorRetrivingServerVersion(), new DialogAction(ResourceFormatStringCommands.UpdateErrorOk(), () => { }));
                // The continuation runs on the UI scheduler whatever the check's outcome and reads
                // updateTask.Exception instead of awaiting it, so a failed check, whose dialog
                // InitaliseUpdate already showed, does not escape this handler. A successful check
                // that found nothing shows the up-to-date dialog; one that found an update starts
                // the download at once.
                await InitaliseUpdate(globalAutoCorrectUpdater, showdialog)
                    .ContinueWith(async updateTask =>
                                                    {
                                                        CheckButtonEnabled = true;
                                                        if (CheckButtonState)
                                                        {
                                                            if (updateTask.Exception == null)
                                                            {
                                                                await ShowUpToDateDialog();
                                                            }
                                                        }
                                                        else if (UpgradeButtonState)
                                                        {
                                                            cancellationTokenSource = new CancellationTokenSource();
                                                            cancellationToken = cancellationTokenSource.Token;
                                                            await DoUpdate();
                                                        }
                                                    }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
            }

        }

        private async Task ShowUpToDateDialog()
        {
            await shell.ShowDialog(ResourceFormatStringCommands.UpdateCheckButtonPromptTitle(),
                ResourceFormatStringCommands.UpdateCheckButtonPromptMessage(), new DialogAction(
                    ResourceFormatStringCommands.UpdateCheckButtonPromptButton(), () => { }));
        }

        /// <summary>
        /// Disables both commands, then gives the updater a confirmation callback that re-enables
        /// them before asking the user. Cancellation leaves updateResult null, so no error dialog
        /// appears; success, failure or cancel all end in the upgrade state.
        /// </summary>
        private async Task DoUpdate()
        {
            Update.SetCanExecute(false);
            BuildButton.SetCanExecute(false);
            Func<Task<bool>> confirmationDialog = () =>
            {
                Update.SetCanExecute(true);
                BuildButton.SetCanExecute(true);
                return shell.ShowConfirmDialog(ResourceFormatStringCommands.AutoUpdaterTitle(),
                                        ResourceFormatStringCommands.AutoUpdaterBodyText(),
                                        ResourceFormatStringCommands.Yes(),
                                        ResourceFormatStringCommands.No());
            };

            UpdateResult updateResult = null;
            try
            {
                // A new source per run, so the cancel state cancels only the download started
                // here.
                cancellationTokenSource = new CancellationTokenSource();
                cancellationToken = cancellationTokenSource.Token;
                updateResult = await globalAutoCorrectUpdater.Update(confirmationDialog, cancellationTokenSource.Token);
            }
            catch (OperationCanceledException)
            {
                // Swallow - will be disposed for a new one the next time the user tries to udpate
            }

            Update.SetCanExecute(true);
            BuildButton.SetCanExecute(true);
            if (updateResult != null && !updateResult.WasSuccesful)
            {
                await shell.ShowDialog(ResourceFormatStringCommands.UpdateErrorTitle(), updateResult.ErrorMessage, new DialogAction(ResourceFormatStringCommands.UpdateErrorOk(), () => { }));
            }
            UpdateButtonState();
        }
        
        /// <summary>
        /// Automatic counterpart of DoUpdate: it returns null when automatic updates are off,
        /// otherwise records the server's latest version, downloads, reports failures and arms a
        /// timer chosen by the result's ErrorRetrySeverity.
        /// </summary>
        private async Task<UpdateResult> PerformAutoUpdate()
        {
            Func<Task<bool>> confirmationDialog = () =>
            {
                return shell.ShowConfirmDialog(
                    ResourceFormatStringCommands.AutoUpdaterTitle()
                    , ResourceFormatStringCommands.AutoUpdaterBodyText(),
                    ResourceFormatStringCommands.Yes(), ResourceFormatStringCommands.No());
            };
            
            if(!CheckIsAutoUpdateEnabled())
            {
                return null;
            }
            // Starts as an empty result so a cancelled download still has a value for the severity
            // switch below.
            var updateResult = new UpdateResult();
            
            string lastVersion = await softwareUpgradeRepository.GetLatestVersion();
            userSettingsRepository.Set(UserSettingKeys.LatestVersion, lastVersion);
            OnPropertyChanged(nameof(LatestVersion));
            cancellationTokenSource = new CancellationTokenSource();
            cancellationToken = cancellationTokenSource.Token;
            try
            {
                updateResult = await globalAutoCorrectUpdater.Update(() => confirmationDialog(), cancellationTokenSource.Token);
            }
            catch (OperationCanceledException)
            {
                // Swallow - will be disposed for a new one the next time the user tries to udpate
            }

            if (updateResult != null && !updateResult.WasSuccesful)
            {
                await shell.ShowDialog(ResourceFormatStringCommands.UpdateErrorTitle(), updateResult.ErrorMessage, new DialogAction(ResourceFormatStringCommands.UpdateErrorOk(), () => { }));
            }
           
            // Hourly arms failedTimer, Daily arms retryTimer, anything else stops failedTimer and
            // arms retryTimer; each path ends in the upgrade state.
            switch (updateResult.ErrorRetrySeverity)
            {
                case RetrySeverity.Hourly:
                    failedTimer.Start();
                    UpdateButtonState();
                    break;
                case RetrySeverity.Daily:
                    retryTimer.Start();
                    UpdateButtonState();
                    break;
                default:
                    failedTimer.Stop();
                    retryTimer.Start();
                    UpdateButtonState();
                    break;
            }

            return updateResult;
        }

        /// <summary>
        /// A missing AutomaticUpdate setting disables updates; otherwise only a value whose text
        /// equals UserDatabase.FalseValue under a current-culture comparison does.
        /// </summary>
        private bool CheckIsAutoUpdateEnabled()
        {
            if (this.userSettingsRepository.TryGet(UserSettingKeys.AutomaticUpdate, out object updateSetting) is false)
            {
                return false;
            }
            if (String.Compare(updateSetting.ToString(), UserDatabase.FalseValue, StringComparison.CurrentCulture) == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each of the three presets sets exactly one of the Upgrade, Cancel and Check flags; only
        /// the updating preset shows the progress bar.
        /// </summary>
        private void UpdateButtonState()
        {
            UpgradeButtonState = true;
            CancelButtonState = false;
            CheckButtonState = false;
            ProgressBar = false;
        }

        private void CheckForUpdatesButtonState()
        {
            UpgradeButtonState = false;
            CancelButtonState = false;
            CheckButtonState = true;
            ProgressBar = false;
        }

        private void UpdatingButtonStatus()
        {
            UpgradeButtonState = false;
            CancelButtonState = true;
            CheckButtonState = false;
            ProgressBar = true;
        }

        /// <summary>
        /// Scales the fraction to a percentage: 0.437 becomes 43.7, below Maximum, so the updating
        /// state shows with Progress 43 after truncation; 1.0 becomes 100 and returns the button to
        /// the check state.
        /// </summary>
        private void ProgressIndicatorOnProgressChanged(object sender, double d)
        {
            d *= 100;
            if (d < Maximum)
            {
                UpdatingButtonStatus();
                Progress = (int)d;
            }
            else
            {
                CheckForUpdatesButtonState();
            }
        }

        /// <summary>
        /// Returns with the flags unchanged when isRwAutoCorrect is set. If the server check
        /// throws, it awaits the optional dialog and rethrows, again leaving the flags as they
        /// were; on success it clears them and sets Check or Upgrade from the result.
        /// </summary>
        private async Task InitaliseUpdate(IGlobalAutoCorrectUpdater globalAutoCorrectUpdater, Func<Task> showdialog)
        {
            bool updateRequired = false;

            try
            {
                if (isRwAutoCorrect)
                {
                    return;
                }

                updateRequired = await globalAutoCorrectUpdater.IsUpdateRequired();
            }
            catch (Exception)
            {
                if (showdialog != null)
                {
                    await showdialog.Invoke();
                }
                throw;
            }
            

            OnPropertyChanged(nameof(LatestVersion));

            UpgradeButtonState = false;
            CancelButtonState = false;
            CheckButtonState = false;
            // The field, not the property, so no ProgressBar notification is raised here.
            progressBar = false;

            if (updateRequired is false)
            {
                CheckButtonState = true;
            }
            else
            {
                UpgradeButtonState = true;
            }
            OnPropertyChanged(nameof(CheckButtonState));
            OnPropertyChanged(nameof(UpgradeButtonState));
        }
    }

    /// <summary>
    /// One row of the correction log, with the filter and source flattened to their names.
    /// </summary>
    public class AttemptedCorrectionLogEntry
    {
        public bool CorrectionMade { get; set; }
        public string Input { get; set; }
        public string Output { get; set; }
        public string CorrectionSource { get; set; }
        public string FailedFilter { get; set; }
        public string ActiveProcessName { get; set; }
    }

    /// <summary>
    /// Keeps an observable log of correction attempts, tagging each with the process of the most
    /// recently reported active window.
    /// </summary>
    internal class LoggerViewModel : ViewModel
    {
        private AutoCorrect autoCorrect;
        public ObservableCollection<AttemptedCorrectionLogEntry> AttemptedCorrections { get; }
        /// <summary>
        /// Stays Unknown until the first active-window change is reported.
        /// </summary>
        private string currentProcessName = "Unknown";

        public LoggerViewModel(AutoCorrect autoCorrect, IActiveWindowMonitor activeWindowMonitor)
        {
            this.autoCorrect = autoCorrect;
            AttemptedCorrections = new ObservableCollection<AttemptedCorrectionLogEntry>();
            autoCorrect.AttemptedCorrection += LogAttemptedCorrection;
            activeWindowMonitor.ActiveWindowHasChanged += (s,e) => currentProcessName = e.ProcessName;
        }

        private void LogAttemptedCorrection(object o, Core.Notifications.AttemptedCorrectionsEventArgs args)
        {
            // Posting through the inherited SynchronizationContext moves the collection change
            // onto that context; the process name is read when the posted work runs, not when the
            // attempt was raised.
            SynchronizationContext.Post(_ =>
            {
                AttemptedCorrections.Add(new AttemptedCorrectionLogEntry()
                {
                    CorrectionMade = args.CorrectionMade,
                    FailedFilter = args.FailedFilter?.Name,
                    CorrectionSource = args.CorrectionSource?.Name,
                    Input = args.IncorrectWord,
                    Output = args?.CorrectedWord,
                    ActiveProcessName = currentProcessName
                });
            }, null);
        }
    }
}
