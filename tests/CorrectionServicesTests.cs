using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using GlobalAutoCorrect.Core;
using GlobalAutoCorrect.Core.Providers;
using GlobalAutoCorrect.Core.Services;
using GlobalAutoCorrect.Core.UserSettings;
using GlobalAutoCorrect.Database;
using Xunit;

namespace Tests
{
    public class CorrectionServicesTests : IDisposable
    {
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        private readonly SQLiteConnection connection;
        private readonly SqlExecution sqlExecution;
        private readonly ObservableUserSettingsRepository settings;
        private readonly DatabaseHistoricCorrectionsProvider history;

        public CorrectionServicesTests()
        {
            connection = UserDatabase.CreateDatabase(Path.Combine(folder, "Users.db"), Guid.NewGuid, TimeSpan.FromDays(7), "English", "4.0");
            connection.Open();
            sqlExecution = new SqlExecution(2, () => connection);
            settings = new ObservableUserSettingsRepository(new SqlUserSettingsRepository(sqlExecution));
            history = new DatabaseHistoricCorrectionsProvider(sqlExecution, settings);
        }

        public void Dispose()
        {
            sqlExecution.Dispose();
            connection.Close();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void HistoryCountsCorrectionsAndTheTotalFollows()
        {
            var counter = new TotalCorrectionsCounter(history, settings);
            history.Add("teh", "the", "Users");
            history.Add("teh", "the", "Users");
            history.Add("hte", "the", "Intelligent");
            history.Add("london", "London", "Users");

            var all = history.GetAll().ToDictionary(c => c.CorrectWord);
            Assert.Equal(3, all["the"].Count);
            Assert.Equal(new int?[] { 1, 2 }, all["the"].CorrectionAttempts.Select(a => a.Count).OrderBy(c => c));
            Assert.Equal(0, all["London"].Count);
            Assert.True(all["the"].IsCounting);
            Assert.Equal(4, counter.TotalCorrections);

            history.StopCounting("the");
            Assert.False(history.GetAll().Single(c => c.CorrectWord == "the").IsCounting);
            history.StartCounting("the");
            Assert.True(history.GetAll().Single(c => c.CorrectWord == "the").IsCounting);
            Assert.Throws<ArgumentException>(() => history.StopCounting("none"));

            var migrate = new MigrateCorrectionService(history);
            migrate.ResetAllCountForCorrectWord("the");
            Assert.Equal(0, history.GetAll().Single(c => c.CorrectWord == "the").Count);
            migrate.AddToCount(10);
            Assert.Equal(14, counter.TotalCorrections);
            Assert.Equal(14, new TotalCorrectionsCounter(history, settings).TotalCorrections);
        }
    }
}
