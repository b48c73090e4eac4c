/*
 * Attaches a text name to an enum field, and the settings repository uses that name as the row key
 * it stores.
 */
using System;

namespace GlobalAutoCorrect.Core.UserSettings
{
    [AttributeUsage(AttributeTargets.Field)]
    public class UserSettingsKeyAttribute : Attribute
    {
        public UserSettingsKeyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }
}
