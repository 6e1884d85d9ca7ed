using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TMDirectEdit
{
    /// <summary>
    /// Plain-text search in one memory entry's segment for the TM direct edit screen's find (TMDirectEditControl, which
    /// names it SegmentSearcher), in no part: written from its calls. 113's RentaZo.Alignment.SegmentSearcher takes the older
    /// RentaZo.Common segment, where TMEntry holds RentaZo.CoreStructures segments, so this one has its own name. It hands
    /// over to the program's segment searcher (TheSegmentSearcherFactory) for the memory's language pair and reports a hit
    /// as a SearchResult (character start and length, the side searched).
    /// </summary>
    public class TMSegmentSearcher
    {
        private readonly ISegmentSearcher searcher;

        public TMSegmentSearcher(string sourceLangCode, string targetLangCode)
        {
            searcher = TheSegmentSearcherFactory.MakeSegmentSearcher(sourceLangCode, targetLangCode);
        }

        /// <summary>Null when the text is not in the segment at or after searchSettings.StartPosition.</summary>
        public SearchResult FindTextInSegment(Segment segment, string text, SearchSettings searchSettings, bool searchInSource)
        {
            if (segment == null)
                return null;
            SegmentSearchPlainTextResult hit = searcher.FindTextInSegment(segment, text, searchSettings.StartPosition,
                searchSettings.CaseSensitive, searchSettings.OnlyWholeWords, searchInSource);
            if (hit.IsNotFound)
                return null;
            return new SearchResult
            {
                ListPosition = searchSettings.StartSegment,
                FoundSide = searchInSource ? SearchSideTM.Source : SearchSideTM.Target,
                RangeStart = hit.Range.Start,
                RangeLength = hit.Range.Length,
            };
        }
    }
}
