/*
 * Flattens several concordance result arrays, in list order, into one array and keeps at most the
 * first settings.Limit items; the language arguments do not affect the result.
 */
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Common;
using Bridarix.Utils;
using System.Diagnostics.CodeAnalysis;

namespace RentaZo.EngineWrapper
{
    public class ConcordanceResultMerger
    {
        public static ConcordanceItem[] MergeConcordanceResults(System.Collections.Generic.List<ConcordanceItem[]> itemLists, ConcordanceSettings settings, string srcLang, string trgLang) => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Take(System.Linq.Enumerable.SelectMany(itemLists, l => l), settings.Limit));
    }
}
