/*
 * Searches one segment for a find string or a regex pattern and reports the hit as a
 * change-tracked character range. FindInSegment picks one of four paths from IsRegex and
 * ExpandedTags. The plain-text path hands the match to the supplied ISegmentSearcher. The regex
 * paths run .NET Regex over the final text with tags or over the expanded text. Both expanded
 * paths first convert the segment to tag-expanded text with the supplied converter. Each hit is
 * mapped back from final, plain or expanded positions to change-tracked positions, and the
 * expanded paths also return the expanded range for a later replace.
 */
using System.Text.RegularExpressions;
using System;

using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.DocElements;
using RentaZo.CoreStructures.DocElements.SegmentExpandedFormat;

namespace RentaZo.TranslationEnvironment.FindReplace
{
  public static class SegmentExtensions
  {
    public static SegmentSearchResult FindInSegment(this Segment segment, SegmentFindParams sfp)
    {
      // A complete match must cover the whole segment, so a search resumed from any position past
      // zero can only fail. This also stops the same whole-segment hit from being reported again.
      if (sfp.MatchType == FindMatchType.CompleteMatch && sfp.StartPosition > CharIndex.Zero)
        return SegmentSearchResult.NotFound;

      if (sfp.IsRegex)
      {
        if (sfp.ExpandedTags)
          return FindRegexPatternInExpandedFormat(segment, sfp);

        return FindRegexPatternInFinalText(segment, sfp);
      }

      if (sfp.ExpandedTags)
        return FindTextInExpandedFormat(segment, sfp);

      return FindTextInPlainText(segment, sfp);
    }

    #region Normal text without tags

    /// <summary>
    /// For a partial match, the change-tracked start is converted to plain-text coordinates and the
    /// searcher finds the text. Its plain-text range is then mapped back to change-tracked
    /// coordinates, so callers always work in one coordinate system.
    /// </summary>
    private static SegmentSearchResult FindTextInPlainText(Segment segment, SegmentFindParams sfp)
    {
      if (sfp.MatchType == FindMatchType.CompleteMatch)
      {
        if (!HasCompleteMatch(segment.FinalPlainText, sfp))
          return SegmentSearchResult.NotFound;

        // A complete-match hit spans index zero to segment.Length, not to the plain-text length.
        return new SegmentSearchResult(CharIndex.Zero, segment.Length);
      }

      int searchStartPositionInPlainText =
        segment.ChangeTrackedPos2FinalPlainTextPos(sfp.StartPosition);

      SegmentSearchPlainTextResult ssptResult =
        sfp.SegmentSearcher.FindTextInSegment(
          segment,
          sfp.Text,
          searchStartPositionInPlainText,
          sfp.CaseSensitive,
          sfp.MatchType == FindMatchType.OnlyWholeWords,
          sfp.SearchInSource
        );

      if (!ssptResult.IsNotFound)
        return new SegmentSearchResult(
                    segment.FinalPlainTextRange2ChangeTrackedRange(ssptResult.Range)
        );

      return SegmentSearchResult.NotFound;
    }

    #endregion

    #region Expanded format

    private static SegmentSearchResult FindTextInExpandedFormat(Segment segment, SegmentFindParams sfp)
    {
      // When no expanded start was supplied, it is derived the same way as in the regex version
      // below.
      SegmentToTagExpandedConversionResult expFormat = sfp.ExpandedFormatConverter.ToExpandedFormat(segment);

      // -1 means no expanded-text start was supplied, so it is derived from the change-tracked
      // start. Policy Largest picks the position after any tags that sit at that point.
      int expandedStartPosition =
        sfp.ExpandedStartPosition == -1 ?
          expFormat.PositionMappings.ConvertPositionToExpanded(
            segment.ChangeTrackedPos2FinalPos(sfp.StartPosition),
            PositionSelectionPolicy.Largest
          )
          : sfp.ExpandedStartPosition;

      if (sfp.MatchType == FindMatchType.CompleteMatch)
      {
        if (!HasCompleteMatch(expFormat.ExpandedText, sfp))
          return SegmentSearchResult.NotFound;

        return new SegmentSearchResult(CharIndex.Zero, segment.Length);
      }

      // The expanded text, with tags written out as characters, is wrapped in a tag-free segment,
      // so the ordinary searcher treats tag markup as plain text.
      Segment segmentWithoutTags = SegmentBuilder.CreateFromString(expFormat.ExpandedText);

      // The copy carries the expanded start as its start position. It clears the expanded settings
      // and the converter, which FindTextInPlainText does not read.
      SegmentFindParams sfpModified =
        new SegmentFindParams(
          sfp.SegmentSearcher,
          sfp.Text,
          (CharIndex)expandedStartPosition,
          -1,
          sfp.CaseSensitive,
          sfp.MatchType,
          sfp.IsRegex,
          sfp.SearchInSource,
          false,
          null
        );

      SegmentSearchResult notExpandedResult = FindTextInPlainText(segmentWithoutTags, sfpModified);

      if (notExpandedResult.IsNotFound)
        return SegmentSearchResult.NotFound;

      // The start of the hit is used directly as an expanded index, and the length is taken from
      // sfp.Text.
      IntRange expandedFoundRange =
        IntRange.CreateFromStartLength(notExpandedResult.Range.Start.Value, sfp.Text.Length);

      CharRange foundRange = expFormat.PositionMappings.ConvertExpandedRangeToChangeTracked(
                                  segment,
                                  expandedFoundRange
                             );

      return new SegmentSearchResult(foundRange, expandedFoundRange);
    }

    #endregion

    /// <summary>
    /// Compares the whole text under the invariant culture and ignores case unless CaseSensitive is
    /// set. An empty Text matches only an empty segment text.
    /// </summary>
    private static bool HasCompleteMatch(string segmentText, SegmentFindParams sfp)
    {
      StringComparison stringComparison = sfp.CaseSensitive ? StringComparison.InvariantCulture : StringComparison.InvariantCultureIgnoreCase;
      return segmentText.Equals(sfp.Text, stringComparison);
    }

    #region Regex pattern

    /// <summary>
    /// Regex search runs over FinalTextWithTags, so tags take up positions in the searched string.
    /// The hit is mapped back with FinalRange2ChangeTrackedRange.
    /// </summary>
    private static SegmentSearchResult FindRegexPatternInFinalText(Segment segment, SegmentFindParams sfp)
    {
      if (sfp.MatchType == FindMatchType.CompleteMatch)
      {
        if (!HasCompleteRegexMatch(segment.FinalTextWithTags(), sfp))
          return SegmentSearchResult.NotFound;

        return new SegmentSearchResult(CharIndex.Zero, segment.Length);
      }

      int searchStartPosition = segment.ChangeTrackedPos2FinalPos(sfp.StartPosition);

      IntRange finalPlainTextRange = MatchRegexInTextFromPosition(segment.FinalTextWithTags(), RegexPatternFor(sfp), searchStartPosition);
      if (finalPlainTextRange == IntRange.Invalid)
      {
        return SegmentSearchResult.NotFound;
      }

      CharRange changeTrackedRange = segment.FinalRange2ChangeTrackedRange(finalPlainTextRange);

      return new SegmentSearchResult(changeTrackedRange);
    }

    private static SegmentSearchResult FindRegexPatternInExpandedFormat(Segment segment, SegmentFindParams sfp)
    {
      SegmentToTagExpandedConversionResult expFormat = sfp.ExpandedFormatConverter.ToExpandedFormat(segment);

      // -1 means no expanded start was given, so it is derived from the change-tracked start.
      // Policy Largest picks the position after any tags that sit at that point.
      int expandedStartPosition =
        sfp.ExpandedStartPosition == -1 ?
          expFormat.PositionMappings.ConvertPositionToExpanded(
            segment.ChangeTrackedPos2FinalPos(sfp.StartPosition),
            PositionSelectionPolicy.Largest
          )
          : sfp.ExpandedStartPosition;

      if (sfp.MatchType == FindMatchType.CompleteMatch)
      {
        if (!HasCompleteRegexMatch(expFormat.ExpandedText, sfp))
        {
          return SegmentSearchResult.NotFound;
        }
        else
        {
          return new SegmentSearchResult(CharIndex.Zero, segment.Length);
        }
      }

      IntRange expandedFoundRange = MatchRegexInTextFromPosition(expFormat.ExpandedText, RegexPatternFor(sfp), expandedStartPosition);
      if (expandedFoundRange == IntRange.Invalid)
      {
        return SegmentSearchResult.NotFound;
      }

      CharRange foundRange = expFormat.PositionMappings.ConvertExpandedRangeToChangeTracked(
        segment,
        expandedFoundRange
      );

      return new SegmentSearchResult(foundRange, expandedFoundRange);
    }

    /// <summary>
    /// The first match at or after index 0 must start at 0 and span the whole text. Example:
    /// pattern "ab" on "abab" first matches 0..2; length 2 is not 4, so it fails, while "(ab)+"
    /// matches 0..4 and passes.
    /// </summary>
    private static bool HasCompleteRegexMatch(string segmentText, SegmentFindParams sfp)
    {
      IntRange range = MatchRegexInTextFromPosition(segmentText, RegexPatternFor(sfp), 0);
      return range != IntRange.Invalid && range.Start == 0 && range.Length == segmentText.Length;
    }

    private static string RegexPatternFor(SegmentFindParams sfp)
    {
      // Case-insensitivity is added as the inline (?i) option at the very front, so it applies to
      // the whole pattern.
      return sfp.CaseSensitive ? sfp.Text : "(?i)" + sfp.Text;
    }

    /// <summary>
    /// Tag notation in the pattern is rewritten by RegexHelper.ReplaceTagsToUnicode first. All
    /// matches are collected from index 0, and the first one starting at or after index is
    /// returned. Example: pattern "aa" on "aaaa" with index 1 yields matches at 0 and 2, so 2..4 is
    /// returned.
    /// </summary>
    private static IntRange MatchRegexInTextFromPosition(string text, string pattern, int index)
    {
      pattern = RegexHelper.ReplaceTagsToUnicode(pattern);

      MatchCollection matches = Regex.Matches(text, pattern);
      if (matches.Count == 0)
      {
        return IntRange.Invalid;
      }

      foreach (Match match in matches)
      {
        if (match.Index >= index)
          return IntRange.CreateFromStartLength(match.Index, match.Length);
      }
      return IntRange.Invalid;
    }

    #endregion

  }
}
