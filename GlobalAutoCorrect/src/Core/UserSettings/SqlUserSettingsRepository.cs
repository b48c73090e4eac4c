/*
 * Stores user settings as key and text-value rows in an SQLite table, reached through an
 * ISqlExecution wrapper. The constructor maps each enum key once to the text name given by its
 * UserSettingsKey attribute. Values of types marked DataContract are stored as XML from
 * DataContractSerializer, while all others are stored with ToString and read back with
 * Convert.ChangeType. Writing and reading a key must therefore agree on its type.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using GlobalAutoCorrect.Database;

namespace GlobalAutoCorrect.Core.UserSettings
{
    public class SqlUserSettingsRepository : IUserSettingsRepository
    {
        /// <summary>
        /// The constructor fills this with one entry per UserSettingKeys member, and the text is
        /// what appears in the Key column.
        /// </summary>
        private Dictionary<UserSettingKeys, string> keySettingToStringMapping = new Dictionary<UserSettingKeys, string>();
        private readonly ISqlExecution sqlExecutior;

        private HashSet<Type> convertableTypes = new HashSet<Type>
        {
            typeof(int),
            typeof(bool),
            typeof(float),
            typeof(string),
            typeof(long),
            typeof(double),
            typeof(DateTime)
        };

        public SqlUserSettingsRepository(ISqlExecution sqlExecutior)
        {
            this.sqlExecutior = sqlExecutior;
            // Every enum member must carry UserSettingsKeyAttribute, because for one without it
            // the attribute is null and reading Name throws inside the constructor.
            foreach (var keyConstant in Enum.GetValues(typeof(UserSettingKeys)))
            {
                var memInfo = keyConstant.GetType().GetMember(keyConstant.ToString());
                UserSettingsKeyAttribute attribute = (UserSettingsKeyAttribute)memInfo[0].GetCustomAttribute(typeof(UserSettingsKeyAttribute), false);
                keySettingToStringMapping.Add((UserSettingKeys)keyConstant, attribute.Name);
            }
        }

        public void Set(UserSettingKeys key, string value)
        {
            sqlExecutior.Execute(connection =>
                {
                    // INSERT OR REPLACE removes a row that conflicts on a unique constraint before
                    // inserting, so where Key is unique each key keeps only its latest value. The
                    // key and value are passed as parameters.
                    using (var command =
                        new SQLiteCommand(
                        $"INSERT OR REPLACE INTO  {TableNames.UserSettingsTable} (Key,Value) VALUES (@key,@value) " +
                            " ", connection))
                    {
                        command.Parameters.AddWithValue("@key", keySettingToStringMapping[key]);
                        command.Parameters.AddWithValue("@value", value);
                        command.ExecuteNonQuery();
                    }
                });
        }

        /// <summary>
        /// The runtime type of value decides whether it is serialized, so a null value throws from
        /// GetType before anything is written. Other values use ToString in the current culture, so
        /// for example true is stored as True.
        /// </summary>
        public void Set<T>(UserSettingKeys key, T value)
        {
            string valueAsString = null;
            if (ShouldSerialize(value))
            {
                valueAsString = SerializeObject(value);
            }
            else
            {
                valueAsString = value.ToString();
            }
            Set(key, valueAsString);
        }

        /// <summary>
        /// Returns false with default(T) only when no row exists. For a T without DataContract, the
        /// text goes through Convert.ChangeType, so a stored 42 read as int gives 42, and text that
        /// does not fit T throws instead of returning false.
        /// </summary>
        public bool TryGet<T>(UserSettingKeys key, out T value)
        {
            value = default(T);
            string valueAsString = Get(key);
            if (valueAsString == null)
            {
                return false;
            }
            if (ShouldDeSerialize(typeof(T)))
            {
                value = Deserialize<T>(valueAsString);
            }
            else
            {
                value = (T) System.Convert.ChangeType(valueAsString, typeof(T));
            }
            return true;
        }

        public bool HasValue(UserSettingKeys key)
        {
            return Get(key) != null;
        }

        /// <summary>
        /// The default is used only when the key is missing, and a stored value that fails to
        /// convert still throws.
        /// </summary>
        public T GetOrDefault<T>(UserSettingKeys key, T defaultValue)
        {
            T value = default(T);
            if (!TryGet(key, out value))
            {
                value = defaultValue;
            }
            return value;
        }

        /// <summary>
        /// The writer must be flushed and the stream rewound before reading, or the serializer
        /// would see an empty stream.
        /// </summary>
        private T Deserialize<T>(string valueAsString)
        {
            using (MemoryStream xmlStream = new MemoryStream())
            {
                using (StreamWriter writer = new StreamWriter(xmlStream))
                {
                    writer.Write(valueAsString);
                    writer.Flush();
                    xmlStream.Seek(0, SeekOrigin.Begin);
                    DataContractSerializer deserializer = new DataContractSerializer(typeof(T));
                    return (T) (deserializer.ReadObject(xmlStream));
                }
            }
        }

        /// <summary>
        /// Returns null when no row matches the key, and otherwise casts the Value column to
        /// string.
        /// </summary>
        private string Get(UserSettingKeys key)
        {
            return
                sqlExecutior.Execute(connection =>
                {
                    using (var command =
                        new SQLiteCommand($"SELECT Value From {TableNames.UserSettingsTable} WHERE Key = @key",
                            connection))
                    {
                        command.Parameters.AddWithValue("@key", keySettingToStringMapping[key]);
                        using (var data = command.ExecuteReader())
                        {
                            if (!data.Read())
                            {
                                return null;
                            }
                            return (string) data["Value"];
                        }
                    }
                });
        }

        private bool ShouldSerialize<T>(T value)
        {
            return ShouldDeSerialize(value.GetType());
        }

        private bool ShouldDeSerialize(Type type)
        {
            return type.GetCustomAttribute(typeof (DataContractAttribute)) != null;
        }

        /// <summary>
        /// Serializes by the declared type T, writing XML to memory, rewinding, and reading it back
        /// as text.
        /// </summary>
        public static string SerializeObject<T>(T objectToSerialize)
        {
            using (MemoryStream xmlStream = new MemoryStream())
            {
                var serializer = new DataContractSerializer(typeof(T));
                serializer.WriteObject(xmlStream, objectToSerialize);
                xmlStream.Seek(0, SeekOrigin.Begin);

                using (StreamReader reader = new StreamReader(xmlStream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Every key is accepted.
        /// </summary>
        public bool CanSet(UserSettingKeys key)
        {
            return true;
        }

    }
}
