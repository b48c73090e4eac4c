/*
 * A typed try-get of a setting, and a check of whether a key has a value.
 */
namespace GlobalAutoCorrect.Core.UserSettings
{
    public interface IReadOnlyUserSettingsRepository
    {
        bool TryGet<T>(UserSettingKeys key, out T value);

        bool HasValue(UserSettingKeys key);
    }
}
