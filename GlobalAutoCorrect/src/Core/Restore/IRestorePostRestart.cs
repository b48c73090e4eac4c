/*
 * Tries to restore a database from a source path to a destination path and returns a Window; also
 * reads a schema version.
 */
using System;
using System.Windows;

namespace GlobalAutoCorrect.Core.Restore {
    public interface IRestorePostRestart
    {
        Window TryRestoreDatabase(string sourcePath, string destinationPath);
        Version GetSchemaVersion(string source);
    }
}
