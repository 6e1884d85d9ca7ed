/*
 * Replaces one found range in a segment and returns the new segment together with the inserted
 * length. Literal replaces without expanded tags go to SegmentBuilder.ReplaceSubstring. Regex
 * replaces on final text encode each tag in the range as a private-use character, run one
 * Regex.Replace from the range start and rebuild the changed span as a segment. Expanded replaces
 * edit the tag-expanded text and convert it back through the supplied converter. Formatting is
 * checked before and after, and a replace that spoils formatting is reported as Unsuccessful when
 * DontSpoilFormatting is set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

using RentaZo.CoreStructures;
using RentaZo.CoreStructures.DocElements;
using RentaZo.CoreStructures.DocElements.SegmentExpandedFormat;
using Bridarix.Utils;

namespace RentaZo.TranslationEnvironment.FindReplace
{
  public static class SegmentReplacer
  {
    public static SegmentReplaceResult ReplaceInSegment(SegmentReplaceParams srp, string findRegexPattern)
    {
      // A null pattern means a literal replace. With ExpandedTags set, a literal replace still
      // takes the expanded path, with no pattern.
      if (findRegexPattern == null && !srp.ExpandedTags)
        return ReplaceTextInFinalText(srp);
      // The regex matches as the find did: case-insensitively unless MatchCase is set.
      if (findRegexPattern != null && !srp.MatchCase)
        findRegexPattern = "(?i)" + findRegexPattern;

      SegmentReplaceResult replaceResult;

      IntRange replaceRange = srp.Segment.ChangeTrackedRange2FinalRange(srp.ReplaceRange);
      SegmentFormattingHelper.FormattingData formattingData;

      // The pre-check can reject the replace before anything changes. It also collects the
      // formatting flags used later to format inserted characters.
      if (SegmentFormattingHelper.CheckFormattingSpoiled(srp.Segment, replaceRange, srp.DontSpoilFormatting, true, out formattingData))
        return SegmentReplaceResult.Unsuccessful;

      if (findRegexPattern != null && !srp.ExpandedTags)
        replaceResult = ReplaceRegexPatternInFinalText(srp, findRegexPattern, replaceRange, formattingData);
      else
        replaceResult = ReplaceInExpandedFormat(srp, findRegexPattern);

      // The inconsistency found inside the range is the starting value; a change in tag counts or
      // in inline tags then marks the result as spoiled.
      bool formattingOfSegmentSpoiled = CheckFormattingSpoiledAfterReplace(
                                          srp.Segment,
                                          replaceResult.Segment,
                                          formattingData.inconsistentFormattingInRange
                                        );
      if (srp.DontSpoilFormatting && formattingOfSegmentSpoiled)
        return SegmentReplaceResult.Unsuccessful;

      return new SegmentReplaceResult(formattingOfSegmentSpoiled, replaceResult.Segment, replaceResult.Length, replaceResult.ExpandedLength);
    }

    #region Normal replace

    private static SegmentReplaceResult ReplaceTextInFinalText(SegmentReplaceParams srp)
    {
      Segment newSegment;
      bool spoiledReplaceRange;

      newSegment = SegmentBuilder.ReplaceSubstring(
        srp.Segment,
        srp.Replacement,
        srp.ReplaceRange,
        srp.MatchCase,
        srp.DontSpoilFormatting,
        out spoiledReplaceRange,
        srp.IsTrackingChanges,
        srp.Author);

      // A null segment from ReplaceSubstring is signalled by length -1. The expanded length is -1
      // because no expanded text was involved.
      return new SegmentReplaceResult(spoiledReplaceRange, newSegment, newSegment == null ? -1 : srp.Replacement.Length, -1);
    }

    #endregion

    #region Replace with regex pattern

    private static SegmentReplaceResult ReplaceRegexPatternInFinalText(SegmentReplaceParams srp, string pattern, IntRange finalReplaceRange, SegmentFormattingHelper.FormattingData formattingData)
    {
      Dictionary<int, InlineTag> tags = new Dictionary<int, InlineTag>();
      // res is the whole final text after one regex replacement. res2 cuts out the replaced span,
      // widened by how much the text grew or shrank. Example: final text of 10 chars, range 3..5
      // and res of 13 chars give Substring(3, 2 + 3), which is 5 chars.
      string res = ReplaceRegexPatternInFinalTextWithTags(srp, pattern, finalReplaceRange, tags);
      string res2 = res.Substring(finalReplaceRange.Start, finalReplaceRange.Length + (res.Length - srp.Segment.FinalText.Length));
      int iAddedSTags = 0;

      int existingSTagsInReplacedRange = 0;
      // A source span must keep exactly as many structural tags as it had. Extra ones in the
      // result are dropped, and missing ones are appended at its end.
      if (srp.IsSource)
      {
        Segment subseg = srp.Segment.ChangeTrackedSubsegment(srp.ReplaceRange.Start, srp.ReplaceRange.Length);
        existingSTagsInReplacedRange = subseg.FinalView.NumberOfStructuralTags;
      }

      SegmentBuilder sb2 = new SegmentBuilder();
      for (int i = 0; i < res2.Length; i++)
      {
        bool appended = false;
        int num = res2[i];
        InlineTag tag;
        // Private-use characters found in the tag map become tags again. A non-null value is an
        // inline tag; a null value is a structural tag, added only within the source quota.
        if (tags.TryGetValue(num, out tag))
        {
          if (tag != null)
          {
            sb2.AppendInlineTag(tag);
          }
          else if (!srp.IsSource || iAddedSTags < existingSTagsInReplacedRange)
          {
            sb2.AppendStructuralTag(null);
            iAddedSTags++;
          }
          appended = true;
        }
        // A plain character gets each formatting flag that the range, or its first word, had
        // throughout.
        if (!appended)
          sb2.AppendChar(
            res2[i],
            formattingData.isAllBold || formattingData.isFirstWordAllBold,
            formattingData.isAllItalic || formattingData.isFirstWordAllItalic,
            formattingData.isAllUnderline || formattingData.isFirstWordAllUnderline,
            formattingData.isAllSuperScript || formattingData.isFirstWordAllSuperScript,
            formattingData.isAllSubScript || formattingData.isFirstWordAllSubScript,
            null);
      }
      if (srp.IsSource)
      {
        for (; iAddedSTags < existingSTagsInReplacedRange; iAddedSTags++)
        {
          sb2.AppendStructuralTag(null);
        }
      }

      // The rebuilt span replaces the original change-tracked range, with the tracking flag and
      // the author passed through.
      Segment newSegment = SegmentBuilder.ReplaceSubsegment(
                    srp.Segment,
                    sb2.ToSegment(),
                    srp.ReplaceRange,
                    srp.IsTrackingChanges,
                    srp.Author);

      return new SegmentReplaceResult(false, newSegment, sb2.Length, -1);
    }

    /// <summary>
    /// With a pattern, the regex replacement runs on the whole original expanded text, and the
    /// changed span is cut out the same way as in the final-text path. The span is then put between
    /// the untouched prefix and suffix and converted back to a segment.
    /// </summary>
    private static SegmentReplaceResult ReplaceInExpandedFormat(SegmentReplaceParams srp, string pattern = null)
    {
      SegmentToTagExpandedConversionResult expFormatOrig = srp.ExpandedFormatConverter.ToExpandedFormat(srp.Segment);
      string origSegmentExpandedText = expFormatOrig.ExpandedText;

      string replacementExpandedText = srp.Replacement;

      if (pattern != null)
      {
        string replacedText = ReplaceRegexPatternInExpandedText(replacementExpandedText, srp.ExpandedReplaceRange, pattern, origSegmentExpandedText);
        replacementExpandedText = replacedText.Substring(
                                    srp.ExpandedReplaceRange.Start,
                                    srp.ExpandedReplaceRange.Length + (replacedText.Length - origSegmentExpandedText.Length)
                                  );
      }

      if (srp.IsSource)
        replacementExpandedText = HandleStructuralTagsInExpandedText(origSegmentExpandedText.Substring(srp.ExpandedReplaceRange), replacementExpandedText);

      StringBuilder sb = new StringBuilder();

      for (int i = 0; i < srp.ExpandedReplaceRange.Start; i++)
        sb.Append(origSegmentExpandedText[i]);
      for (int i = 0; i < replacementExpandedText.Length; i++)
        sb.Append(replacementExpandedText[i]);
      for (int i = srp.ExpandedReplaceRange.End; i < origSegmentExpandedText.Length; i++)
        sb.Append(origSegmentExpandedText[i]);

      string expandedText = sb.ToString();

      TagExpandedToSegmentConversionResult tagTradToSegment =
        srp.ExpandedFormatConverter.ToSegment(
          expandedText,
          srp.TagList ?? new System.Collections.ObjectModel.ReadOnlyCollection<TagDefinitionElement>(new List<TagDefinitionElement>())
        );

      // The new span starts at the same expanded index and has the replacement's length. Mapped
      // into the new segment, its change-tracked length is returned as Length.
      IntRange newSegmentTextRange = IntRange.CreateFromStartLength(srp.ExpandedReplaceRange.Start, replacementExpandedText.Length);
      CharRange newSegmentTextCharRange = tagTradToSegment.PositionMappings.ConvertExpandedRangeToChangeTracked(
                                                          tagTradToSegment.Segment,
                                                          newSegmentTextRange
                                                       );
      int replaceRange = newSegmentTextCharRange.Length;

      Segment newSegment = tagTradToSegment.Segment;
      // Without change tracking, the converted segment is returned whole. With tracking, only the
      // new span is cut out and put into the original segment through ReplaceSubsegment, together
      // with the author.
      if (srp.IsTrackingChanges)
      {
        SegmentBuilder sb2 = new SegmentBuilder();
        CharRange cr = tagTradToSegment.PositionMappings.ConvertExpandedRangeToChangeTracked(
                                                          tagTradToSegment.Segment,
                                                          newSegmentTextRange
                                                       );
        sb2.AppendSubsegment(tagTradToSegment.Segment, cr.Start, cr.Length);

        newSegment = SegmentBuilder.ReplaceSubsegment(
                      srp.Segment,
                      sb2.ToSegment(),
                      srp.ReplaceRange,
                      srp.IsTrackingChanges,
                      srp.Author);
      }

      return new SegmentReplaceResult(false, newSegment, replaceRange, newSegmentTextRange.Length);
    }

    /// <summary>
    /// Makes the replacement carry as many &lt;!m/&gt; markers as the original span. Example: 1 in
    /// the original and 3 in the replacement removes the first 2; 2 in the original and 0 in the
    /// replacement appends 2 at the end.
    /// </summary>
    private static string HandleStructuralTagsInExpandedText(string original, string replacement)
    {
      string pattern = @"<!m/>";

      MatchCollection matchesInReplacement = Regex.Matches(replacement, pattern);
      MatchCollection matchesInOriginal = Regex.Matches(original, pattern);

      int numberOfStructuralTagsToReplace = matchesInReplacement.Count - matchesInOriginal.Count;

      if (numberOfStructuralTagsToReplace > 0)
      {
        var regex = new Regex(Regex.Escape(pattern));
        replacement = regex.Replace(replacement, "", numberOfStructuralTagsToReplace);
      }
      else if (numberOfStructuralTagsToReplace < 0)
      {
        for (int i = 0; i < -numberOfStructuralTagsToReplace; i++)
          replacement += pattern;
      }

      return replacement;
    }

    /// <summary>
    /// We can't simply check the old segment's inconsistent formatting flag, because the segment after the replace can have different meaning,
    ///   for example if we turn all formatting into hardformatting
    /// The replacing procedure maybe creating new tags, or changing tags to normal text
    /// </summary>
    private static bool CheckFormattingSpoiledAfterReplace(Segment origSeg, Segment newSeg, bool defaultSpoiledValue)
    {
      bool formattingSoiled = defaultSpoiledValue;

      // Any difference in total, inline or structural tag count is enough to count as spoiled.
      if (newSeg.FinalView.NumberOfTags != origSeg.FinalView.NumberOfTags ||
          newSeg.FinalView.NumberOfInlineTags != origSeg.FinalView.NumberOfInlineTags ||
          newSeg.FinalView.NumberOfStructuralTags != origSeg.FinalView.NumberOfStructuralTags)
      {
        formattingSoiled = true;
      }
      else
      {
        // Counts match here, so each of the original's FinalITags is compared by index with the
        // new one, and the first unequal pair marks the result spoiled.
        for (int i = 0; i < origSeg.FinalITags.Length; i++)
        {
          if (!origSeg.FinalITags[i].Equals(newSeg.FinalITags[i]))
          {
            formattingSoiled = true;
            break;
          }
        }
      }

      return formattingSoiled;
    }

    /// <summary>
    /// Gives each marker in the range its own private-use character, counting up from U+E000, and
    /// records the tag in tags. The pattern escapes \itag, \mtag and \tag then become alternations
    /// of inline, structural or all of these characters. Example: an inline tag then a structural
    /// tag give \itag as (?:U+E000), \mtag as (?:U+E001) and \tag as (?:U+E000|U+E001).
    /// </summary>
    private static string ReplaceRegexPatternInFinalTextWithTags(SegmentReplaceParams srp, string pattern, IntRange finalReplaceRange, Dictionary<int, InlineTag> tags)
    {
      Segment segment = srp.Segment;
      StringBuilder sbiTag = new StringBuilder();
      StringBuilder sbmTag = new StringBuilder();
      StringBuilder sbTag = new StringBuilder();
      int numitag = 0;
      int nummTag = 0;
      int numTag = 0;
      int number = 0x000E000; // start of replacement characters in Private Use Area

      string unicode = segment.FinalText.ToString();
      FormattedString imFormattedFinalText = segment.FinalText;
      for (int i = finalReplaceRange.Start; i < finalReplaceRange.End; i++)
      {
        if (imFormattedFinalText[i].IsMarker)
        {
          // Below U+10000, each code point is a single UTF-16 unit, so swapping one char for one
          // keeps every later index valid.
          unicode = unicode.Remove(i, 1);
          unicode = unicode.Insert(i, System.Char.ConvertFromUtf32(number));
          tags.Add(number, imFormattedFinalText[i].IsStructuralTag ? null : segment.FinalView.GetInlineTagAtPos(i));

          if (imFormattedFinalText[i].IsInlineTag)
          {
            sbiTag.Append((numitag > 0 ? "|" : "(?:") + char.ConvertFromUtf32(number));
            numitag++;
          }
          else if (imFormattedFinalText[i].IsStructuralTag)
          {
            sbmTag.Append((nummTag > 0 ? "|" : "(?:") + char.ConvertFromUtf32(number));
            nummTag++;
          }
          sbTag.Append((numTag > 0 ? "|" : "(?:") + char.ConvertFromUtf32(number));
          number++;
          numTag++;
        }
      }
      if (sbiTag.Length != 0)
        sbiTag.Append(")");
      if (sbmTag.Length != 0)
        sbmTag.Append(")");
      if (sbTag.Length != 0)
        sbTag.Append(")");

      // If the text already holds one of the chosen characters, turning them back into tags would
      // be ambiguous, so the replace throws instead.
      foreach (KeyValuePair<int, InlineTag> kvp in tags)
      {
        if (segment.FinalView.PlainText.Contains(System.Char.ConvertFromUtf32(kvp.Key)))
        {
          throw new Exception("Replace cannot be done, because text already contains special Unicode characters.");
        }
      }

      string finalPattern = pattern.Replace(@"\itag", sbiTag.ToString())
                                  .Replace(@"\mtag", sbmTag.ToString())
                                  .Replace(@"\tag", sbTag.ToString());

      Regex regex = new Regex(finalPattern);
      // Only one replacement is made, with the search starting at the range start.
      return regex.Replace(unicode, srp.Replacement, 1, finalReplaceRange.Start);
    }

    /// <summary>
    /// Makes one replacement from the range start in expanded text, where tags are already ordinary
    /// characters.
    /// </summary>
    private static string ReplaceRegexPatternInExpandedText(string replacement, IntRange range, string pattern, string expandedText)
    {
      Regex regex = new Regex(pattern);
      return regex.Replace(expandedText, replacement, 1, range.Start);
    }

    #endregion

  }
}
