/*
 * Decides whether a translation row passes the document filter. The row must first pass the status
 * filter, then its source and target text must each contain every term from the filter's content
 * strings. Terms are split once in the constructor, and a quoted run keeps its spaces. When
 * matching is case-insensitive, both the text and the terms are lowercased.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.Common;

namespace RentaZo.Translation.Legacy {

    public class FilterPredicate: IFilterPredicate
    {
        private DocumentFilteringOptions filteringOptions;
        private List<string> checksSource, checksTarget;

        /// <summary>
        /// Splits on whitespace outside quotes and drops the quote marks; for example foo "bar baz"
        /// qux gives foo, bar baz and qux.
        /// </summary>
        private List<string> splitFilteringMatchText(string content)
        {
            // Null marks the absence of any condition, so every segment matches. Whitespace-only
            // input instead yields an empty list, which also matches everything.
            if (string.IsNullOrEmpty(content))
                return null;
            var result = new List<string>();

            bool inQuote = false;
            var cur = new StringBuilder();

            foreach (var c in content)
            {
                if (char.IsWhiteSpace(c) && !inQuote)
                {
                    if (cur.Length > 0)
                    {
                        result.Add(cur.ToString());
                        cur.Length = 0;
                    }
                }
                else if (c == '"')
                {
                    // An unmatched quote keeps everything after it in a single term.
                    inQuote = !inQuote;
                }
                else
                {
                    cur.Append(c);
                }
            }
            if (cur.Length > 0)
                result.Add(cur.ToString());

            return result;
        }

        public FilterPredicate(DocumentFilteringOptions dfo)
        {
            filteringOptions = dfo;
            checksSource = splitFilteringMatchText(dfo.SourceContent);
            checksTarget = splitFilteringMatchText(dfo.TargetContent);
        }

        public bool SegmentMatchesFilteringTextContent(Segment seg, SourceOrTarget st)
        {
            return SegmentMatchesFilteringTextContent(seg.Text, st);
        }


        public bool SegmentMatchesFilteringTextContent(string text, SourceOrTarget st)
        {
            // ToLower uses the current culture.
            if (!filteringOptions.CaseSensitiveContent)
                text = text.ToLower();

            var matchConditions = (st == SourceOrTarget.Source) ? checksSource : checksTarget;

            if (matchConditions == null)
                return true;

            foreach (var check in matchConditions)
            {
                var toCompare = check;
                if (!filteringOptions.CaseSensitiveContent)
                    toCompare = toCompare.ToLower();
                // This is a plain substring test, and all terms must be found: for example, cat
                // matches concatenate.
                if (!text.Contains(toCompare))
                    return false;
            }

            return true;
        }


        #region IFilterPredicate Members

        public bool Visit(TranslationRowData trd)
        {
            // The row is rejected as soon as the status, source or target test fails.
            if (!CollectionAccessor.RowMatchesFilter(
                    trd,
                    filteringOptions.StatusSettingsEx))
                return false;
            if (!SegmentMatchesFilteringTextContent(trd.SourceSegment, SourceOrTarget.Source))
                return false;
            if (!SegmentMatchesFilteringTextContent(trd.TargetSegment, SourceOrTarget.Target))
                return false;

            return true;
        }
        #endregion

    }

}
