using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GlobalAutoCorrect.Core.Dictionary;
using GlobalAutoCorrect.Core.Providers;
using GlobalAutoCorrect.Database;
using Xunit;

namespace Tests
{
    public class DictionaryTests : IDisposable
    {
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public async Task BuilderWritesTheWordsOfTheChosenCategoriesAndDeletesThem()
        {
            using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(folder, "Words.db") + ";Pooling=false;"))
            {
                connection.Open();
                new SQLiteCommand(
                    "CREATE TABLE WordList (Word TEXT, WordTextList TEXT, WordDictionaryList TEXT);" +
                    "CREATE TABLE WordCategoryMappings (Topic TEXT, Category TEXT);" +
                    "INSERT INTO WordList VALUES ('atom', 'SCI', 'SCI'), ('café', 'FOOD', 'FOOD'), ('pasta', 'FOOD,SCI', '');" +
                    "INSERT INTO WordCategoryMappings VALUES ('Science', 'SCI'), ('Food', 'FOOD');", connection).ExecuteNonQuery();

                using (var sqlExecution = new SqlExecution(1, () => connection))
                {
                    var provider = new SettingsDictionaryProvider(sqlExecution);
                    var builder = new SettingsDictionaryBuilder(provider);
                    var categories = new List<string> { (await provider.GetWordCategoryMappings())["Food"] };
                    var output = Path.Combine(folder, "Custom");
                    byte[] dicWhenBuilt = null;
                    builder.DictionaryDicFileBuilt += (s, e) => dicWhenBuilt = dicWhenBuilt ?? File.ReadAllBytes(output + ".dic");

                    await builder.BuildDictionaryTextFile(categories, output);
                    await builder.BuildDictionaryDicFile(categories, output);

                    var newLine = Environment.NewLine;
                    Assert.Equal(Encoding.UTF8.GetBytes("café" + newLine + "pasta" + newLine), File.ReadAllBytes(output + ".txt"));
                    Assert.Equal(Encoding.Unicode.GetPreamble().Concat(Encoding.Unicode.GetBytes("café" + newLine)), File.ReadAllBytes(output + ".dic"));
                    Assert.Equal(File.ReadAllBytes(output + ".dic"), dicWhenBuilt);
                    Assert.Empty(await provider.GetAllWordsForCategories(new List<string>(), SettingsDictionaryProvider.WordListTextColumnName));

                    builder.DeleteDictionaryTextFile(output);
                    builder.DeleteDictionaryDicFile(output);
                    Assert.Empty(Directory.GetFiles(folder, "Custom.*"));
                }
            }
        }
    }
}
