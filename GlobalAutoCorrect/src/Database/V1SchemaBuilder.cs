/*
 * Creates the database tables and one index. Each statement is guarded by IF NOT EXISTS, so
 * running it on an existing database adds only what is missing and leaves existing tables
 * unchanged. CreateSchema takes a connection string and opens, uses and disposes its own
 * connection.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;

namespace GlobalAutoCorrect.Database
{
    internal class V1SchemaBuilder : ISchemaCreation
    {
        #region Public methods

        public void CreateSchema(string dBConnectionAsString)
        {
            CreateTables(dBConnectionAsString);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Statements run one at a time without a transaction, so a failure part way through leaves
        /// the earlier tables in place.
        /// </summary>
        private static void CreateTables(string dbConnectionAsString)
        {
            using (var conn = new SQLiteConnection(dbConnectionAsString, true))
            {
                conn.Open();
                // Incorrect is the primary key, so each misspelling has only one correction row.
                var sql = "create table IF NOT EXISTS AutoCorrections (Incorrect Text(50) PRIMARY KEY, Correct Text(50), Removed integer(1))";
                ExecuteQuery(sql, conn);

                sql = $"create table IF NOT EXISTS {UserTableName.IAC_banned} " +
                        "(Word Text(50) PRIMARY KEY)";
                ExecuteQuery(sql, conn);

                sql = "create table IF NOT EXISTS Version (Version Text(100), Date NUMERIC)";
                ExecuteQuery(sql, conn);

                sql = $"create table IF NOT EXISTS CorrectionHistory "
                        + "(CorrectWord Text(100) PRIMARY KEY, FirstCorrected DATETIME, LastCorrected DATETIME"
                        + ", IsCounting INTEGER)";
                ExecuteQuery(sql, conn);

                sql = $"create table IF NOT EXISTS {UserTableName.CorrectionCount}" +
                        "(IncorrectWord Text(100) PRIMARY KEY, CorrectWord Text(100), Count INTEGER" +
                        ", Source Text(50))";
                ExecuteQuery(sql, conn);
                sql = "Create Index if not exists CorrectWordIndex on CorrectionCount" +
                        "(CorrectWord)";
                ExecuteQuery(sql, conn);
                // Key is the primary key, which lets the insert or ignore statements in
                // UserDatabase skip settings that already exist.
                sql = "create table IF NOT EXISTS " + TableNames.UserSettingsTable + " (Key Text(100) PRIMARY KEY NOT NULL , Value Text)";
                ExecuteQuery(sql, conn);

            }
        }

        private static void ExecuteQuery(string sql, SQLiteConnection conn)
        {
            using (var command = new SQLiteCommand(sql, conn))
            {
                command.ExecuteNonQuery();
            }
        }

        #endregion
    }
}
