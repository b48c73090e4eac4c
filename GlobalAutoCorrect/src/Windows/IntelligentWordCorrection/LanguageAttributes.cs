using System;

namespace GlobalAutoCorrect.Windows.IntelligentWordCorrection
{
    public enum CorrectionLanguage
    {
        ENGB,
        ENUS
    }

    /// <summary>
    /// Names a language and its correction database.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class LanguageAttributes : Attribute
    {
        public LanguageAttributes(string name, string databaseFile, CorrectionLanguage correctionLanguage)
        {
            Name = name;
            DatabaseFile = databaseFile;
            CorrectionLanguage = correctionLanguage;
        }

        public string Name { get; }

        public string DatabaseFile { get; }

        public CorrectionLanguage CorrectionLanguage { get; }
    }
}
