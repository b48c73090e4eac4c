using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;

namespace RwAcLauncher
{
    class Program
    {
        private static readonly string executableName = @"ReadAndWriteAutoCorrect.exe";
        /// <summary>
        /// Shared by Main, which creates and disposes it, and GetValueFromUsersDatabase, which
        /// opens and closes it; the SqlExecution factory hands back this same connection.
        /// </summary>
        private static SQLiteConnection conn;

        static void Main(string[] args)
        {
            try
            {
                var userDbPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                GlobalAutoCorrect.Database.UserDatabase.JalnetroFolder,
                GlobalAutoCorrect.Database.UserDatabase.RwAcSubFolder,
                GlobalAutoCorrect.Database.UserDatabase.UsersDatabase
                );
                // Pooling is turned off, so closing or disposing the connection releases the
                // database file rather than keeping it in a pool.
                conn = new SQLiteConnection(@"Data Source=" + userDbPath + ";Pooling=false;SetDefaults=false;", true);
                var startAutomatically = GetValueFromUsersDatabase(userDbPath);

                if (startAutomatically)
                {
                    StartProcess(executableName);
                }
            }
            finally
            {
                conn.Dispose();
            }
        }

        /// <summary>
        /// Returns false only when the database file exists and the stored StartOnStartup value
        /// reads "False" in any letter case; with no file the result is true, so the program is
        /// started.
        /// </summary>
        private static bool GetValueFromUsersDatabase(string userDbPath)
        {
            if (File.Exists(userDbPath))
            {
                conn.Open();
                var sqlExecute = new GlobalAutoCorrect.Database.SqlExecution(2, () => conn);
                var repository = new GlobalAutoCorrect.Core.UserSettings.SqlUserSettingsRepository(sqlExecute);
                // Runs before the read, so on a first run the value seeded from the registry is
                // the one read back.
                StartOnStartupCheck(repository);
                object value = null;
                repository.TryGet(GlobalAutoCorrect.Core.UserSettings.UserSettingKeys.StartOnStartup, out value);
                conn.Close();
                // The comparison ignores case, so "false" and "FALSE" also stop the launch.
                if (string.Compare(value.ToString(), "False", true, System.Globalization.CultureInfo.CurrentCulture) == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Seeds StartOnStartup from the machine registry only while SoftwinPgStartOnStartup has no
        /// value; note it checks one key and writes the other.
        /// </summary>
        private static void StartOnStartupCheck(GlobalAutoCorrect.Core.UserSettings.IUserSettingsRepository userSettingsRepository)
        {
            if (!userSettingsRepository.HasValue(GlobalAutoCorrect.Core.UserSettings.UserSettingKeys.SoftwinPgStartOnStartup))
            {
                string value = "Startup_Shortcut";
                object runOnStartup = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Jalnetro\Read&Write AutoCorrect", value, default(object));
                bool regVal = true;
                // Only a registry value equal to "no" in any case disables starting; a missing
                // value or any other text gives true.
                if (runOnStartup != null && runOnStartup.ToString().ToLowerInvariant() == "no")
                {
                    regVal = false;
                }
                userSettingsRepository.Set<bool>(GlobalAutoCorrect.Core.UserSettings.UserSettingKeys.StartOnStartup, regVal);
            }
        }

        /// <summary>
        /// Only a file name is passed, with no directory, and any exception from starting it is
        /// swallowed so the launcher ends quietly.
        /// </summary>
        private static void StartProcess(string exeName)
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo
                {
                    FileName = exeName
                };
                Process.Start(info);
            }
            catch { }
        }
    }
}
