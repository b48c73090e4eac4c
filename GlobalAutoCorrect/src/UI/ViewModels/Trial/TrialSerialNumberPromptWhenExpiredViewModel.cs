/*
 * Dialog shown when the trial has expired: closing just runs the supplied close action, while
 * entering a serial launches the registration program beside the assembly and then closes.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using GlobalAutoCorrect.UI.Utils;
using MVVM;

namespace GlobalAutoCorrect.UI.ViewModels.Trial
{
    class TrialSerialNumberPromptWhenExpiredViewModel : DialogViewModel
    {
        /// <summary>
        /// Shield bitmap exposed for the view to bind.
        /// </summary>
        public BitmapSource GetUacShield => Icon.UacShield();

        public ICommand EnterSerialCommand { get; set; }
        public ICommand CloseCommand { get; set; }

        private readonly Action closeAction;

        public TrialSerialNumberPromptWhenExpiredViewModel(Action closeAction)
        {
            if (closeAction == null)
            {
                throw new ArgumentNullException(nameof(closeAction));
            }

            this.closeAction = closeAction;

            CloseCommand = new DelegateCommand(_ => closeAction());
            EnterSerialCommand = new DelegateCommand(EnterSerial);
        }

        /// <summary>
        /// Closes the dialog after a launch or a declined prompt; any other launch error propagates
        /// and the dialog stays open.
        /// </summary>
        private void EnterSerial(object obj)
        {
            // The .. segment steps out of the assembly file name, so the program is looked up in
            // the assembly's folder.
            Uri path = new Uri(System.IO.Path.Combine(GetType().Assembly.Location, @"..\GacRegister.exe"), UriKind.Absolute);

            try
            {
                Process.Start(path.ToString());
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                // this one relates to the user not accepting the UAC prompt... if it is anything else, then give a damn... throw it.
                if (!e.NativeErrorCode.Equals(1223))
                {
                    throw e;
                }
            };

            closeAction();
        }
    }
}
