/*
 * Creates the per-user SQLite settings database, or fills in whatever tables and settings an
 * existing one lacks. It finds the database folder from a registry override or from roaming
 * application data. The static IsRwAutoCorrect flag and RegistryKey are shared state: the
 * CreateDatabase overload taking isRwAutoCorrect sets them first, and the path methods called
 * afterwards read them. CreateDatabase then creates the folders and an empty file, copying a
 * legacy folder when no database exists yet. Next it has V1SchemaBuilder create the tables, and
 * finally it inserts each default setting with insert or ignore so that values already stored are
 * kept. TableNames holds the settings table name and the schema-version key used here.
 */
using System;
using System.Runtime.InteropServices;
using System.Data.SQLite;
using System.IO;
using GlobalAutoCorrect.Core;
using System.Data.Common;
using GlobalAutoCorrect.Core.SystemInformation;
using GlobalAutoCorrect.Core.UserSettings;

namespace GlobalAutoCorrect.Database
{
    public static class UserDatabase
    {
        #region .ctor / Destructor

        /// <summary>
        /// File name that UserDbPath joins onto the folder for the current mode.
        /// </summary>
        public static string UsersDatabase = "Users.db";
        public static string GacSubFolder = "Global AutoCorrect v4";

        /// <summary>
        /// Folder under application data used by older installs; CopyLegacyGacDirectoryIfNoDatabase
        /// copies its GacSubFolder contents across when no database exists at the current path.
        /// </summary>
        public static string Legacy_SolnolioFolder = "SolnoLio";
        public static string RwAcSubFolder = "ReadAndWrite AutoCorrect";

        public static string JalnetroFolder = "Jalnetro";
        /// <summary>
        /// Registry key read for the Appdata_Folder override. CreateDatabase switches it when
        /// isRwAutoCorrect is true, which changes the folder that JalnetroDirectory and
        /// Legacy_SolnoLioDirectory resolve.
        /// </summary>
        private static string RegistryKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Jalnetro\Global AutoCorrect";

        /// <summary>
        /// The settings table stores every value as text, so booleans are written as these strings.
        /// </summary>
        public static string TrueValue = "True";
        public static string FalseValue = "False";

        /// <summary>
        /// Shared mode flag that selects RwAcSubFolder in UserDbPath and skips the legacy copy in
        /// CreateDatabaseWithNoSchema. It is set by CreateDatabase and defaults to the GacSubFolder
        /// layout.
        /// </summary>
        public static bool IsRwAutoCorrect = false;

        #endregion


        #region Public methods

        public static SQLiteConnection CreateDatabase(Func<Guid> newGuid, TimeSpan uploadDataTimeSpan, string initiallanguage, string schemaVersion, bool isRwAutoCorrect)
        {
            // The flag and registry key must be set before UserDbPath runs, because both the
            // subfolder choice and the registry override lookup read them.
            IsRwAutoCorrect = isRwAutoCorrect;
            if (IsRwAutoCorrect)
            {
                RegistryKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Jalnetro\Read&Write AutoCorrect";
            }
            var userDbPath = UserDbPath();

            return CreateDatabase(userDbPath, newGuid, uploadDataTimeSpan, initiallanguage, schemaVersion);
        }

        public static string UserDbPath()
        {
            // Example with no registry override and the flag false: the application data folder,
            // then JalnetroFolder, then GacSubFolder, then Users.db.
            return IsRwAutoCorrect ? Path.Combine(RwAcSubDirectory(), UsersDatabase) : Path.Combine(GacSubDirectory(), UsersDatabase);
        }

        #endregion


        #region Public Method

        public static SQLiteConnection CreateDatabase(string userDbPath, Func<Guid> CreateGuid, TimeSpan uploadDataTimeSpan, string initialLanguage, string schemaVersion)
        {

            // Creates the folders and an empty file if none exists; the connection returned here
            // is not yet open.
            var userDbConnection = CreateDatabaseWithNoSchema(userDbPath);
            var schemaCreation = new V1SchemaBuilder();
            // The schema builder opens and disposes its own connection from the same connection
            // string, so this connection is still closed after this call.
            schemaCreation.CreateSchema(userDbConnection.ConnectionString);

            userDbConnection.Open();

            // Every insert runs on this open connection.
            PopulateSettingsData(userDbConnection, CreateGuid, uploadDataTimeSpan, initialLanguage, schemaVersion);


            // The caller receives a closed connection and must open it before use.
            userDbConnection.Close();

            return userDbConnection;
        }

        /// <summary>
        /// Writes one row per default setting into the key/value settings table. Key is the primary
        /// key and each statement is insert or ignore, so a key that already exists keeps its
        /// stored value. Running this on an existing database therefore only adds the settings it
        /// lacks.
        /// </summary>
        private static void PopulateSettingsData(SQLiteConnection userDbConnection, Func<Guid> CreateGuid,
            TimeSpan uploadDataTimeSpan, string initialLanguage, string schemaVersion)
        {
            var assemblyInfo = new AssemblyInformation();
            {
                var sql = "insert or ignore into " + TableNames.UserSettingsTable + " (Key, Value)" +
                          $" values ('{UserSettingKeys.ShowOnStartup}', '{TrueValue}') ";
                ExecuteCommand(userDbConnection, sql);
            }
            {
                var sql = "insert or ignore into " + TableNames.UserSettingsTable + " (Key, Value)" +
                          $" values ('{UserSettingKeys.NotifyOnStartup}', '{FalseValue}') ";
                ExecuteCommand(userDbConnection, sql);
            }
            {
                var sql = "insert or ignore into " + TableNames.UserSettingsTable + " (Key, Value)" +
                          $" values ('{UserSettingKeys.FullStopEndKey}', '{FalseValue}') ";
                ExecuteCommand(userDbConnection, sql);
            }
            {
                // These settings start as empty strings, so the row exists even though it holds no
                // value.
                var sql = "insert or ignore into " + TableNames.UserSettingsTable + " (Key, Value)" +
                          $" values ('{UserSettingKeys.DictionarySelectedCategories}', '') ";
                ExecuteCommand(userDbConnection, sql);
            }
            {
                var sql = "insert or ignore into " + TableNames.UserSettingsTable + " (Key, Value)" +
                          $" values ('{UserSettingKeys.CorrectionTimeoutCount}', '') ";
                ExecuteCommand(userDbConnection, sql);
            }

            {
                var sql = "insert or ignore into " + TableNames.UserSettingsTable + " (Key, Value)" +
                          $" values ('{UserSettingKeys.UseWithMsOffice}', '{TrueValue}') ";
                ExecuteCommand(userDbConnection, sql);
            }

            // A new Guid is generated on every run. When the Guid row already exists the insert is
            // ignored and the original identifier is kept.
            var guid = CreateGuid();
            {
                var sql = "insert or ignore into " + TableNames.UserSettingsTable + " (Key, Value)" +
                          $" values ('{UserSettingKeys.Guid}', '{guid}') ";
                ExecuteCommand(userDbConnection, sql);
            }

            {
                // Stores the current local time plus the given span, formatted by DateTime's
                // culture-dependent default text form. For example, a seven-day span stores the
                // date one week from now.
                var sql = "insert or ignore into " + TableNames.UserSettingsTable + " (Key, Value)" +
                          $" values ('{UserSettingKeys.UploadDate}', '{DateTime.Now.Add(uploadDataTimeSpan)}') ";
                ExecuteCommand(userDbConnection, sql);
            }

            {
                // Language and schema version are passed through the @value parameter, and
                // ExecuteCommand replaces null with an empty string.
                var sql = "insert or ignore into " + TableNames.UserSettingsTable + " (Key, Value)" +
                          $" values ('{UserSettingKeys.Language}', @value) ";
                ExecuteCommand(userDbConnection, sql, initialLanguage);
            }

            {
                var sql = "insert or ignore into " + TableNames.UserSettingsTable + " (Key, Value)" +
                          $" values ('{UserSettingKeys.ShareDataPrompt}', '{Core.ShareMyDataPrompt.ShareMyData.Null}') ";
                ExecuteCommand(userDbConnection, sql);
            }

            {
                // Records the version returned by AssemblyInformation.VersionNumber.
                var sql = "insert or ignore into " + TableNames.UserSettingsTable + " (Key, Value)" +
                          $" values ('{UserSettingKeys.LatestVersion}', '{assemblyInfo.VersionNumber()}') ";
                ExecuteCommand(userDbConnection, sql);
            }

            {
                var sql = "insert or ignore into " + TableNames.UserSettingsTable + " (Key, Value)" +
                          $" values ('{UserSettingKeys.AutomaticUpdate}', '{TrueValue}') ";
                ExecuteCommand(userDbConnection, sql);
            }

            {
                var sql = "insert or ignore into " + TableNames.UserSettingsTable + " (Key, Value)" +
                          $" values ('{UserSettingKeys.LastPromptedVersion}', '0.0.0.0') ";
                ExecuteCommand(userDbConnection, sql);
            }

            {
                var sql = "insert or ignore into " + TableNames.UserSettingsTable + " (Key, Value)" +
                          $" values ('{UserSettingKeys.ActivationRetryElapseTime}', '01:02:00:00') ";
                ExecuteCommand(userDbConnection, sql);
            }

            {
                var sql = "insert or ignore into " + TableNames.UserSettingsTable + " (Key, Value)" +
                          $" values ('{UserSettingKeys.ActivationFailedElapseTime}', '01:00:00') ";
                ExecuteCommand(userDbConnection, sql);
            }

            {
                var sql = "insert or ignore into " + TableNames.UserSettingsTable + " (Key, Value)" +
                          $" values ('{UserSettingKeys.TtsRate}', '0') ";
                ExecuteCommand(userDbConnection, sql);
            }

            {
                var sql = "insert or ignore into " + TableNames.UserSettingsTable + " (Key, Value)" +
                          $" values ('{UserSettingKeys.TtsVolume}', '50') ";
                ExecuteCommand(userDbConnection, sql);
            }

            {
                // TableNames.Version is used here as a settings key, not a table name. The schema
                // version is therefore stored in the settings table, not in the Version table that
                // V1SchemaBuilder creates.
                var sql = "insert or ignore into " + TableNames.UserSettingsTable + " (Key, Value) values ('" +
                          TableNames.Version + "', @value) ";

                ExecuteCommand(userDbConnection, sql, schemaVersion);
            }
        }

        /// <summary>
        /// Joins a folder and a file name after rejecting a null or empty part with a plain
        /// Exception. The directories it creates still follow IsRwAutoCorrect, not the path passed
        /// in.
        /// </summary>
        public static SQLiteConnection CreateDatabaseWithNoSchema(string path, string dbName)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new Exception("Path is null exception.");
            }

            if (string.IsNullOrEmpty(dbName))
            {
                throw new Exception("DB is null exception.");
            }

            return CreateDatabaseWithNoSchema(Path.Combine(path, dbName));
        }

        private static void ExistsOrCreate(string directoryPath)
        {
            if (Directory.Exists(directoryPath) == false)
            {
                Directory.CreateDirectory(directoryPath);
            }
        }

        /// <summary>
        /// Makes sure the product folders and the database file exist, then builds an unopened
        /// connection. Only JalnetroDirectory and the subfolder for the current mode are created,
        /// so a dbPath elsewhere needs its folder to exist already.
        /// </summary>
        private static SQLiteConnection CreateDatabaseWithNoSchema(string dbPath)
        {
            if (IsRwAutoCorrect)
            {
                ExistsOrCreate(JalnetroDirectory());
                ExistsOrCreate(RwAcSubDirectory());
            }
            else
            {
                // The legacy copy runs before the file check below, so a copied Users.db is found
                // there and is not replaced by a new empty file.
                CopyLegacyGacDirectoryIfNoDatabase(dbPath);
                ExistsOrCreate(JalnetroDirectory());
                ExistsOrCreate(GacSubDirectory());
            }

            if (File.Exists(dbPath) == false)
            {
                SQLiteConnection.CreateFile(dbPath);
            }

            return new SQLiteConnection(@"Data Source=" + dbPath + ";Pooling=false;SetDefaults=false;", true);
        }

        /// <summary>
        /// Copies only when no database exists at dbPath. When the registry override is set, both
        /// directory methods return the same folder, and the inequality check skips the copy. Only
        /// top-level files are copied, and a file with the same name at the destination is
        /// overwritten.
        /// </summary>
        private static void CopyLegacyGacDirectoryIfNoDatabase(string dbPath)
        {
            if (File.Exists(dbPath) == false)
            {
                var solnoLioPath = Legacy_SolnoLioDirectory();
                if (Directory.Exists(Path.Combine(solnoLioPath, GacSubFolder)) == true && solnoLioPath != JalnetroDirectory())
                {
                    //Need to copy old users.db to new location
                    var pathToCopyTo = GacSubDirectory();
                    ExistsOrCreate(pathToCopyTo);

                    var files = Directory.GetFiles(Path.Combine(solnoLioPath, GacSubFolder));
                    foreach (var file in files)
                    {
                        var filename = Path.GetFileName(file);
                        var destPath = Path.Combine(pathToCopyTo, filename);
                        File.Copy(file, destPath, true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the registry override when it is usable, otherwise the legacy folder under
        /// roaming application data.
        /// </summary>
        public static string Legacy_SolnoLioDirectory()
        {
            var customAppDataFolder = string.Empty;
            if (!TryGetRegistryCustomAppDataFolder(out customAppDataFolder))
            {
                customAppDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    Legacy_SolnolioFolder);
            }

            return customAppDataFolder;
        }
        public static string JalnetroDirectory()
        {
            var customAppDataFolder = string.Empty;
            if (!TryGetRegistryCustomAppDataFolder(out customAppDataFolder))
            {
                customAppDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), JalnetroFolder);
            }

            return customAppDataFolder;
        }

        /// <summary>
        /// Reads Appdata_Folder under RegistryKey; a missing key or value gives null, and a blank
        /// value returns false. A configured folder that does not exist is created here. If
        /// creating it throws, the method returns false with an empty out value, so callers fall
        /// back to application data.
        /// </summary>
        public static bool TryGetRegistryCustomAppDataFolder(out string customAppDataPath)
        {
            customAppDataPath = string.Empty;
            var appDataObj = Microsoft.Win32.Registry.GetValue(RegistryKey, "Appdata_Folder", null);
            string appData = appDataObj?.ToString();
            if (string.IsNullOrWhiteSpace(appData))
            {
                return false;
            }

            if (!Directory.Exists(appData))
            {
                try
                {
                    Directory.CreateDirectory(appData);
                }
                catch (Exception)
                {
                    return false;
                }
            }

            customAppDataPath = appData;
            return true;
        }

        /// <summary>
        /// Both subdirectory methods build on JalnetroDirectory, so the registry override moves
        /// them too.
        /// </summary>
        public static string GacSubDirectory()
        {
            return Path.Combine(JalnetroDirectory(), GacSubFolder);
        }
        public static string RwAcSubDirectory()
        {
            return Path.Combine(JalnetroDirectory(), RwAcSubFolder);
        }

        /// <summary>
        /// Both overloads expect an already open connection, run one statement and dispose the
        /// command.
        /// </summary>
        static private void ExecuteCommand(SQLiteConnection userDbConnection, string sql)
        {
            using (var command = new SQLiteCommand(sql, userDbConnection))
            {
                command.ExecuteNonQuery();
            }
        }

        static private void ExecuteCommand(SQLiteConnection userDbConnection, string sql, string value)
        {
            using (var command = new SQLiteCommand(sql, userDbConnection))
            {
                // Null becomes an empty string, so the row receives text rather than a null Value.
                command.Parameters.AddWithValue("@value", value ?? string.Empty);
                command.ExecuteNonQuery();
            }
        }
        #endregion
    }

    /// <summary>
    /// Version is the settings key for the schema version, not the name of a table.
    /// </summary>
    public static class TableNames
    {
        public static readonly string UserSettingsTable = "UserData";
        public static readonly string CorrectionHistoryTable = "CorrectionHistory";
        public static readonly string CorrectionCountTable = "CorrectionCount";
        public static readonly string IAC_Banned = "IAC_Banned";
        public static readonly string AutoCorrections = "AutoCorrections";
        public static readonly string Version = "DbSchemaVersion";
    }
}
