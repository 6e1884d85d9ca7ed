using System.Collections.Generic;
using System.Linq;
using RentaZo.Languages;

namespace RentaZo.Controls.Dictation
{
  /// <summary>
  /// Maps three-letter language codes to the iOS dictation language codes.
  /// </summary>
  public static class IOsLanguageProvider
  {
    public static bool IsSupportedLanguage(string iso3LetterLangCode, bool isMajorSupported = true)
    {
      return GetIOsLangFromIsoCode3Letter(iso3LetterLangCode, isMajorSupported) != null;
    }

    /// <param name="iso3LetterLangCode">e.g. EUS, FRA, ENU</param>
    /// <param name="includeMajorLangIfLocaleNotSupported">e.g. if full locale e.g. FRF not return major lang, eg.FRA</param>
    /// <returns>iOS language or native language locale code e.g. zh-Hans or sat-Latn_IN</returns>
    public static string GetIOsLangFromIsoCode3Letter(string iso3LetterLangCode, bool includeMajorLangIfLocaleNotSupported = true)
    {
      if (string.IsNullOrEmpty(iso3LetterLangCode))
        return null;

      // An exact code match wins over the major-language fallback.
      if (LanguageData.IOsLanguageProvider_rentaZoToIOSLanguages.TryGetValue(iso3LetterLangCode, out var bcp47Lang)) return bcp47Lang;

      // Maybe major lang without sublang indication is supported
      var l = new Language(iso3LetterLangCode);
      // Fallback example: with the flag set, FRF can resolve through its major language FRA if
      // only FRA is listed.
      return (includeMajorLangIfLocaleNotSupported && LanguageData.IOsLanguageProvider_rentaZoToIOSLanguages.TryGetValue(l.MajorLang, out bcp47Lang)) ? bcp47Lang : null;
    }

    public static List<Language> GetSupportedLanguages()
    {
      return LanguageData.IOsLanguageProvider_rentaZoToIOSLanguages.Keys.Select(k => new Language(k)).ToList();
    }
  }
}
