using System.Linq;

namespace RentaZo.CoreStructures
{
    /// <summary>
    /// The program's segment searcher, which TheSegmentSearcherFactory hands out (the TM editor, find and replace, the
    /// alignment and bilingual screens) and no part held: the program's start sets it (050's mainCore). A hit is the first
    /// place at or after the start position where the segment's plain text holds the text, as SegmentExtensions.Find
    /// finds it (case, whole words); the same rules for every language.
    /// </summary>
    public class SegmentSearcherFactory : ISegmentSearcherFactory
    {
        public ISegmentSearcher MakeSegmentSearcher(string srcLangCode, string trgLangCode)
        {
            return new PlainTextSegmentSearcher();
        }

        private class PlainTextSegmentSearcher : ISegmentSearcher
        {
            public SegmentSearchPlainTextResult FindTextInSegment(Segment segment, string text, int startPosition,
                bool caseSensitive, bool onlyWholeWords, bool searchInSource)
            {
                int[] found = segment.Find(text, caseSensitive, onlyWholeWords).Where(pos => pos >= startPosition).ToArray();
                return found.Length == 0 ? SegmentSearchPlainTextResult.NotFound : new SegmentSearchPlainTextResult(found[0], text.Length);
            }
        }
    }
}
