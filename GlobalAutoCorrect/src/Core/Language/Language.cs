/*
 * Lists the supported languages. Each value's LanguageAttributes holds a label, a .db file name
 * and a CorrectionLanguage value, and English comes first, so it is the default.
 */
using GlobalAutoCorrect.Windows.IntelligentWordCorrection;

namespace GlobalAutoCorrect.Core.Language
{
    public enum Language
    {
        [LanguageAttributes("British English", "GAC_en_GB.db", CorrectionLanguage.ENGB)]
        English,
        [LanguageAttributes("American English", "GAC_en_US.db", CorrectionLanguage.ENUS)]
        American
    }
}
