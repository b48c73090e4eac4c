/*
 * Wraps a settings repository, forwarding each call, and adds per-key change notification: Set
 * writes through and then calls every observer registered for that key with the same type
 * argument. Observe registers a callback and returns a disposable that unregisters it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobalAutoCorrect.Windows.InputHandling;

namespace GlobalAutoCorrect.Core.UserSettings
{
	public class ObservableUserSettingsRepository : IObservableUserSettingsRepository
	{
		private readonly IUserSettingsRepository userSettingsRepository;
		private readonly List<SettingObserver> observers = new List<SettingObserver>();

		public ObservableUserSettingsRepository(IUserSettingsRepository userSettingsRepository)
		{
			if (userSettingsRepository == null)
			{
				throw new ArgumentNullException("userSettingsRepository");
			}
			this.userSettingsRepository = userSettingsRepository;
		}
		public bool CanSet(UserSettingKeys key)
		{
			return this.userSettingsRepository.CanSet(key);
		}

		public void Set<T>(UserSettingKeys key, T value)
		{
			this.userSettingsRepository.Set<T>(key, value);
			// Notifies after the write, so an observer that reads the repository sees the new
			// value.
			this.NotifyObservers(key, value);
		}

		public bool TryGet<T>(UserSettingKeys key, out T value)
		{
			return this.userSettingsRepository.TryGet(key, out value);
		}

		public bool HasValue(UserSettingKeys key)
		{
			return this.userSettingsRepository.HasValue(key);
		}

		public T GetOrDefault<T>(UserSettingKeys key, T defaultValue)
		{
			return this.userSettingsRepository.GetOrDefault(key, defaultValue);
		}

		public IDisposable Observe<T>(UserSettingKeys key, Action<T> onNewValue)
		{
			if (onNewValue == null)
			{
				throw new ArgumentNullException("onNewValue");
			}
			var newObserver = new SettingObserver
			{
				Key = key,
				OnChanged = onNewValue,
				SettingsType = typeof(T),
			};
			this.observers.Add(newObserver);
			return new DisposeActionAdapter(() => this.observers.Remove(newObserver));
		}

		private void NotifyObservers<T>(UserSettingKeys key, T value)
		{
			// Matching needs the same key and the exact T, so an observer added with Observe<bool>
			// is not called by Set<object>. ToList copies the matches first, so a callback may
			// dispose its subscription during notification.
			this.observers.Where(o => o.Key == key && o.SettingsType == typeof(T)).ToList().ForEach(o => (o.OnChanged as Action<T>).Invoke(value));
		}

		private class SettingObserver
		{
			public UserSettingKeys Key;
			/// <summary>
			/// Matching on this type guarantees the cast of OnChanged to Action&lt;T&gt; succeeds.
			/// </summary>
			public Type SettingsType;
			public Delegate OnChanged;
		}
	}
}
