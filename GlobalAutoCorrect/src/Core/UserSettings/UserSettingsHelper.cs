/*
 * Compares two strings ignoring case under the current culture; two nulls count as equal, and null
 * against non-null does not.
 */
namespace GlobalAutoCorrect.Core.UserSettings
{
    class UserSettingsHelper : IUserSettingsHelper
    {
        public bool EqualCaseInsensitive(string item, string itemToBeComparedTo)
        {
            if(string.Compare(item, itemToBeComparedTo, true) == 0)
            {
                return true;
            }
            return false;
        }
    }
}
