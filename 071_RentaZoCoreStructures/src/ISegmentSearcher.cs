/*
 * Searches a segment for plain text from a start position, with case, whole-word and
 * source-or-target options.
 */
namespace RentaZo.CoreStructures
{
    public interface ISegmentSearcher
    {
        SegmentSearchPlainTextResult FindTextInSegment(Segment segment, string text, int startPosition,
                    bool caseSensitive, bool onlyWholeWords, bool searchInSource);
    }
}
