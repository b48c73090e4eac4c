using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using GlobalAutoCorrect.Core;
using GlobalAutoCorrect.Core.Activation;
using GlobalAutoCorrect.Core.Definitions;
using GlobalAutoCorrect.Core.Dictionary;
using GlobalAutoCorrect.Core.Filters;
using GlobalAutoCorrect.Core.Formatting;
using GlobalAutoCorrect.Core.Providers;
using GlobalAutoCorrect.Core.Services;
using GlobalAutoCorrect.Core.Upload;
using GlobalAutoCorrect.Core.UserSettings;
using GlobalAutoCorrect.Database;
using GlobalAutoCorrect.Windows.IntelligentWordCorrection;
using Language = GlobalAutoCorrect.Core.Language.Language;

namespace GlobalAutoCorrect
{
    /// <summary>
    /// The user data, the correction engine and the services, joined as the program runs them.
    /// No WPF type is used here, so that all of it runs on its own.
    /// </summary>
    internal class ProgramServices : IDisposable
    {
        /// <summary>
        /// The WordWeb dictionary, where it is installed beside the program.
        /// </summary>
        public static readonly string WordWebDatabase = "WordWeb.db";

        /// <summary>
        /// The archive of recorded pronunciations, where it is installed beside the program.
        /// </summary>
        public static readonly string PronunciationsArchive = "Pronunciations.zip";

        public static readonly TimeSpan UploadInterval = TimeSpan.FromDays(7);

        /// <summary>
        /// The version of the user database's schema, made by V1SchemaBuilder.
        /// </summary>
        public static readonly string SchemaVersion = "1.0";

        private readonly List<SQLiteConnection> connections = new List<SQLiteConnection>();

        /// <summary>
        /// Opens the user database, made by <see cref="UserDatabase.CreateDatabase(Func{Guid}, TimeSpan, string, string, bool)"/>,
        /// and the databases of the language it names, found in <paramref name="programFolder"/>.
        /// </summary>
        public ProgramServices(SQLiteConnection userDatabase, string programFolder, string uploadUrl)
        {
            userDatabase.Open();
            connections.Add(userDatabase);
            UserData = new SqlExecution(2, () => userDatabase);
            UserSettings = new ObservableUserSettingsRepository(new SqlUserSettingsRepository(UserData));

            var language = typeof(Language)
                .GetField(UserSettings.GetOrDefault(UserSettingKeys.Language, Language.English.ToString()))
                .GetCustomAttribute<LanguageAttributes>();
            var languageData = Open(Path.Combine(programFolder, language.DatabaseFile));
            var spellingEngine = new SpellingEngine(languageData, new IntelligentSuggestionsFilter(UserData));
            var userCorrections = new UpdatableDatabaseCorrectionProvider(UserData, CorrectionProviders.User);
            var solnoLioCorrections = new DatabaseCorrectionProvider(languageData, CorrectionProviders.SolnoLio);
            CorrectionsLoaded = Task.WhenAll(userCorrections.LoadCorrections, solnoLioCorrections.LoadCorrections);

            History = new DatabaseHistoricCorrectionsProvider(UserData, UserSettings);
            TotalCorrectionsCounter = new TotalCorrectionsCounter(History, UserSettings);
            AutoCorrect = new Core.GlobalAutoCorrect(
                new CorrectableWordFilter(),
                new[]
                {
                    new CorrectionSource(userCorrections, new ICorrectionFilter[]
                    {
                        new UserInputExcludeCorrectionFilter(UserData, nameof(UserInputExcludeCorrectionFilter)),
                        new UserOutputExcludeCorrectionFilter(UserData, nameof(UserOutputExcludeCorrectionFilter))
                    }),
                    new CorrectionSource(solnoLioCorrections, new ICorrectionFilter[]
                    {
                        new InputExcludeCorrectionsFilter(UserData, nameof(InputExcludeCorrectionsFilter)),
                        new UserOutputExcludeCorrectionFilter(UserData, nameof(UserOutputExcludeCorrectionFilter))
                    }),
                    new CorrectionSource(new IntelligentWordCorrectionProvider(spellingEngine, CorrectionProviders.Intelligent), new ICorrectionFilter[]
                    {
                        new InputExcludeCorrectionsFilter(UserData, nameof(InputExcludeCorrectionsFilter)),
                        new IntelligentExcludeCorrectionFilter(UserData, nameof(IntelligentExcludeCorrectionFilter))
                    })
                },
                new WhiteSpaceFormatter(new FullStopFormatter(new CapitalisationFormatter())));
            AutoCorrect.AttemptedCorrection += (sender, attempt) =>
            {
                if (attempt.CorrectionMade)
                {
                    History.Add(attempt.IncorrectWord, attempt.CorrectedWord, attempt.CorrectionSource.Name);
                }
            };

            AddCorrectionService = new AddCorrectionService(spellingEngine, History, userCorrections);
            RemoveCorrectionsService = new RemoveCorrectionsService(History, userCorrections);
            MigrateCorrectionService = new MigrateCorrectionService(History);

            var wordWeb = Path.Combine(programFolder, WordWebDatabase);
            WordDefinitions = File.Exists(wordWeb)
                ? new WordWebDefinitions(new WordWebSqLiteDictionaryProvider(Open(wordWeb)))
                : (IProvideWordDefinitions)new NullProvideWordDefinitions();
            var textToSpeech = new TextToSpeechPronunciationProvider(UserSettings);
            var archive = Path.Combine(programFolder, PronunciationsArchive);
            Pronunciations = File.Exists(archive)
                ? new PronunciationProvider(new WavPronunciationsProvider(archive, language.CorrectionLanguage), textToSpeech)
                : new PronunciationProvider(textToSpeech);
            SettingsDictionaryBuilder = new SettingsDictionaryBuilder(new SettingsDictionaryProvider(languageData));

            // ExportAsCsv opens a copy of the connection it is given, which therefore must not be open.
            Upload = new ClientTablesUpload(
                new ExportAsCsv(new SQLiteConnection(userDatabase.ConnectionString, true)),
                UserSettings,
                new GacTimer(TimeSpan.FromHours(1)),
                UploadInterval,
                Enum.GetValues(typeof(UserTableName)).Cast<UserTableName>().ToList(),
                uploadUrl,
                UserSettings.GetOrDefault(UserSettingKeys.Guid, string.Empty));
        }

        /// <summary>
        /// Completes when the user's and the language's corrections are loaded.
        /// </summary>
        public Task CorrectionsLoaded { get; }

        public SqlExecution UserData { get; }

        public ObservableUserSettingsRepository UserSettings { get; }

        public DatabaseHistoricCorrectionsProvider History { get; }

        public TotalCorrectionsCounter TotalCorrectionsCounter { get; }

        public Core.GlobalAutoCorrect AutoCorrect { get; }

        public AddCorrectionService AddCorrectionService { get; }

        public RemoveCorrectionsService RemoveCorrectionsService { get; }

        public MigrateCorrectionService MigrateCorrectionService { get; }

        public IProvideWordDefinitions WordDefinitions { get; }

        public PronunciationProvider Pronunciations { get; }

        public SettingsDictionaryBuilder SettingsDictionaryBuilder { get; }

        public ClientTablesUpload Upload { get; }

        public void Dispose()
        {
            connections.ForEach(connection => connection.Close());
        }

        private SqlExecution Open(string path)
        {
            var connection = new SQLiteConnection("Data Source=" + path + ";Pooling=false;SetDefaults=false;", true);
            connection.Open();
            connections.Add(connection);
            return new SqlExecution(2, () => connection);
        }
    }
}
