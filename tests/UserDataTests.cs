using System;
using System.Data.SQLite;
using System.IO;
using GlobalAutoCorrect.Core.UserSettings;
using GlobalAutoCorrect.Database;
using Xunit;

namespace Tests
{
    public class UserDataTests : IDisposable
    {
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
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
