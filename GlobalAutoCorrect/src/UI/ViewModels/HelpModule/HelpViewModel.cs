/*
 * Builds the help command: it picks one of two tutorial pages beside the running assembly, opens
 * it in the browser found in the registry or else through the shell, logs an analytics event and
 * then removes two fixed correction pairs.
 */
using GlobalAutoCorrect.Core.Logging;
using GlobalAutoCorrect.Core.Services;
using MVVM;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;

namespace GlobalAutoCorrect.UI.ViewModels.HelpModule
{
    public class HelpViewModel : ViewModel
    {
        public ICommand LaunchHelp { get; set; }

        public HelpViewModel(IRemoveCorrections removeCorrections)
        {
            var path = Path.Combine(GetType().Assembly.Location, @"..\Tutorial\index.html");
            if (AppDomain.CurrentDomain.FriendlyName == "ReadAndWriteAutoCorrect.exe")
            {
                path = Path.Combine(GetType().Assembly.Location, @"..\Tutorial\rwacindex.html");
            }
            var location = new Uri(path, UriKind.Absolute);

            // Looked up once at construction; a null result makes each launch fall back to the
            // shell's default handler for the page.
            var iePath = GetBrowserPath();

            LaunchHelp = new DelegateCommand(_ => 
            {
                if (iePath != null)
                {
                    Process.Start(iePath, "-k " + location.ToString());
                }
                else
                {
                    Process.Start(location.ToString());
                }

                LogProvider.LogGa4Event(EventName.TutorialLaunched, EventCategory.Help, "");

                removeCorrections.RemoveCorrection("exam", new System.Collections.Generic.List<string> { "ecsam" });
                removeCorrections.RemoveCorrection("stressed", new System.Collections.Generic.List<string> { "strest" });
            });
        }

        private static string GetBrowserPath()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\IEXPLORE.EXE"))
            {
                return key?.GetValue(null)?.ToString();
            }
        }
    }
}
