/*
 * Keeps total and daily correction counts, loads them from user settings at construction and
 * updates them from the historic provider's events. Every change is written to settings at once,
 * and a change to the total also raises TotalCorrectionsChanged.
 */
using System;
using GlobalAutoCorrect.Core.Providers;
using GlobalAutoCorrect.Core.UserSettings;
using GlobalAutoCorrect.Core.RecordCorrections;

namespace GlobalAutoCorrect.Core
{
    public class TotalCorrectionsCounter : ITotalCorrectionsCounter
    {
        private readonly IUserSettingsRepository settings;
        private int totalCorrections;
        private int dailyCorrections;

        public event Action<int> TotalCorrectionsChanged = delegate { };

        public TotalCorrectionsCounter(IHistoricProvider historicProvider, IUserSettingsRepository settings)
        {
            this.settings = settings;
            historicProvider.NewEntry += (s, e) =>
            {
                // A new entry counts once toward both counts.
                ++DailyCorrections;
                ++TotalCorrections;
            };
            // Extra counts go to the total only: a total of 10 with AmmountToAdd 3 becomes 13
            // while the daily count is unchanged.
            historicProvider.AddCount += (s, e) => TotalCorrections += e.AmmountToAdd;
            settings.TryGet(UserSettingKeys.TotalWordCount, out totalCorrections);
            settings.TryGet(UserSettingKeys.DailyCorrectionCount, out dailyCorrections);
        }

        public int TotalCorrections
        {
            get { return this.totalCorrections; }
            // Writes the field, persists it and then notifies, so handlers see the value already
            // saved.
            private set { this.totalCorrections = value;
                settings.Set(UserSettingKeys.TotalWordCount, TotalCorrections);
                TotalCorrectionsChanged(TotalCorrections); }
        }

        public int DailyCorrections
        {
            get { return this.dailyCorrections; }
            private set { this.dailyCorrections = value; settings.Set(UserSettingKeys.DailyCorrectionCount, DailyCorrections); }
        }
    }
}
