/*
 * Compares two strings case-insensitively and returns whether they match.
 */
namespace GlobalAutoCorrect.Core.UserSettings
{
    public interface IUserSettingsHelper
    {
        bool EqualCaseInsensitive(string item, string itemToBeComparedTo);
    }
}
