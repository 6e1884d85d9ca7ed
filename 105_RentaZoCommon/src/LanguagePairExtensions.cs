/*
 * Builds a key from the source and target LangCode joined by '-'; both languages must be non-null.
 */
namespace RentaZo.Common
{
    public static class LanguagePairExtensions
    {
        public static string DirKey(this LanguagePair languagePair)
        {
            return languagePair.Source.LangCode + "-" + languagePair.Target.LangCode;
        }
    }
}
