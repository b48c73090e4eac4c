using System;
using System.Data.SQLite;
using System.IO;
using GlobalAutoCorrect.Core.Activation;
using GlobalAutoCorrect.Core.Filters;
using GlobalAutoCorrect.Core.Formatting;
using GlobalAutoCorrect.Core.VersionManipulation;
using GlobalAutoCorrect.Database;
using Xunit;

namespace Tests
{
    public class RulesTests
    {
        [Theory]
        [InlineData("teh", true)]
        [InlineData("Teh", true)]
        [InlineData("don't", true)]
        [InlineData("e-mail", true)]
        [InlineData("TEh", false)]
        [InlineData("two words", false)]
        [InlineData("naïve", false)]
        [InlineData(" ", false)]
        [InlineData("abcdefghijklmnopqrstuvwxyzabcdefghijklmnopqrstuvwxy", false)]
        public void CorrectableWordFilterTakesPlainWordsOnly(string word, bool correctable)
        {
            Assert.Equal(correctable, new CorrectableWordFilter().IsCorrectable(word));
        }

        [Theory]
        [InlineData(" Teh. ", "teh", " The. ")]
        [InlineData("teh.", "teh", "the.")]
        [InlineData("Teh", "teh", "The")]
        [InlineData("\tteh\r\n", "teh", "\tthe\r\n")]
        [InlineData("  ", "", "  the")]
        public void FormattersRemoveAndRestoreCaseFullStopAndSpaces(string input, string bare, string restored)
        {
            var formatter = new WhiteSpaceFormatter(new FullStopFormatter(new CapitalisationFormatter()));

            Assert.Equal(bare, formatter.RemoveAndRemember(input));
            Assert.Equal(restored, formatter.Restore("the"));
        }

        [Theory]
        [InlineData("Input", "teh", "wierd", false)]
        [InlineData("Input", "recieve", "receive", true)]
        [InlineData("UserInput", "teh", "wierd", false)]
        [InlineData("UserInput", "", "receive", false)]
        [InlineData("UserOutput", "wierd", "receive", true)]
        [InlineData("UserOutput", "recieve", "wierd", false)]
        [InlineData("Intelligent", "wierd", "receive", false)]
        [InlineData("Intelligent", "recieve", "wierd", false)]
        [InlineData("Intelligent", "recieve", "receive", true)]
        public void CorrectionFiltersRefuseRemovedAndBannedWords(string filter, string input, string output, bool valid)
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var connection = UserDatabase.CreateDatabase(Path.Combine(folder, "Users.db"), Guid.NewGuid, TimeSpan.FromDays(7), "English", "4.0");
            connection.Open();
            new SQLiteCommand("INSERT INTO AutoCorrections VALUES ('teh', 'the', 1), ('recieve', 'receive', 0); INSERT INTO IAC_banned VALUES ('wierd');", connection).ExecuteNonQuery();
            using (var sqlExecution = new SqlExecution(1, () => connection))
            {
                ICorrectionFilter correctionFilter =
                    filter == "Input" ? new InputExcludeCorrectionsFilter(sqlExecution, filter) :
                    filter == "UserInput" ? new UserInputExcludeCorrectionFilter(sqlExecution, filter) :
                    filter == "UserOutput" ? new UserOutputExcludeCorrectionFilter(sqlExecution, filter) :
                    (ICorrectionFilter)new IntelligentExcludeCorrectionFilter(sqlExecution, filter);

                Assert.Equal(valid, correctionFilter.ValidateCorrection(input, output));
            }
            connection.Close();
            Directory.Delete(folder, true);
        }

        [Theory]
        [InlineData(V4SerialType.Normal, "")]
        [InlineData(V4SerialType.Nfr, "Nfr")]
        [InlineData(V4SerialType.SiteLicence, "SiteLicence")]
        public void SerialTypeGivesTheTitlesLicenceType(V4SerialType serialType, string licenceType)
        {
            var title = new SerialNumberChecker().GetV4SerialTitle(serialType);

            Assert.Equal("Title", title.Title);
            Assert.Equal(licenceType, title.LicenceType);
        }

        [Theory]
        [InlineData(null, V4SerialType.None)]
        [InlineData("  ", V4SerialType.None)]
        [InlineData("1234-5678", V4SerialType.Invalid)]
        [InlineData("0000000000000000000000000", V4SerialType.Invalid)]
        public void MalformedSerialIsNoV4Serial(string serialNumber, V4SerialType serialType)
        {
            Assert.Equal(serialType, new SerialNumberChecker().CheckIfV4SerialAndType(serialNumber));
        }

        [Theory]
        [InlineData("", "0.0")]
        [InlineData("4", "4.0")]
        [InlineData("4.1.2.3", "4.1")]
        public void VersionKeepsMajorAndMinor(string text, string version)
        {
            Assert.Equal(Version.Parse(version), new VersionManipulation().ToVersion(text));
        }
    }
}
