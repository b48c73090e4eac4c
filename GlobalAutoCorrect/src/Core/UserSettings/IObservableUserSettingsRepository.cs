/*
 * Adds Observe, which registers a callback for a key's new values and returns an IDisposable.
 */
using System;

namespace GlobalAutoCorrect.Core.UserSettings
{
    public interface IObservableUserSettingsRepository : IUserSettingsRepository
    {
        IDisposable Observe<T>(UserSettingKeys key, Action<T> onNewValue);
    }
}
