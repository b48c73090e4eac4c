using System;
using System.Data.SQLite;
using System.IO;
using GlobalAutoCorrect.Core.UserSettings;
using GlobalAutoCorrect.Database;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The program's own database folder comes from the machine's registry, which no other test may see changed.
    /// </summary>
    [CollectionDefinition(nameof(UserDataTests), DisableParallelization = true)]
    [Collection(nameof(UserDataTests))]
    public class UserDataTests : IDisposable
    {
        private const string GacKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Jalnetro\Global AutoCorrect";
        private const string RwAcKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Jalnetro\Read&Write AutoCorrect";

        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose()
        {
            UserDatabase.IsRwAutoCorrect = false;
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Jalnetro", false);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void EachProductsDatabaseIsCreatedInItsCustomAppDataFolder()
        {
            Registry.SetValue(GacKey, "Appdata_Folder", Path.Combine(folder, "gac"));
            Registry.SetValue(RwAcKey, "Appdata_Folder", Path.Combine(folder, "rw"));
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(folder, "gac", UserDatabase.GacSubFolder)).FullName, "Custom.dic"), "word");

            UserDatabase.CreateDatabase(Guid.NewGuid, TimeSpan.FromDays(7), "English", "4.0", false);
            Assert.True(File.Exists(Path.Combine(folder, "gac", UserDatabase.GacSubFolder, UserDatabase.UsersDatabase)));

            UserDatabase.CreateDatabase(Guid.NewGuid, TimeSpan.FromDays(7), "English", "4.0", true);
            Assert.Equal(Path.Combine(folder, "rw", UserDatabase.RwAcSubFolder, UserDatabase.UsersDatabase), UserDatabase.UserDbPath());
            Assert.True(File.Exists(UserDatabase.UserDbPath()));
        }

        [Fact]
        public void CreatedDatabaseHoldsTheDefaultsAndTakesNewValues()
        {
            var guid = Guid.NewGuid();
            var connection = UserDatabase.CreateDatabase(Path.Combine(folder, "Users.db"), () => guid, TimeSpan.FromDays(7), "English", "4.0");
            connection.Open();
            using (var sqlExecution = new SqlExecution(2, () => connection))
            {
                var repository = new SqlUserSettingsRepository(sqlExecution);

                Assert.Equal(guid.ToString(), repository.GetOrDefault(UserSettingKeys.Guid, string.Empty));
                Assert.Equal("English", repository.GetOrDefault(UserSettingKeys.Language, string.Empty));
                Assert.Equal("4.0", repository.GetOrDefault(UserSettingKeys.DbSchemaVersion, string.Empty));
                Assert.True(repository.GetOrDefault(UserSettingKeys.ShowOnStartup, false));
                Assert.False(repository.HasValue(UserSettingKeys.StartOnStartup));

                repository.Set(UserSettingKeys.StartOnStartup, false);
                Assert.True(repository.TryGet(UserSettingKeys.StartOnStartup, out bool startOnStartup));
                Assert.False(startOnStartup);
            }
            connection.Close();
        }
    }
}
