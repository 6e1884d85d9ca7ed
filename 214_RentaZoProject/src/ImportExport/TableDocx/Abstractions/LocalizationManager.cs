/*
 * Forwards UI string, language name and text-direction lookups to the shared resource managers and
 * language data.
 */
using RentaZo.Languages;

namespace RentaZo.Project.ImportExport.TableDocx.Abstractions
{
    internal class LocalizationManager : ILocalizationManager
    {
        public string GetString(string key)
            => Common.RentaZoResourceManager.Instance.GetString(key);

        public string GetLanguageString(string langCode)
            => Languages.LangResMgr.Instance.GetLanguageString(langCode);

        public int? GetLocaleId(string langCode)
            => LanguageData.GetLocaleCodeFromIsoCode3Letter(langCode) is {} localeCode
                   ? DocConverters.MSWord.LanguageInfo.ToMSLangId(localeCode)
                   : (int?)null;

        public bool IsRtlLanguage(string langCode) => LanguageData.IsRTL(langCode);
    }
}
