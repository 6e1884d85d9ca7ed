/*
 * Holds language metadata as static, read-only lookup tables: the static constructor reads an
 * embedded JSON language catalog and several embedded JSON code maps once, and every method
 * answers from those in-memory tables. Catalog entries are kept twice: as an array in file order
 * for scans that return the first or last match, and as LanguageAllDataItem values in a
 * case-insensitive dictionary keyed by the three-letter code for direct lookups. Conversions
 * between three-letter codes, two-letter codes, locale codes, Hunspell names, Windows culture ids
 * and external tool codes chain these lookups, usually trying an exact match first and then the
 * part before a hyphen. Language lists are built lazily on first read, and the sorted ones need
 * LangResMgr.Instance to exist by then.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Linq;

namespace RentaZo.Languages
{
    public class LanguageData
    {
        //called just before it instances the class
        static LanguageData()
        {
            try
            {
                var assembly = Assembly.GetExecutingAssembly();

                LanguageCatalog catalog;
                // The catalog is found by its full manifest resource name, so changing the
                // resource's namespace or folder changes that name and breaks loading.
                using (var stream = assembly.GetManifestResourceStream(
                           "RentaZo.Languages.Resources.languages.json"))
                {
                    catalog = LanguageJsonLoader.Load(stream);
                }

                langCodeItems = catalog.Items;
                defaultLanguageItem = catalog.Defaults;

                // A missing item list is fatal; ApplicationException is not an ArgumentException,
                // so the general catch below rewraps it.
                if (langCodeItems == null)
                {
                    throw new ApplicationException("Language data file not found.");
                }

                // Keys compare case-insensitively, so "eng-US" and "ENG-us" are the same key and
                // later lookups accept either casing; two entries whose codes differ only in case
                // make Add throw.
                langCodeItemsDict =
                    new Dictionary<string, LanguageAllDataItem>(StringComparer.InvariantCultureIgnoreCase);

                foreach (var ddi in langCodeItems)
                {
                    // Add, unlike the indexer, throws ArgumentException on a duplicate code, which
                    // the first catch turns into the duplicate-language message.
                    langCodeItemsDict.Add(ddi.IsoCode3Letter, new LanguageAllDataItem(ddi));
                }

                MyMemoryHelper_codeMapping = catalog.MyMemory;

                IOsLanguageProvider_rentaZoToIOSLanguages = catalog.Ios;
                AntidoteHelper_languageMappping = catalog.Antidote;

                langScriptPairs = catalog.ScriptFamily;
                SDLXLIFF_languageMapping = catalog.SdlLocale;
                nonSpacingSources = catalog.NonSpacingSources;
                nonSpacingTargets = catalog.NonSpacingTargets;
                legacyOnlyTargetMajors = catalog.LegacyOnlyTargetMajors;

                // Each code map is a separate embedded JSON file, and its comparer fixes how
                // lookups treat case: idml.json and multiterm-export.json ignore case, and the
                // others need an exact ordinal match.
                sdlMap = MappingJsonLoader.Load(assembly, "sdl.json", StringComparer.Ordinal);
                wpmlMap = MappingJsonLoader.Load(assembly, "wpml.json", StringComparer.Ordinal);
                idmlMap = MappingJsonLoader.Load(assembly, "idml.json", StringComparer.OrdinalIgnoreCase);
                ngramMap = MappingJsonLoader.Load(assembly, "ngram.json", StringComparer.Ordinal);
                iso639Map = MappingJsonLoader.Load(assembly, "iso639-3.json", StringComparer.Ordinal);
                cultureNameMap = MappingJsonLoader.Load(assembly, "culture-name.json", StringComparer.Ordinal);
                windowsLocaleExceptionMap =
                    MappingJsonLoader.Load(assembly, "windows-locale-exceptions.json", StringComparer.Ordinal);
                sdlHumanNameMap = MappingJsonLoader.Load(assembly, "sdl-human-names.json", StringComparer.Ordinal);
                multiTermImportMap = MappingJsonLoader.Load(assembly, "multiterm-import.json", StringComparer.Ordinal);
                multiTermExportMap =
                    MappingJsonLoader.Load(assembly, "multiterm-export.json", StringComparer.InvariantCultureIgnoreCase);
            }
            catch (ArgumentException ex)
            {
                // Any ArgumentException raised in the block arrives here, including a duplicate
                // key from Add; its message is appended to the new one.
                throw new Exception(
                    "The key is already in the dictionary. Remove duplicate languages from LanguageData. " +
                    ex.Message);
            }
            catch (Exception ex)
            {
                // Every other failure, such as the missing item list above, is rethrown as a plain
                // Exception carrying the original message.
                throw new Exception(
                    "Error in processing the language data file (LanguageData)." + ex.Message);
            }
        }

        /// <summary>
        /// Looks the code up case-insensitively and returns the very instance held in the
        /// dictionary, not a copy; an unknown code gives null.
        /// </summary>
        public static LanguageAllDataItem GetCompleteLanguageData(string langCode)
        {
            if (langCodeItemsDict.ContainsKey(langCode))
            {
                return langCodeItemsDict[langCode];
            }

            return null;
        }
        /// <summary>
        /// Keeps dictionary values with a single or double smart quote set and builds a new array
        /// on each call.
        /// </summary>
        public static LanguageAllDataItem[] GetLanguagesWithSmartQuote() {
            return langCodeItemsDict.Values
                                    .Where(l => l.SingleQuote != null || l.DoubleQuote != null)
                                    .ToArray();
        }

        /// <summary>
        /// Builds a fresh LanguageDataItem from the stored entry; the punctuation marks are copied
        /// into a new List so callers can add or remove marks without touching the stored entry,
        /// while the NumberSettings object is passed on as is.
        /// </summary>
        public static LanguageDataItem GetLanguageSpecificData(string langCode)
        {
            if (langCodeItemsDict.ContainsKey(langCode))
            {
                var item = langCodeItemsDict[langCode];
                return new LanguageDataItem(
                    item.IsoCode3Letter,
                    item.NumberSettings,
                    new List<PunctuationMark>(item.PunctuationMarks),
                    item.Script,
                    item.Font
                    );
            }

            return null;
        }

        public static bool IsRTL(Language l)
        {
            return IsRTL(l.LangCode);
        }

        /// <summary>
        /// Membership in an array via LINQ Contains with the default comparer, so unlike the
        /// dictionary lookups this is case-sensitive: the code must match the catalog's casing
        /// exactly.
        /// </summary>
        public static bool IsRTL(string langcode)
        {
            return RTLLanguages.Contains(langcode);
        }

        public static bool IsCCJK(Language l)
        {
            return IsCCJK(l.LangCode);
        }

        public static bool IsCCJK(string langcode)
        {
            return CCJKLanguages.Contains(langcode);
        }

        /// <summary>
        /// True only for CCJK codes that begin with "zho", so both "zho" and "zho-TW" qualify when
        /// the catalog flags them CCJK.
        /// </summary>
        public static bool IsChinese(string langcode)
        {
            return IsCCJK(langcode) && langcode.StartsWith("zho");
        }
        public static bool IsChineseTraditional(string langcode)
        {
            return IsChinese(langcode) && (langcode == "zho-TW"
                || langcode == "zho-MO" || langcode == "zho-HK");
        }
        /// <summary>
        /// Every Chinese code other than the three listed regions counts as simplified, including
        /// the bare "zho".
        /// </summary>
        public static bool IsChineseSimplified(string langcode)
        {
            return IsChinese(langcode) && (langcode != "zho-TW"
                && langcode != "zho-MO" && langcode != "zho-HK");
        }
        /// <summary>
        /// Exact, case-sensitive comparison with the major code alone; a code carrying a region
        /// suffix returns false.
        /// </summary>
        public static bool IsJapanese(string langcode)
        {
            return langcode == "jpn";
        }
        public static bool IsJapaneseOrChinese(string langcode)
        {
            return IsJapanese(langcode) || IsChinese(langcode);
        }
        public static bool IsKorean(string langcode)
        {
            return langcode == "kor";
        }

        public static bool IsOnlyTarget(Language l)
        {
            return IsOnlyTarget(l.LangCode);
        }

        public static bool IsOnlyTarget(string langcode)
        {
            return OnlyTargetLanguages.Contains(langcode);
        }

        public static bool IsLegacyOnlyTarget(Language l)
        {
            return IsLegacyOnlyTarget(l.LangCode);
        }

        /// <summary>
        /// Extends IsOnlyTarget: a code also counts when its Language.GetMajorLang result is in the
        /// legacyOnlyTargetMajors set loaded from the catalog.
        /// </summary>
        public static bool IsLegacyOnlyTarget(string langcode)
        {
            return OnlyTargetLanguages.Contains(langcode) ||
                   legacyOnlyTargetMajors.Contains(Language.GetMajorLang(langcode));
        }

        /// <summary>
        /// Every catalog code, sorted; later reads return the same array instance, so an element
        /// changed by one caller is seen by all.
        /// </summary>
        public static string[] Languages => langs.Value;

        /// <summary>
        /// A Lazy&lt;T&gt; built from a factory caches an exception the factory throws, so reading
        /// this before LangResMgr.Instance exists makes this read and every later one throw
        /// InvalidOperationException.
        /// </summary>
        static readonly Lazy<string[]> langs = new Lazy<string[]>(() => GetFilteredLanguages());

        /// <summary>
        /// Sorted codes of entries flagged OnlyTarget; IsOnlyTarget and IsLegacyOnlyTarget read it.
        /// </summary>
        internal static string[] OnlyTargetLanguages => onlyTargetLangs.Value;

        static readonly Lazy<string[]> onlyTargetLangs = new Lazy<string[]>(() =>
            GetFilteredLanguages(item => item.OnlyTarget));

        /// <summary>
        /// These are basically all languages, except those ones which are only target ones.
        /// </summary>
        public static string[] TargetLanguages => langs.Value;

        /// <summary>
        /// Codes not flagged OnlyTarget, kept in catalog order because sort is false.
        /// </summary>
        public static string[] SourceLanguages => sourceLangs.Value;

        /// <summary>
        /// These are all the languages that may forced to be source when only target
        /// should be allowed.
        /// </summary>
        public static string[] LegacySourceLanguages => legacySourceLangs.Value;

        static readonly Lazy<string[]> sourceLangs = new Lazy<string[]>(() =>
            GetFilteredLanguages(item => !item.OnlyTarget, false));

        /// <summary>
        /// The predicate calls IsLegacyOnlyTarget, which reads the sorted OnlyTargetLanguages, so
        /// although sort is false here this list still needs LangResMgr.Instance on first read.
        /// </summary>
        static readonly Lazy<string[]> legacySourceLangs = new Lazy<string[]>(() =>
            GetFilteredLanguages(item => !IsLegacyOnlyTarget(item.IsoCode3Letter), false));

        /// <summary>
        /// Sorted as well, so IsRTL, like IsCCJK below, needs LangResMgr.Instance on first use.
        /// </summary>
        internal static string[] RTLLanguages => rtlLangs.Value;

        static readonly Lazy<string[]> rtlLangs = new Lazy<string[]>(() =>
            GetFilteredLanguages(item => item.RTL));

        internal static string[] CCJKLanguages => ccjkLangs.Value;

        static Lazy<string[]> ccjkLangs = new Lazy<string[]>(() =>
            GetFilteredLanguages(item => item.CCJK));

        /// <summary>
        /// Contains only major languages (no specific country etc. codes).
        /// </summary>
        internal static string[] LanguagesOnlyMajor => languagesOnlyMajor.Value;

        /// <summary>
        /// Drops a code only when its fourth character is a hyphen, so "eng" stays and "eng-US"
        /// goes; codes shorter than four characters always stay.
        /// </summary>
        static readonly Lazy<string[]> languagesOnlyMajor = new Lazy<string[]>(() =>
            Languages.Where(lang => lang.Length < 4 || lang[3] != '-').ToArray());

        /// <summary>
        /// Case-insensitive linear scan of TargetLanguages, which returns the same array as
        /// Languages and so holds every catalog code, only-target ones included.
        /// </summary>
        public static bool IsValidTargetLang(string langCode)
        {
            foreach (var lang in TargetLanguages)
            {
                if (String.Equals(langCode, lang, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Picks entries whose Script differs from DefaultName by ordinal comparison, and returns
        /// each as a new LanguageAllDataItem rather than the dictionary's instance.
        /// </summary>
        public static List<LanguageAllDataItem> GetSpecialScriptLanguages()
        {
            List<LanguageAllDataItem> result = new List<LanguageAllDataItem>();
            foreach (var item in langCodeItems)
            {
                if (item.Script != DefaultName)
                {
                    result.Add(new LanguageAllDataItem(item));
                }
            }
            return result;
        }

        /// <summary>
        /// Case-insensitive scan of SourceLanguages, so a code flagged OnlyTarget in the catalog is
        /// rejected.
        /// </summary>
        public static bool IsValidSourceLang(string langCode)
        {
            foreach (var lang in SourceLanguages)
            {
                if (String.Equals(langCode, lang, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Catalog entries in file order; scans that return the first or last match depend on this
        /// order.
        /// </summary>
        private static InnerLanguageDataItem[] langCodeItems;
        private static InnerLanguageDataItem defaultLanguageItem;
        /// <summary>
        /// Marker for Script and Font meaning no special setting; InnerLanguageDataItem starts both
        /// fields with it.
        /// </summary>
        public static readonly string DefaultName = "Default";


        /// <summary>
        /// Case-insensitive index of langCodeItems by IsoCode3Letter, one LanguageAllDataItem per
        /// entry, filled in the static constructor.
        /// </summary>
        private static Dictionary<string, LanguageAllDataItem> langCodeItemsDict;

        public static Dictionary<string, string> MyMemoryHelper_codeMapping;

        private static Dictionary<string, string> sdlMap;
        private static Dictionary<string, string> wpmlMap;
        private static Dictionary<string, string> idmlMap;
        private static Dictionary<string, string> langScriptPairs;
        private static Dictionary<string, string> SDLXLIFF_languageMapping;
        private static Dictionary<string, string> ngramMap;
        private static Dictionary<string, string> iso639Map;
        private static Dictionary<string, string> cultureNameMap;
        private static Dictionary<string, string> windowsLocaleExceptionMap;
        private static Dictionary<string, string> sdlHumanNameMap;

        private static Dictionary<string, string> multiTermImportMap;
        private static Dictionary<string, string> multiTermExportMap;

        public static Dictionary<string, string> IOsLanguageProvider_rentaZoToIOSLanguages;
        public static readonly Dictionary<string, string> AntidoteHelper_languageMappping;
        private static string[] nonSpacingSources;
        private static string[] nonSpacingTargets;
        /// <summary>
        /// Major language codes that IsLegacyOnlyTarget treats as only-target.
        /// </summary>
        private static HashSet<string> legacyOnlyTargetMajors;

        /// <summary>
        /// A null predicate keeps every entry; sorting is on by default and goes through
        /// SortLanguages, which needs LangResMgr.Instance, while passing sort as false skips that
        /// check.
        /// </summary>
        private static string[] GetFilteredLanguages(Func<InnerLanguageDataItem, bool> predicate = null, bool sort = true)
        {
            var languages = langCodeItems.Where(predicate ?? (l => true))
                                         .Select(item => item.IsoCode3Letter).ToArray();
            if (sort)
                SortLanguages(languages);
            return languages;
        }

        /// <summary>
        /// Sort the languages, need LangResMgr instance
        /// </summary>
        /// <param name="languages"></param>
        private static void SortLanguages(string[] languages)
        {
            // Checked before the null test on languages, so even a null array throws when the
            // resource manager is missing.
            if (LangResMgr.Instance == null)
            {
                throw new InvalidOperationException("The resource manager instance doesn't exist yet.");
            }

            if (languages == null)
            {
                return;
            }

            System.Array.Sort(languages, new LanguageComparer());
        }

        /// <summary>
        /// Returns null while the dictionary is unset and for unknown codes; the lookup ignores
        /// case.
        /// </summary>
        public static string GetHunspellFromIsoCode3Letter(string isoCode3Letter)
        {
            if (langCodeItemsDict == null)
                return null;

            LanguageAllDataItem ddi;
            if (langCodeItemsDict.TryGetValue(isoCode3Letter, out ddi))
            {
                return ddi.HunspellCode;
            }
            return null;
        }

        /// <summary>
        /// Stage one: the first entry whose whole Hunspell code equals hsName, ignoring case, wins.
        /// </summary>
        public static string GetIsoCode3LetterFromHunspell(string hsName)
        {
            if (langCodeItems == null)
                return null;

            foreach (var item in langCodeItems)
            {
                if (String.Compare(item.HunspellCode, hsName, StringComparison.OrdinalIgnoreCase) == 0) { return item.IsoCode3Letter; }
            }

            // Fallback compares only the first two characters, so a name starting "en" with no
            // exact match matches every entry whose Hunspell code starts with "en"; the shortest
            // three-letter code wins, the first one on ties because the test is strict, e.g. "eng"
            // beats "eng-US". hsName shorter than two characters makes Substring throw
            // ArgumentOutOfRangeException.
            string langCode = "";
            foreach (var item in langCodeItems)
            {
                if (item.HunspellCode != null && item.HunspellCode.Length >= 2)
                {
                    if (String.Compare(item.HunspellCode.Substring(0, 2), hsName.Substring(0, 2), StringComparison.OrdinalIgnoreCase) == 0) //this is for example to transfor en-US -> eng-US, and en-UK -> eng-GB
                    {
                        if (item.IsoCode3Letter.Length < langCode.Length || langCode.Length == 0)
                        {
                            langCode = item.IsoCode3Letter;
                        }
                    }
                }
            }
            // An empty result is reported as null.
            return langCode == "" ? (string)null : langCode;
        }

        /// <summary>
        /// inverses hunspell: eg. gets 'en', 'en-GB', 'en-US', 'en-ZA', etc. from en_US
        /// </summary>
        /// <param name="hsName">Hunspell name</param>
        /// <returns></returns>
        public static List<string> GetIsoCodes3LetterFromHunspell(string hsName)
        {
            // Same two stages as GetIsoCode3LetterFromHunspell but collects all hits: every exact
            // match, or if there is none, every entry sharing the first two characters; an empty
            // list, not null, means no match.
            if (langCodeItems == null)
                return null;

            List<string> retVal = new List<string>();
            foreach (var item in langCodeItems)
            {
                if (String.Compare(item.HunspellCode, hsName, StringComparison.OrdinalIgnoreCase) == 0) { retVal.Add(item.IsoCode3Letter); }
            }
            if (retVal.Count > 0) { return retVal; } //needed for windows

            foreach (var item in langCodeItems)
            {
                if (item.HunspellCode != null && item.HunspellCode.Length >= 2)
                {
                    if (String.Compare(item.HunspellCode.Substring(0, 2), hsName.Substring(0, 2), StringComparison.OrdinalIgnoreCase) == 0) //this is for example to transform en-US -> eng-US, and en-UK -> eng-GB
                    {
                        retVal.Add(item.IsoCode3Letter);
                    }
                }
            }

            return retVal;
        }
        public static string GetIsoCode2LetterFromIsoCode3Letter(string isoCode3Letter)
        {
            if (langCodeItemsDict == null)
                return null;

            LanguageAllDataItem ddi;
            // Tries the code as given, then with underscores turned into hyphens, so "eng_US"
            // finds the "eng-US" entry.
            if (langCodeItemsDict.TryGetValue(isoCode3Letter, out ddi) || langCodeItemsDict.TryGetValue(isoCode3Letter.Replace("_", "-"), out ddi))
            {
                return ddi.IsoCode2Letter;
            }
            return null;
        }

        /// <summary>
        /// Several entries can share one two-letter code; only the first in catalog order is
        /// returned, ignoring case.
        /// </summary>
        public static string GetIsoCode3LetterFromIsoCode2Letter(string isoCode2Letter)
        {
            if (langCodeItems == null)
                return null;

            foreach (var item in langCodeItems)
            {
                if (String.Compare(item.IsoCode2Letter, isoCode2Letter, StringComparison.OrdinalIgnoreCase) == 0) { return item.IsoCode3Letter; }
            }
            return null;
        }

        /// <summary>
        /// An exact two-letter match returns at once. Otherwise, when the input is longer than
        /// three characters with a hyphen at index 2, such as "pt-XX", the part "pt" is also tried,
        /// and the last entry in catalog order matching it is returned, since retVal is overwritten
        /// on each hit.
        /// </summary>
        public static string GetIsoCode3LetterFromIsoCode2LetterEvenIfLocalNotFound(string isoCode2Letter)
        {
            if (langCodeItems == null)
                return null;

            string isoCode2LetterWithoutLocal = isoCode2Letter;
            string retVal = null;

            //search to at least the same language 
            if (isoCode2Letter.Length > 3 && isoCode2Letter[2] == '-') { isoCode2LetterWithoutLocal = isoCode2Letter.Substring(0, 2); }
            foreach (var item in langCodeItems)
            {
                if (String.Compare(item.IsoCode2Letter, isoCode2Letter, StringComparison.OrdinalIgnoreCase) == 0) { return item.IsoCode3Letter; }
                if (String.Compare(item.IsoCode2Letter, isoCode2LetterWithoutLocal, StringComparison.OrdinalIgnoreCase) == 0) { retVal = item.IsoCode3Letter; }
            }
            return retVal;
        }


        /// <summary>
        /// Returns the entry's LocaleCode, which may itself be null;
        /// GetIsoCode3LetterFromLanguageCode relies on a non-null result to tell a known
        /// three-letter code.
        /// </summary>
        public static string GetLocaleCodeFromIsoCode3Letter(string isoCode3Letter)
        {
            if (langCodeItemsDict == null)
                return null;

            LanguageAllDataItem ddi;
            if (langCodeItemsDict.TryGetValue(isoCode3Letter, out ddi))
            {
                return ddi.LocaleCode;
            }
            return null;
        }


        /// <summary>
        /// the mapping is not 1:1, e.g. the code "pt" -> "por-BR", and "por-PT" as well 
        /// (you have to use the iso code for such language, not the locale)
        /// </summary>
        /// <param name="localeCode"></param>
        /// <returns></returns>
        public static string GetIsoCode3LetterFromLocale_DoNotUseAmbiguous(string localeCode)
        {
            if (langCodeItems == null)
                return null;


            // Returns the first entry in catalog order with this locale, ignoring case.
            foreach (var item in langCodeItems)
            {
                if (String.Compare(item.LocaleCode, localeCode, StringComparison.OrdinalIgnoreCase) == 0) { return item.IsoCode3Letter; }
            }

            return null;
        }


        /// <summary>
        /// Returns every matching code in catalog order, or an empty array;
        /// GetLanguageFromCultureID uses the count to tell a unique locale from an ambiguous one.
        /// </summary>
        public static string[] GetAllIsoCode3LetterFromLocale(string localeCode)
        {
            if (langCodeItems == null)
                return null;

            return langCodeItems.Where(item => String.Compare(item.LocaleCode, localeCode, StringComparison.OrdinalIgnoreCase) == 0)
                                .Select(item => item.IsoCode3Letter)
                                .ToArray();
        }

        /// <summary>
        /// Gets the languages as result of request from the cultureID
        /// </summary>
        /// <param name="cultureId"></param>
        /// <returns></returns>
        public static List<InnerLanguageDataItem> GetAllLanguagesFromCultureId(int cultureId)
        {
            if (langCodeItems == null)
                return null;

            List<InnerLanguageDataItem> ddiList = new List<InnerLanguageDataItem>();

            foreach (var item in langCodeItems)
            {
                // Only CultureID text containing "0x" is parsed, and Convert.ToInt32 with base 16
                // accepts that prefix; through cultureIdMatches a neutral id can return many
                // regional entries.
                if (item.CultureID != null && item.CultureID.Contains("0x"))
                {
                    if (cultureIdMatches(item.CultureID, cultureId))
                    {
                        ddiList.Add(item);
                    }
                }
            }
            return ddiList;
        }

        /// <summary>
        /// A Windows locale exception for the code wins; otherwise the catalog's two-letter code is
        /// used; null when neither exists.
        /// </summary>
        public static string GetWindowsLocaleNameFromIsoCode3Letter(string isoCode3Letter)
        {
            if (isoCode3Letter == null)
                return null;

            string retVal = getWindowsLocaleExceptions(isoCode3Letter);
            retVal = retVal ?? GetIsoCode2LetterFromIsoCode3Letter(isoCode3Letter);

            return retVal;
        }

        internal static string GetWindowsLocaleNameFromLocale(string localeCode)
        {
            // Uses the first catalog entry with this locale, then the same
            // exception-then-two-letter rule as GetWindowsLocaleNameFromIsoCode3Letter.
            string isoCode3Letter = GetIsoCode3LetterFromLocale_DoNotUseAmbiguous(localeCode);
            if (isoCode3Letter == null)
                return null; ;

            string retVal = getWindowsLocaleExceptions(isoCode3Letter);
            retVal = retVal ?? GetIsoCode2LetterFromIsoCode3Letter(isoCode3Letter);

            return retVal;
        }


        internal static string GetWindowsLocaleNameFromIsoCode2Letter(string isoCode2Letter)
        {
            // Uses the first catalog entry with this two-letter code, then the same
            // exception-then-two-letter rule.
            string isoCode3Letter = GetIsoCode3LetterFromIsoCode2Letter(isoCode2Letter);
            if (isoCode3Letter == null)
                return null; ;

            string retVal = getWindowsLocaleExceptions(isoCode3Letter);
            retVal = retVal ?? GetIsoCode2LetterFromIsoCode3Letter(isoCode3Letter);

            return retVal;
        }

        internal static string GetWindowsLocaleNameFromHunspell(string hsName)
        {
            // Goes through the Hunspell fallback rules, so a name sharing only its first two
            // letters with a catalog entry can still resolve.
            string isoCode3Letter = GetIsoCode3LetterFromHunspell(hsName);
            if (isoCode3Letter == null)
                return null;
            
            string retVal = getWindowsLocaleExceptions(isoCode3Letter);
            retVal = retVal ?? GetIsoCode2LetterFromIsoCode3Letter(isoCode3Letter);

            return retVal;
        }

        private static string getWindowsLocaleExceptions(string isoCode3Letter)
        {
            // Ordinal, case-sensitive lookup; a miss gives null so the callers can fall back with
            // ??.
            if (!windowsLocaleExceptionMap.TryGetValue(isoCode3Letter, out var val))
                return null;

            return val;
        }

        public static IEnumerable<LanguageAllDataItem> LanguageDataItems
        {
            get
            {
                // Builds a new list on each read, so callers may change the list, but its items
                // are the same instances the dictionary holds.
                return langCodeItemsDict.Values.ToList();
            }
        }

        /// <summary>
        /// Converts SDL/WPML language name to ISO code. 
        /// Uses the mappings too.
        /// </summary>
        /// <param name="cultureName"></param>
        /// <returns></returns>
        public static string GetThreeLetterIsoLangCodeFromCultureName(string cultureName)
        {
            // Tries in order: the name as a two-letter catalog code ignoring case, then an exact
            // ordinal hit in culture-name.json, then .NET culture data; for a name .NET does not
            // know, CultureInfo.GetCultureInfo throws CultureNotFoundException, which is not
            // caught here.
            string result = GetIsoCode3LetterFromIsoCode2Letter(cultureName);
            if (result != null)
            {
                return result;
            }

            // try to find it in the name mapping:
            if (cultureNameMap.TryGetValue(cultureName, out var val))
            {
                return val;
            }

            // No corresponding language found; the three-letter ISO name of the culture is returned:
            return CultureInfo.GetCultureInfo(cultureName).ThreeLetterISOLanguageName;
        }

        /// <summary>
        /// Checks if the input is a source nonspacing language.
        /// </summary>
        /// <param name="threeLetterCode"></param>
        /// <returns></returns>
        public static bool IsNonspacingSource(string threeLetterCode)
        {
            // Case-sensitive membership in the source list loaded from the catalog.
            if (nonSpacingSources.Contains(threeLetterCode))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if the input is a target nonspacing language.
        /// </summary>
        /// <param name="threeLetterCode"></param>
        /// <returns></returns>
        public static bool IsNonspacingTarget(string threeLetterCode)
        {
            if (nonSpacingTargets.Contains(threeLetterCode))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if the input is a nonspacing language.
        /// </summary>
        /// <param name="threeLetterCode"></param>
        /// <returns></returns>
        public static bool IsNonspacingLanguage(string threeLetterCode)
        {
            // True when the code is in either list.
            if (nonSpacingSources.Contains(threeLetterCode) || nonSpacingTargets.Contains(threeLetterCode))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps language code to query from any language context (locale, isocode, languagecode, etc.)
        /// ISO 639-3 is a preferred output, but there is no guarantees for that.
        /// </summary>
        /// <param name="langCode"></param>
        /// <returns></returns>
        public static string GetIsoCode3LetterFromLanguageCode(string langCode)
        {
            // Steps run in order and the first hit wins. "hun" is a catalog key, so when its entry
            // has a locale it is returned unchanged, in the caller's casing; "hu" matches a
            // two-letter code; "hu-HU" with no such two-letter entry is cut to "hu"; anything else
            // is tried as a locale, then as the part before the first hyphen. Null means every
            // step failed.
            string result = GetLocaleCodeFromIsoCode3Letter(langCode); //isocode3 (which is langCode here, so the result is true only if the given parameter is a valid isocode3)
            if (result != null)
            {
                return langCode;
            }

            result = GetIsoCode3LetterFromIsoCode2Letter(langCode); //isocode2 like 'hu' -> isocode3 -> 'hun'
                                                                    //result is more likely not null here, since isocode2 is more frequent than locale code (e.g. 'en-us')
            if (result == null && langCode.Contains("-"))
            {
                result = GetIsoCode3LetterFromIsoCode2Letter(langCode.Substring(0, langCode.IndexOf('-'))); // 'hu-HU' -> 'hu'
            }

            if (result == null) //locale code
            {
                result = GetIsoCode3LetterFromLocale_DoNotUseAmbiguous(langCode);

            }
            if (result == null && langCode.Contains("-")) //removing the country code like 'en-US' -> 'en' locale code
            {
                result = GetIsoCode3LetterFromLocale_DoNotUseAmbiguous(langCode.Substring(0, langCode.IndexOf('-')));
            }
            return result;
        }


        /// <summary>
        /// The major language must be in idml.json or null is returned, even when the full code is
        /// listed; a listed full code such as "por-BR" then overrides the major-language value.
        /// Lookups ignore case.
        /// </summary>
        public static string IDML_getIdmlLanguageCode(Language iso3LangToMap)
        {

            // the mapping is made for major lang only, but this is insufficient: we have to support BR and PT varieties too
            if (!idmlMap.TryGetValue(iso3LangToMap.MajorLang, out var retVal))
            {
                return null;
            }

            if (idmlMap.TryGetValue(iso3LangToMap.LangCode, out var result))
            {
                return result;
            }
            return retVal;
        }

        /// <summary>
        /// Exposes the catalog's script-family map itself, not a copy.
        /// </summary>
        public static Dictionary<string, string> LangScriptPairs { get { return langScriptPairs; } }

        #region other formats

        /// <summary>
        /// Conversion from ISO 639-3 language code to rentaZo-specific language codes,
        /// which are visible by the user e.g. in rentaZo language dialogs.
        /// </summary>
        /// <param name="ISO639_3LanguageName"></param>
        /// <returns></returns>
        internal static string ISO639_3ToRentaZo(string ISO639_3LanguageName)
        {
            // Unmapped codes pass through unchanged; the lookup is ordinal and case-sensitive.
            if (!iso639Map.TryGetValue(ISO639_3LanguageName, out var val))
            {
                return ISO639_3LanguageName;
            }

            return val;
        }

        public static string GetRentaZoLangCodeFromNGramDataFileLangCode(string ngramLangCode)
        {
            // Codes missing from ngram.json are returned as given.
            if (!ngramMap.TryGetValue(ngramLangCode, out var val))
            {
                return ngramLangCode;
            }

            return val;
        }

        /// <summary>
        /// Returns the stored dictionary itself, so changes by one caller are seen by all.
        /// </summary>
        public static Dictionary<string, string> SDLXLIFF_LanguageMapping { get { return SDLXLIFF_languageMapping; } }

        #endregion

        /// <summary>
        /// Gets the main MultiTerm languages. 
        /// </summary>
        /// <returns></returns>
        public static List<string> QTerm_GetMainLanguages()
        {
            // Builds a new list on each call, so callers may modify the result.
            return new List<string>
            {
                "alb", "bul", "cat", "hrv", "cze", "dan", "dut", "dut-BE", "dut-NL", "eng", "eng-AU", "eng-BZ",
                "eng-CA", "eng-CB", "eng-IE", "eng-JM", "eng-NZ", "eng-PH", "eng-ZA", "eng-TT", "eng-GB", "eng-US",
                "eng-ZW", "eng-GH", "eng-HK", "eng-IN", "eng-IL", "eng-KE", "eng-MY", "eng-PR", "eng-SG", "eng-TW",
                "epo", "fin", "fre", "fre-BE", "fre-CA", "fre-FR", "fre-LU", "fre-MC", "fre-CH", "fre-BJ", "fre-CI",
                "fre-TG", "fre-TN", "fre-29", "gla", "glg", "ger", "ger-AT", "ger-DE", "ger-LI", "ger-LU", "ger-CH",
                "hun", "ice", "gle", "ita", "ita-IT", "ita-CH", "lat", "ltz", "mac", "mol", "nor", "nnb", "nno", "pol",
                "por", "por-BR", "por-PT", "rum", "scr", "slo", "slv", "spa", "spa-AR", "spa-BO", "spa-CL", "spa-CO",
                "spa-CO", "spa-DO", "spa-EC", "spa-SV", "spa-GT", "spa-HN", "spa-MX", "spa-NI", "spa-PA", "spa-PY",
                "spa-PE", "spa-PR", "spa-ES", "spa-US", "spa-UY", "spa-VE", "swe", "swe-FI", "swe-SE", "tur", "wel",
                "ike", "ikf", "ikt", "ikg", "oji", "ojg", "cre", "crk", "crl", "mic", "apw", "atj", "bcr", "bla", "chp",
                "crg", "dgr", "hop", "lkt", "moe", "moh", "pdt", "sto", "sme", "sma", "smj", "sms", "smn", "rus-EE",
                "rus-IL", "rus-LV", "rus_LT"
            };
        }

        /// <summary>
        /// "kor", "kor_KP"
        /// </summary>
        /// <param name="langCode"></param>
        /// <returns></returns>
        public static string MultiTermLanguageForExport(string langCode)
        {
            // Export lookups ignore case through the map's comparer; a missing map or code gives
            // null.
            if (multiTermExportMap == null) { return null; }
            if (!multiTermExportMap.TryGetValue(langCode, out var result))
            {
                return null;
            }
            return result;
        }

        public static string MultiTermLanguageForImport(string langCode)
        {
            // Unlike export, this map is ordinal, so the code's casing must match the file
            // exactly.
            if (!multiTermImportMap.TryGetValue(langCode, out var result))
            {
                return null;
            }
            return result;
        }

        public static string GetIsoCode3LetterFromSDLLanguageCode(string sdLLangCode)
        {
            // The SDL code is mapped through sdl.json, or kept if unlisted, then resolved by the
            // full GetIsoCode3LetterFromLanguageCode chain.
            return GetIsoCode3LetterFromLanguageCode(mapSDLLanguageCodeToExistingIsoCode2Letter(sdLLangCode));
        }

        private static string mapSDLLanguageCodeToExistingIsoCode2Letter(string langCode)
        {
            if (!sdlMap.TryGetValue(langCode, out var val))
            {
                return langCode;
            }
            return val;
        }

        public static string GetHumanReadableNameForSDLLanguageCode(string langCode)
        {
            // A listed code with name N comes back as "code - N"; unlisted codes come back bare.
            if (sdlHumanNameMap.TryGetValue(langCode, out var val))
            {
                return langCode + " - " + val;
            }
            return langCode;
        }

        #region wpml

        /// <summary>
        /// Same two steps as the SDL path, with wpml.json for the first.
        /// </summary>
        public static string GetIsoCode3LetterFromPMLLanguageCode(string langCode)
        {
            langCode = mapWPMLLanguageCodeToExistingIsoCode2Letter(langCode);
            return GetIsoCode3LetterFromLanguageCode(langCode);
        }

        private static string mapWPMLLanguageCodeToExistingIsoCode2Letter(string langCode)
        {
            if (!wpmlMap.TryGetValue(langCode, out var val))
            {
                return langCode;
            }
            return val;
        }
        #endregion

        /// <summary>
        /// Get the default language 
        /// </summary>
        /// <returns></returns>
        static LanguageAllDataItem getDefaultLanguage()
        {
            // Returns defaultLanguage when it is set; nothing here stores into it, so each later
            // call builds a new item.
            if (defaultLanguage != null)
            {
                return defaultLanguage;
            }
            // Without catalog defaults, a hard-coded item with code "ddd" and an empty punctuation
            // list is built; its NumberSettings arguments follow the order
            // GetDefaultNumberSettings uses.
            if (defaultLanguageItem == null )
            {
                return new LanguageAllDataItem("ddd", "dd", "dd", "dd", false, false, false
                    , new NumberSettings("ddd", '.', '-', ',', '0', false, false, true, false), new List<PunctuationMark>()
                    , "", "", null, null, null, null);
            }

            // Copies the catalog's default entry into a new LanguageAllDataItem.
            return new LanguageAllDataItem(defaultLanguageItem);
        }

        static LanguageAllDataItem defaultLanguage = null;

        /// <summary>
        /// Gets the culture id from language code (iso) query in dictionary
        /// </summary>
        /// <param name="MSLangCode"></param>
        /// <returns></returns>
        private static int? GetCultureIdFromMSLangCode(string MSLangCode)
        {
            if (langCodeItemsDict == null)
                return null;

            // Returns the first dictionary value with a non-empty, exactly equal MSLangCode,
            // parsing its CultureID as hexadecimal, e.g. "0x0409" gives 1033.
            foreach (var item in langCodeItemsDict.Values)
            {
                if (item.MSLangCode != null && !item.MSLangCode.Equals("") && item.MSLangCode == MSLangCode)
                {
                    return Convert.ToInt32(item.CultureID, 16);
                }
            }
            return null;
        }

        internal static string GetMSLangCodeFromIsoCode3Letter(string langIsoCode)
        {
            if (langCodeItemsDict == null)
                return null;

            LanguageAllDataItem ddi;
            // Case-insensitive lookup of the Windows language code stored on the entry.
            if (langCodeItemsDict.TryGetValue(langIsoCode, out ddi))
            {
                return ddi.MSLangCode;
            }

            return null;
        }

        internal static NumberSettings GetDefaultNumberSettings(string langCode)
        {
            var l = getDefaultLanguage();
            // Copies every number setting of the default language but stamps the result with the
            // requested langCode.
            return new NumberSettings(langCode,
                l.NumberSettings.DecimalSeparator, l.NumberSettings.NegativeSign, l.NumberSettings.NumberGroupingChar, l.NumberSettings.ZeroCharacter,
                    l.NumberSettings.SpaceMeasurement, l.NumberSettings.ForceGrouping, l.NumberSettings.NoGrouping, l.NumberSettings.FormatNumbers);
        }

        public static IList<PunctuationMark> GetDefaultPunctuationMarks()
        {
            // Returns the PunctuationMarks of the item that getDefaultLanguage yields.
            return getDefaultLanguage().PunctuationMarks;
        }

        internal static string GetMSLangCodeFromCultureID(int cultureID)
        {
            if (langCodeItemsDict == null)
                return null;

            foreach (var item in langCodeItemsDict.Values)
            {
                // Like the other culture-id scans, this one checks CultureID for null first.
                if (item.CultureID != null && item.CultureID.Contains("0x"))
                {
                    // Matches only the exact id; unlike cultureIdMatches, a neutral id finds
                    // nothing here unless an entry carries that very id.
                    if (Convert.ToInt32(item.CultureID, 16) == cultureID)
                    {
                        return item.MSLangCode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Creates a language instance from cultureId.
        /// </summary>
        /// <param name="cultureID"></param>
        /// <returns></returns>
        public static Language GetLanguageFromCultureID(string cultureID)
        {
            // The decimal string is parsed to an int and resolved through the culture-id match,
            // then locale-based stages. A null cultureID makes int.Parse throw
            // ArgumentNullException, and an id with no matching entry makes
            // getIsoCode3LetterFromCultureID throw ArgumentOutOfRangeException; both derive from
            // ArgumentException, so the catch returns null.
            try
            {
                //if there is local in cultureID (-LOCAL codes :-(), that's totally problematic :-(
                //thus we should try to reduce is to a language and find the culture
                string langIsoCode = getIsoCode3LetterFromCultureID(int.Parse(cultureID));
                if (langIsoCode != null)
                {
                    return new Language(langIsoCode);
                }

                string locale = GetLocalCodeFromCultureID(int.Parse(cultureID));
                string[] allIsocodesFromLocale = GetAllIsoCode3LetterFromLocale(locale);
                if (allIsocodesFromLocale.Length == 1)
                {
                    return new Language(allIsocodesFromLocale[0]);
                }

                //otherwise, find the language
                if (locale.Contains("-"))
                {
                    langIsoCode = GetIsoCode3LetterFromIsoCode2Letter(locale.Substring(0, locale.IndexOf('-')));
                    if (langIsoCode != null)
                    {
                        return new Language(langIsoCode);
                    }
                }
                // When non-null this equals allIsocodesFromLocale[0], since both scan
                // langCodeItems in the same order with the same comparison.
                langIsoCode = GetIsoCode3LetterFromLocale_DoNotUseAmbiguous(locale);
                if (langIsoCode != null)
                {
                    return new Language(allIsocodesFromLocale[0]);
                }

                if (locale.Contains("-")) //removing the country code like 'en-US' -> 'en' locale code
                {
                    allIsocodesFromLocale = GetAllIsoCode3LetterFromLocale(locale.Substring(0, locale.IndexOf('-')));
                    if (allIsocodesFromLocale.Length == 1)
                    {
                        return new Language(allIsocodesFromLocale[0]);
                    }
                }

                return null;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// An entry matches its own culture id; a neutral culture id (the primary language part alone, as Transit packages
        /// name English 9 and German 7) matches every entry of that primary language.
        /// </summary>
        private static bool cultureIdMatches(string itemCultureId, int cultureId)
        {
            // An entry "0x0809" parses to 2057, and 2057 & 0x3FF is 9, so neutral id 9 matches it
            // as it matches "0x0409" (1033); id 1033 matches only 1033, since ids of 0x400 or more
            // must match exactly.
            int id = Convert.ToInt32(itemCultureId, 16);
            return id == cultureId || (cultureId > 0 && cultureId < 0x400 && (id & 0x3FF) == cultureId);
        }

        private static string GetLocalCodeFromCultureID(int cultureID)
        {
            if (langCodeItems == null)
                return null;

            // First entry in catalog order whose hexadecimal CultureID equals the id exactly; its
            // locale is returned.
            foreach (var item in langCodeItems)
            {
                if (item.CultureID != null && item.CultureID.Contains("0x"))
                {
                    if (Convert.ToInt32(item.CultureID, 16) == cultureID)
                    {
                        return item.LocaleCode;
                    }
                }
            }
            return null;
        }

        private static string getIsoCode3LetterFromCultureID(int cultureID)
        {
            if (langCodeItems == null)
                return null;

            List<string> isoCodes = new List<string>();
            foreach (var item in langCodeItems)
            {
                if (item.CultureID != null && item.CultureID.Contains("0x"))
                {
                    if (cultureIdMatches(item.CultureID, cultureID))
                    {
                        isoCodes.Add(item.IsoCode3Letter);
                    }
                }
            }

            // Several matches are allowed only when they share one major language, as when a
            // neutral id matches many regional entries; the shared major code is returned, not a
            // regional one.
            if (isoCodes.Count > 1) //apparently there are multiple locales for the same culture id, but all must have identical major language
            {
                string majorLang = Language.GetMajorLang(isoCodes[0]);
                for (int i = 1; i < isoCodes.Count; i++)
                {
                    if (!Language.GetMajorLang(isoCodes[i]).Equals(majorLang))
                    {
                        throw new Exception("For the given cultureID there are more than 1 IsoCode3Letter");
                    }
                }
                return majorLang;
            }

            // With no match this index throws ArgumentOutOfRangeException; a single match is
            // returned as is.
            return isoCodes[0];
        }

        public static string GetLanguageIsoCodeFromTXELangCode(string MSLangCode)
        {
            // Round trip: Windows language code to hexadecimal culture id, back to a decimal
            // string, then through GetLanguageFromCultureID; null when the code is unknown.
            int? cultureId = GetCultureIdFromMSLangCode(MSLangCode);
            if (cultureId == null)
            {
                return null;
            }
            Language lang = GetLanguageFromCultureID(cultureId.ToString());
            if (lang != null)
            {
                return lang.LangCode;
            }
            return null;
        }

        /// <summary>
        /// Catalog entry as held in langCodeItems; the debugger shows the ddt text instead of the
        /// field list.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("{ddt,nq}")]
        public class InnerLanguageDataItem
        {
            public string IsoCode3Letter;
            public string IsoCode2Letter;
            public string LocaleCode;

            /// <summary>
            /// Script and Font start as DefaultName, which GetSpecialScriptLanguages treats as no
            /// special script.
            /// </summary>
            public string Script = DefaultName;
            public string Font = DefaultName;
            public string HunspellCode;

            public string MSLangCode; //Windows Language Code
            /// <summary>
            /// Hexadecimal text such as "0x0409"; the culture-id scans that test for "0x" skip any
            /// other value.
            /// </summary>
            public string CultureID;

            public bool RTL;
            public bool CCJK;
            public bool OnlyTarget;

            public InnerSmartQuote SingleQuote;
            public InnerSmartQuote DoubleQuote;
            public InnerNumberSettings NumberSettings;
            public List<InnerPunctuationMark> PunctuationMarks;

            /// <summary>
            /// Hidden from the debugger's member list; it only feeds the DebuggerDisplay text.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private string ddt
            {
                get
                {
                    return "IsoCode3Letter: " + this.IsoCode3Letter
                        + ", IsoCode2Letter: " + this.IsoCode2Letter + ", LocaleCode: " + this.LocaleCode;
                }
            }
        }

        public class InnerPunctuationMark
        {
            public char Mark;
            public PunctuationMarkTypes MarkType;
            public SpaceUsage SpaceBefore;
            public SpaceUsage SpaceAfter;
        }

        /// <summary>
        /// Field initializers give these values to any instance whose fields are not set
        /// afterwards.
        /// </summary>
        public class InnerNumberSettings
        {
            public char DecimalSeparator = '.';
            public char NegativeSign = '-';
            public char NumberGroupingChar = ',';
            public char ZeroCharacter = '0';
            public bool SpaceMeasurement = true;
            public bool ForceGrouping;
            public bool NoGrouping;
            public bool FormatNumbers = true;
        }

        public class InnerSmartQuote
        {
            public string Opening;
            public string Closing;
        }
    }
}
