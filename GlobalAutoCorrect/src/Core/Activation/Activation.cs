/*
 * Decides at startup whether the product runs under a valid serial, a trial or neither, and keeps
 * the serial's online activation and renewal going afterwards. Activation reads the serial from
 * the registry and checks it against the checksum sets. Without a valid serial it shows a trial or
 * expired prompt. Otherwise it activates once, when no activation date is stored, and then renews.
 * SerialNumberActivation calls the activation client, stores the activation and renewal dates in
 * user settings, and drives two timers: the hourly one raises ShortTryAuthenticateEvent and the
 * renewal one raises LongAuthenticateEvent. Activation hooks retry handlers onto those events, and
 * any 409 answer shows a dialog and then closes the application.
 */
using GlobalAutoCorrect.Core.Logging;
using GlobalAutoCorrect.Core.UserSettings;
using GlobalAutoCorrect.Resources;
using GlobalAutoCorrect.UI.MVVM;
using GlobalAutoCorrect.UI.ViewModels;
using GlobalAutoCorrect.UI.ViewModels.Trial;
using MVVM;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;

namespace GlobalAutoCorrect.Core.Activation
{
    /// <summary>
    /// Runs the startup licence decision and owns the event handlers that retry activation and
    /// renewal when the timers in SerialNumberActivation fire.
    /// </summary>
    internal class Activation : IActivation
    {
        private readonly IUserSettingsRepository userSettingsRepository;
        private readonly ISerialActivation serialActivation;
        private readonly IShowDialog shell;
        private ITrial trial;
        private readonly IRegistryValues userRegistry;
        /// <summary>
        /// Checksum sets handed to serialNumberChecker; the serial is valid if it matches any one
        /// of them.
        /// </summary>
        private readonly System.Collections.Generic.List<ISerialCheckers> listOfserialNumberCheckers;
        private readonly ISerialNumberChecker serialNumberChecker;
        private readonly IVisualize visualize;
        /// <summary>
        /// Invoked by every prompt this class shows, and directly after the 409 dialog closes.
        /// </summary>
        private readonly Action closeApplication;

        /// <summary>
        /// Every dependency is required, and each null argument throws ArgumentNullException with
        /// its own name.
        /// </summary>
        public Activation(ISerialActivation serialActivation,
                            IUserSettingsRepository userSettingsRepository,
                            IShowDialog shell,
                            ITrial trial,
                            IRegistryValues userRegistry,
                            System.Collections.Generic.List<ISerialCheckers> listOfserialNumberCheckers,
                            ISerialNumberChecker serialNumberChecker,
                            IVisualize visualize,
                            Action closeApplication)
        {
            if (serialActivation == null)
            {
                throw new ArgumentNullException(nameof(serialActivation));
            }

            if (userSettingsRepository == null)
            {
                throw new ArgumentNullException(nameof(userSettingsRepository));
            }

            if (shell == null)
            {
                throw new ArgumentNullException(nameof(shell));
            }

            if (trial == null)
            {
                throw new ArgumentNullException(nameof(trial));
            }

            if (userRegistry == null)
            {
                throw new ArgumentNullException(nameof(userRegistry));
            }

            if (listOfserialNumberCheckers == null)
            {
                throw new ArgumentNullException(nameof(listOfserialNumberCheckers));
            }

            if (serialNumberChecker == null)
            {
                throw new ArgumentNullException(nameof(serialNumberChecker));
            }

            if (visualize == null)
            {
                throw new ArgumentNullException(nameof(visualize));
            }

            if (closeApplication == null)
            {
                throw new ArgumentNullException(nameof(closeApplication));
            }

            this.serialActivation = serialActivation;
            this.userSettingsRepository = userSettingsRepository;
            this.shell = shell;
            this.trial = trial;
            this.userRegistry = userRegistry;
            this.listOfserialNumberCheckers = listOfserialNumberCheckers;
            this.serialNumberChecker = serialNumberChecker;
            this.visualize = visualize;
            this.closeApplication = closeApplication;
        }

        /// <summary>
        /// Takes the trial path when the registry serial is missing or fails its checksum. Takes
        /// the activation path otherwise. The method returns once the first dialog or network round
        /// has run, and later retries happen through the subscribed event handlers.
        /// </summary>
        public async Task Activate()
        {

            var validSerial = false;
            // validSerial stays false when the registry has no serial, so the empty case never
            // reaches the checksum checker.
            var serial = this.CheckValidityOfSerialInRegistry(out validSerial);
            if (!validSerial || string.IsNullOrWhiteSpace(serial))
            {
                LogProvider.Log(LogLevel.Verbose, "[Activation] serial is false, null, or whitespace", "Activation", "Check", "Activate");
                // Throws when no install date is recorded, so having neither a serial nor an
                // install date ends Activate with an exception instead of a prompt.
                var installDateTime = this.RegistryInstallDateTime();
                int daysLeftInTrial = 0;
                if (trial.CheckInTrial(installDateTime, out daysLeftInTrial))
                {
                    LogProvider.Log(LogLevel.Verbose, $"[Activation] In trial with {daysLeftInTrial}, exiting", "Activation", "Check", "Activate");

                    // The return keeps the expired prompt below from also being shown while trial
                    // days remain.
                    this.visualize.ShowModalDialog(new TrialSerialNumberPromptWithDaysLeftViewModel(daysLeftInTrial, this.closeApplication));

                    return;
                }
                LogProvider.Log(LogLevel.Verbose, "[Activation] Exiting - noserialnotrial", "Activation", "Check", "Activate");
                this.visualize.ShowModalDialog(new TrialSerialNumberPromptWhenExpiredViewModel(this.closeApplication));
            }
            else
            {

                var activationDate = "";

                // An activation date is only written by a 200 or 201 activation answer, so a
                // product that was activated earlier skips straight to renewal.
                if (!this.userSettingsRepository.TryGet(UserSettingKeys.ActivationDate, out activationDate))
                {
                    await this.ActivateProduct();
                }
                // Runs even when activation just failed. In that case no renewal date has been
                // stored, TryRenew returns null, neither status branch matches, and only the
                // long-interval handler gets subscribed.
                await this.RenewProduct();
            }
        }

        /// <summary>
        /// Logs the event and shows a modal prompt with the caller's message and the
        /// close-application action.
        /// </summary>
        public void InvalidLicenseType(string errorMsg)
        {
            LogProvider.Log(LogLevel.Event, "Invalid licence type", string.Empty, string.Empty, nameof(this.InvalidLicenseType));
            this.visualize.ShowModalDialog(new InvalidLicenseTypeToRunRwAutoCorrectViewModel(this.closeApplication, errorMsg));
        }

        /// <summary>
        /// Returns the raw registry value even when it fails the checksum, and reports validity
        /// through the out parameter.
        /// </summary>
        private string CheckValidityOfSerialInRegistry(out bool validSerial)
        {
            string serial = this.userRegistry.GetValue(RegistryValue.Serial);
            validSerial = false;
            if (!String.IsNullOrEmpty(serial))
            {
                validSerial = this.CheckSerialNumber(serial);
            }
            return serial;
        }

        /// <summary>
        /// Expects the registry install date as eight digits in year, month, day order. A missing
        /// value throws ArgumentNullException, and any other layout makes ParseExact throw
        /// FormatException.
        /// </summary>
        private DateTime RegistryInstallDateTime()
        {

            var installDate = this.userRegistry.GetValue(RegistryValue.InstallDate);
            if (installDate == null)
            {
                throw new ArgumentNullException(nameof(installDate));
            }
            return DateTime.ParseExact(installDate, "yyyyMMdd", CultureInfo.CurrentCulture);
        }

        private bool CheckSerialNumber(string serialNumber)
        {
            return this.serialNumberChecker.CheckSerialNumberMatchedChecksum(this.listOfserialNumberCheckers, serialNumber);
        }

        /// <summary>
        /// Tries a renewal now, or only schedules one if the stored date is not yet due, then wires
        /// the handlers that react to later timer ticks.
        /// </summary>
        private async Task RenewProduct()
        {
            var result = await this.serialActivation.TryRenew();
            if (result?.StatusCode == 409)
            {
                await ShowUnautherisedDialog(this.shell, result.Message);
            }
            else if (result?.StatusCode == 0 && result?.State == ActivationState.Invalid)
            {
                // Code 0 with Invalid is the untouched default response, which TryRenew returns
                // when the client call threw; that path also started the hourly timer, whose ticks
                // reach ShortRenewAuthenticateEvent.
                this.serialActivation.ShortTryAuthenticateEvent += this.ShortRenewAuthenticateEvent;
            }
            // Subscribed for every result, including null and 409, so each tick of the renewal
            // timer triggers another renewal attempt.
            this.serialActivation.LongAuthenticateEvent += this.RenewAuthenticateEvent;
        }

        /// <summary>
        /// Hourly retry of a failed renewal; it is async void because it is an event handler. On
        /// success it unsubscribes itself, because ProcessRenewResponseMessage has already stored
        /// the new renewal date. A not-yet-due answer (code 0, Valid) leaves it subscribed.
        /// </summary>
        private async void ShortRenewAuthenticateEvent(object sender, bool b)
        {
            var result = await this.serialActivation.TryRenew();
            if (result?.StatusCode == 409)
            {
                await ShowUnautherisedDialog(this.shell, result.Message);
            }
            else if (result?.StatusCode == 200 || result?.StatusCode == 201)
            {
                this.serialActivation.ShortTryAuthenticateEvent -= this.ShortRenewAuthenticateEvent;
            }
        }

        /// <summary>
        /// Handles the renewal timer tick. A failure with no response falls back to hourly retries,
        /// and a success rearms the renewal timer through SetRenewDateTime.
        /// </summary>
        private async void RenewAuthenticateEvent(object sender, bool b)
        {
            var result = await this.serialActivation.TryRenew();
            if (result?.StatusCode == 409)
            {
                await ShowUnautherisedDialog(this.shell, result.Message);
            }
            else if (result?.StatusCode == 0 && result?.State == ActivationState.Invalid)
            {
                this.serialActivation.ShortTryAuthenticateEvent += this.ShortRenewAuthenticateEvent;
            }

            else if (result?.StatusCode == 200 || result?.StatusCode == 201)
            {
                this.serialActivation.SetRenewDateTime();
            }
        }

        /// <summary>
        /// First-time activation. Any code other than 200, 201 or 409, including 0 when the client
        /// call threw, subscribes the hourly retry handler.
        /// </summary>
        private async Task ActivateProduct()
        {
            var result = await this.serialActivation.TryActivate();
            if (result?.StatusCode == 409)
            {
                await ShowUnautherisedDialog(this.shell, result.Message);
            }

            else if (result?.StatusCode != 200 && result?.StatusCode != 201)
            {
                this.serialActivation.ShortTryAuthenticateEvent += this.ActivationTryAuthenticateEvent;
            }
        }

        /// <summary>
        /// Hourly retry of a failed activation. It unsubscribes itself on success, after
        /// ProcessActivationResponseMessage has stored the activation date and the first renewal
        /// date.
        /// </summary>
        private async void ActivationTryAuthenticateEvent(object sender, bool b)
        {
            var result = await this.serialActivation.TryActivate();
            if (result?.StatusCode == 409)
            {
                await ShowUnautherisedDialog(this.shell, result.Message);
            }
            else if (result?.StatusCode == 200 || result?.StatusCode == 201)
            {
                this.serialActivation.ShortTryAuthenticateEvent -= this.ActivationTryAuthenticateEvent;
            }
        }

        /// <summary>
        /// Shows the server's message with a button to run the registration tool and a close
        /// button. It waits for the dialog and then closes the application, whichever button was
        /// used.
        /// </summary>
        private async Task ShowUnautherisedDialog(IShowDialog shell, string message)
        {
            await shell.ShowDialog(ResourceFormatStringCommands.ClientActivationHeader(),
                                   new FormatStringCommand(message),
                                   new DialogAction(ResourceFormatStringCommands.ClientActivationEnterSerial(), () =>
                                   {
                                       // Path.Combine appends "..\GacRegister.exe" to the
                                       // assembly's file path. Building an absolute Uri collapses
                                       // the "..", so the result is a file URI for GacRegister.exe
                                       // in the assembly's own folder.
                                       string path = new Uri(Path.Combine(this.GetType().Assembly.Location, @"..\GacRegister.exe"), UriKind.Absolute).ToString();
                                       try
                                       {
                                           System.Diagnostics.Process.Start(path);
                                       }
                                       catch (Win32Exception)
                                       {
                                           // A launch failure is swallowed, and the application
                                           // still closes after the dialog.
                                           return;
                                       }
                                   }),
                                 new DialogAction(ResourceFormatStringCommands.ClientActivationCloseButton(), () => { return; }));

            this.closeApplication.Invoke();
        }
    }

    /// <summary>
    /// Performs the activation and renewal calls, records their dates, and converts timer ticks
    /// into the two events that Activation listens to.
    /// </summary>
    public class SerialNumberActivation : ISerialActivation
    {
        private readonly Client.IGactivationClient client;
        private readonly UserSettings.IUserSettingsRepository userSettingsRepo;
        private readonly IRegistryValues registry;
        private readonly IClock clock;
        /// <summary>
        /// Renewal timer; StartTimerForElapsedTime sets its interval to the time left until the
        /// stored renewal date.
        /// </summary>
        private readonly IGacTimer weeklyTimer;
        private readonly IActivationCustomerData activateCutsomerData;
        /// <summary>
        /// Started whenever an activation or renewal answer is neither a success nor 409, so that
        /// hourly ticks drive retries.
        /// </summary>
        private readonly IGacTimer hourlyTimer;
        private readonly string url;
        /// <summary>
        /// How far ahead each new renewal date is set, and also the furthest a stored renewal date
        /// may lie in the future before TryRenew treats it as suspect and renews at once.
        /// </summary>
        private readonly TimeSpan lapsedRenewalTime;

        /// <summary>
        /// The empty initial delegate means raising the event never hits null, even after every
        /// real handler has unsubscribed.
        /// </summary>
        public event EventHandler<bool> ShortTryAuthenticateEvent = (a, b) => { };

        public event EventHandler<bool> LongAuthenticateEvent = (a, b) => { };


        /// <summary>
        /// Builds its own activation client, system clock and customer data, and rejects a blank
        /// url. Both constructors subscribe the timers to the methods that raise the two events.
        /// </summary>
        public SerialNumberActivation(IUserSettingsRepository userSettingsRepository,
                                      IGacTimer initialAuthoriseTimer,
                                      IGacTimer renewAuthoriseTimer,
                                      IRegistryValues userRegistry,
                                      string url,
                                      TimeSpan lapsedRenewalTime)
        {

            if (userSettingsRepository == null)
            {
                throw new ArgumentNullException(nameof(userSettingsRepository));
            }

            if (initialAuthoriseTimer == null)
            {
                throw new ArgumentNullException(nameof(initialAuthoriseTimer));
            }

            if (renewAuthoriseTimer == null)
            {
                throw new ArgumentNullException(nameof(renewAuthoriseTimer));
            }

            if (userRegistry == null)
            {
                throw new ArgumentNullException(nameof(userRegistry));
            }

            if (String.IsNullOrWhiteSpace(url))
            {
                throw new ArgumentNullException(nameof(url));

            }

            this.client = new Client.GactivationClient();
            this.registry = userRegistry;
            this.clock = new SystemClock();
            this.activateCutsomerData = new ActivationCustomerData(this.registry);
            this.userSettingsRepo = userSettingsRepository;
            this.weeklyTimer = renewAuthoriseTimer;
            this.url = url;
            this.lapsedRenewalTime = lapsedRenewalTime;

            this.hourlyTimer = initialAuthoriseTimer;
            this.hourlyTimer.Elapsed += this.OneHourReactivationTimer;
            this.weeklyTimer.Elapsed += this.WeeklyActivationTimer;

        }

        /// <summary>
        /// Takes every collaborator from the caller. Unlike the other constructor, it only rejects
        /// a null url, so an empty url is accepted.
        /// </summary>
        public SerialNumberActivation(Client.IGactivationClient client,
                                      UserSettings.IUserSettingsRepository userSettingsRepo,
                                      IRegistryValues registry,
                                      IClock clock,
                                      IGacTimer initialAuthoriseTimer,
                                      IGacTimer renewAuthoriseTimer,
                                      IActivationCustomerData activateCutsomerData,
                                      string url,
                                      TimeSpan lapsedRenewalTime)
        {

            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            if (userSettingsRepo == null)
            {
                throw new ArgumentNullException(nameof(userSettingsRepo));
            }

            if (registry == null)
            {
                throw new ArgumentNullException(nameof(registry));
            }

            if (clock == null)
            {
                throw new ArgumentNullException(nameof(clock));
            }

            if (renewAuthoriseTimer == null)
            {
                throw new ArgumentNullException(nameof(renewAuthoriseTimer));
            }

            if (activateCutsomerData == null)
            {
                throw new ArgumentNullException(nameof(activateCutsomerData));
            }

            if (initialAuthoriseTimer == null)
            {
                throw new ArgumentNullException(nameof(initialAuthoriseTimer));
            }

            if (url == null)
            {
                throw new ArgumentNullException(nameof(url));

            }
            this.client = client;
            this.userSettingsRepo = userSettingsRepo;
            this.registry = registry;
            this.clock = clock;
            this.weeklyTimer = renewAuthoriseTimer;
            this.activateCutsomerData = activateCutsomerData;
            this.hourlyTimer = initialAuthoriseTimer;
            this.url = url;
            this.lapsedRenewalTime = lapsedRenewalTime;

            this.hourlyTimer.Elapsed += this.OneHourReactivationTimer;
            this.weeklyTimer.Elapsed += this.WeeklyActivationTimer;
        }

        private void WeeklyActivationTimer(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.LongAuthenticateEvent(this, true);
        }

        /// <summary>
        /// Sends the registry serial and the machine data to the activation service, then lets
        /// ProcessActivationResponseMessage record the outcome.
        /// </summary>
        public async Task<GacActivationResponse> TryActivate()
        {
            var activationResponse = new GacActivationResponse();
            var serialNumber = this.registry.GetValue(RegistryValue.Serial);
            // Built outside the try, so a failure here, such as a missing install date, propagates
            // to the caller instead of becoming a failed response.
            var data = this.activateCutsomerData.BuildActivationData();
            try
            {
                // Any client exception is swallowed and leaves the default response (Invalid, code
                // 0), which the processing step treats as a failure and answers by starting the
                // hourly timer.
                activationResponse = await this.client.ActivateSerialNumber(this.url, serialNumber, data);
            }
            catch
            {
            }

            return this.ProcessActivationResponseMessage(activationResponse);
        }

        /// <summary>
        /// Returns null when the product was never activated, a Valid response with code 0 when
        /// renewal is not yet due, and otherwise the processed answer from the renewal service.
        /// </summary>
        public async Task<GacActivationResponse> TryRenew()
        {
            var activationResponse = new GacActivationResponse();

            string renewalDate = null;

            // RenewalDate is written only by SetRenewDateTime, so its absence means no activation
            // or renewal has succeeded yet.
            if (!this.userSettingsRepo.TryGet(UserSettingKeys.RenewalDate, out renewalDate))
            {
                return null;
            }
            // Renews at once when the stored date is unreadable, already past, or further ahead
            // than lapsedRenewalTime. For example, with a seven-day lapse, a date three days ahead
            // is kept and scheduled, while a date ten days ahead or one day past triggers a
            // renewal now.
            if (!DateTime.TryParse(renewalDate, out var dateTime)  || dateTime < this.clock.Now || dateTime > this.clock.Now.Add(this.lapsedRenewalTime))
            {

                var data = this.activateCutsomerData.BuildActivationData();

                var serialNumber = this.registry.GetValue(RegistryValue.Serial);

                try
                {
                    activationResponse = await this.client.RenewSerialNumber(this.url, serialNumber, data);
                    if (activationResponse.State == ActivationState.Invalid)
                    {
                        // Replaces the server's message with the localized invalid-serial text
                        // that names the serial.
                        activationResponse.Message = ResourceFormatStringCommands.InvalidSerialMessage(serialNumber).ToString();
                    }
                }
                catch
                {
                }
                return this.ProcessRenewResponseMessage(activationResponse);
            }

            // Only reached with a parsed date between now and now plus the lapse. For example,
            // three days ahead sets the timer to 259,200,000 ms.
            StartTimerForElapsedTime(dateTime);

            // Valid with code 0 marks "not due yet". Activation's check for code 0 with Invalid
            // keeps this apart from a failed call.
            return new GacActivationResponse()
            {
                State = ActivationState.Valid,
            };
        }

        /// <summary>
        /// A date that is already past leaves the timer untouched.
        /// </summary>
        private void StartTimerForElapsedTime(DateTime renewalDate)
        {
            var elapsedTime = (renewalDate - this.clock.Now).TotalMilliseconds;

            if (elapsedTime > 0)
            {
                this.weeklyTimer.SetTimer((int)(elapsedTime));
                this.weeklyTimer.Start();
            }
        }

        /// <summary>
        /// Stores now plus the lapse as the next renewal date and arms the renewal timer for that
        /// same span.
        /// </summary>
        public void SetRenewDateTime()
        {
            var renewalDateTime = this.clock.Now.Add(this.lapsedRenewalTime);

            this.userSettingsRepo.Set(UserSettingKeys.RenewalDate, renewalDateTime);
            StartTimerForElapsedTime(renewalDateTime);
        }

        /// <summary>
        /// Code 200 or 201 records the activation date and the first renewal date, 409 is passed
        /// back unchanged for the caller's dialog, and any other code, including 0 from a failed
        /// call, starts the hourly timer.
        /// </summary>
        private GacActivationResponse ProcessActivationResponseMessage(GacActivationResponse activationResponse)
        {
            switch (activationResponse.StatusCode)
            {
                //first time activation worked
                case 200:
                case 201:
                    this.userSettingsRepo.Set(UserSettingKeys.ActivationDate, this.clock.Now);
                    this.SetRenewDateTime();
                    return activationResponse;

                case 409:
                    return activationResponse;

                //activation failed - try again later
                default:
                    this.hourlyTimer.Start();
                    return activationResponse;
            }

        }

        /// <summary>
        /// Mirrors the activation handling, except that success only stores the next renewal date.
        /// </summary>
        private GacActivationResponse ProcessRenewResponseMessage(GacActivationResponse activationResponse)
        {

            switch (activationResponse.StatusCode)
            {
                case 200:
                case 201:
                    this.SetRenewDateTime();
                    return activationResponse;
                case 409:
                    return activationResponse;

                default:
                    this.hourlyTimer.Start();
                    return activationResponse;
            }

        }

        private void OneHourReactivationTimer(object sender, EventArgs eventArgs)
        {
            this.ShortTryAuthenticateEvent(this, true);
        }
    }

    /// <summary>
    /// Local wall-clock time, used for every stored date and every comparison in
    /// SerialNumberActivation.
    /// </summary>
    public class SystemClock : IClock
    {
        public DateTime Now { get { return DateTime.Now; } }
    }
}
