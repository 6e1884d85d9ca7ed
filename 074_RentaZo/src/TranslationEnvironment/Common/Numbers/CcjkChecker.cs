/*
 * Implements ICcjkChecker by passing either a Language or a language code straight to
 * LanguageData.IsCCJK.
 */
using RentaZo.Languages;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    internal class CcjkChecker : ICcjkChecker
    {
        public bool IsCCJK(Language language)
        {
            return LanguageData.IsCCJK(language);
        }

        public bool IsCCJK(string languageCode)
        {
            return LanguageData.IsCCJK(languageCode);
        }
    }
}
