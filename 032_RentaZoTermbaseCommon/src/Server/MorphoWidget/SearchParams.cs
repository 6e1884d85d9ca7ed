/*
 * Serializable search request. It carries the pattern, the termbases to search, an exact-match
 * switch, source and target languages, display language, locale and UTC offset. It also holds a
 * paging window and the morpho service URL.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.Common.Server.MorphoWidget
{
    [Serializable]
    public class SearchParams
    {
        /// <summary>
        /// Each argument maps onto the property of the same name. TbGuids is kept by reference, so
        /// later changes to the caller's list show up here.
        /// </summary>
        public SearchParams(string pattern, List<Guid> tbGuids, bool exactOnly, string srcLang, string targLang, string dispLang, string locale, int utcOffset, int from, int count, string morphoServiceUrl)
        {
            Pattern = pattern;
            TbGuids = tbGuids;
            ExactOnly = exactOnly;
            SrcLang = srcLang;
            TargLang = targLang;
            DispLang = dispLang;
            Locale = locale;
            UtcOffset = utcOffset;
            From = from;
            Count = count;
            MorphoServiceUrl = morphoServiceUrl;
        }

        public string Pattern { get; set; }
        public List<Guid> TbGuids { get; set; }
        public bool ExactOnly { get; set; }
        public string SrcLang { get; set; }
        public string TargLang { get; set; }
        public string DispLang { get; set; }
        public string Locale { get; set; }
        public int UtcOffset { get; set; }
        /// <summary>
        /// From and Count describe the requested slice of results; neither is range-checked here.
        /// </summary>
        public int From { get; set; }
        public int Count { get; set; }
        public string MorphoServiceUrl { get; set; }
    }
}
