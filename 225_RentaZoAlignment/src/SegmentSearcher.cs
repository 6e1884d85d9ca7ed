using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Alignment
{
    /// <summary>
    /// Plain-text search in one segment for the alignment screen's find (AlignmentControl.findNext), in no part:
    /// written from its calls. It hands over to the program's segment searcher (TheSegmentSearcherFactory) for the
    /// document's language pair on the older segments' plain text and reports a hit as the older SearchResult (character start and length).
    /// </summary>
    public class SegmentSearcher
    {
        private readonly ISegmentSearcher searcher;

        public SegmentSearcher(string sourceLangCode, string targetLangCode)
        {
            searcher = TheSegmentSearcherFactory.MakeSegmentSearcher(sourceLangCode, targetLangCode);
        }

        /// <summary>Null when the text is not in the segment at or after searchSettings.StartPosition.</summary>
        public SearchResult FindTextInSegment(RentaZo.Common.Segment segment, string text, SearchSettings searchSettings, bool searchInSource)
        {
            if (segment == null || segment.Text == null)
                return null;
            // The older segment's plain text, searched as a segment of the current model.
            SegmentSearchPlainTextResult found = searcher.FindTextInSegment(SegmentBuilder.CreateFromString(segment.Text), text, searchSettings.StartPosition,
                searchSettings.CaseSensitive, searchSettings.OnlyWholeWords, searchInSource);
            if (found.IsNotFound)
                return null;
            SearchResult result = new SearchResult();
            result.ListPosition = searchSettings.StartSegment;
            result.FoundSide = searchInSource ? SearchSideTM.Source : SearchSideTM.Target;
            result.RangeStart = found.Range.Start;
            result.RangeLength = found.Range.Length;
            return result;
        }
    }
}
