using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GlobalAutoCorrect.Core.Filters;
using GlobalAutoCorrect.Core.Providers;
using GlobalAutoCorrect.Database;
using GlobalAutoCorrect.Windows.IntelligentWordCorrection;
using Xunit;

namespace Tests
{
    public class SpellingEngineTests : IDisposable
    {
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        private readonly SQLiteConnection languageConnection;
        private readonly SqlExecution languageDatabase;

        public SpellingEngineTests()
        {
            languageConnection = new SQLiteConnection($"Data Source={Path.Combine(folder, "GAC_test.db")}");
            languageConnection.Open();
            Execute(languageConnection, "create table Words (Word TEXT PRIMARY KEY); " +
                "insert into Words (Word) values ('apple'), ('prod'), ('rod'), ('ward'), ('word'), ('sword')");
            languageDatabase = new SqlExecution(2, () => languageConnection);
        }

        public void Dispose()
        {
            languageDatabase.Dispose();
            languageConnection.Close();
            Directory.Delete(folder, true);
        }

        [Fact]
        public async Task SuggestionsAreNearestFirstWithTheRestInMoreLessTheBannedWords()
        {
            var userConnection = UserDatabase.CreateDatabase(Path.Combine(folder, "Users.db"), Guid.NewGuid, TimeSpan.FromDays(7), "English", "4.0");
            userConnection.Open();
            Execute(userConnection, "insert into IAC_banned (Word) values ('Ward')");
            using (var userDatabase = new SqlExecution(2, () => userConnection))
            {
                var filter = new IntelligentSuggestionsFilter(userDatabase);
                await filter.LoadBannedCorrections;
                var engine = new SpellingEngine(languageDatabase, filter);

                var suggestions = engine.GetSuggestedCorrections("Wrod", 2, 2);

                Assert.Equal(new[] { "prod1", "rod1" }, suggestions.Select(s => s.Word + s.Distance));
                Assert.Equal(new[] { "word1", "sword2" }, suggestions.More.Select(s => s.Word + s.Distance));
            }
            userConnection.Close();
        }

        [Theory]
        [InlineData("sowrd", "sword")]
        [InlineData("Word", null)]
        [InlineData("wrod", null)]
        [InlineData("xyzzy", null)]
        public void AutoCorrectsOnlyAnUnknownWordWithOneNearestWord(string word, string expected)
        {
            var engine = new SpellingEngine(languageDatabase);
            var provider = new IntelligentWordCorrectionProvider(engine, "Intelligent");

            Assert.Equal(expected != null, engine.TryAutoCorrect(word, out var corrected));
            Assert.Equal(expected, corrected);
            Assert.Equal(expected != null, provider.TryCorrect(word, out corrected));
            Assert.Equal(expected, corrected);
        }

        private static void Execute(SQLiteConnection connection, string sql)
        {
            using (var command = new SQLiteCommand(sql, connection))
            {
                command.ExecuteNonQuery();
            }
        }
    }
}
