/*
 * Tracks which application version the user last ran by keeping the running assembly's version in
 * user settings. UpdateVersionInUsersDatabase writes the current version, and IsPostUpdate
 * compares the stored value with the running one. IsPostUpdate must therefore be called before the
 * stored value is overwritten, or an upgrade can't be detected.
 */
using System;
using GlobalAutoCorrect.Core.UserSettings;

namespace GlobalAutoCorrect.Core.SystemInformation
{
    public class UsersVersionNumber : IUserVersionNumber
    {
        private readonly IObservableUserSettingsRepository userSettings;
        private readonly IAssemblyInformation assemblyInformation;

        public UsersVersionNumber(IObservableUserSettingsRepository userSettings, IAssemblyInformation assemblyInformation)
        {
            if (userSettings == null)
            {
                throw new ArgumentNullException(nameof(userSettings));
            }
            this.userSettings = userSettings;
            this.assemblyInformation = assemblyInformation;
        }

        /// <summary>
        /// Reads the version from the running assembly itself.
        /// </summary>
        public UsersVersionNumber(IObservableUserSettingsRepository userSettings)
        {
            if (userSettings == null)
            {
                throw new ArgumentNullException(nameof(userSettings));
            }
            this.userSettings = userSettings;
            this.assemblyInformation = new AssemblyInformation();
        }

        public void UpdateVersionInUsersDatabase()
        {
            userSettings.Set(UserSettingKeys.CurrentVersion, assemblyInformation.VersionNumber());
        }

        public bool IsPostUpdate()
        {
            string currentVersion = assemblyInformation.VersionNumber();
            string oldVersion;
            if (userSettings.TryGet(UserSettingKeys.CurrentVersion, out oldVersion))
            {
                Version parsedOldVersion = new Version(oldVersion);
                Version parsedCurrentVersion = new Version(currentVersion);
                if (parsedCurrentVersion.CompareTo(parsedOldVersion) > 0)
                {
                    return true;
                }
            }

            return false;
        }
    }

}
