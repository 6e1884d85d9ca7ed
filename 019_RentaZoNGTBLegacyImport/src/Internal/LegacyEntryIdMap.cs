using System.Collections.Generic;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.LegacyImport.Internal
{
    /// <summary>
    /// Maps the legacy language and term ids of one entry to their language codes,
    /// term texts and the term ids of the converted entry.
    /// </summary>
    internal sealed class LegacyEntryIdMap
    {
        public Dictionary<int, string> LangIdToCode { get; } = new Dictionary<int, string>();

        public Dictionary<int, string> TermIdToText { get; } = new Dictionary<int, string>();

        public Dictionary<int, TermId> LegacyToV2TermId { get; } = new Dictionary<int, TermId>();

        public static LegacyEntryIdMap From(LegacyParsedEntry entry)
        {
            // On duplicate legacy ids the last language or term wins; a null code or text is
            // stored as an empty string.
            var map = new LegacyEntryIdMap();
            for (int i = 0; i < entry.LangItems.Count; i++)
            {
                LegacyParsedLangItem lang = entry.LangItems[i];
                map.LangIdToCode[lang.LegacyId] = lang.Lang ?? string.Empty;
                for (int t = 0; t < lang.Terms.Count; t++)
                {
                    LegacyParsedTerm term = lang.Terms[t];
                    map.TermIdToText[term.LegacyId] = term.Text ?? string.Empty;
                }
            }

            return map;
        }

        /// <summary>
        /// Pairs the legacy terms with the converted entry's terms by position.
        /// </summary>
        public void CaptureV2TermIds(LegacyParsedEntry parsed, Model.Entry v2Entry)
        {
            // Relies on the converted entry keeping the legacy order of languages and terms;
            // surplus items on either side stay unmapped.
            for (int i = 0; i < parsed.LangItems.Count && i < v2Entry.Languages.Length; i++)
            {
                LegacyParsedLangItem legacyLang = parsed.LangItems[i];
                Model.LangItem v2Lang = v2Entry.Languages[i];
                for (int t = 0; t < legacyLang.Terms.Count && t < v2Lang.Terms.Length; t++)
                    LegacyToV2TermId[legacyLang.Terms[t].LegacyId] = v2Lang.Terms[t].Id;
            }
        }
    }
}
