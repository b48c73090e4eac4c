using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GacServer;
using GlobalAutoCorrect;
using GlobalAutoCorrect.Core.Providers;
using GlobalAutoCorrect.Core.ShareMyDataPrompt;
using GlobalAutoCorrect.Core.UserSettings;
using GlobalAutoCorrect.Database;
using GlobalAutoCorrect.Windows.InputHandling;
using Xunit;

namespace Tests
{
    public class ProgramTests : IDisposable
    {
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public ProgramTests()
        {
            using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(folder, "GAC_en_GB.db")))
            {
                connection.Open();
                new SQLiteCommand("create table Words (Word TEXT PRIMARY KEY); insert into Words values ('the'), ('cat');" +
                    "create table AutoCorrections (Incorrect TEXT PRIMARY KEY, Correct TEXT, Removed INTEGER);" +
                    "insert into AutoCorrections values ('teh', 'the', 0)", connection).ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public async Task TypedMisspellingIsReplacedRecordedAndCounted()
        {
            using (var services = new ProgramServices(CreateUserDatabase(), folder, "http://127.0.0.1:9/upload"))
            {
                await services.CorrectionsLoaded;
                var replaced = new List<string>();
                var wordHandler = new WordHandler(services.AutoCorrect, new TypedTextReplacement(replaced));

                foreach (var word in new[] { "Teh ", "cta " })
                {
                    foreach (var character in word)
                    {
                        wordHandler.Type(character);
                    }

                    await services.AutoCorrect.LastAttemptedCorrectionEventDelivery;
                }

                Assert.Equal(new[] { "4:The ", "4:cat " }, replaced);
                Assert.Equal(2, services.TotalCorrectionsCounter.TotalCorrections);
                var history = services.History.GetAll().ToDictionary(correction => correction.CorrectWord);
                Assert.Equal(CorrectionProviders.SolnoLio, ((GlobalAutoCorrect.UI.ViewModels.CorrectionModule.CorrectionCountViewModel)history["the"].CorrectionAttempts.Single()).Source);
                Assert.Equal(CorrectionProviders.Intelligent, ((GlobalAutoCorrect.UI.ViewModels.CorrectionModule.CorrectionCountViewModel)history["cat"].CorrectionAttempts.Single()).Source);
            }
        }

        [Fact]
        public async Task AgreedUsageDataIsUploadedFromTheUserDatabase()
        {
            var port = ServerJobsTests.FreePort();
            using (new StandInServer(port, folder))
            using (var services = new ProgramServices(CreateUserDatabase(), folder, $"http://127.0.0.1:{port}/upload"))
            {
                services.UserSettings.Set(UserSettingKeys.ShareDataPrompt, ShareMyData.Agree);
                services.UserSettings.Set(UserSettingKeys.UploadDate, DateTime.Now.AddDays(-1));

                await services.Upload.UploadTables();

                var guid = services.UserSettings.GetOrDefault(UserSettingKeys.Guid, string.Empty);
                Assert.Equal("Incorrect,Correct,Removed", File.ReadAllText(Path.Combine(folder, "uploads", guid, "AutoCorrections.csv")).Trim());
            }
        }

        private SQLiteConnection CreateUserDatabase()
        {
            return UserDatabase.CreateDatabase(Path.Combine(folder, "Users.db"), Guid.NewGuid, TimeSpan.FromDays(7), "English", ProgramServices.SchemaVersion);
        }

        private class TypedTextReplacement : IReplaceTypedText
        {
            private readonly List<string> replaced;

            public TypedTextReplacement(List<string> replaced)
            {
                this.replaced = replaced;
            }

            public void Replace(int charactersToRemove, string replacement)
            {
                replaced.Add(charactersToRemove + ":" + replacement);
            }
        }
    }
}
