using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Threading.Tasks;
using GlobalAutoCorrect.Core;
using GlobalAutoCorrect.Core.Filters;
using GlobalAutoCorrect.Core.Formatting;
using GlobalAutoCorrect.Core.Providers;
using GlobalAutoCorrect.Database;
using GlobalAutoCorrect.Windows.InputHandling;
using Xunit;

namespace Tests
{
    public class WordHandlerTests : IDisposable, IReplaceTypedText
    {
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        private readonly List<string> replacements = new List<string>();
        private readonly SQLiteConnection languageConnection;
        private readonly SQLiteConnection userConnection;

        public WordHandlerTests()
        {
            languageConnection = new SQLiteConnection("Data Source=" + Path.Combine(folder, "English.db"));
            languageConnection.Open();
            Execute(languageConnection, "create table AutoCorrections (Incorrect Text, Correct Text, Removed integer); " +
                "insert into AutoCorrections values ('teh', 'the', 0), ('ca''nt', 'can''t', 0), ('adn', 'and', 0)");
            userConnection = UserDatabase.CreateDatabase(Path.Combine(folder, "Users.db"), Guid.NewGuid, TimeSpan.FromDays(7), "English", "4.0");
            userConnection.Open();
            Execute(userConnection, "insert into AutoCorrections values ('adn', 'and', 1)");
        }

        public void Dispose()
        {
            languageConnection.Close();
            userConnection.Close();
            Directory.Delete(folder, true);
        }

        void IReplaceTypedText.Replace(int charactersToRemove, string replacement)
        {
            replacements.Add(charactersToRemove + ":" + replacement);
        }

        // '\b' is a backspace and '|' a click.
        [Theory]
        [InlineData("teh ", "4:the ")]
        [InlineData("Teh. ", "4:The.")]
        [InlineData("ca'nt\r", "6:can't\r")]
        [InlineData("tehh\b\t", "4:the\t")]
        [InlineData("x|teh ", "4:the ")]
        [InlineData("adn ", "")]
        [InlineData("t3h ", "")]
        public async Task TypedWordsAreReplacedByTheirCorrection(string typed, string expected)
        {
            using (var languageSql = new SqlExecution(2, () => languageConnection))
            using (var userSql = new SqlExecution(1, () => userConnection))
            {
                var provider = new DatabaseCorrectionProvider(languageSql, CorrectionProviders.SolnoLio);
                await provider.LoadCorrections;
                var filters = new ICorrectionFilter[] { new UserInputExcludeCorrectionFilter(userSql, CorrectionProviders.User) };
                var autoCorrect = new global::GlobalAutoCorrect.Core.GlobalAutoCorrect(new CorrectableWordFilter(),
                    new[] { new CorrectionSource(provider, filters) }, new WhiteSpaceFormatter(new FullStopFormatter(new CapitalisationFormatter())));
                var wordHandler = new WordHandler(autoCorrect, this);

                foreach (var character in typed)
                {
                    if (character == '\b')
                    {
                        wordHandler.Backspace();
                    }
                    else if (character == '|')
                    {
                        wordHandler.NewWord();
                    }
                    else
                    {
                        wordHandler.Type(character);
                    }
                }

                Assert.Equal(expected, string.Join(";", replacements));
            }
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
