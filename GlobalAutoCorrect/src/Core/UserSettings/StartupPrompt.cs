/*
 * Shows a modal, topmost tool window centred on screen whose view model offers yes, ask later and
 * never choices plus close, and maps each choice to the StartOnStartup and StartOnStartup_NeverAsk
 * settings. Each write is skipped when the repository reports that the key cannot be set, and goes
 * through the observable repository so its observers are told.
 */
using GlobalAutoCorrect.UI.ViewModels.Settings;
using System;
using System.Windows;

namespace GlobalAutoCorrect.Core.UserSettings
{
    public class StartupPrompt
    {
        private readonly IObservableUserSettingsRepository userSettings;

        public StartupPrompt(IObservableUserSettingsRepository userSettings)
        {
            if (userSettings == null)
            {
                throw new ArgumentNullException("userSettings");
            }

            this.userSettings = userSettings;
        }

        public void ShowStartupPrompt()
        {
			var window = new Window()
			{
				WindowStyle = WindowStyle.ToolWindow,
				SizeToContent = SizeToContent.WidthAndHeight,
				WindowStartupLocation = WindowStartupLocation.CenterScreen,
				Topmost = true,
			};
			window.Content = new StartupPromptViewModel(window, yesAction, askLaterAction, neverAction, window.Close);
			// Blocks until the window closes.
			window.ShowDialog();
        }


        /// <summary>
        /// Sets both StartOnStartup and StartOnStartup_NeverAsk to true.
        /// </summary>
        public void yesAction()
        {
            if (this.userSettings.CanSet(UserSettingKeys.StartOnStartup))
            {
                this.userSettings.Set(UserSettingKeys.StartOnStartup, true);
            }
            if (this.userSettings.CanSet(UserSettingKeys.StartOnStartup_NeverAsk))
            {
                this.userSettings.Set(UserSettingKeys.StartOnStartup_NeverAsk, true);
            }
        }

        /// <summary>
        /// Sets both settings to false; unlike neverAction, NeverAsk is left false.
        /// </summary>
        public void askLaterAction()
        {
            if (this.userSettings.CanSet(UserSettingKeys.StartOnStartup))
            {
                this.userSettings.Set(UserSettingKeys.StartOnStartup, false);
            }
            if (this.userSettings.CanSet(UserSettingKeys.StartOnStartup_NeverAsk))
            {
                this.userSettings.Set(UserSettingKeys.StartOnStartup_NeverAsk, false);
            }
        }

        /// <summary>
        /// Keeps StartOnStartup false but sets NeverAsk to true.
        /// </summary>
        public void neverAction()
        {
            if (this.userSettings.CanSet(UserSettingKeys.StartOnStartup))
            {
                this.userSettings.Set(UserSettingKeys.StartOnStartup, false);
            }
            if (this.userSettings.CanSet(UserSettingKeys.StartOnStartup_NeverAsk))
            {
                this.userSettings.Set(UserSettingKeys.StartOnStartup_NeverAsk, true);
            }
        }
    }
}
