/*
 * For a user table, yields its rows as CSV strings and its column names as one string.
 */
using System.Collections.Generic;
using GlobalAutoCorrect.Database;

namespace GlobalAutoCorrect.Core.Upload
{
    public interface IExportAsCsv
    {
        IEnumerable<string> ForTable(UserTableName tableName);

        string ColumnNames(UserTableName tableName);
    }
}
