using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GlobalAutoCorrect.Core.UserSettings;
using GlobalAutoCorrect.Database;
using Xunit;

namespace Tests
{
    public class LauncherTests : IDisposable
    {
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Theory]
        [InlineData(true, "False", false)]
        [InlineData(true, "True", true)]
        [InlineData(false, null, true)]
        public void LauncherStartsTheProgramUnlessTheUserTurnedItOff(bool database, string startOnStartup, bool started)
        {
            var appData = Path.Combine(folder, "config");
            if (database)
            {
                var dbPath = Path.Combine(appData, UserDatabase.JalnetroFolder, UserDatabase.RwAcSubFolder, UserDatabase.UsersDatabase);
                Directory.CreateDirectory(Path.GetDirectoryName(dbPath));
                var connection = UserDatabase.CreateDatabase(dbPath, Guid.NewGuid, TimeSpan.FromDays(7), "English", "4.0");
                connection.Open();
                using (var sqlExecution = new SqlExecution(2, () => connection))
                {
                    var repository = new SqlUserSettingsRepository(sqlExecution);
                    repository.Set(UserSettingKeys.SoftwinPgStartOnStartup, "Yes");
                    if (startOnStartup != null)
                    {
                        repository.Set(UserSettingKeys.StartOnStartup, startOnStartup);
                    }
                }
                connection.Close();
            }

            var mark = Path.Combine(folder, "started");
            var program = Path.Combine(folder, "ReadAndWriteAutoCorrect.exe");
            File.WriteAllText(program, "#!/bin/sh\ntouch '" + mark + "'\n");
            Process.Start("chmod", "+x \"" + program + "\"").WaitForExit();

            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RwAcLauncher.exe") + "\"")
            {
                UseShellExecute = false,
                WorkingDirectory = folder
            };
            info.EnvironmentVariables["HOME"] = folder;
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = appData;
            using (var launcher = Process.Start(info))
            {
                Assert.True(launcher.WaitForExit(60000));
                Assert.Equal(0, launcher.ExitCode);
            }

            for (var i = 0; i < 50 && !File.Exists(mark); i++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal(started, File.Exists(mark));
        }

        [Theory]
        [InlineData("yes", true, true)]
        [InlineData("later", false, false)]
        [InlineData("never", false, true)]
        public void StartupPromptAnswersSetStartOnStartupAndWhetherToAskAgain(string answer, bool startOnStartup, bool neverAsk)
        {
            var connection = UserDatabase.CreateDatabase(Path.Combine(folder, "Users.db"), Guid.NewGuid, TimeSpan.FromDays(7), "English", "4.0");
            connection.Open();
            using (var sqlExecution = new SqlExecution(2, () => connection))
            {
                var settings = new ObservableUserSettingsRepository(new SqlUserSettingsRepository(sqlExecution));
                var prompt = new StartupPrompt(settings);
                var action = answer == "yes" ? prompt.yesAction : answer == "later" ? (Action)prompt.askLaterAction : prompt.neverAction;
                action();

                var repository = new SqlUserSettingsRepository(sqlExecution);
                Assert.Equal(startOnStartup, repository.GetOrDefault(UserSettingKeys.StartOnStartup, !startOnStartup));
                Assert.Equal(neverAsk, repository.GetOrDefault(UserSettingKeys.StartOnStartup_NeverAsk, !neverAsk));
            }
            connection.Close();
        }
    }
}
