using System;
using System.Collections.Generic;

namespace RentaZo.Languages
{
    /// <summary>
    /// Maps language codes to the segmentation rule lists each language group uses.
    /// </summary>
    public static class SegmentationLanguageGroups
    {
        private class LanguageGroup
        {
            public SegmentationLangGroupNames ID;
            public List<string> Languages;
            public List<string> Lists;
        }

        private static List<LanguageGroup> langGroups;

        /// <summary>
        /// Five groups are created first and filled by index, so each index must match the ID it is
        /// given.
        /// </summary>
        static SegmentationLanguageGroups()
        {
            langGroups = new List<LanguageGroup>();

            //Populate the lists.
            for (int i = 0; i < 5; i++)
            {
                langGroups.Add(new LanguageGroup());
            }

            langGroups[0].ID = SegmentationLangGroupNames.AllLists;
            langGroups[0].Languages = new List<string>(new string[] { "ger" });
            // German alone also gets "#afterNum#" on top of the main lists.
            langGroups[0].Lists = new List<string>(new string[] { "#end#", "#lpar#", "#rpar#", "#abbr#", "#abbr_num#", "#properNames#", "#afterNum#" });

            langGroups[1].ID = SegmentationLangGroupNames.MainLists;
            // "kas" is also in the OnlyEnd group, but lookups scan groups in order and stop at the
            // first match, so it always resolves to MainLists.
            langGroups[1].Languages = new List<string>(new string[] { "afr", "ara", "aze", "azf", "baq", "bel", "bis", "boc", "bos", "bul", "cat", "cgl", "cgy", "ctd", "cze", "dan",
                "din", "dut", "eng", "epo", "est", "fij", "fil", "fin", "fre", "fry", "gil", "gla", "gle", "glg", "gre", "hau", "heb", "hmn", "hrv", "hun", "hye", "ind", "ita", "jav",
                "kas", "kat", "kaz", "khk", "kin", "kir", "kmr", "kur", "kyn", "lat", "lav", "lin", "lit", "mac", "mah", "mlg", "mlt", "mnk", "mol", "mri", "msa", "nau", "nnb", "nno",
                "nor", "pga", "pis", "pol", "por", "qqq", "rhg", "rum", "run", "rus", "scc", "scr", "sho", "slo", "slv", "smo", "som", "spa", "sun", "swa", "swe", "tcs", "tdt", "tgk",
                "ton", "tpi", "tsn", "tuk", "tur", "tvl", "tzm", "ukr", "uzb", "uzn", "vls", "yid", "yor", "zul", "ike", "ikt", "cre", "oji", "mic", "apw", "atj", "bcr", "bla", "chp",
                "crg", "dgr", "hop", "lkt", "moe", "moh", "pdt", "sto", "ikf", "ikg", "ojg", "crk", "crl", "sme", "sma", "smj", "sms", "smn" });
            langGroups[1].Lists = new List<string>(new string[] { "#end#", "#lpar#", "#rpar#", "#abbr#", "#abbr_num#", "#properNames#" });

            langGroups[2].ID = SegmentationLangGroupNames.OnlyPunctuation;
            langGroups[2].Languages = new List<string>(new string[] { "asm", "ben", "guj", "hat", "hin", "kan", "khm", "lao", "mal", "mar", "nep", "ori", "pan", "san", "sin", "sot", "tam", "tel", "tgl", "vie" });
            langGroups[2].Lists = new List<string>(new string[] { "#end#", "#lpar#", "#rpar#" });

            langGroups[3].ID = SegmentationLangGroupNames.CJK;
            // Codes longer than three characters such as "zho_CN" can never match, because lookups
            // cut the code to three characters first; plain "zho" covers them.
            langGroups[3].Languages = new List<string>(new string[] { "jpn", "kor", "zho", "zho_CN", "zho_HK", "zho_MO", "zho_SG", "zho_TW" });
            langGroups[3].Lists = new List<string>(new string[] { "#end#", "#rpar#", "#abbr#", "#lpar#" });

            langGroups[4].ID = SegmentationLangGroupNames.OnlyEnd;
            langGroups[4].Languages = new List<string>(new string[] { "amh", "ckb", "eky", "fas", "haz", "ice", "kas", "ksw", "ltz", "mno", "mnw", "mya", "pbu", "pnb", "prs", "shn", "tha", "tir", "urd", "wel" });
            langGroups[4].Lists = new List<string>(new string[] { "#end#" });
        }

        /// <summary>
        /// Checks if the language code provided belong to one of these lists and return the group ID. If it is not in a group or there is no segmentation data for it, the method returns None.
        /// </summary>
        /// <param name="langCode">Language code in rentaZo format.</param>
        /// <returns>The list ID or None.</returns>
        public static SegmentationLangGroupNames GetLanguageGroup(string langCode)
        {
            // Only the first three characters are compared, so "zho_TW" is looked up as "zho"; a
            // null code throws NullReferenceException.
            if (langCode.Length > 3)
            {
                langCode = langCode.Substring(0, 3);
            }
            foreach (LanguageGroup group in langGroups)
            {
                if (group.Languages.Contains(langCode))
                {
                    return group.ID;
                }
            }
            return SegmentationLangGroupNames.None;
        }

        /// <summary>
        /// Returns the group's own list, not a copy, so changing it alters the shared static data;
        /// unknown languages get a fresh empty list.
        /// </summary>
        internal static List<string> GetListNames(string langCode)
        {
            if (langCode.Length > 3)
            {
                langCode = langCode.Substring(0, 3);
            }
            foreach (LanguageGroup group in langGroups)
            {
                if (group.Languages.Contains(langCode))
                {
                    return group.Lists;
                }
            }
            return new List<string>();
        }

        /// <summary>
        /// Check if the language has segmentation rules and the list names provided are all valid, allowed ones. If the rules for this language are customized, the method always returns None.
        /// </summary>
        /// <param name="langCode">Language code in rentaZo format</param>
        /// <param name="listNames">Current list names</param>
        /// <returns>List ID if all validations pass, None if validations fail</returns>
        public static SegmentationLangGroupNames AllowedSimpleEditor(string langCode, List<string> listNames)
        {
            if (langCode.Length > 3)
            {
                langCode = langCode.Substring(0, 3);
            }
            foreach (LanguageGroup group in langGroups)
            {
                if (group.Languages.Contains(langCode))
                {
                    if (listNames.Count != group.Lists.Count)
                    {
                        return SegmentationLangGroupNames.None;
                    }
                    foreach (string listName in listNames)
                    {
                        if (!group.Lists.Contains(listName))
                        {
                            return SegmentationLangGroupNames.None;
                        }
                    }
                    return group.ID;
                }
            }
            return SegmentationLangGroupNames.None;
        }

        /// <summary>
        /// Check if current language only uses standard lists. This method will return false in the following cases.
        ///      1. Current language has a list that is not present in the language's standard lists.
        ///      2. If the CurrentListNames list has more lists than language's standard lists, it will return false.
        /// </summary>
        /// <param name="currentListNames">ListNames in the segmentation rule data</param>
        /// <param name="langCode">Language code</param>
        /// <returns>True if current langauge uses only standard lists.</returns>
        internal static bool HasOnlyStandardLists(List<string> currentListNames, string langCode)
        {
            if (langCode.Length > 3)
            {
                langCode = langCode.Substring(0, 3);
            }
            List<string> standardLists = GetListNames(langCode);
            if (currentListNames.Count > standardLists.Count)
            {
                return false;
            }
            foreach (string listName in currentListNames)
            {
                if (!standardLists.Contains(listName))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Check if current language uses all standard lists. This method will return false in the following cases.
        ///      1. Current language doesn't have a list that is present in the language's standard lists.
        ///      2. If the CurrentListNames list has fewer lists than language's standard lists, it will return false.
        /// </summary>
        /// <param name="currentListNames">ListNames in the segmentation rule data</param>
        /// <param name="langCode">Language code</param>
        /// <returns>True if current langauge uses all standard lists.</returns>
        public static bool HasAllStandardLists(List<string> currentListNames, string langCode)
        {
            if (langCode.Length > 3)
            {
                langCode = langCode.Substring(0, 3);
            }
            List<string> standardLists = GetListNames(langCode);
            if (currentListNames.Count < standardLists.Count)
            {
                return false;
            }
            foreach (string listName in standardLists)
            {
                if (!currentListNames.Contains(listName))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
