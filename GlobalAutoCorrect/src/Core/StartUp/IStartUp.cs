/*
 * Startup shortcut handling: checking for the launcher shortcut in local and common locations,
 * adding or removing the local link, and trying to create a version-four shortcut.
 */
namespace GlobalAutoCorrect.Core.StartUp
{
    public interface IStartUp
    {
         bool CheckGacLauncherInLocal(string startupShortcutName);
         bool CheckGacLauncherInCommon(string startupShortcutName);
         void AddLinkToLocal(string startupShortcutName, string executableName, string description);
         void RemoveLinkToLocal(string startupShortcutName);
         void TryCreateV4Shortcut();
    }
}
