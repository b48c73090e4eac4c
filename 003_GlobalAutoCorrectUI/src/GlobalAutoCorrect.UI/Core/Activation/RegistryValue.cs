namespace GlobalAutoCorrect.Core.Activation
{
    public enum RegistryValue
    {
        [RegistryValue("Serial")]
        Serial,
        [RegistryValue("InstallDate")]
        InstallDate,
        [RegistryValue("Desktop_Shortcut")]
        Desktop_Shortcut,
        [RegistryValue("Startup_Shortcut")]
        Startup_Shortcut,
        [RegistryValue("Appdata_Folder")]
        Appdata_Folder,
        [RegistryValue("AllowUpdate")]
        AllowUpdate,
        [RegistryValue("AllowSharing")]
        AllowSharing
    }
}
