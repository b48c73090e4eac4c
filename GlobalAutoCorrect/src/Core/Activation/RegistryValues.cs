/*
 * Reads and writes named values under one registry key given as a full path. Each RegistryValue
 * enum member is mapped to a value name once, in the constructor. GetValue returns the raw value
 * as a string, TryGet converts it to a requested type with a yes/no rule for two keys, and
 * SetValue writes an object.
 */
using Castle.Core.Internal;
using GlobalAutoCorrect.Core.Logging;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GlobalAutoCorrect.Core.Activation
{

    public class RegistryValues : IRegistryValues
    {
        private readonly string userRoot;
        private readonly Dictionary<RegistryValue, string> registryValueToKeyMap;


        /// <summary>
        /// Maps every enum member to the Name from its RegistryValueAttribute, or to the member's
        /// own name when the attribute is absent.
        /// </summary>
        public RegistryValues(string userRegistryRoot)
        {
            if (userRegistryRoot == null)
            {
                throw new ArgumentNullException(nameof(userRegistryRoot));
            }

            this.userRoot = userRegistryRoot;
            this.registryValueToKeyMap = new Dictionary<RegistryValue, string>();

            var type = typeof(RegistryValue);
            foreach (RegistryValue value in Enum.GetValues(type))
            {
                string name = type
                    .GetMember(value.ToString())
                    .First()
                    .GetAttributes<RegistryValueAttribute>()
                    .Select(x => x.Name)
                    .DefaultIfEmpty(value.ToString())
                    .First();

                this.registryValueToKeyMap.Add(value, name);
            }
        }

        public string GetValue(RegistryValue key)
        {
            var mappedKey = this.MapKey(key);
            // Registry.GetValue yields null when the key or the value is missing, so callers
            // receive null rather than an exception.
            return Registry.GetValue(this.userRoot, mappedKey, null)?.ToString();
        }

        /// <summary>
        /// Returns false with default(T) when the value is missing or cannot be converted. For
        /// example, "Yes" stored for AllowSharing and read as bool becomes "True" and then true.
        /// </summary>
        public bool TryGet<T>(RegistryValue key, out T value)
        {
            var mappedKey = this.MapKey(key);
            string convert = string.Empty;
            object retrievedValue = Registry.GetValue(this.userRoot, mappedKey, null);
            if (retrievedValue == null)
            {
                LogProvider.Log(LogLevel.Warning, "Registry - Failed to TryGet value for Key " + key.ToString(), "Registry", "TryGet", "TryGet");
                value = default(T);
                return false;
            }
            if (key == RegistryValue.AllowSharing || key == RegistryValue.AllowUpdate)
            {
                if (this.BooleanConversion(retrievedValue.ToString(), out convert))
                {
                    retrievedValue = convert;
                }
            }
            try
            {
                value = (T)Convert.ChangeType(retrievedValue, typeof(T));
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                value = default(T);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares case-insensitively and leaves any text other than yes or no unconverted, so
        /// that text goes to ChangeType as it is.
        /// </summary>
        private bool BooleanConversion(string retrievedValue, out string convertedValue)
        {
            convertedValue = string.Empty;
            if (retrievedValue.ToLowerInvariant() == "yes")
            {
                convertedValue = "True";
                return true;
            }
            else if (retrievedValue.ToLowerInvariant() == "no")
            {
                convertedValue = "False";
                return true;
            }
            return false;
        }

        public void SetValue(RegistryValue key, object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            var mappedKey = this.MapKey(key);

            // Registry.SetValue creates the key if it does not exist yet.
            Registry.SetValue(this.userRoot, mappedKey, value);
        }

        /// <summary>
        /// Every defined enum member is in the map, so only an undefined cast value throws
        /// KeyNotFoundException.
        /// </summary>
        public string MapKey(RegistryValue key)
        {
            return this.registryValueToKeyMap[key];
        }
    }
}
