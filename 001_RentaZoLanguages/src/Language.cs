using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace RentaZo.Languages {

	/// <summary>
	/// Class describing a language.
	/// </summary>
	public class Language: IEquatable<Language>, IXmlSerializable {

		/// <summary>
		/// shortName is the language code, such as "hun"
		/// </summary>
		
		private readonly string langCode;

		private string displayName;
		
		XmlSchema IXmlSerializable.GetSchema()
		{
			return null;
		}

		void IXmlSerializable.ReadXml(XmlReader reader)
		{
			throw new NotSupportedException();
		}

		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Construct an empty language.
		/// </summary>
		public Language()
		{
			langCode="";
		}

		/// <summary>
		/// Construct a Language object based on its language code.
		/// </summary>
		/// <param name="langCode"></param>
		public Language(string langCode)
		{
			if (langCode == null) {
				langCode="";
			}
			this.langCode=langCode;
			// Without a registered LangResMgr the display name is a plain placeholder built from
			// the code.
			if (LangResMgr.Instance != null)
			{
				this.displayName=LangResMgr.Instance.GetLanguageString(langCode);
			}
			else
			{
				this.displayName="ISO Code: " + langCode;
			}
		}

		#region object methods

		/// <summary>
		/// Returns the display name of the language.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return DisplayName ?? "";
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Returns a list of language short names based on a list of languages.
		/// </summary>
		/// <returns>A list of strings containing language codes.</returns>
		public static List<string> GetShortNames(IEnumerable<Language> langs)
		{
			var retval=new List<string>();
			foreach (Language lang in langs)
			{
				retval.Add(lang.LangCode);
			}

			return retval;
		}

		/// <summary>
		/// Returns a list of languages based on a list of language codes.
		/// </summary>
		/// <returns>A list of languages.</returns>
		public static List<Language> GetLanguages(IEnumerable<string> langCodes)
		{
			var retval=new List<Language>();
			foreach (string langCode in langCodes)
			{
				retval.Add(new Language(langCode));
			}

			return retval;
		}

		#endregion

		#region Private and internal stuff

        public static IEnumerable<string> GetLangCodesFromCommaSeparatedString ( string strLangs)
        {
            foreach (string langCode in strLangs.Split(new char[] {','}))
            {
                if (string.IsNullOrEmpty(langCode) == false)
                {
                    yield return langCode.Trim();
                }
            }
        }
        internal static string GetCommaSeparatedStringFromLangCodes(string[] strLangs)
        {
            return string.Join(",", strLangs);
        }
		/// <summary>
		/// Extracts the major language code from a language code.
		/// Does not support UN codes.
		/// </summary>
		/// <param name="l">The language code, eg. 'es-ES'.</param>
		/// <returns>'es' for this sample.</returns>
		public static string GetMajorLang(string l) {
			int dashPos=l.IndexOf('-');
			// A two-letter prefix before the dash is taken as the major code, so "es-ES" gives
			// "es".
			if(2==dashPos) { //es-es region
				return l.Substring(0,dashPos);
			} else if(-1==dashPos && 2==l.Length) { //es region
				return l;
			} else
			if (l == "x-es-XL")
			{
				return "es";
			}
			// Other codes go to the three-letter rule, where Chinese keeps its full code and
			// shorter codes throw.
			return LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(l);
		}
		
		public static string GetLongName(string shortName, CultureInfo ci)
		{
			return LangResMgr.Instance.GetLanguageString(shortName, ci);
		}
		
		/// <summary>
		/// Returns true if and only if either there is an exact equality or one of the
		/// languages is the major language of the other.
		/// </summary>
		/// <param name="langCode1"></param>
		/// <param name="langCode2"></param>
		/// <returns></returns>
		public static bool EqualOrSubLangOfTheOther(string langCode1, string langCode2)
		{
			// Equal codes, including both null, are accepted before the null check below.
			if (langCode1 == langCode2)
			{
				return true;
			}
			if (langCode1 == null || langCode2 == null)
			{
				return false;
			}
			string major1=GetMajorLang(langCode1);
			string major2=GetMajorLang(langCode2);
			bool m1=(major1 == langCode1);
			bool m2=(major2 == langCode2);
			// One side must itself be a major code, so "fra" matches "fra-CA", but "fra-CA" and
			// "fra-CH" do not match each other.
			return (m1 || m2) && (major1 == major2);
		}
		
		/// <summary>
		/// Returns true if and only if their major language codes are the same.
		/// </summary>
		/// <param name="l1"></param>
		/// <param name="l2"></param>
		/// <returns></returns>
		public static bool Similar(string l1, string l2)
		{
			string m1=GetMajorLang(l1);
			string m2=GetMajorLang(l2);
			return (m1 == m2);
		}
		
		/// <summary>
		/// Returns true if a similar item is in the array. Language codes are considered similar if and only
		/// if their major language codes are the same.
		/// </summary>
		/// <param name="langs">languages</param>
		/// <param name="searchedLang">a language that is searched in the languages argument</param>
		/// <param name="exactMatchIfSearchedLangIsSpecific">Set this to true to force exact behavior
		/// in case the searched lang is a sublanguage rather than a base language.
		/// Example: for searchedLang=fra-CH, true will behave exactly like if
		/// it were 'Contains', but for searchedLang=fra, the function will
		/// return true for fra-CA content also.</param>
		/// <returns>True iff a similar item is in the languages array.</returns>
		public static bool ContainsSimilar(IEnumerable<string> langs, string searchedLang, 
			bool exactMatchIfSearchedLangIsSpecific = false)
		{
			if (exactMatchIfSearchedLangIsSpecific)
			{
				// Only codes longer than three characters count as specific; "fra" still takes the
				// similarity path.
				if(searchedLang.Length>3) 
				{
					return langs.Contains(searchedLang);
				}
			}
			return langs.Any(l=>Similar(l, searchedLang));
		}
		
		/// <summary>
		/// Returns the long name of a language in the current UI language.
		/// </summary>
		/// <param name="shortName"></param>
		/// <returns></returns>
		public static string GetLongName(string shortName)
		{
			return LangResMgr.Instance.GetLanguageString(shortName);
		}

		public static string GetLongName(string shortName, string localeCode)
		{
			return LangResMgr.Instance.GetLanguageString(shortName, localeCode);
		}

		public string FileString
		{
			get { return langCode; }
		}
		
		[XmlIgnore]
		public string DisplayName
		{
			get {
				// A display name is resolved lazily only for instances made by the parameterless
				// constructor; this needs LangResMgr.Instance to be set.
				if (displayName==null)
				{
					displayName=LangResMgr.Instance.GetLanguageString(langCode);
				}
				return displayName;
			}
		}

		public string LangCode
		{
			get { return langCode; }
		}

		/// <summary>The language's long name in the current UI language (183/210's segmentation screens, 160).</summary>
		public string LongName
		{
			get { return GetLongName(langCode); }
		}
		
		/// <summary>
		/// Returns the major language code of this langcode. Example: 'es' for 'es-ES'.
		/// </summary>
		public string MajorLang
		{
			get { return GetMajorLang(langCode); }
		}

		public bool IsSet
		{
			get { return langCode != ""; }
		}
		
		public static readonly string NeutralLanguageCode = "Neutral";
		
		#endregion

		#region random additionals

		public static bool Equals(Language o1, Language o2)
		{
            if ( ReferenceEquals(o1,o2) ) return true;
            if ( ( o1 == null ) || ( o2 == null ) )
                return false;
            return o1.Equals(o2);
		}

		public override bool Equals(object other)
		{
            if ( other == null )
                return false;
            // This compares references, since the parameter is typed object.
            if ( this == other )
                return true;
            return Equals(other as Language);
		}

        public bool Equals(Language other)
        {
            if ( other == null )
                return false;
            return ( langCode == other.LangCode );
        }
        /// <summary>
        /// An empty or null code never matches, not even an unset Language whose code is "".
        /// </summary>
        public bool Equals(string langCode)
        {
            if ( string.IsNullOrEmpty(langCode) )
                return false;
            return ( this.langCode == langCode );
        }

        public override int GetHashCode()
        {
            return langCode.GetHashCode();
        }
		#endregion

		#region Validation
		
		/// <summary>
		/// Throws a System.ArgumentException if the language code is not recognized.
		/// </summary>
		/// <param name="langCode"></param>
		public static void Validate(string langCode)
		{
			if (langCode == null)
			{
				throw new ArgumentException("The language code is null.");
			}
			foreach (string validLangCode in LanguageData.Languages)
			{
				// The match is exact and case-sensitive, so "Fra" is rejected when only "fra" is
				// listed.
				if (string.Equals(langCode, validLangCode, StringComparison.InvariantCulture))
				{
					return;
				}
			}
			throw new ArgumentException(string.Format("Language '{0}' is not a valid language code.", langCode));
		}
		#endregion

		#region Lists of languages

		public static Language[] Languages {// 3 letter codes
			get { return getCachedLangsForCurrentCulture().Languages; }
		}
		
		public static Language[] OnlyTargetLanguages {// 3 letter codes
			get { return getCachedLangsForCurrentCulture().OnlyTargetLanguages; }
		}
		
		public static Language[] TargetLanguages {// 3 letter codes
			get { return getCachedLangsForCurrentCulture().TargetLanguages; }
		}

		public static Language[] SourceLanguages {// 3 letter codes
			get { return getCachedLangsForCurrentCulture().SourceLanguages; }
		}
		
		public static Language[] RTLLanguages { // 3 letter codes
			get { return getCachedLangsForCurrentCulture().RTLLanguages; }
		}
		
		public static Language[] CCJKLanguages {// 3 letter codes
			get { return getCachedLangsForCurrentCulture().CCJKLanguages; }
		}
		
		public static Language[] LanguagesOnlyMajor { // 3 letter codes
			get { return getCachedLangsForCurrentCulture().LanguagesOnlyMajor; }
		}

		private class CachedLangs
		{
			public readonly Language[] Languages;
			public readonly Language[] OnlyTargetLanguages;
			public readonly Language[] TargetLanguages;
			public readonly Language[] SourceLanguages;
			public readonly Language[] RTLLanguages;
			public readonly Language[] CCJKLanguages;
			public readonly Language[] LanguagesOnlyMajor;

			internal CachedLangs()
			{
				var list=new List<Language>();
				foreach (var l in LanguageData.Languages) list.Add(new Language(l));
				// Each list is sorted by its localized display name, so the order depends on the
				// current culture.
				list.Sort((l1, l2)=>l1.DisplayName.CompareTo(l2.DisplayName));
				Languages=list.ToArray();

				list.Clear();
				foreach (var l in LanguageData.OnlyTargetLanguages) list.Add(new Language(l));
				list.Sort((l1, l2)=>l1.DisplayName.CompareTo(l2.DisplayName));
				OnlyTargetLanguages=list.ToArray();

				list.Clear();
				foreach (var l in LanguageData.TargetLanguages) list.Add(new Language(l));
				list.Sort((l1, l2)=>l1.DisplayName.CompareTo(l2.DisplayName));
				TargetLanguages=list.ToArray();

				list.Clear();
				foreach (var l in LanguageData.SourceLanguages) list.Add(new Language(l));
				list.Sort((l1, l2)=>l1.DisplayName.CompareTo(l2.DisplayName));
				SourceLanguages=list.ToArray();

				list.Clear();
				foreach (var l in LanguageData.RTLLanguages) list.Add(new Language(l));
				list.Sort((l1, l2)=>l1.DisplayName.CompareTo(l2.DisplayName));
				RTLLanguages=list.ToArray();

				list.Clear();
				foreach (var l in LanguageData.CCJKLanguages) list.Add(new Language(l));
				list.Sort((l1, l2)=>l1.DisplayName.CompareTo(l2.DisplayName));
				CCJKLanguages=list.ToArray();

				list.Clear();
				foreach (var l in LanguageData.LanguagesOnlyMajor) list.Add(new Language(l));
				list.Sort((l1, l2)=>l1.DisplayName.CompareTo(l2.DisplayName));
				LanguagesOnlyMajor=list.ToArray();
			}
		}

		private static object syncObject=new object();
		private static SortedList<string, CachedLangs> cachedLangs=new SortedList<string, CachedLangs>();

		private static CachedLangs getCachedLangsForCurrentCulture()
		{
			// The cache key combines the UI culture with the three-letter language of CurrentCulture,
			// so cultures sharing both share one set of sorted lists.
			string currentCultureString=Thread.CurrentThread.CurrentUICulture.Name + "|" + Thread.CurrentThread.CurrentCulture.ThreeLetterISOLanguageName;
			CachedLangs list=null;
			lock (syncObject)
			{
				// Building inside the lock means each culture's lists are built only once, even
				// when many threads ask at once.
				if (!cachedLangs.TryGetValue(currentCultureString, out list))
				{
					list=new CachedLangs();
					cachedLangs.Add(currentCultureString, list);
				}
			}
			return list;
		}
		#endregion
	}
}
