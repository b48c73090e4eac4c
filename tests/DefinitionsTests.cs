using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GlobalAutoCorrect.Core.Definitions;
using GlobalAutoCorrect.Core.Providers;
using GlobalAutoCorrect.Database;
using Xunit;

namespace Tests
{
    public class DefinitionsTests : IDisposable
    {
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public async Task WordWebGivesTheBestDefinitionAndEachSenseWithExamplesAndSimilarWords()
        {
            using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(folder, "WordWeb.db") + ";Pooling=false;"))
            {
                connection.Open();
                new SQLiteCommand(
                    "CREATE TABLE word_senses (id INTEGER, equiv_word TEXT, word_type INTEGER, sense_no INTEGER, word TEXT, word_sense INTEGER);" +
                    "CREATE TABLE definitions (id INTEGER, definition TEXT);" +
                    "CREATE TABLE examples (word_sense INTEGER, example TEXT);" +
                    "CREATE TABLE similar (id1 INTEGER, id2 INTEGER);" +
                    "INSERT INTO word_senses VALUES (1, 'DOG', 1, 1, 'dog', 11), (1, 'HOUND', 1, 1, 'hound', 12), (2, 'DOG', 1, 2, 'dog', 13), (4, 'CAT', 1, 1, 'cat', 15);" +
                    "INSERT INTO definitions VALUES (1, 'a domesticated canine'), (2, 'a dull person'), (4, 'a feline');" +
                    "INSERT INTO examples VALUES (11, 'the dog barked');" +
                    "INSERT INTO similar VALUES (2, 4);", connection).ExecuteNonQuery();

                using (var sqlExecution = new SqlExecution(1, () => connection))
                {
                    var provider = new WordWebSqLiteDictionaryProvider(sqlExecution);

                    Assert.Equal("a domesticated canine", await new WordWebDefinitions(provider).GetBestDefinition("dog,"));

                    var senses = await provider.GetWordTypeSenseNumberAndIdForWord("dog");
                    await provider.GetDefinitionsForWordSenses(senses, "dog");
                    await provider.GetExamplesForWordSenses(senses, "dog");
                    await provider.GetSimilarWordsForWordSensesFromWordSenseTable(senses, "dog");
                    await provider.GetSimilarWordsForWordSensesFromSimilarTable(senses, "dog");
                    Assert.Equal(
                        new[] { "1.1 A domesticated canine|The dog barked|Hound", "1.2 A dull person||Cat" },
                        senses.Select(s => $"{s.WordType}.{s.SenseNo} {s.Definition}|{s.ExampleUsage}|{s.SimilarWordsCsv}"));
                }
            }
        }
    }
}
