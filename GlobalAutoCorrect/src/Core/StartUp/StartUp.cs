namespace GlobalAutoCorrect.Core.StartUp
{
    using System;
    using System.IO;
    using System.Reflection;
    using GlobalAutoCorrect.Core.Logging;
    using IWshRuntimeLibrary;
    using Microsoft.Win32;
    using Shell32;


    /// <summary>
    /// A start up service to create a short cut on the users system to enable and disable open at startup from their
    /// start up folder.
    /// </summary>
    public class StartUp : IStartUp
    {
        /// <summary>
        /// The launcher name
        /// </summary>
        public static readonly string LauncherName = "GlobalAutoCorrectLauncher.exe";

        /// <summary>
        /// The startup shortcut name
        /// </summary>
        public static readonly string StartupShortcutName = "Global AutoCorrect 4.lnk";

        /// <summary>
        /// The description
        /// </summary>
        public static readonly string Description = "Global Auto Correct 4 Shortcut";

        /// <summary>
        /// Tries the create version 4 shortcut.
        /// </summary>
        public void TryCreateV4Shortcut()
        {
            try
            {
                var checkGacLauncherInCommon = this.CheckGacLauncherInCommon(StartUp.StartupShortcutName);
                var checkGacLauncherInLocal = this.CheckGacLauncherInLocal(StartUp.StartupShortcutName);

                if (!checkGacLauncherInCommon && !checkGacLauncherInLocal)
                {
                    this.AddLinkToLocal(StartUp.StartupShortcutName, StartUp.LauncherName, StartUp.Description);
                }
            }
            catch (Exception ex)
            {
                LogProvider.Log(LogLevel.Verbose, "Failed to create entry in startup folder " + ex.Message, string.Empty, string.Empty, nameof(StartUp.TryCreateV4Shortcut));
            }
        }

        /// <summary>
        /// Shoulds the start up shortcut be created.
        /// </summary>
        /// <returns>True or false</returns>
        public bool ShouldCreateShortcut()
        {
            var key = @"HKEY_LOCAL_MACHINE\SOFTWARE\Jalnetro\Global AutoCorrect";
            var valueName = Activation.RegistryValue.Startup_Shortcut.ToString();

            var value = Registry.GetValue(key, valueName, null);

            if (value == null)
            {
                return true;
            }

            var stringValue = Convert.ToString(value);

            if (string.Equals("yes", stringValue.ToLowerInvariant()))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Deletes Local short cut if common exists.
        /// i.e avoids duplication when switching from Startup all users to current user.
        /// </summary>
        public void DeleteV4LocalShortcutIfCommonExists()
        {
            var checkGacLauncherInCommon = this.CheckGacLauncherInCommon(StartUp.StartupShortcutName);
            var checkGacLauncherInLocal = this.CheckGacLauncherInLocal(StartUp.StartupShortcutName);

            if (checkGacLauncherInCommon && checkGacLauncherInLocal)
            {
                this.RemoveLinkToLocal(StartUp.StartupShortcutName);
            }
        }

        /// <summary>
        /// Deletes the GetShortcut from shortcut folder.
        /// </summary>
        public void DeleteShortcutFromShortcutFolder(string startupShortcutName)
        {
            this.RemoveLinkToLocal(startupShortcutName);
        }

        /// <summary>
        /// Checks the GAC 4 launcher.
        /// </summary>
        /// <param name="startupShortcutName">Name of the startup shortcut.</param>
        /// <returns>True or False</returns>
        public bool CheckGacLauncherInLocal(string startupShortcutName)
        {
            string startUpPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Startup), startupShortcutName);

            if (File.Exists(startUpPath))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check Common Path
        /// </summary>
        /// <param name="startupShortcutName">withstartupShortcutName</param>
        /// <returns>As True or false</returns>
        public bool CheckGacLauncherInCommon(string startupShortcutName)
        {
            string startUpPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonStartup), startupShortcutName);

            if (File.Exists(startUpPath))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the link to startup folder.
        /// </summary>
        public void AddLinkToLocal(string startupShortcutName, string executableName, string description)
        {
            if (this.IsFileInTheSameDirectory(executableName))
            {
                var wsh = new WshShell();

                string link = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Startup), startupShortcutName);
                IWshShortcut shortcut = (IWshShortcut)wsh.CreateShortcut(link);

                var executalbePath = Path.Combine(this.GetType().Assembly.Location, @"..\", executableName);
                shortcut.TargetPath = executalbePath;
                shortcut.Description = description;
                shortcut.WorkingDirectory = Path.Combine(this.GetType().Assembly.Location, @"..\");
                shortcut.Save();
            }
        }

        /// <summary>
        /// Removes the link to startup folder.
        /// </summary>
        public void RemoveLinkToLocal(string startupShortcutName)
        {
            if (startupShortcutName == null)
            {
                throw new ArgumentNullException(nameof(startupShortcutName));
            }

            System.IO.File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Startup), startupShortcutName));
        }

        private bool IsFileInTheSameDirectory(string executableName)
        {
            var filePath = Path.Combine(this.GetType().Assembly.Location, @"..\", executableName);

            if (File.Exists(filePath))
            {
                return true;
            }

            return false;
        }

        private Folder GetShell32NameSpaceFolder(object folder)
        {
            Type shellAppType = Type.GetTypeFromProgID("Shell.Application");

            object shell = Activator.CreateInstance(shellAppType);
            return (Folder)shellAppType.InvokeMember("NameSpace",
            System.Reflection.BindingFlags.InvokeMethod, null, shell, new object[] { folder });
        }
    }
}
