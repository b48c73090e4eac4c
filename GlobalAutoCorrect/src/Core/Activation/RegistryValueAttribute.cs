/*
 * Gives a RegistryValue enum field the registry value name that RegistryValues uses instead of the
 * field's own name.
 */
using System;

namespace GlobalAutoCorrect.Core.Activation
{
    [AttributeUsage(AttributeTargets.Field)]
    public class RegistryValueAttribute : Attribute
    {
        public RegistryValueAttribute(string name)
        {
            this.Name = name;
        }

        public string Name { get; set; }
    }
}
