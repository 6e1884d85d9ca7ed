/*
 * Immutable bundle for one segment search request, read by FindInSegment and its helpers in
 * SegmentExtensions. An ExpandedStartPosition of -1 tells the expanded paths to derive the start
 * from StartPosition. The converter is read only when ExpandedTags is set, and the searcher only
 * on the non-regex paths. A complete match is reported only when StartPosition is zero.
 */
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.DocElements.SegmentExpandedFormat;

namespace RentaZo.TranslationEnvironment.FindReplace
{
  public class SegmentFindParams
  {
    public readonly ISegmentSearcher SegmentSearcher;
    public readonly string Text;
    public readonly CharIndex StartPosition;
    public readonly int ExpandedStartPosition;
    public readonly bool CaseSensitive;
    public readonly FindMatchType MatchType;
    public readonly bool IsRegex;
    public readonly bool SearchInSource;
    public readonly bool ExpandedTags;
    public readonly ISegmentExpandedFormatConverter ExpandedFormatConverter;

    public SegmentFindParams(
      ISegmentSearcher segmentSearcher,
      string text,
      CharIndex startPosition,
      int expandedStartPosition,
      bool caseSensitive,
      FindMatchType matchType,
      bool isRegex,
      bool searchInSource,
      bool expandedTags,
      ISegmentExpandedFormatConverter expandedFormatConverter)
    {
      SegmentSearcher = segmentSearcher;
      Text = text;
      StartPosition = startPosition;
      ExpandedStartPosition = expandedStartPosition;
      CaseSensitive = caseSensitive;
      MatchType = matchType;
      IsRegex = isRegex;
      SearchInSource = searchInSource;
      ExpandedTags = expandedTags;
      ExpandedFormatConverter = expandedFormatConverter;
    }
  }
}
