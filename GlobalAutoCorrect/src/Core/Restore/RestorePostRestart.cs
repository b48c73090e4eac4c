namespace GlobalAutoCorrect.Core.Restore
{
    using System;
    using System.Data.SQLite;
    using System.IO;
    using System.Threading;
    using System.Windows;
    using GlobalAutoCorrect.Core.UserSettings;
    using GlobalAutoCorrect.Core.VersionManipulation;
    using GlobalAutoCorrect.Database;
    using GlobalAutoCorrect.Resources;
    using GlobalAutoCorrect.UI.ViewModels;

    /// <summary>
    /// Provides a service for Restoring files after application restart.
    /// </summary>
    public class RestorePostRestart : IRestorePostRestart
    {
        private readonly IVersionManipulation versionManipulation;

        private const int MaxCount = 3;
        public int Count { get; set; }

        private const int SleepTimeInMs = 1000;

        /// <summary>
        /// Initializes a new instance of the <see cref="RestorePostRestart"/> class.
        /// </summary>
        public RestorePostRestart()
        {
            this.versionManipulation = new VersionManipulation();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RestorePostRestart"/> class.
        /// </summary>
        /// <param name="versionManipulation">Version manipulation service</param>
        public RestorePostRestart(IVersionManipulation versionManipulation)
        {
            this.versionManipulation = versionManipulation;
        }

        /// <summary>
        /// Tries the restore database.
        /// </summary>
        /// <param name="sourcePath">The source path.</param>
        /// <param name="destinationPath">The destination path.</param>
        /// <returns>Result of restore</returns>
        /// <exception cref="System.ArgumentNullException">
        /// Source path or Destination path null
        /// </exception>
        public Window TryRestoreDatabase(string sourcePath, string destinationPath)
        {
            if (string.IsNullOrWhiteSpace(sourcePath) || !File.Exists(sourcePath))
            {
                throw new ArgumentNullException(nameof(sourcePath));
            }

            if (string.IsNullOrWhiteSpace(destinationPath))
            {
                throw new ArgumentNullException(nameof(destinationPath));
            }

            Window win = new Window();

            Count = 0;
            bool stayInLoop = true;
            do
            {
                try
                {
                    File.Delete(destinationPath);

                    File.Copy(sourcePath, destinationPath);

                    return this.CreateWindow(ResourceFormatStringCommands.Restore());
                }
                catch (Exception)
                {
                }

                Count++;

                if (Count > MaxCount)
                {
                    stayInLoop = false;
                }

                Thread.Sleep(SleepTimeInMs);
            }
            while (stayInLoop);

            return null;
        }

        /// <summary>
        /// Gets the Schema Version for the given database path. Version may not reflect 4.0 database migrations, only migrations during 3.0 development.
        /// </summary>
        /// <param name="sourcePath">source path to file</param>
        /// <returns>version number</returns>
        public Version GetSchemaVersion(string sourcePath)
        {
            var connection = new SQLiteConnection("Data Source=" + sourcePath + ";Pooling=false;SetDefaults=false;", true);

            try
            {
                connection.Open();

                using (var sqlExecution = new SqlExecution(1, () => connection))
                {
                    var repository = new ObservableUserSettingsRepository(new SqlUserSettingsRepository(sqlExecution));

                    if (repository.TryGet(UserSettingKeys.DbSchemaVersion, out string value))
                    {
                        return this.versionManipulation.ToVersion(value);
                    }
                }
            }
            finally
            {
                //VERY IMPORTANT
                connection.Close();
            }

            return new Version(0, 0);
        }

        private Window CreateWindow(MVVM.FormatStringCommand stringText)
        {
            var win = new Window();
            win.Content = new RestoreSuccessViewModel(win, stringText);
            win.Height = 300;
            win.Width = 500;
            return win;
        }
    }
}
