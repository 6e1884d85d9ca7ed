using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Alignment
{
    /// <summary>
    /// Plain-text search in one segment for the find of the alignment screen (225's AlignmentControl.findNext) and of the TM direct edit screen (241's TMDirectEditControl.findNext), in no part:
    /// written from its calls. It hands over to the program's segment searcher (TheSegmentSearcherFactory) for the
    /// document's language pair on a segment of the current model (the older segments by their plain text) and reports a hit as the older SearchResult (character start and length).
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
            return FindTextInSegment(SegmentBuilder.CreateFromString(segment.Text), text, searchSettings, searchInSource);
        }

        /// <summary>The same search in a segment of the current model (a memory entry's segment: 241's TM direct edit screen).</summary>
        public SearchResult FindTextInSegment(Segment segment, string text, SearchSettings searchSettings, bool searchInSource)
        {
            if (segment == null)
                return null;
            SegmentSearchPlainTextResult found = searcher.FindTextInSegment(segment, text, searchSettings.StartPosition,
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
