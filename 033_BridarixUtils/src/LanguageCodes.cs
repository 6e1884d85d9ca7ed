/*
 * Loads two embedded XML resources once, on first use of each class: a language configuration into
 * a shared LangInfo and a table of code mappings. LanguageCodes exposes the configured lists and
 * membership tests over that one LangInfo, whose Init sorts its lists in place by display name
 * right after deserialization. LanguageCodeMapper converts between code schemes by linear search
 * over the table, returning the first match or null. A loading failure makes the owning class's
 * static constructor throw, leaving that class unusable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace Bridarix.Utils {
    public abstract class LanguageCodes {
        /// <summary>
        /// Set once by the static constructor and shared by all static members.
        /// </summary>
        private static readonly LangInfo langInfo = null;

        static LanguageCodes()
        {
            try {
				Assembly a = Assembly.GetExecutingAssembly();
				using (Stream s = a.GetManifestResourceStream("Bridarix.Utils.Resources.LangInfo.xml")) {
					XmlSerializer x = new XmlSerializer(typeof(LangInfo));
					langInfo = (LangInfo)x.Deserialize(s);
				}
				if (langInfo == null) {
					throw new ApplicationException("LangInfo configuration file not found as embedded resource.");
				}
				// Must come after the assignment above, because Init reads the lists through this
				// static field rather than through its own instance.
				langInfo.Init();
            }
			catch {
				throw new Exception("LangInfo configuration file not found as embedded resource.");
			}
        }

        protected LanguageCodes() {
        }

        /// <summary>
        /// The Language must not be null; matching is exact and case-sensitive, unlike
        /// IsValidTargetLang.
        /// </summary>
        public static bool IsRTL(Language l) {
            return IsRTL(l.LangCode);
        }

	    public static bool IsRTL(string langcode) {
		    return langInfo.RTLLanguages.Contains(langcode);
	    }

        /// <summary>
        /// Returns the shared array itself, sorted by display name, so a caller changing it changes
        /// it for all readers.
        /// </summary>
        public static string[] Languages {
            get { return langInfo.Languages; }
        }

        internal static string[] OnlyTargetLanguages {
            get { return langInfo.OnlyTargetLanguages; }
        }

        public static string[] TargetLanguages {
            get { return langInfo.TargetLanguages; }
        }

        public static string[] SourceLanguages {
            get { return langInfo.SourceLanguages; }
        }

        internal static string[] RTLLanguages {
            get { return langInfo.RTLLanguages; }
        }

        internal static string[] CCJKLanguages {
            get { return langInfo.CCJKLanguages; }
        }

        internal static string[] LanguagesOnlyMajor {
            get { return langInfo.LanguagesOnlyMajor; }
        }

        /// <summary>
        /// Matches case-insensitively under the invariant culture, so 'DEU' and 'deu' both pass; a
        /// null code matches nothing.
        /// </summary>
        public static bool IsValidTargetLang(string langCode) {
            foreach (string lang in langInfo.TargetLanguages) {
                if (String.Equals(langCode, lang, StringComparison.InvariantCultureIgnoreCase)) {
                    return true;
                }
            }
            return false;
        }

        public static bool IsValidSourceLang(string langCode) {
            foreach (string lang in langInfo.SourceLanguages) {
                if (String.Equals(langCode, lang, StringComparison.InvariantCultureIgnoreCase)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Mirrors the XML resource: the four settable lists are read from it, while the XmlIgnore
        /// properties are derived from Languages and OnlyTargetLanguages on demand.
        /// </summary>
        public class LangInfo {

            private string[] languages;
	        public string[] OnlyTargetLanguages;

	        /// <summary>
	        /// All four lists must be present in the XML, or sorting a null list throws. It sorts
	        /// the lists of the static langInfo, which is this instance only when called from the
	        /// static constructor.
	        /// </summary>
	        public void Init() {
				sortLanguages(langInfo.Languages);
				sortLanguages(langInfo.OnlyTargetLanguages);
				sortLanguages(langInfo.RTLLanguages);
				sortLanguages(langInfo.CCJKLanguages);
	        }

	    	/// <summary>
	    	/// Keys each code by the string ResourceMgr returns for it; SortedList keeps keys in
	    	/// order, so copying GetByIndex back rewrites the array in name order, e.g. codes [x,
	    	/// y] named 'Zulu' and 'Afrikaans' become [y, x]. Two codes with the same name make Add
	    	/// throw.
	    	/// </summary>
	    	private static void sortLanguages(string[] languages) {
		    	var sl = new SortedList();
				foreach (string s in languages ) {
					sl.Add(Bridarix.Utils.Application.ResourceMgr.Instance.GetLanguageString(s), s);
				}
				for (int i = 0; i < sl.Count; i++) {
					languages[i] = (string)sl.GetByIndex(i);
				}
	        }

            public bool IsValidTargetLang(string langCode) {
                foreach (string lang in TargetLanguages) {
                    if (String.Equals(langCode, lang, StringComparison.InvariantCultureIgnoreCase)) {
                        return true;
                    }
                }
                return false;
            }

            public string[] Languages {
                get {
                    return languages;
                }
                set {
                    languages = value;
                }
            }

            /// <summary>
            /// Returns the languages array itself, so every configured language is a valid target.
            /// </summary>
            [XmlIgnore]
            public string[] TargetLanguages {
                get {
                    return languages;
                }
            }

            [XmlIgnore]
            public string[] SourceLanguages {
                get
                {
                    // Copies Languages, then removes each only-target code once by exact,
                    // case-sensitive match, keeping the sorted order: Languages [a, b, c] with
                    // OnlyTargetLanguages [b] gives [a, c].
                    List<string> res = new List<string>();
                    for (int i = 0; i < languages.Length; i++) {
                        res.Add(languages[i]);
                    }
                    for (int i = 0; i < OnlyTargetLanguages.Length; i++) {
                        res.Remove(OnlyTargetLanguages[i]);
                    }
                    return res.ToArray();
                }
            }

			/// <summary>
			/// Static, so it is filled from the first instance whose LanguagesOnlyMajor is read and
			/// then shared by all instances.
			/// </summary>
			private static string[] languagesOnlyMajor = null;

			[XmlIgnore]
			public string[] LanguagesOnlyMajor
			{
				get
				{
					if (languagesOnlyMajor == null) {
						// Drops codes with a hyphen in the fourth position: 'abc' and 'abcd' stay,
						// 'abc-xy' is dropped.
						languagesOnlyMajor = Languages.Where(lang => { return lang.Length < 4 || lang[3] != '-'; }).ToArray();
					}

					return languagesOnlyMajor;
				}
			}

			private string[] rtlLanguages;

		    public string[] RTLLanguages {
			    get { return rtlLanguages; }
			    set { rtlLanguages = value; }
		    }

	        private string[] ccjkLanguages;

	        public string[] CCJKLanguages {
		        get { return ccjkLanguages; }
		        set { ccjkLanguages = value; }
	        }
        }

        public static bool IsCCJK(Language l) {
	        return IsCCJK(l.LangCode);
        }

        public static bool IsCCJK(string langcode) {
	        return langInfo.CCJKLanguages.Contains(langcode);
        }
		public static bool IsOnlyTarget(Language l) {
			return IsOnlyTarget (l.LangCode);
		}

		public static bool IsOnlyTarget(string langcode) {
			return langInfo.OnlyTargetLanguages.Contains (langcode);
		}
    }

	public class LanguageCodeMapper 
    {
        private static LangCodeMapItem[] langCodeMapItems = null;

        static LanguageCodeMapper()
        {
            try {
                Assembly a = Assembly.GetExecutingAssembly();
                using (Stream s = a.GetManifestResourceStream("Bridarix.Utils.Resources.LangCodeMapEx.xml")) {
                    XmlSerializer x = new XmlSerializer(typeof(LangCodeMapItem[]));
                    langCodeMapItems = (LangCodeMapItem[])x.Deserialize(s);
                }
                if (langCodeMapItems == null) {
                    throw new ApplicationException("Language code map configuration file not found.");
                }
            }
            catch {
                throw new Exception("Language code map configuration file not found.");
            }
        }

	    /// <summary>
	    /// Linear search with ordinal, case-insensitive comparison; the first matching item wins
	    /// and null means no match. The other lookups below follow the same pattern.
	    /// </summary>
	    public static string GetHunspellFromIsoCode3Letter(string isoCode3Letter) {
		    if (langCodeMapItems == null) { return null; }
		    foreach (LangCodeMapItem lcInfo in langCodeMapItems) {
			    if (String.Compare(lcInfo.IsoCode3Letter, isoCode3Letter, StringComparison.OrdinalIgnoreCase) == 0) {
				    return lcInfo.HunspellCode;
			    }
		    }
		    return null;
	    }

		/// <summary>
		/// Tries the full Hunspell name first, then a two-character prefix; when the first pass
		/// fails, hsName must have at least two characters.
		/// </summary>
		public static string GetIsoCode3LetterFromHunspell(string hsName) {
			if (langCodeMapItems == null) { return null; }
			foreach (LangCodeMapItem lcInfo in langCodeMapItems) {
				if (String.Compare(lcInfo.HunspellCode, hsName, StringComparison.OrdinalIgnoreCase) == 0) {
					return lcInfo.IsoCode3Letter;
				}
			}
			//We couldn't match the complete name (e.g. de_AT). Let's try to match the first two
			//letters (e.g. de).
			var match = "";
			foreach (LangCodeMapItem lcInfo in langCodeMapItems) {
				// Items with no Hunspell code or one shorter than two characters are skipped. Of
				// equally short ISO codes the earliest is kept; if six- and three-character codes
				// both match, the three-character one is returned.
				if (lcInfo.HunspellCode != null && lcInfo.HunspellCode.Length >= 2 && String.Compare(lcInfo.HunspellCode.Substring(0, 2), hsName.Substring(0, 2), StringComparison.OrdinalIgnoreCase) == 0) {
					//We have to choose the item with the shortest iso code because that will be the right one (e.g. for
					//Cambodian it will match both lkl and lkl-kh, as its hunspellcode is "km")
					if (lcInfo.IsoCode3Letter.Length < match.Length || match.Length == 0) {
						match = lcInfo.IsoCode3Letter;
					}
				}
			}

			// Empty means no prefix matched, so the caller gets null as from the other lookups.
			if (match != "") {
				return match;
			}

			return null;
		}

		public static string GetIsoCode2LetterFromIsoCode3Letter(string isoCode3Letter) {
			if (langCodeMapItems == null) { return null; }
			foreach (LangCodeMapItem lcInfo in langCodeMapItems) {
				if (String.Compare(lcInfo.IsoCode3Letter, isoCode3Letter, StringComparison.OrdinalIgnoreCase) == 0) {
					return lcInfo.IsoCode2Letter;
				}
			}
			return null;
		}

		public static string GetIsoCode3LetterFromIsoCode2Letter(string isoCode2Letter) {
			if (langCodeMapItems == null) { return null; }
			foreach (LangCodeMapItem lcInfo in langCodeMapItems) {
				if (String.Compare(lcInfo.IsoCode2Letter, isoCode2Letter, StringComparison.OrdinalIgnoreCase) == 0) {
					return lcInfo.IsoCode3Letter;
				}
			}
			return null;
		}

		public static string GetLocaleCodeFromIsoCode3Letter(string isoCode3Letter) {
			if (langCodeMapItems == null) { return null; }
			foreach (LangCodeMapItem lcInfo in langCodeMapItems) {
				if (String.Compare(lcInfo.IsoCode3Letter, isoCode3Letter, StringComparison.OrdinalIgnoreCase) == 0) {
					return lcInfo.LocaleCode;
				}
			}
			return null;
		}

		public static string GetIsoCode3LetterFromLocale(string localeCode) {
			if (langCodeMapItems == null) { return null; }
			foreach (LangCodeMapItem lcInfo in langCodeMapItems) {
				if (String.Compare(lcInfo.LocaleCode, localeCode, StringComparison.OrdinalIgnoreCase) == 0) {
					return lcInfo.IsoCode3Letter;
				}
			}
			return null;
		}

		// The names the XLIFF import/export policies (016, 120, 177) and 177's HunspellSettings call these mappings by:
		// the program's own (ISO) codes to and from the locale (non-ISO) codes, and a Hunspell name to the program's code.
		public static string GetNonIsoLanguageCodeFromIso(string isoCode) => GetLocaleCodeFromIsoCode3Letter(isoCode);
		public static string GetIsoLanguageCodeFromNonIso(string nonIsoCode) => GetIsoCode3LetterFromLocale(nonIsoCode);
		public static string GetIsoFromHunspell(string hunspellName) => GetIsoCode3LetterFromHunspell(hunspellName);

        public static IEnumerable<LangCodeMapItem> LangCodeMapItems
        {
            get
            {
                // A fresh copy each call; the items are structs, so changes made through the
                // result never reach the mapper's table.
                var items = new List<LangCodeMapItem>(langCodeMapItems);
                return items;
            }
        }
    }
}
