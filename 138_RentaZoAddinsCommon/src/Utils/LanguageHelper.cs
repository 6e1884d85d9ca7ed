using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Languages;

namespace RentaZo.Addins.Common.Utils
{
	/// <summary>
	/// Helper class for language codes.
	/// If this list ever needs to be updated, see Language.xml in RentaZo.Languages.
	/// </summary>
	public static class LanguageHelper
	{
		//
		// source languages rentaZo supports
		//

        private static Language[] targetLanguages = RentaZo.Languages.Language.TargetLanguages.Select(l => new Language(l)).ToArray();
        /// <summary>
        /// Both arrays are built once when the class is first used, and the same instances are
        /// returned on every call. Changing an element is seen by all callers.
        /// </summary>
        private static Language[] sourceLanguages = RentaZo.Languages.Language.SourceLanguages.Select(l => new Language(l)).ToArray();

        public static string GetMainLangCodeOrFullCodeForChinese(string langCode)
        {
            return RentaZo.Languages.LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(langCode);
        }

        public static string GetIsoCode2LetterFromIsoCode3Letter(string langCode)
        {
            return LanguageData.GetIsoCode2LetterFromIsoCode3Letter(langCode);
        }

        public static string GetIsoCode3LetterFromLocale(string langCode)
        {
            // The called method's name marks the locale-to-code mapping as ambiguous.
            return LanguageData.GetIsoCode3LetterFromLocale_DoNotUseAmbiguous(langCode); 
        }

        public static string GetIsoCode3LetterFromIsoCode2Letter(string langCode)
        {
            return LanguageData.GetIsoCode3LetterFromIsoCode2Letter(langCode);
        }

        public static string GetIsoCode3LetterFromIsoCode2LetterEvenIfLocalNotFound(string langCode)
        {
            return LanguageData.GetIsoCode3LetterFromIsoCode2LetterEvenIfLocalNotFound(langCode);
        }

        public static bool Similar(string l1, string l2)
        {
            return RentaZo.Languages.Language.Similar(l1, l2);
        }
        
        /// <summary>
        /// Gets the supported source languages in rentaZo.
        /// </summary>
        /// <value>The source languages.</value>
        [Obsolete("Use SourceLanguagesStr instead.")]
        public static Language[] SourceLanguages
        {
            get
            {
                return sourceLanguages;
            }
        }

        /// <summary>
        /// Gets the supported target languages in rentaZo.
        /// </summary>
        /// <value>The target languages.</value>
        [Obsolete("Use TargetLanguagesStr instead.")]
        public static Language[] TargetLanguages
        {
            get
            {
                return targetLanguages;
            }
        }

        public static string[] TargetLanguagesStr
        {
            get
            {
                // Returns the library's array directly, not a copy.
                return RentaZo.Languages.LanguageData.TargetLanguages;
            }
        }

        public static string[] SourceLanguagesStr
        {
            get
            {
                return RentaZo.Languages.LanguageData.SourceLanguages;
            }
        }

		/// <summary>
		/// Converts a culture name like 'hu-HU' or 'zh-Hant' to an ISO 639 3-letter language code like 'zho' or 'hun'.
		/// </summary>
		/// <param name="cultureName">Culture name like 'hu-HU' or 'zh-Hant'.</param>
		/// <returns>A corresponding ISO 639 3-letter language code like 'zho' or 'hun'.</returns>
		public static string GetThreeLetterIsoLangCodeFromCultureName(string cultureName)
		{
            return RentaZo.Languages.LanguageData.GetThreeLetterIsoLangCodeFromCultureName(cultureName);
        }

		/// <summary>
		/// Gets the 'Main Language Code' (e.g. 'en' of 'en-GB') from a language.
		/// </summary>
		/// <param name="langCode">The language code.</param>
		/// <returns>The main language code of the language.</returns>
		public static string GetMainLangCode(string langCode)
		{
            return RentaZo.Languages.LangCodeHelper.GetMainLangCode(langCode);
        }

		/// <summary>
		/// Gets the languages rentaZo supports (source and target languages).
		/// </summary>
		/// <value>The languages.</value>
		public static string[] Languages
		{
			get
			{
                return languages;
            }
		}
        /// <summary>
        /// Captured once at type initialisation, so later changes to LanguageData.Languages are not
        /// seen.
        /// </summary>
        private static string[] languages = LanguageData.Languages;

		public static Dictionary<string, string> MyMemoryHelper_codeMapping
		{
			get { return LanguageData.MyMemoryHelper_codeMapping; }
		}

		/// <summary>
		/// Converts ISO 639 3-letter codes to IDML language codes.
		/// See http://msdn.microsoft.com/en-us/library/ms776260.aspx for MS codes.
		/// </summary>
		public static string IDML_getIdmlLanguageCode(RentaZo.Languages.Language iso3LangToMap)
		{
            return LanguageData.IDML_getIdmlLanguageCode( iso3LangToMap );
        }
	}
}
