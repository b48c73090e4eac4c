using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GlobalAutoCorrect;
using GlobalAutoCorrect.Database;
using Xunit;

namespace Tests
{
    public class CorrectionServicesTests : IDisposable
    {
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        private readonly ProgramServices services;

        public CorrectionServicesTests()
        {
            using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(folder, "GAC_en_GB.db")))
            {
                connection.Open();
                new SQLiteCommand("create table Words (Word TEXT PRIMARY KEY); insert into Words values ('receive'), ('the');" +
                    "create table AutoCorrections (Incorrect TEXT PRIMARY KEY, Correct TEXT, Removed INTEGER)", connection).ExecuteNonQuery();
            }

            var userDatabase = UserDatabase.CreateDatabase(Path.Combine(folder, "Users.db"), Guid.NewGuid, TimeSpan.FromDays(7), "English", ProgramServices.SchemaVersion);
            services = new ProgramServices(userDatabase, folder, "http://127.0.0.1:9/upload");
        }

        public void Dispose()
        {
            services.Dispose();
            Directory.Delete(folder, true);
        }

        [Fact]
        public async Task AddedCorrectionIsAppliedAndListedWithItsCounts()
        {
            await services.CorrectionsLoaded;
            var service = services.AddCorrectionService;

            Assert.Equal("receive", (await service.GetPossibleCorrections("recieve")).First().Word);
            await service.AddOrReplaceCorrection("btw", "by the way");
            await service.AddOrReplaceCorrection("btw", "between");
            await service.AddOrReplaceCorrection("betwen", "between");
            await Assert.ThrowsAsync<ArgumentNullException>(() => service.AddOrReplaceCorrection("", "between"));

            Assert.Equal("between", await service.GetCurrentCorrection("btw"));
            Assert.True(services.AutoCorrect.TryCorrect("Btw", out var corrected));
            Assert.Equal("Between", corrected);
            await services.AutoCorrect.LastAttemptedCorrectionEventDelivery;

            Assert.Equal(new[] { "betwen", "btw" }, (await service.GetIncorrectWordsMappedTo("between")).OrderBy(w => w));
            Assert.Equal(new[] { "betwen 1", "btw 2" }, (await service.GetIncorrectWordsAndDataMappedTo("between")).Select(d => d.IncorrectWord + " " + d.Count).OrderBy(w => w));
        }

        [Fact]
        public async Task RemovedCorrectionIsNoLongerMadeAndItsWordIsBanned()
        {
            await services.CorrectionsLoaded;
            await services.AddCorrectionService.AddOrReplaceCorrection("recieve", "receive");
            Assert.True(services.AutoCorrect.TryCorrect("receve", out _));
            await services.AutoCorrect.LastAttemptedCorrectionEventDelivery;

            await services.RemoveCorrectionsService.RemoveCorrection("receive", new List<string> { "recieve" });

            Assert.Equal(string.Empty, await services.AddCorrectionService.GetCurrentCorrection("recieve"));
            Assert.False(services.AutoCorrect.TryCorrect("recieve", out _));
            Assert.False(services.AutoCorrect.TryCorrect("receve", out _));

            await services.AddCorrectionService.AddOrReplaceCorrection("teh", "the");
            await services.AddCorrectionService.RemoveCorrection("the", new List<string> { "teh" });
            Assert.Empty(await services.AddCorrectionService.GetIncorrectWordsMappedTo("the"));
            Assert.Empty(services.History.GetAll());
        }

        [Fact]
        public void HistoryCountsCorrectionsAndTheTotalFollows()
        {
            var history = services.History;
            history.Add("teh", "the", "Users");
            history.Add("teh", "the", "Users");
            history.Add("hte", "the", "Intelligent");
            history.Add("london", "London", "Users");

            var all = history.GetAll().ToDictionary(c => c.CorrectWord);
            Assert.Equal(3, all["the"].Count);
            Assert.Equal(new int?[] { 1, 2 }, all["the"].CorrectionAttempts.Select(a => a.Count).OrderBy(c => c));
            Assert.Equal(0, all["London"].Count);
            Assert.True(all["the"].IsCounting);
            Assert.Equal(4, services.TotalCorrectionsCounter.TotalCorrections);

            history.StopCounting("the");
            Assert.False(history.GetAll().Single(c => c.CorrectWord == "the").IsCounting);
            history.StartCounting("the");
            Assert.True(history.GetAll().Single(c => c.CorrectWord == "the").IsCounting);
            Assert.Throws<ArgumentException>(() => history.StopCounting("none"));

            services.MigrateCorrectionService.ResetAllCountForCorrectWord("the");
            Assert.Equal(0, history.GetAll().Single(c => c.CorrectWord == "the").Count);
            services.MigrateCorrectionService.AddToCount(10);
            Assert.Equal(14, services.TotalCorrectionsCounter.TotalCorrections);
            Assert.Equal(14, services.UserSettings.GetOrDefault(GlobalAutoCorrect.Core.UserSettings.UserSettingKeys.TotalWordCount, 0));

            history.Add("london", "London", "Users");
            Assert.Equal(0, history.GetAnyIncorrectWordsDataCorrectedTo("London").Result.Single().Count);
        }
    }
}
