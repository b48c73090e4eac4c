namespace GlobalAutoCorrect.Core.StartUp
{
    public interface IStartUp
    {
         bool CheckGacLauncherInLocal(string startupShortcutFullPath);
         bool CheckGacLauncherInCommon(string startupShortcutFullPath);
         void AddLinkToLocal(string startupShortcutName, string executableName, string description);
         void RemoveLinkToLocal(string targeExecutableName);
         void TryCreateV4Shortcut();
    }
}
