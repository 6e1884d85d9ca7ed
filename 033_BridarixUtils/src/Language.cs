namespace Bridarix.Utils
{
	/// <summary>
	/// A language given by its code, such as "eng" or "ger-AT".
	/// </summary>
	public class Language
	{
		private readonly string langCode;

		public Language(string langCode)
		{
			this.langCode = langCode;
		}

		public string LangCode
		{
			get { return langCode; }
		}

		/// <summary>
		/// Throws an ArgumentException if the code is not one of LanguageCodes.Languages (exact match).
		/// </summary>
		public static void Validate(string langCode)
		{
			if (System.Array.IndexOf(LanguageCodes.Languages, langCode) < 0)
				throw new System.ArgumentException(string.Format("Language '{0}' is not a valid language code.", langCode));
		}

		private static Language[] languages;

		// 044's CSV mappers and exporters: every code of LanguageCodes.Languages, and a code's long name.
		public static Language[] Languages
		{
			get { return languages ?? (languages = System.Array.ConvertAll(LanguageCodes.Languages, c => new Language(c))); }
		}

		public static string GetLongName(string langCode, System.Globalization.CultureInfo cultureInfo)
		{
			return Application.ResourceMgr.Instance.GetLanguageString(langCode, cultureInfo);
		}

		// 214's QA report data and 120's translation document records: the long name in the UI language.
		public static string GetLongName(string langCode)
		{
			return Application.ResourceMgr.Instance.GetLanguageString(langCode);
		}

		public string DisplayName
		{
			get { return GetLongName(langCode); }
		}

		public static string GetLongName(string langCode, string localeCode)
		{
			return GetLongName(langCode, System.Globalization.CultureInfo.GetCultureInfo(localeCode));
		}
	}
}
