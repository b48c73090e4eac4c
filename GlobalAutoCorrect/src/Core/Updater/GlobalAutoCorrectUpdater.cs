/*
 * Checks a download server for a newer build, asks the user to confirm, downloads the installer to
 * a temporary file, verifies it, and hands it to a runner. By default the runner starts the
 * installer and shuts the WPF application down. IsUpdateRequired fetches the server version and
 * caches it in latestServerVersion, which Update later records in user settings, so Update depends
 * on that call having run first. Outcomes come back as UpdateResult values carrying a retry
 * severity, except a declined confirmation or a cancelled download, which surface as
 * OperationCanceledException. Downloads that fail or can't be verified are deleted before
 * returning.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using GlobalAutoCorrect.Core.Certificate;
using GlobalAutoCorrect.Core.Logging;
using GlobalAutoCorrect.Core.SystemInformation;
using GlobalAutoCorrect.Core.UserSettings;
using GlobalAutoCorrect.Resources;
using MVVM;

namespace GlobalAutoCorrect.Core.Updater
{
    internal class GlobalAutoCorrectUpdater : IGlobalAutoCorrectUpdater
    {
        private readonly ISoftwareUpgradeRepository softwareUpgradeRepository;
        private readonly IObservableUserSettingsRepository userSettingsRepository;
        private readonly string msiDownloadPath;
        /// <summary>
        /// The repository uses this to report download progress as a fraction from 0 to 1.
        /// </summary>
        private readonly Progress<double> progressIndicator;
        private readonly ICertificateVerification certificateVerification;
        private readonly IAssemblyInformation assemblyInformation;
        /// <summary>
        /// IsUpdateRequired sets this once the server returns a parsable version, and Update reads
        /// it when recording the prompted and latest versions.
        /// </summary>
        private string latestServerVersion;
        private static string serverBackupVerificationString = "7823gr82q3g87rgq283g7482q^%$%^456845w84tw387thg34th3w845345�$%�$%�$*%";
        private string serverBackupVerificationUrl = "https://downloads.example/GAC_Win_novalidate.txt";

        public GlobalAutoCorrectUpdater(ISoftwareUpgradeRepository softwareUpgradeRepository, IObservableUserSettingsRepository userSettingsRepository, Progress<double> progressIndicator)
            : this(softwareUpgradeRepository, userSettingsRepository, progressIndicator, new CertificateVerification(), new AssemblyInformation())
        {
        }

        public GlobalAutoCorrectUpdater(ISoftwareUpgradeRepository softwareUpgradeRepository, IObservableUserSettingsRepository userSettingsRepository, Progress<double> progressIndicator, string serverBackupVerificationUrl)
            : this(softwareUpgradeRepository, userSettingsRepository, progressIndicator)
        {
            // A null URL keeps the field's initial value.
            this.serverBackupVerificationUrl = serverBackupVerificationUrl ?? this.serverBackupVerificationUrl;
        }

        public GlobalAutoCorrectUpdater(ISoftwareUpgradeRepository softwareUpgradeRepository, 
            IObservableUserSettingsRepository userSettingsRepository, 
            Progress<double> progressIndicator,
            ICertificateVerification certificateVerification, IAssemblyInformation assemblyInformation)
        {
            if (softwareUpgradeRepository == null)
            {
                throw new ArgumentNullException(nameof(softwareUpgradeRepository));
            }
            if (userSettingsRepository == null)
            {
                throw new ArgumentNullException(nameof(userSettingsRepository));
            }
            if (progressIndicator == null)
            {
                throw new ArgumentNullException(nameof(progressIndicator));
            }
            if (certificateVerification == null)
            {
                throw new ArgumentNullException(nameof(certificateVerification));
            }
            if (assemblyInformation == null)
            {
                throw new ArgumentNullException(nameof(assemblyInformation));
            }
            this.softwareUpgradeRepository = softwareUpgradeRepository;
            this.userSettingsRepository = userSettingsRepository;
            this.progressIndicator = progressIndicator;
            this.certificateVerification = certificateVerification;
            this.assemblyInformation = assemblyInformation;
        }

        /// <summary>
        /// The default runner launches the downloaded file and shuts down the current WPF
        /// application, so a successful Update through this overload ends the app.
        /// </summary>
        public async Task<UpdateResult> Update(Func<Task<bool>> confirmInstallation, CancellationToken ct)
        {
            return await Update(confirmInstallation, ct, downloadPath =>
            {
                Process.Start(downloadPath);
                System.Windows.Application.Current.Shutdown();
            }).ConfigureAwait(false);
        }

        public async Task<UpdateResult> Update(Func<Task<bool>> confirmInstallation, CancellationToken ct, Action<string> runProcess)
        {
            try
            {
                // A server version that doesn't parse also counts as no update required, and the
                // call reports success.
                if (!await IsUpdateRequired())
                {
                    return new UpdateResult();
                }
            }
            catch (ServerVersionException e)
            {
                LogProvider.Log(LogLevel.Error, "Error retrieving server version! - " + e.Message, "Update", "ServerVersion");
                // A missing server version is retried daily rather than hourly.
                return new UpdateResult(ResourceFormatStringCommands.UpdateErrorRetrivingServerVersion(), RetrySeverity.Daily);
            }
            // The version is recorded before asking, so the one the user was offered is stored
            // even if they decline.
            userSettingsRepository.Set(UserSettingKeys.LastPromptedVersion, latestServerVersion);
            var proceedWithInstallation = await confirmInstallation();
            if (!proceedWithInstallation)
            {
                // Declining is reported by exception rather than by an UpdateResult, so callers
                // must catch OperationCanceledException.
                throw new OperationCanceledException();
            }
            // GetRandomFileName yields an 8.3 name such as abcd1234.xyz. Prefixing GAC and
            // dropping the extension gives GACabcd1234, and appending .exe gives a fresh
            // executable path in the temp folder.
            String downloadPath = Path.Combine(Path.GetTempPath(),
                Path.GetFileNameWithoutExtension("GAC" + Path.GetRandomFileName()) + ".exe");
            try
            {
                // DownloadMsi already deletes the file on cancellation, so the TryDelete in the
                // cancellation handler finds no file and returns.
                await DownloadMsi(downloadPath, ct);
            }
            catch (OperationCanceledException)
            {
                LogProvider.Log(LogLevel.Error, "Error downloading update msi - cancelled by user", "Update", "download");
                TryDelete(downloadPath);
                throw;
            }
            catch (Exception e)
            {
                // Any other download failure, such as a non-success HTTP status or a missing
                // content length from the repository, yields an hourly retry.
                LogProvider.Log(LogLevel.Error, "Error downloading update msi - "+e.Message, "Update", "download");
                TryDelete(downloadPath);
                return new UpdateResult(ResourceFormatStringCommands.UpdateErrorDownloadingLatestVersion(), RetrySeverity.Hourly);
            }

            // The version is fetched again only when no version was cached earlier in this call.
            if (string.IsNullOrWhiteSpace(latestServerVersion))
            {
                latestServerVersion = await softwareUpgradeRepository.GetLatestVersion();
            }
            userSettingsRepository.Set(UserSettingKeys.LatestVersion, latestServerVersion);

            // When the certificate check fails, the server-side backup check decides instead, and
            // its HTTP failures count as not verified.
            var wasVerified = certificateVerification.CheckCertificateOnMsi(downloadPath);
            if (!wasVerified)
            {
                wasVerified = await ServerVerificationBackup();
            }
            if (wasVerified)
            {
                try
                {
                    // If the runner throws, the file is removed and an hourly retry is reported.
                    // On success the file is left in place for the started process.
                    runProcess(downloadPath);
                }
                catch (Exception e)
                {
                    TryDelete(downloadPath);
                    return new UpdateResult(ResourceFormatStringCommands.UpdateErrorWhileRunningNewMsi(),
                        RetrySeverity.Hourly);
                }
                return new UpdateResult();
            }
            LogProvider.Log(LogLevel.Error, "Downloaded update could not be verified! Removing. Filename: "+downloadPath, "Update", "Rollback");
            TryDelete(downloadPath);
            return new UpdateResult(ResourceFormatStringCommands.UpdateErrorCertificateVerification(), RetrySeverity.Daily);
        }


        /// <summary>
        /// File.OpenWrite creates the file, or opens it without truncating. The using block closes
        /// the handle before the catch runs, so TryDelete can remove the partial file. Exceptions
        /// other than cancellation propagate to the caller untouched.
        /// </summary>
        public async Task DownloadMsi(string downloadFilename, CancellationToken ct)
        {
            try
            {
                using (Stream downloadTarget = File.OpenWrite(downloadFilename))
                {
                    await softwareUpgradeRepository.DownloadLatestVersion(downloadTarget, progressIndicator, ct)
                        .ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException)
            {
                TryDelete(downloadFilename);
                throw;
            }
        }

        /// <summary>
        /// Removal is best-effort: a missing file is a no-op and any deletion error is swallowed,
        /// so cleanup never replaces the outcome being reported.
        /// </summary>
        static void TryDelete(string downloadFilename)
        {
            try
            {
                if (!File.Exists(downloadFilename))
                {
                    return;
                }
                File.Delete(downloadFilename);
            }
            catch (Exception)
            {
                //Intentionally left blank.
            }
        }

        public async Task<bool> IsUpdateRequired()
        {
            string usersVersionNumber = assemblyInformation.VersionNumber();
            string serverVersionNumber = await softwareUpgradeRepository.GetLatestVersion();
            if (string.IsNullOrWhiteSpace(serverVersionNumber))
            {
                throw new ServerVersionException();
            }
            Version serverVersion;
            if (!Version.TryParse(serverVersionNumber, out serverVersion))
            {
                return false;
            }
            // The version is stored before the comparison, so the latest server version is
            // recorded even when no update is needed.
            userSettingsRepository.Set(UserSettingKeys.LatestVersion, serverVersionNumber);
            latestServerVersion = serverVersionNumber;
            var usersVersion = new Version(usersVersionNumber);
            return serverVersion.CompareTo(usersVersion) > 0;
        }

        /// <summary>
        /// Downloads a text document from serverBackupVerificationUrl and reports whether it equals
        /// serverBackupVerificationString exactly, using an ordinal, case-sensitive comparison.
        /// Only HttpRequestException becomes false, and other failures propagate.
        /// </summary>
        private async Task<bool> ServerVerificationBackup()
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    var serverVerification = (await httpClient.GetStringAsync(serverBackupVerificationUrl).ConfigureAwait(false));
                    return string.Equals(serverVerification ,serverBackupVerificationString);
                }
            }
            catch (HttpRequestException)
            {
                return false;
            }
        }

    }

    /// <summary>
    /// Describes the outcome of an update attempt. The parameterless constructor means success,
    /// with no message and a null retry severity, while the other carries a message and how soon to
    /// retry.
    /// </summary>
    public class UpdateResult
    {
        public UpdateResult()
        {
            this.WasSuccesful = true;
        }

        public UpdateResult(FormatStringCommand errorMessage, RetrySeverity errorRetrySeverity)
        {

            this.ErrorMessage = errorMessage;
            this.ErrorRetrySeverity = errorRetrySeverity;
            this.WasSuccesful = false;
        }

        public FormatStringCommand ErrorMessage { get; set; }
        public bool WasSuccesful { get; set; }
        public RetrySeverity? ErrorRetrySeverity { get; set; }
    }
}
