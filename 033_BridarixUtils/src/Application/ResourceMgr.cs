using System.Globalization;
using System.Resources;

namespace Bridarix.Utils.Application
{
	/// <summary>
	/// Localized strings. A product may register a subclass as the instance; without one, the
	/// strings shipped in this assembly are served.
	/// </summary>
	public class ResourceMgr
	{
		protected static ResourceMgr instance;

		protected static readonly object classSyncObject = new object();

		/// <summary>True once Instance has been read.</summary>
		protected static bool isInstanceAccessed;

		private static readonly ResourceManager utilsStrings =
			new ResourceManager("Bridarix.Utils.Resources.Strings", typeof(ResourceMgr).Assembly);

		public static ResourceMgr Instance
		{
			get
			{
				isInstanceAccessed = true;
				return instance ?? (instance = new ResourceMgr());
			}
		}

		protected static void setInstance(ResourceMgr resourceMgr)
		{
			instance = resourceMgr;
		}

		/// <summary>
		/// The UI language chosen by InitForFixedLangMode, used instead of the thread's UI culture.
		/// </summary>
		public static class FixedLangModeData
		{
			public static CultureInfo ResCultureInfo { get; internal set; }
		}

		public static bool IsFixedLangMode { get; private set; }

		public static void InitForFixedLangMode(string localeCode)
		{
			FixedLangModeData.ResCultureInfo = CultureInfo.GetCultureInfo(localeCode);
			IsFixedLangMode = true;
		}

		/// <summary>
		/// The culture strings are served in: the fixed one, else the thread's UI culture.
		/// </summary>
		public CultureInfo ResCulture
		{
			get { return IsFixedLangMode ? FixedLangModeData.ResCultureInfo : CultureInfo.CurrentUICulture; }
		}

		public string ResLanguage
		{
			get { return ResCulture.Name; }
		}

		/// <summary>
		/// A string from the product's main string source; this assembly's own strings when no product registered one.
		/// </summary>
		public virtual string GetStringFromDefaultSource(string stringName)
		{
			return GetStringFromUtils(stringName);
		}

		/// <summary>
		/// A string of the given source in the given culture (ResCulture when null); the name itself when the source
		/// has no such string.
		/// </summary>
		protected string getString(ResourceManager resourceManager, string stringName, CultureInfo cultureInfo)
		{
			string text = resourceManager == null ? null : resourceManager.GetString(stringName, cultureInfo ?? ResCulture);
			return text ?? stringName;
		}

		/// <summary>
		/// A string of this assembly's own screens; the name itself when there is no such string.
		/// </summary>
		public virtual string GetStringFromUtils(string stringName)
		{
			return utilsStrings.GetString(stringName) ?? stringName;
		}

		/// <summary>
		/// The language's name in the UI language, from the culture of its locale; the code itself
		/// when the code has no known locale.
		/// </summary>
		public virtual string GetLanguageString(string langCode)
		{
			string locale = LanguageCodeMapper.GetLocaleCodeFromIsoCode3Letter(langCode);
			return locale == null ? langCode : CultureInfo.GetCultureInfo(locale).DisplayName;
		}

		/// <summary>
		/// The language's name for the given UI culture: the English name for English, else as GetLanguageString.
		/// </summary>
		public string GetLanguageString(string langCode, CultureInfo cultureInfo)
		{
			string locale = LanguageCodeMapper.GetLocaleCodeFromIsoCode3Letter(langCode);
			if (locale == null)
				return langCode;
			CultureInfo language = CultureInfo.GetCultureInfo(locale);
			return cultureInfo != null && cultureInfo.TwoLetterISOLanguageName == "en" ? language.EnglishName : language.DisplayName;
		}
	}
}
