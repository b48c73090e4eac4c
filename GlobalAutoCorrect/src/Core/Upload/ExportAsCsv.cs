using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics.Contracts;
using System.Text;
using GlobalAutoCorrect.Database;

namespace GlobalAutoCorrect.Core.Upload
{
    public class ExportAsCsv : IExportAsCsv
    {
        private readonly SQLiteConnection sqlConnection;

        public ExportAsCsv(SQLiteConnection sqlConnection)
        {
            if (sqlConnection == null)
            {
                throw new ArgumentNullException(nameof(sqlConnection));
            }
            this.sqlConnection = sqlConnection;
        }

        public IEnumerable<string> ForTable(UserTableName tableName)
        {
            using (var connection = new SQLiteConnection(sqlConnection).OpenAndReturn())
            {
                using (
                    var command = new SQLiteCommand($"Select * from {tableName}", connection))
                {
                    using (
                        var data =
                            command.ExecuteReader())
                    {
                        while (data.Read())
                        {
                            StringBuilder sb = new StringBuilder();
                            for (int i = 0; i < data.FieldCount; i++)
                            {
                                // Every field after the first is preceded by a comma, so a row
                                // with three fields gets exactly two separators.
                                if (i != 0)
                                {
                                    sb.Append(',');
                                    sb.Append(CsvField(data[i]));
                                }
                                else
                                {
                                    sb.Append(CsvField(data[i]));
                                }
                            }
                            yield return sb.ToString();
                        }
                    }
                }
            }
        }

        public string ColumnNames(UserTableName tableName)
        {
            StringBuilder sb = new StringBuilder();
            using (var connection = new SQLiteConnection(sqlConnection).OpenAndReturn())
            {
                using (var command = new SQLiteCommand($"PRAGMA table_info({tableName})", connection))
                {

                    using (var data = command.ExecuteReader())
                    {
                        while (data.Read())
                        {
                            if (sb.Length > 0)
                            {
                                sb.Append(",");
                                sb.Append(data[1]);
                            }
                            else
                            {
                                sb.Append(data[1]);
                            }
                        }
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// A value as a CSV field: quoted, with its quotes doubled, where it holds a comma, a quote or a line break.
        /// </summary>
        private static string CsvField(object value)
        {
            var text = Convert.ToString(value);
            return text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"";
        }
    }
}
