/*
 * Keeps a map from placeholder type to replacement text, inherited as replacementDictionary, and
 * fills it from the clock and from three-letter language codes. Two-letter forms are derived
 * through LanguageData. Each AddOrUpdate method writes its keys through the indexer, so a later
 * call replaces earlier values, and the Remove methods drop the source and project target keys
 * again. TryGetPlaceholdersWithInvalidPathChars checks a naming rule against whatever the map
 * holds at that moment.
 */
using RentaZo.Common.Utils.PlaceholderResolver;
using RentaZo.Languages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    public class PlaceholderResolver : PlaceholderResolverBase<ProjectTemplatePlaceholderType>
    {
        /// <summary>
        /// With the flag false, no date or time value is set; AddOrUpdateDateTimePlaceholders can
        /// add them later.
        /// </summary>
        public PlaceholderResolver(bool initDateTimePlaceholders)
        {
            if (initDateTimePlaceholders)
            {
                AddOrUpdateDateTimePlaceholders();
            }
        }

        /// <summary>
        /// Runs the flag constructor first, so dates are set before languages. A null or empty
        /// source code, or a null or empty target list, is skipped, and those placeholders are then
        /// left without any value rather than set to an empty string.
        /// </summary>
        public PlaceholderResolver(string sourceLangCode, IEnumerable<string> targetLangCodes, bool initDateTimePlaceholders) : this(initDateTimePlaceholders)
        {
            if (!string.IsNullOrEmpty(sourceLangCode))
            {
                AddOrUpdateSourceLangPlaceholders(sourceLangCode);
            }
            if (targetLangCodes != null && targetLangCodes.Count() > 0)
            {
                AddOrUpdateTargetLangPlaceholders(targetLangCodes);
            }
        }

        public PlaceholderResolver(IDictionary<ProjectTemplatePlaceholderType, string> other) : base(other)
        {
        }

        public void AddOrUpdateDateTimePlaceholders()
        {
            // Reading the clock once keeps every value from one local instant. Separate reads
            // could straddle a minute and pair Hour "14" from 14:59 with Minute "00" from 15:00.
            DateTime now = DateTime.Now;
            replacementDictionary[ProjectTemplatePlaceholderType.Year] = now.ToString("yyyy");
            replacementDictionary[ProjectTemplatePlaceholderType.TwoDigitYear] = now.ToString("yy");
            replacementDictionary[ProjectTemplatePlaceholderType.Month] = now.ToString("MM");
            replacementDictionary[ProjectTemplatePlaceholderType.Day] = now.ToString("dd");
            // A hyphen replaces the colon, so 14:05 gives "14-05" and the value holds no character
            // that GetInvalidFileNameChars reports on Windows.
            replacementDictionary[ProjectTemplatePlaceholderType.Time] = now.ToString("HH-mm");
            replacementDictionary[ProjectTemplatePlaceholderType.Hour] = now.ToString("HH");
            replacementDictionary[ProjectTemplatePlaceholderType.Minute] = now.ToString("mm");
            // These three differ only in field order; each field is two zero-padded digits, so day
            // 9 of month 3 gives "09" and "03".
            replacementDictionary[ProjectTemplatePlaceholderType.DateAsYYMMDD] = now.ToString("yyMMdd");
            replacementDictionary[ProjectTemplatePlaceholderType.DateAsMMDDYY] = now.ToString("MMddyy");
            replacementDictionary[ProjectTemplatePlaceholderType.DateAsDDMMYY] = now.ToString("ddMMyy");
            // The date, date-time and UTC offset the muse and TM naming rules offer, file-name safe like Time
            // ("2024-03-09", "2024-03-09_14-05", "+01").
            replacementDictionary[ProjectTemplatePlaceholderType.CurrentDate] = now.ToString("yyyy-MM-dd");
            replacementDictionary[ProjectTemplatePlaceholderType.CurrentDateAndTime] = now.ToString("yyyy-MM-dd_HH-mm");
            // "zz" gives the signed UTC offset in whole hours with two digits, so a +05:30 zone
            // yields "+05" and its minutes are dropped.
            replacementDictionary[ProjectTemplatePlaceholderType.TimeZone] = now.ToString("zz");
        }

        public void AddOrUpdateSourceLangPlaceholders(string sourceLangCode)
        {
            // The code is stored as given under the three-letter key and mapped for the two-letter
            // key, so callers must pass a three-letter code.
            replacementDictionary[ProjectTemplatePlaceholderType.SrcLangIso2] = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(sourceLangCode);
            replacementDictionary[ProjectTemplatePlaceholderType.SrcLangIso3] = sourceLangCode;
        }

        public void AddOrUpdateTargetLangPlaceholders(IEnumerable<string> targetLangCodes)
        {
            // First() throws on an empty sequence, so direct callers must pass at least one code;
            // only the constructor checks for this. The first code fills the single-language keys,
            // and all codes joined by "-" fill the list keys, so "deu" and "fra" give "deu-fra".
            replacementDictionary[ProjectTemplatePlaceholderType.TrgLangIso2] = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(targetLangCodes.First());
            replacementDictionary[ProjectTemplatePlaceholderType.TrgLangIso3] = targetLangCodes.First();
            replacementDictionary[ProjectTemplatePlaceholderType.TrgLangListIso2] = string.Join("-", targetLangCodes.Select(l => LanguageData.GetIsoCode2LetterFromIsoCode3Letter(l)).ToArray());
            replacementDictionary[ProjectTemplatePlaceholderType.TrgLangListIso3] = string.Join("-", targetLangCodes.ToArray());
        }

        public void AddOrUpdateDocTargetLangPlaceholders(IEnumerable<string> targetLangCodes)
        {
            // Same layout as the project target values but under separate document keys, so the
            // project keys stay untouched.
            replacementDictionary[ProjectTemplatePlaceholderType.DocTrgLangIso2] = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(targetLangCodes.First());
            replacementDictionary[ProjectTemplatePlaceholderType.DocTrgLangIso3] = targetLangCodes.First();
            replacementDictionary[ProjectTemplatePlaceholderType.DocsTrgLangListIso2] = string.Join("-", targetLangCodes.Select(l => LanguageData.GetIsoCode2LetterFromIsoCode3Letter(l)).ToArray());
            replacementDictionary[ProjectTemplatePlaceholderType.DocsTrgLangListIso3] = string.Join("-", targetLangCodes.ToArray());
        }

        public void AddOrUpdateTMTargetLangPlaceholders(IEnumerable<string> targetLangCodes)
        {
            // Only the first code is used; the TM keys hold no list.
            replacementDictionary[ProjectTemplatePlaceholderType.TMTrgLangIso2] = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(targetLangCodes.First());
            replacementDictionary[ProjectTemplatePlaceholderType.TMTrgLangIso3] = targetLangCodes.First();
        }

        public void AddOrUpdateTBLangPlaceholders(IEnumerable<string> langCodes)
        {
            // Only lists are built and First() is never called, so an empty sequence sets both
            // keys to an empty string instead of throwing.
            replacementDictionary[ProjectTemplatePlaceholderType.TBLangListIso2] = string.Join("-", langCodes.Select(l => LanguageData.GetIsoCode2LetterFromIsoCode3Letter(l)).ToArray());
            replacementDictionary[ProjectTemplatePlaceholderType.TBLangListIso3] = string.Join("-", langCodes.ToArray());
        }

        public void RemoveSourceLangPlaceholders()
        {
            replacementDictionary.Remove(ProjectTemplatePlaceholderType.SrcLangIso2);
            replacementDictionary.Remove(ProjectTemplatePlaceholderType.SrcLangIso3);
        }

        public void RemoveTargetLangPlaceholders()
        {
            // Only the four project target keys are removed; the document, TM and termbase
            // language keys stay.
            replacementDictionary.Remove(ProjectTemplatePlaceholderType.TrgLangIso2);
            replacementDictionary.Remove(ProjectTemplatePlaceholderType.TrgLangIso3);
            replacementDictionary.Remove(ProjectTemplatePlaceholderType.TrgLangListIso2);
            replacementDictionary.Remove(ProjectTemplatePlaceholderType.TrgLangListIso3);
        }

        /// <summary>
        /// Whether a placeholder that the naming rule uses has a value with characters a file name cannot hold; the list
        /// gives those placeholders as written in the rule (written from its callers: 120's CreateProjectFromTemplateJob;
        /// no part holds it).
        /// </summary>
        public bool TryGetPlaceholdersWithInvalidPathChars(string namingRule, out List<string> placeholders)
        {
            // The set of invalid characters comes from the running platform. A placeholder is
            // listed only when its value is non-null, contains one of those characters and its
            // placeholder string occurs in the rule. A null rule gives an empty list and false,
            // and the out list is never null.
            char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
            placeholders = replacementDictionary
                .Where(r => r.Value != null && r.Value.IndexOfAny(invalidChars) >= 0 && namingRule != null && namingRule.Contains(r.Key.GetPlaceholderString()))
                .Select(r => r.Key.GetPlaceholderString())
                .ToList();
            return placeholders.Count > 0;
        }
    }
}
