/*
 * Declares a test of whether a language, given as an object or as a code, is CCJK.
 */
using RentaZo.Languages;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public interface ICcjkChecker
    {
        bool IsCCJK(Language language);
        bool IsCCJK(string languageCode);
    }
}
