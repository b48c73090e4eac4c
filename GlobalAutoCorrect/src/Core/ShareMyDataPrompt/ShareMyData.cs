/*
 * Decides whether to show the share-data consent prompt as a modal window, and records the user's
 * version once it has been shown. The stored ShareDataPrompt setting is compared against the Null
 * and Disagree strings. The prompt appears when the setting holds Null, or when it holds Disagree
 * and the version-number service reports the run is post-update. Nothing happens when the setting
 * cannot be set.
 */
namespace GlobalAutoCorrect.Core.ShareMyDataPrompt
{
    using System;
    using System.Windows;
    using GlobalAutoCorrect.Resources;
    using GlobalAutoCorrect.UI.ViewModels.ShareMyData;
    using GlobalAutoCorrect.Core.Logging;
    using GlobalAutoCorrect.Core.SystemInformation;
    using GlobalAutoCorrect.Core.UserSettings;

    /// <summary>
    /// A service to enable editing ShareMyDataPrompt.
    /// </summary>
    public class ShareMyData : IShareMyData
    {
        /// <summary>
        /// The agree constant string
        /// </summary>
        public static readonly string Agree = "True";

        /// <summary>
        /// The disagree constant string
        /// </summary>
        public static readonly string Disagree = "False";

        /// <summary>
        /// The is null constant string
        /// </summary>
        public static readonly string Null = "Null";

        private readonly Action close;

        private readonly IObservableUserSettingsRepository userSettings;

        private readonly IUserVersionNumber userVersionNumber;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShareMyData"/> class.
        /// </summary>
        /// <param name="close">The close.</param>
        /// <param name="userSettings">The user settings.</param>
        /// <param name="userVersionNumber"> The user version number.</param>
        public ShareMyData(Action close, IObservableUserSettingsRepository userSettings, IUserVersionNumber userVersionNumber)
        {
            if (close == null)
            {
                throw new ArgumentNullException(nameof(close));
            }

            if (userSettings == null)
            {
                throw new ArgumentNullException(nameof(userSettings));
            }

            if (userVersionNumber == null)
            {
                throw new ArgumentNullException(nameof(userVersionNumber));
            }

            this.close = close;
            this.userSettings = userSettings;
            this.userVersionNumber = userVersionNumber;
        }
        
        /// <summary>
        /// Builds its own UsersVersionNumber over the same settings repository, so the post-update
        /// check and the version write use the settings this prompt reads.
        /// </summary>
        public ShareMyData(Action close, IObservableUserSettingsRepository userSettings)
        {
            if (close == null)
            {
                throw new ArgumentNullException(nameof(close));
            }

            if (userSettings == null)
            {
                throw new ArgumentNullException(nameof(userSettings));
            }

            this.close = close;
            this.userSettings = userSettings;
            this.userVersionNumber = new UsersVersionNumber(userSettings);
        }

        /// <summary>
        /// Shows the initial the share data prompt.
        /// </summary>
        public void ShowInitialShareDataPrompt()
        {
            // When the setting can't be set, the method returns at once, so no window appears and
            // the stored version is left unchanged.
            if (!this.userSettings.CanSet(UserSettingKeys.ShareDataPrompt))
            {
                LogProvider.Log(LogLevel.Verbose, "[ShareMyData - Show Prompt] Cannot set via userSettings, exiting", string.Empty, string.Empty, nameof(this.ShowInitialShareDataPrompt));
                return;
            }

            this.userSettings.TryGet(UserSettingKeys.ShareDataPrompt, out string shareMyData);

            // Comparisons are case-sensitive under the current culture. A stored "True" never
            // shows the prompt, "False" shows it only after an update, and "Null" always shows it;
            // a lower-case "null" matches neither branch.
            if (string.Compare(shareMyData, Null, StringComparison.CurrentCulture) == 0 || 
                (string.Compare(shareMyData, Disagree, StringComparison.CurrentCulture) == 0 && this.userVersionNumber.IsPostUpdate()))
            {
                Window window = new Window
                {
                    WindowStyle = WindowStyle.None,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Topmost = true
                };

                // The view model receives the window and the settings repository. Its first
                // callback hides the window rather than closing it, and its second callback does
                // nothing.
                window.Content = new ShareMyDataViewModel(window, this.userSettings, () =>
                {
                    window.Hide();
                }, () =>
                {
                });

                // The version is written only after the dialog returns, and only on the branch
                // where the prompt was shown, never when it was skipped.
                window.ShowDialog();

                this.userVersionNumber.UpdateVersionInUsersDatabase();
            }
        }
    }
}
