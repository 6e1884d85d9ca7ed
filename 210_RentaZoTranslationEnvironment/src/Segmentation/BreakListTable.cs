using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.TranslationEnvironment.Segmentation
{
    public enum LangGroupNames
    {
        AllLists = 0,
        MainLists,
        OnlyPunctuation,
        CJK, // CJK languages don't use spaces
        OnlyEnd,
        None
    }

    /// <summary>
    /// Maps three-letter language codes to segmentation groups and to the list names each group's
    /// standard rules use.
    /// </summary>
    public static class LanguageGroups
    {
        class LanguageGroup
        {
            public LangGroupNames ID;
            public List<string> Languages;
            public List<string> Lists;
        }
        private static List<LanguageGroup> langGroups;
        static LanguageGroups()
        {
            langGroups = new List<LanguageGroup>();
            // The groups are filled by index below, so this count must match the number of groups
            // configured.
            for (int i = 0; i < 5; i++)
                langGroups.Add(new LanguageGroup());

            // Languages using all defined lists, including German
            langGroups[0].ID = LangGroupNames.AllLists;
            langGroups[0].Languages = new List<string> { "ger" };
            langGroups[0].Lists = new List<string> { "#end#", "#lpar#", "#rpar#", 
                                                    "#abbr#", "#abbr_num#", "#properNames#", "#afterNum#" };

            // Main languages using all standard lists, but not the ones for German
            langGroups[1].ID = LangGroupNames.MainLists;
            langGroups[1].Languages = new List<string> { "afr", "ara", "aze", "azf", "baq", "bel", "bis", "boc", 
                                                        "bos", "bul", "cat", "cgl", "cgy", "ctd", "cze", "dan", 
                                                        "din", "dut", "eng", "epo", "est", "fij", "fil", "fin", 
                                                        "fre", "fry", "gil", "gla", "gle", "glg", "gre", "hau",
                                                        "heb", "hmn", "hrv", "hun", "hye", "ind", "ita", "jav", 
                                                        "kas", "kat", "kaz", "khk", "kin", "kir", "kmr", "kur", 
                                                        "kyn", "lat", "lav", "lin", "lit", "mac", "mah", "mlg", 
                                                        "mlt", "mnk", "mol", "mri", "msa", "nau", "nnb", "nno", 
                                                        "nor", "pga", "pis", "pol", "por", "qqq", "rhg", "rum",
                                                        "run", "rus", "scc", "scr", "sho", "slo", "slv", "smo", 
                                                        "som", "spa", "sun", "swa", "swe", "tcs", "tdt", "tgk", 
                                                        "ton", "tpi", "tsn", "tuk", "tur", "tvl", "tzm", 
                                                        "ukr", "uzb", "uzn", "vls", "yid", "yor", "zul"};
            langGroups[1].Lists = new List<string> { "#end#", "#lpar#", "#rpar#", "#abbr#", "#abbr_num#", "#properNames#" };

            // Those languages which probably don't need any structured rules, but punctuation is important
            langGroups[2].ID = LangGroupNames.OnlyPunctuation;
            langGroups[2].Languages = new List<string> { "asm", "ben", "guj", "hat", "hin", "kan", "khm", "lao",
                                                        "mal", "mar", "nep", "ori", "pan", "san", "sin", "sot", 
                                                        "tam", "tel", "tgl", "vie" };
            langGroups[2].Lists = new List<string> { "#end#", "#lpar#", "#rpar#" };

            
            // CJK languages don't use spaces
            langGroups[3].ID = LangGroupNames.CJK;
            langGroups[3].Languages = new List<string> {"jpn", "kor", "zho", "zho_CN", "zho_HK", "zho_MO", "zho_SG", "zho_TW"};
            langGroups[3].Lists = new List<string> { "#end#", "#rpar#", "#abbr#", "#lpar#"  };

            // Languages for which the simple editor may be allowed, as only #end# is used
            langGroups[4].ID = LangGroupNames.OnlyEnd;
            langGroups[4].Languages = new List<string> { "amh", "ckb", "eky", "fas", "haz", "ice", "kas", "ksw", "ltz", 
                            "mno", "mnw", "mya", "pbu", "pnb", "prs", "shn", "tha", "tir", "urd", "wel" };
            langGroups[4].Lists = new List<string> { "#end#"  };
        }

        /// <summary>
        /// Gets a language group for the given language code
        /// </summary>
        public static LangGroupNames GetLanguageGroup(string langCode)
        {
            // langCode must not be null. Codes with a region suffix are cut to three letters, so
            // "eng_US" is looked up as "eng" and resolves to MainLists.
            if (langCode.Length > 3)
                langCode = langCode.Substring(0, 3);

            // Groups are searched in table order and the first group that contains the code wins.
            foreach (LanguageGroup l in langGroups)
                if (l.Languages.Contains(langCode))
                    return l.ID;

            return LangGroupNames.None;
        }

        /// <summary>
        /// Returns the group's own list instance rather than a copy, so callers must not modify it.
        /// An unknown language gets a new empty list.
        /// </summary>
        public static List<string> GetListNames(string langCode)
        {
            if (langCode.Length > 3)
                langCode = langCode.Substring(0, 3);
            foreach (LanguageGroup l in langGroups)
                if (l.Languages.Contains(langCode))
                    return l.Lists;
            return new List<string>();
        }

        /// <summary>
        /// Returns the group ID only when listNames holds exactly the group's standard lists, same
        /// count and every name present. Otherwise it returns None. Example: for "ger", six lists
        /// without "#afterNum#" return None.
        /// </summary>
        public static LangGroupNames AllowedSimpleEditor(string langCode, List<string> listNames)
        {
            if (langCode.Length > 3)
                langCode = langCode.Substring(0, 3);
            foreach (LanguageGroup l in langGroups)
                if (l.Languages.Contains(langCode))
                {
                    // The count is compared before the loop, so an empty listNames cannot skip the
                    // comparison.
                    if (listNames.Count != l.Lists.Count) // The language group allows a different set of lists
                        return LangGroupNames.None;
                    foreach (string list in listNames) // All lists used in the current rules
                    {
                        // The count check guards against a subset passing. The containment check
                        // below then rules out foreign names.
                        if (listNames.Count != l.Lists.Count) // The language group allows a different set of lists
                            return LangGroupNames.None;
                        if (!l.Lists.Contains(list)) // One of the current lists is not used in the language group rule
                            return LangGroupNames.None;
                    }
                    return l.ID; // The language group is fine if we got here
                }
            return LangGroupNames.None; // The language is not in any of the groups
        }

        /// <summary>
        /// Checks if list names given as parameter are equal to the standard list names of the language (can be
        /// not all standard lists as well)
        /// </summary>
        /// <param name="currentListNames">The list names to check</param>
        /// <param name="langCode">The language code of the language</param>
        public static bool HasOnlyStandardLists(List<string> currentListNames, string langCode)
        {
            if (langCode.Length > 3)
                langCode = langCode.Substring(0, 3);
            // An unknown language yields an empty standard set, so only an empty currentListNames
            // passes.
            List<string> listNames = GetListNames(langCode);
            // The count check rejects extra entries early. Together with the loop, this means
            // every current name must be a standard one for the group.
            if (currentListNames.Count > listNames.Count)
                return false;
            foreach (string s in currentListNames)
                if (!listNames.Contains(s))
                    return false;
            return true;
        }
    }
}
