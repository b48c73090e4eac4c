using System;
using System.Windows;
using System.Windows.Input;
using GlobalAutoCorrect.Core.UserSettings;
using MVVM;

namespace GlobalAutoCorrect.UI.ViewModels.ShareMyData
{
    /// <summary>
    /// Asks whether to share usage data and records the answer in <see cref="UserSettingKeys.ShareDataPrompt"/>.
    /// </summary>
    public class ShareMyDataViewModel : ViewModel
    {
        public ShareMyDataViewModel(Window window, IObservableUserSettingsRepository userSettings, Action close, Action answered)
        {
            if (userSettings == null)
            {
                throw new ArgumentNullException(nameof(userSettings));
            }

            Agree = new DelegateCommand(_ => Answer(userSettings, Core.ShareMyDataPrompt.ShareMyData.Agree, close, answered));
            Disagree = new DelegateCommand(_ => Answer(userSettings, Core.ShareMyDataPrompt.ShareMyData.Disagree, close, answered));
        }

        public ICommand Agree { get; }

        public ICommand Disagree { get; }

        private static void Answer(IObservableUserSettingsRepository userSettings, string answer, Action close, Action answered)
        {
            userSettings.Set(UserSettingKeys.ShareDataPrompt, answer);
            close();
            answered();
        }
    }
}
