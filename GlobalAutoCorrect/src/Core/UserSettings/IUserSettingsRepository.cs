/*
 * Writable settings layered on read-only access: check whether a key can be set, set a typed
 * value, or get a value with a fallback.
 */
namespace GlobalAutoCorrect.Core.UserSettings
{
    public interface IUserSettingsRepository : IReadOnlyUserSettingsRepository
    {
        bool CanSet(UserSettingKeys key);

        void Set<T>(UserSettingKeys key, T value);

        T GetOrDefault<T>(UserSettingKeys key, T defaultValue);
    }
}
