/*
 * Describes the pre-translation resource filter: which translation memories and corpora may be
 * used, each paired with a target language. PreTransFilter answers membership questions and treats
 * a null array as "not configured", which matches everything. TMLanguageFilter and CorpusFilter
 * decide single matches. Setting TMFilter also refreshes the obsolete TMs array with the distinct
 * TM GUIDs, so the two stay in step whenever the setter runs.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Common.Project
{
    [Serializable]
    public class PreTransFilter
    {
        public const string DBKey = "PreTransResourceFilter";

        public PreTransFilter()
        { }

        public PreTransFilter(TMLanguageFilter[] tms, CorpusFilter[] corpora)
        {
            TMFilter = tms;
            Corpora = corpora;
        }

        [ObsoleteAttribute]
        public Guid[] TMs { get; set; }

        /// <summary>
        /// OptionalField lets serialized data without this field still deserialize, leaving
        /// tmFilter null, which ContainsTM and ContainsTMForLanguage read as no restriction.
        /// </summary>
        [OptionalField]
        TMLanguageFilter[] tmFilter;
        public TMLanguageFilter[] TMFilter
        {
            get
            {
                return tmFilter;
            }

            set
            {
                tmFilter = value;
                // The null-conditional chain leaves TMs null when the filter is null; otherwise
                // filters for one TM in two languages, such as (A, "de") and (A, "fr"), give the
                // single GUID A in TMs.
                TMs = tmFilter?
                    .Select(tm => tm.TMGuid)?
                    .Distinct()?
                    .ToArray();
            }
        }
        public CorpusFilter[] Corpora { get; set; }

        public bool ContainsCorpus(Guid corpus)
        {
            // A correct "not configured" resource filter is absolutely conceivable.
            if (Corpora == null)
                return true;
            // This test looks only at the corpus GUID and ignores language;
            // ContainsCorpusForLanguage adds the language test.
            return Corpora.Any(item => item.CorpusGuid == corpus);
        }

        public bool ContainsCorpusForLanguage(Guid corpus, string langCode)
        {
            // A correct "not configured" resource filter is absolutely conceivable.
            if (Corpora == null)
                return true;
            // Each CorpusFilter matches through its own MatchesFilter, which compares languages
            // with EqualOrSubLangOfTheOther rather than exact equality.
            return Corpora.Any(item => item.MatchesFilter(corpus, langCode));
        }

        public bool ContainsTM(Guid tm)
        {
            // A correct "not configured" resource filter is absolutely conceivable.
            if (TMFilter == null)
                return true;
            return TMFilter.Any(item => item.TMGuid == tm);
        }

        public bool ContainsTMForLanguage(Guid tm, string langCode)
        {
            // Delegates to the extension helper, which also returns true for a null TMFilter;
            // unlike corpora, TM language codes must be equal strings.
            return TMLanguageFilterHelper.MatchesFilter(TMFilter, tm, langCode);
        }
    }

    [Serializable]
    public class TMLanguageFilter
    {
        public TMLanguageFilter()
        { }

        public TMLanguageFilter(Guid tmGuid, string targetLangCode)
        {
            TMGuid = tmGuid;
            TargetLangCode = targetLangCode;
        }

        public Guid TMGuid { get; set; }

        public string TargetLangCode { get; set; }

        public bool MatchesFilter(Guid guid, string languageCode)
        {
            // Plain string equality is ordinal and case-sensitive, so a filter for "en" does not
            // match "en-US" here, unlike CorpusFilter.
            return TMGuid == guid && TargetLangCode == languageCode;
        }
    }

    public static class TMLanguageFilterHelper
    {
        public static bool MatchesFilter(this TMLanguageFilter[] filter, Guid guid, string languageCode)
        {
            // A correct "not configured" resource filter is absolutely conceivable.
            if (filter == null)
                return true;
            // An empty, non-null array matches nothing, which differs from the null case above.
            return filter.Any(f => f.MatchesFilter(guid, languageCode));
        }
    }

    [Serializable]
    public class CorpusFilter
    {
        public CorpusFilter()
        { }

        public CorpusFilter(Guid corpusGuid, string targetLangCode)
        {
            CorpusGuid = corpusGuid;
            TargetLangCode = targetLangCode;
        }

        public Guid CorpusGuid { get; set; }

        public string TargetLangCode { get; set; }

        public bool MatchesFilter(Guid guid, string languageCode)
        {
            // The GUID must be equal, while the language goes through EqualOrSubLangOfTheOther, a
            // looser test than the exact comparison used for TMs.
            return CorpusGuid == guid && Languages.Language.EqualOrSubLangOfTheOther(TargetLangCode, languageCode);
        }
    }

}
