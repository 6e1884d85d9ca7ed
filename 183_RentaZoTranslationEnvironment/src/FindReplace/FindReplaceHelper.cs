/*
 * Finds and replaces text inside translation segments in four modes, chosen by two flags: literal
 * or regex, and final text or an expanded text form in which tags are written out as text. Each
 * search maps the caller's change-tracked start position into the text being searched, matches
 * there, and maps the hit back to a change-tracked range. Expanded-mode searches also return the
 * expanded range of the hit. Replacement follows the same split: a literal replace is handed to
 * SegmentBuilder, a regex replace on final text turns tags into private-use placeholders so dollar
 * references can carry them, and an expanded replace splices the text and converts it back into a
 * segment. Outside the literal path, formatting is checked before and after the replace and can
 * cause it to be rejected. Extension methods also map FindMatchType values to resource strings and
 * icon paths.
 */
namespace RentaZo.TranslationEnvironment.FindReplace
{
    using invariant = System.Globalization.CultureInfo;

    using global::RentaZo.Common;

    using global::RentaZo.CoreStructures;
    using global::RentaZo.CoreStructures.DocElements;
    using global::RentaZo.CoreStructures.DocElements.SegmentExpandedFormat;

    using global::RentaZo.CommonControls;

    using global::Bridarix.Utils;

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    
    /// <summary>
    /// Contains segment search and replace util methods used with Sexy Find &amp; Replace
    /// </summary>
    public static class FindReplaceHelper
    {
        /// <summary>
        /// Finds the text in the specified segment.
        /// </summary>
        /// <param name="segment">The segment.</param>
        /// <param name="sfp">The find parameters.</param>
        /// <returns></returns>
        public static SegmentSearchResult FindInSegment(this Segment segment, SegmentFindParams sfp)
        {
            // An entire-segment hit can only come from position zero, so a search continuing from
            // any later position stops instead of reporting the same whole-segment hit again.
            if (sfp.MatchType == FindMatchType.EntireSegment &&
                sfp.StartPosition > CharIndex.Zero)
            {
                return SegmentSearchResult.NotFound;
            }

            // The two flags pick one of four searches: literal or regex, each over final text or
            // over expanded text; the last return covers regex with expanded tags.
            if (!sfp.IsRegex &&
                !sfp.ExpandedTags)
            {
                return findTextInPlainText(segment, sfp);
            }
            else if (!sfp.IsRegex && sfp.ExpandedTags)
            {
                return findTextInExpandedFormat(segment, sfp);
            }
            else if(sfp.IsRegex && !sfp.ExpandedTags)
            {
                return findRegexPatternInFinalText(segment, sfp);
            }

            return findRegexPatternInExpandedFormat(segment, sfp);
        }

        private static SegmentSearchResult findTextInPlainText(Segment segment, SegmentFindParams sfp)
        {
            // Entire-segment mode compares the whole final plain text with the search text and, on
            // equality, reports the full segment range from zero to segment.Length.
            if (sfp.MatchType == FindMatchType.EntireSegment)
            {
                if (!hasCompleteMatch(segment.FinalPlainText, sfp))
                {
                    return SegmentSearchResult.NotFound;
                }
                return new SegmentSearchResult(CharIndex.Zero, segment.Length);
            }

            // The caller's start is change-tracked while the searcher works on final plain text,
            // so the start is mapped into that space and the found range is mapped back before
            // returning.
            var startCharIndex = segment.ChangeTrackedPos2FinalPlainTextPos(sfp.StartPosition);
            var findResult = sfp.SegmentSearcher.FindTextInSegment(segment, sfp.Text, startCharIndex, sfp.CaseSensitive, sfp.MatchType == FindMatchType.WholeWordsOnly, sfp.SearchInSource);
            if (!findResult.IsNotFound)
            {                
                return new SegmentSearchResult(segment.FinalPlainTextRange2ChangeTrackedRange(findResult.Range));
            }
            return SegmentSearchResult.NotFound;
        }

        private static SegmentSearchResult findTextInExpandedFormat(Segment segment, SegmentFindParams sfp)
        {
            // Expanded search works on a text form of the segment made by the converter, whose
            // position mappings translate between that text and the segment's positions.
            var expandedConversionResult = sfp.ExpandedFormatConverter.ToExpandedFormat(segment);
            // An ExpandedStartPosition of -1 means no expanded position was supplied, so one is
            // derived by mapping the change-tracked start to a final position and then into the
            // expanded text with the Near policy; otherwise the given expanded position is used as
            // is.
            var startPosition = sfp.ExpandedStartPosition == -1 ?
                expandedConversionResult.PositionMappings.ConvertPositionToExpanded(segment.ChangeTrackedPos2FinalPos(sfp.StartPosition), PositionSelectionPolicy.Near) :
                sfp.ExpandedStartPosition;

            if (sfp.MatchType == FindMatchType.EntireSegment)
            {
                if (!hasCompleteMatch(expandedConversionResult.ExpandedText, sfp))
                {
                    return SegmentSearchResult.NotFound;
                }
                return new SegmentSearchResult(CharIndex.Zero, segment.Length);
            }

            // The expanded text is wrapped as a segment built from the string so the literal
            // search can be reused; entire-segment mode has already returned above, so
            // findTextInPlainText takes its positional path from the expanded start.
            var expandedSegment = SegmentBuilder.CreateFromString(expandedConversionResult.ExpandedText);
            SegmentFindParams expandedSfp = new SegmentFindParams(sfp.SegmentSearcher, sfp.Text, (CharIndex)startPosition, -1, sfp.CaseSensitive, sfp.MatchType, sfp.IsRegex, sfp.SearchInSource, false, null);
            var textSearchResult = findTextInPlainText(expandedSegment, expandedSfp);
            if (textSearchResult.IsNotFound)
            {
                return SegmentSearchResult.NotFound;
            }

            // The expanded hit is taken to be exactly as long as the search text, and that range
            // is mapped back to change-tracked positions; both ranges go into the result.
            var expandedRange = IntRange.CreateFromStartLength(textSearchResult.Range.Start.Value, sfp.Text.Length);
            var convertedRange = expandedConversionResult.PositionMappings.ConvertExpandedRangeToChangeTracked(segment, expandedRange);
            return new SegmentSearchResult(convertedRange, expandedRange);
        }

        private static bool hasCompleteMatch(string segmentText, SegmentFindParams sfp)
        {
            // Equality uses invariant-culture comparison, ignoring case unless CaseSensitive is
            // set.
            StringComparison stringComparison = sfp.CaseSensitive ? StringComparison.InvariantCulture : StringComparison.InvariantCultureIgnoreCase;

            return segmentText.Equals(sfp.Text, stringComparison);
        }

        private static SegmentSearchResult findRegexPatternInFinalText(Segment segment, SegmentFindParams sfp)
        {
            if (sfp.MatchType == FindMatchType.EntireSegment)
            {
                // Regex entire-segment matching tests the final text with tags, and a match still
                // reports the whole segment range from zero.
                var textWithTags = segment.FinalTextWithTags();
                if(!hasCompleteRegexMatch(textWithTags, sfp))
                {
                    return SegmentSearchResult.NotFound;
                }
                return new SegmentSearchResult(CharIndex.Zero, segment.Length);
            }

            // Regex search runs on the final text with tags, so the change-tracked start becomes a
            // final position, and the matched final range is mapped back to change-tracked
            // positions.
            var startPosition = segment.ChangeTrackedPos2FinalPos(sfp.StartPosition);
            var matchResult = matchRegexInTextFromPosition(segment.FinalTextWithTags(), sfp.Text, startPosition);
            // InvalidIntRange is the no-match sentinel returned by matchRegexInTextFromPosition.
            if (matchResult == InvalidIntRange)
            {
                return SegmentSearchResult.NotFound;
            }

            var correspondingChangeTrackedRange = segment.FinalRange2ChangeTrackedRange(matchResult);
            return new SegmentSearchResult(correspondingChangeTrackedRange);
        }

        private static SegmentSearchResult findRegexPatternInExpandedFormat(Segment segment, SegmentFindParams sfp)
        {
            // Same start rule as the literal expanded search: -1 means the expanded start is
            // derived from the change-tracked start.
            var expandedConversionResult = sfp.ExpandedFormatConverter.ToExpandedFormat(segment);
            var startPosition = sfp.ExpandedStartPosition == -1 ? 
                expandedConversionResult.PositionMappings.ConvertPositionToExpanded(segment.ChangeTrackedPos2FinalPos(sfp.StartPosition), PositionSelectionPolicy.Near) :
                sfp.ExpandedStartPosition;

            if (sfp.MatchType == FindMatchType.EntireSegment)
            {
                if (!hasCompleteRegexMatch(expandedConversionResult.ExpandedText, sfp))
                {
                    return SegmentSearchResult.NotFound;
                }
                return new SegmentSearchResult(CharIndex.Zero, segment.Length);
            }

            // Unlike the literal expanded path, the range keeps the regex match's own length, and
            // it is returned together with its change-tracked counterpart.
            var matchResult = matchRegexInTextFromPosition(expandedConversionResult.ExpandedText, sfp.Text, startPosition);
            if (matchResult == InvalidIntRange)
            {
                return SegmentSearchResult.NotFound;
            }

            var correspondingChangeTrackedRange = expandedConversionResult.PositionMappings.ConvertExpandedRangeToChangeTracked(segment, matchResult);
            return new SegmentSearchResult(correspondingChangeTrackedRange, matchResult);
        }

        private static bool hasCompleteRegexMatch(string segmentText, SegmentFindParams sfp)
        {
            // A whole match needs the first match in the text to start at 0 and cover all of it;
            // for the pattern a+ the text aaa gives 0..3 and passes, while baa has its first match
            // at 1 and fails.
            var wholeMatch = matchRegexInTextFromPosition(segmentText, sfp.Text, 0);

            return wholeMatch != InvalidIntRange && wholeMatch.Start == 0 && wholeMatch.Length == segmentText.Length;
        }

        /// <summary>
        /// Start -1 with length 0 marks no match, since no real match can start before index 0.
        /// </summary>
        private static readonly IntRange InvalidIntRange = IntRange.CreateFromStartLength(-1, 0);

        /// <summary>
        /// Matches are collected over the whole text from its beginning, and the first one starting
        /// at or after index is returned; a match that begins before index is skipped even if it
        /// reaches past it. For matches at 2 and 9 with index 5, the range starting at 9 is
        /// returned.
        /// </summary>
        private static IntRange matchRegexInTextFromPosition(string text, string pattern, int index)
        {
            // The pattern is rewritten by RegexHelper.ReplaceTagsToUnicode before matching, and no
            // RegexOptions are passed, so the find params' case setting plays no part in regex
            // matching.
            pattern = RegexHelper.ReplaceTagsToUnicode(pattern);
            Regex compiledRegex = new Regex(pattern);
            var matches = Regex.Matches(text, pattern);
            if (matches.Count == 0)
            {
                return InvalidIntRange;
            }

            foreach (Match match in matches)
            {
                if (match.Index >= index)
                {
                    return IntRange.CreateFromStartLength(match.Index, match.Length);
                }
            }

            return InvalidIntRange;
        }
        
        #region Replace-
        /// <summary>
        /// Pairs a suffix of a string with the offset at which that suffix starts in the full
        /// string.
        /// </summary>
        private class Substring
        {
            public readonly string Text;
            public readonly int Start;

            public Substring(string text, int start)
            {
                Text = text;
                Start = start;
            }
        }

        /// <summary>
        /// Returns the tail of text from start, or null when start is at or past the end, so an
        /// empty tail arrives as null rather than as an empty Substring.
        /// </summary>
        private static Substring createSubstring(string text, int start)
        {
            if (start >= text.Length)
            {
                // start can be text.Length (if end of range is text.Length too (eg. replace last character))
                return null;
            }

            string substr = text.Substring(start);
            return new Substring(substr, start);
        }

        /// <summary>
        /// Replaces the text using the specified SegmentReplaceParams. Replace string can contain regex dollar references (if isRegex is true)
        /// </summary>
        /// <param name="srp">The srp.</param>
        /// <param name="findRegexPattern">The regex pattern used for replace.</param>
        /// <returns></returns>
        public static SegmentReplaceResult ReplaceRegexOrSubstring(SegmentReplaceParams srp, string findRegexPattern)
        {
            // A literal replace outside expanded mode goes straight to
            // SegmentBuilder.ReplaceSubstring, which takes DontSpoilFormatting and reports
            // spoiling itself, so both checks below are skipped.
            if (findRegexPattern == null && !srp.ExpandedTags)
            {
                return replaceTextInFinalText(srp);
            }
            
            SegmentReplaceResult srr;
            SegmentFormattingHelper.FormattingData formattingData;
            // The formatting pre-check works in final-text positions, so the change-tracked range
            // is converted first; the formattingData it fills is also what the final-text regex
            // replace uses to style new characters.
            IntRange finalRange = srp.Segment.ChangeTrackedRange2FinalRange(srp.ReplaceRange);
            if (SegmentFormattingHelper.CheckFormattingSpoiled(srp.Segment, finalRange, srp.DontSpoilFormatting, true, out formattingData))
            {
                // we do not replace, because formatting will be spoiled
                return SegmentReplaceResult.Unsuccessful;
            }
            
            // A regex on final text rebuilds the range from characters and tags; every expanded
            // case, with or without a pattern, splices the expanded text instead.
            if (findRegexPattern != null && !srp.ExpandedTags)
            {
                srr = replaceRegexPatternInFinalText(srp, findRegexPattern, formattingData);
            }
            else
            {
                srr = replaceInExpandedFormat(srp, findRegexPattern);
            }
            
            // The result's tags are compared with the original's, starting from the range's
            // inconsistent-formatting flag from the pre-check, so that flag alone makes the
            // replace count as spoiled.
            bool formattingSpoiled = checkFormattingSpoiledAfterReplace(srp.Segment, srr.Segment, formattingData.inconsistentFormattingInRange);
            if (srp.DontSpoilFormatting && formattingSpoiled)
            {
                return SegmentReplaceResult.Unsuccessful;
            }

            // The result is rebuilt so its spoiled flag reflects the post-replace check, keeping
            // the lengths reported by the chosen path.
            return new SegmentReplaceResult(formattingSpoiled, srr.Segment, srr.Length, srr.ExpandedLength);
        }
        
        private static SegmentReplaceResult replaceTextInFinalText(SegmentReplaceParams srp)
        {
            bool formattingSpoiled;
            Segment segment = SegmentBuilder.ReplaceSubstring(
                srp.Segment, 
                srp.Replacement, 
                srp.ReplaceRange, 
                srp.MatchCase, 
                srp.DontSpoilFormatting,
                out formattingSpoiled,
                srp.IsTrackingChanges,
                srp.Author);

            // A null segment from ReplaceSubstring gives length -1; the expanded length is -1 here
            // because no expanded text is involved.
            return new SegmentReplaceResult(
                formattingSpoiled,
                segment,
                segment == null ? -1 : srp.Replacement.Length,
                -1);
        }

        private static SegmentReplaceResult replaceRegexPatternInFinalText(SegmentReplaceParams srp, string pattern, SegmentFormattingHelper.FormattingData formattingData)
        {
            Dictionary<int, InlineTag> tagPlaceholders = new Dictionary<int, InlineTag>();
            // The replacement is resolved against the range's text with tags swapped for
            // private-use placeholders, which tagPlaceholders maps back to inline tags or to null
            // for structural tags; without dollar references the replacement comes back unchanged
            // and the map stays empty.
            string textFromSegment = replaceRegexDollarReferencesInSegmentText(srp, pattern, tagPlaceholders);
            
            int emptyStructuralTagCount = 0;
            int structuralTagsCount = 0;
            int totalStructuralTags = 0;

            // In the source, the count of structural tags inside the replaced range is the count
            // the rebuilt piece should end up with.
            if (srp.IsSource)
            {
                totalStructuralTags = SegmentExtensions.ChangeTrackedSubsegment(srp.Segment,srp.ReplaceRange.Start,srp.ReplaceRange.Length).FinalView.NumberOfStructuralTags;
            }       
            
            SegmentBuilder segmentBuilder = new SegmentBuilder();
            for (int i = 0; i < textFromSegment.Length; i++)
            {
                bool isTagOriginalContent = false;
                InlineTag tag;
                int resultChar = textFromSegment[i];
                // Each character is looked up as a placeholder; a hit is turned back into a tag or
                // dropped, and is never added as text.
                if (tagPlaceholders.TryGetValue(resultChar, out tag))
                {
                    // we had this place holder
                    if (tag != null)
                    {
                        // it is an inline tag, we can add it easy
                        segmentBuilder.AppendInlineTag(tag);
                    }
                    else if (srp.IsSource && structuralTagsCount >= totalStructuralTags)
                    {
                        //we are in the source and this is an empty structural tag, 
                        //with no structural tags left, so we remove it.
                        //we remove it by updating the number of replaced characters and exiting from this branch
                        //without performing any editing operations
                        //we would need to remove this later when inserting the segment piece in the actual place
                        emptyStructuralTagCount -= 1;
                    }
                    else
                    {
                        // we replace the structural tag with an empty one
                        segmentBuilder.AppendStructuralTag(null);
                        structuralTagsCount += 1;                        
                    }
                    
                    isTagOriginalContent = true;
                }

                if (!isTagOriginalContent)
                {
                    // Plain characters get each style the pre-check found across the whole range
                    // or across its whole first word.
                    segmentBuilder.AppendChar(
                        textFromSegment[i], 
                        formattingData.isAllBold || formattingData.isFirstWordAllBold,
                        formattingData.isAllItalic || formattingData.isFirstWordAllItalic,
                        formattingData.isAllUnderline || formattingData.isFirstWordAllUnderline,
                        formattingData.isAllSuperScript || formattingData.isFirstWordAllSuperScript,
                        formattingData.isAllSubScript || formattingData.isFirstWordAllSubScript);
                }
            }

            // Missing structural tags are appended at the end of the piece until the source count
            // is reached, and each one lengthens the reported result.
            if (srp.IsSource)
            {
                //we try to maintain the number of segment tags fixed
                //this usually only happens when asianising regex
                while (structuralTagsCount < totalStructuralTags)
                {  
                    segmentBuilder.AppendStructuralTag(null);
                    structuralTagsCount += 1;
                    emptyStructuralTagCount += 1;
                }
            }

            // Only the rebuilt piece replaces ReplaceRange, so change tracking and the author
            // apply to that range alone.
            Segment segment = SegmentBuilder.ReplaceSubsegment(srp.Segment, segmentBuilder.ToSegment(), srp.ReplaceRange, srp.IsTrackingChanges, srp.Author);

            // we remove any structural tags (this count is only different from 0 if we are in the source)
            int replaceLength = textFromSegment.Length + emptyStructuralTagCount;
            // For a 5-character result with one dropped structural placeholder, the reported
            // length is 4; with one padded tag instead, it is 6. The caller runs the formatting
            // check on this result afterwards.
            return new SegmentReplaceResult(false, segment, replaceLength, -1);
        }

        private static SegmentReplaceResult replaceInExpandedFormat(SegmentReplaceParams srp, string pattern = null)
        {
            // The replace is done in the converter's expanded text, where tags appear as text, and
            // the result is converted back into a segment afterwards.
            var expandedFormatResult = srp.ExpandedFormatConverter.ToExpandedFormat(srp.Segment);
            var expandedText = expandedFormatResult.ExpandedText;
            var replacement = srp.Replacement;
            if (pattern != null)
            {
                // Dollar references are resolved against the expanded slice under
                // ExpandedReplaceRange, so the replacement may carry tag text copied from that
                // slice.
                replacement = replaceRegexDollarReferencesInExpanded(replacement, srp.ExpandedReplaceRange, pattern, expandedText);
            }
            // Balances the number of <!m/> markers in the replacement against the slice it
            // replaces.
            if (srp.IsSource)
            {
                //in wsources segment tags must be kept the same
                replacement = handleStructuralTagsInExpandedText(expandedText.Substring(srp.ExpandedReplaceRange), replacement);
            }
            // The new text is the expanded text before the range, then the replacement, then the
            // text from ExpandedReplaceRange.End onward.
            string newExpandedText = string.Empty;

            // create new text
            // here we iterate by characters to avoid any possibilities for weird Regex substitutions
            // and place holder collisions because of private use unicode chars
            for (int i = 0; i < srp.ExpandedReplaceRange.Start; i++)
            {
                newExpandedText += expandedText[i];
            }
            for (int i = 0; i < replacement.Length; i++)
            {
                newExpandedText += replacement[i];
            }
            for (int i = srp.ExpandedReplaceRange.End; i < expandedText.Length; i++)
            {
                newExpandedText += expandedText[i];
            }

            // Converting back needs a tag list, so a null TagList is replaced by an empty one.
            TagExpandedToSegmentConversionResult newExpandedFormatResult = srp.ExpandedFormatConverter.ToSegment(newExpandedText, srp.TagList ?? new ReadOnlyCollection<TagDefinitionElement>(new List<TagDefinitionElement>()));
            // In the new expanded text, the replacement starts where the old range started and has
            // the replacement's length; the change-tracked length of that span is reported as the
            // replaced length.
            var expRange = IntRange.CreateFromStartLength(srp.ExpandedReplaceRange.Start, replacement.Length);
            var converted = newExpandedFormatResult.PositionMappings.ConvertExpandedRangeToChangeTracked(newExpandedFormatResult.Segment, expRange);
            int finalTextLength = converted.Length;

            Segment newFullSegment = newExpandedFormatResult.Segment;
            // With change tracking, only the replacement's piece is copied out of the reconverted
            // segment and put into the original over ReplaceRange, so the edit is recorded with
            // the author; without it, the reconverted segment replaces the original whole.
            if(srp.IsTrackingChanges)
            {
                SegmentBuilder segmentBuilder = new SegmentBuilder();
                var newRange = newExpandedFormatResult.PositionMappings.ConvertExpandedRangeToChangeTracked(newExpandedFormatResult.Segment, expRange);
                segmentBuilder.AppendSubsegment(newExpandedFormatResult.Segment, newRange.Start, newRange.Length);
                newFullSegment = SegmentBuilder.ReplaceSubsegment(srp.Segment, segmentBuilder.ToSegment(), srp.ReplaceRange, srp.IsTrackingChanges, srp.Author);
            }

            return new SegmentReplaceResult(false, newFullSegment, finalTextLength , expRange.Length);
        }

        /// <summary>
        /// Gives the replacement as many &lt;!m/&gt; markers as the original slice: surplus ones
        /// are removed from the left and missing ones are appended at the end. With 2 markers in
        /// the original, a replacement with 3 loses its first one, and a replacement with none gets
        /// 2 added at its end.
        /// </summary>
        private static string handleStructuralTagsInExpandedText(string original, string replacement)
        {
            const string structuralTag = "<!m/>";
            MatchCollection replacementTagMatches = Regex.Matches(replacement, structuralTag);
            MatchCollection originalTagMatches = Regex.Matches(original, structuralTag);

            int difference = replacementTagMatches.Count - originalTagMatches.Count; // how many tags we should remove (if positive)
            if (difference > 0)
            {
                //we remove the required number of tags
                Regex rgx = new Regex(Regex.Escape(structuralTag));
                replacement = rgx.Replace(replacement, "", difference);
            }
            else if (difference < 0)
            {
                // we add the required number of tags
                for (int i = 0; i < -difference; i++)
                {
                    replacement += structuralTag;
                }
            }
            return replacement;
        }

        /// <summary>
        /// Starts from defaultSpoiledValue and can only raise it: a change in the total, inline or
        /// structural tag count marks it spoiled; otherwise the final inline tags are compared
        /// pairwise in order and the first unequal pair marks it spoiled.
        /// </summary>
        private static bool checkFormattingSpoiledAfterReplace(Segment origSeg, Segment newSeg, bool defaultSpoiledValue)
        {
            bool spoiled = defaultSpoiledValue;
            if ((newSeg.FinalView.NumberOfTags != origSeg.FinalView.NumberOfTags) ||
                (newSeg.FinalView.NumberOfInlineTags != origSeg.FinalView.NumberOfInlineTags) ||
                (newSeg.FinalView.NumberOfStructuralTags != origSeg.FinalView.NumberOfStructuralTags))
            {
                spoiled = true;
            }
            else
            {
                for (int i = 0; i < origSeg.FinalITags.Length; i++)
                {
                    if (!origSeg.FinalITags[i].Equals(newSeg.FinalITags[i]))
                    {
                        spoiled = true;
                        break;
                    }
                }
            }
            return spoiled;
        }
        
        private static string replaceRegexDollarReferencesInSegmentText(SegmentReplaceParams srp, string pattern, Dictionary<int, InlineTag> tags)
        {
            Segment origSeg = srp.Segment;
            // Without a dollar reference the replacement needs no match data, so it is returned
            // unchanged and tags stays empty.
            if (!isContainsRegexDollarReferences(srp.Replacement))
            {
                return srp.Replacement;
            }

            // in the temporary string substitute special characters of textual contents with 
            // placeholders using the unicode private use area (0xe000 - 0xf8ff)
            StringBuilder s1 = new StringBuilder();
            StringBuilder s2 = new StringBuilder();
            StringBuilder s3 = new StringBuilder();
            // s1, s2 and s3 collect alternation groups of placeholders for inline, structural and
            // any tags; each counter decides whether the next entry opens its group or adds a
            // branch.
            int inlineUnicode = 0;
            int structuralUnicode = 0;
            int anyUnicode = 0;
            const int unicodePrivateUseOffset = 0xe000;
            // Placeholders are handed out in order from U+E000, one for each marker in the range.
            int unicodeChar = unicodePrivateUseOffset;

            // Markers are replaced only inside the final range being replaced, while the loop
            // indexes the full final text.
            IntRange intRange = srp.Segment.ChangeTrackedRange2FinalRange(srp.ReplaceRange);

            string strinNoSpecial;

            FormattedString text = origSeg.FinalText;
            strinNoSpecial = text.ToString(); // create a string object because enumerating over the object characters ignores "fake" tags in our tests
            for (int i = intRange.Start; i < intRange.End; i++)
            {
                if (text[i].IsMarker)
                {
                    var tagPlaceHolder = char.ConvertFromUtf32(unicodeChar);
                    // One character is swapped for one placeholder character, so positions after i
                    // stay aligned with the final text.
                    strinNoSpecial = strinNoSpecial.Remove(i, 1);
                    strinNoSpecial = strinNoSpecial.Insert(i, tagPlaceHolder);
                    // Structural tags map to null, which the final-text rebuild reads as an empty
                    // structural tag.
                    tags.Add(unicodeChar, text[i].IsStructuralTag ? null : origSeg.FinalView.GetInlineTagAtPos(i));
                    if (text[i].IsInlineTag)
                    {
                        // With two inline tags whose placeholders are P0 and P1, s1 reads (?:P0|P1
                        // until the closing parenthesis is added below.
                        s1.Append(((inlineUnicode > 0) ? "|" : "(?:") + tagPlaceHolder);
                        ++inlineUnicode;
                    }
                    else if(text[i].IsStructuralTag)
                    {
                        s2.Append(((structuralUnicode > 0) ? "|" : "(?:") + tagPlaceHolder);
                        ++structuralUnicode;
                    }

                    s3.Append(((anyUnicode > 0) ? "|" : "(?:") + tagPlaceHolder);
                    unicodeChar++;
                    ++anyUnicode;
                }
            }

            if(s1.Length != 0)
            {
                s1.Append(')');
            }
            if(s2.Length != 0)
            {
                s2.Append(')');
            }
            if (s3.Length != 0)
            {
                s3.Append(')');
            }

            // A placeholder that already occurs in the plain text could not be told apart from a
            // tag, so the replace is refused with an exception.
            foreach (var t in tags)
            {
                if (origSeg.FinalView.PlainText.Contains(char.ConvertFromUtf32(t.Key)))
                {
                    throw new Exception("Replace cannot be done, because text already contains special Unicode characters.");
                }
            }

            // From here on only the replaced range is matched, so its start becomes position 0.
            strinNoSpecial = strinNoSpecial.Substring(intRange.Start, intRange.Length);

            // The tokens \itag, \mtag and \tag in the pattern become the groups of inline,
            // structural or any tag placeholders in the range; a token whose kind has no tag there
            // becomes an empty string.
            string modifiedPattern = pattern.Replace("\\itag", s1.ToString()).Replace("\\mtag", s2.ToString()).Replace("\\tag", s3.ToString());

            // Lookarounds at the pattern's edges are stripped because the regex now sees only the
            // range and not the text around it.
            modifiedPattern = removeLookbehindFromStart(removeLookaheadFromEnd(modifiedPattern));

            // Only the first match in the range is replaced and the rest of the range is kept, so
            // the result is the whole range with its dollar references filled in.
            Regex r = new Regex(modifiedPattern);

            // do the replacing
            return r.Replace(strinNoSpecial, srp.Replacement, 1);

        }

        /// <summary>
        /// Walks back from the final ")" to its matching "(" and cuts the group off only if it
        /// starts with "?=" or "?!".
        /// </summary>
        private static string removeLookaheadFromEnd(string modifiedInput)
        {
            if (!modifiedInput.EndsWith(")"))
            {
                return modifiedInput;
            }

            // nesting starts at 1 for the final ) and reaches 0 at its matching (.
            int nesting = 1;
            string modifiedCopy = modifiedInput;
            for (int i = modifiedCopy.Length - 2; i >= 0; i--)
            {
                if (modifiedCopy[i] == ')')
                {
                    nesting += 1;
                }

                if (modifiedCopy[i] == '(')
                {
                    nesting -= 1;
                }

                if (nesting == 0)
                {
                    // Parentheses are dropped before the prefix test, so for abc(?=x) the group
                    // reads ?=x and the pattern is cut to abc, while for abc(d) it reads d and the
                    // pattern is kept.
                    var potentialLookahead = modifiedCopy.Substring(i).Replace("(", "").Replace(")", "");
                    if (!potentialLookahead.StartsWith("?=") && !potentialLookahead.StartsWith("?!"))
                    {
                        break;
                    }

                    modifiedCopy = modifiedCopy.Substring(0, i);
                    break;
                }
            }

            return modifiedCopy;

        }

        private static string removeLookbehindFromStart(string modifiedInput)
        {
            // Parentheses are dropped before the lookbehind test, so (?<=a)bc reads ?<=abc and
            // qualifies.
            if (!modifiedInput.Replace("(", "").Replace(")", "").StartsWith("?<=") && !modifiedInput.StartsWith("?<!="))
            {
                return modifiedInput;
            }

            int nesting = 1;
            string modifiedCopy = modifiedInput;
            // The scan treats index 0 as the opening parenthesis; when nesting reaches 0 at its
            // matching ), only what follows is kept, so (?<=a)bc becomes bc.
            for (int i = 1; i < modifiedCopy.Length; i++)
            {
                if (modifiedCopy[i] == '(')
                {
                    nesting += 1;
                }

                if (modifiedCopy[i] == ')')
                {
                    nesting -= 1;
                }

                if (nesting == 0)
                {
                    // The group is kept when nothing would be left after it.
                    if (i + 1 >= modifiedCopy.Length)
                    {
                        break;
                    }

                    modifiedCopy = modifiedCopy.Substring(i + 1);
                    break;
                }
            }

            return modifiedCopy;
        }

        private static string replaceRegexDollarReferencesInExpanded(string replacement, IntRange range, string pattern, string expandedText)
        {
            if (!isContainsRegexDollarReferences(replacement))
            {
                return replacement;
            }

            var expandedTextCopy = expandedText;
            // Matching runs only on the slice under range, after the same edge-lookaround
            // stripping as the final-text path, and only the first match is replaced; tag tokens
            // are not rewritten on this path.
            expandedTextCopy = expandedTextCopy.Substring(range);

            pattern = removeLookbehindFromStart(removeLookaheadFromEnd(pattern));
            var regex = new Regex(pattern);
            
            return regex.Replace(expandedTextCopy, replacement, 1);
        }

        private static bool isContainsRegexDollarReferences(string text)
        {
            // A dollar followed by any character other than another dollar or whitespace counts as
            // a reference, so $1 and ${name} count, while $$ alone or a trailing $ do not; a
            // failed match has length 0.
            Regex dollar = new Regex("\\$[^$\\s]");
            Match dollarRef = dollar.Match(text);
            return dollarRef.Length != 0;
        }
        #endregion -Replace
        
        /// <summary>
        /// Gets the displayed name.
        /// </summary>
        /// <param name="matchType">Type of the match.</param>
        /// <returns></returns>
        public static string GetDisplayedName(this FindMatchType matchType)
        {
            // The resource key is built from the enum name, for example
            // Project.FindMatchType.WholeWordsOnly; the null is cast to CultureInfo to select that
            // overload.
            return RentaZoResourceManager.Instance.GetTrickyString(string.Format("Project.FindMatchType.{0}", matchType), (invariant)null);
        }

        /// <summary>
        /// Gets the displayed description.
        /// </summary>
        /// <param name="matchType">Type of the match.</param>
        /// <returns></returns>
        public static string GetDisplayedDescription(this FindMatchType matchType)
        {
            // Uses the same key as the displayed name, with a .Description suffix.
            return RentaZoResourceManager.Instance.GetTrickyString(string.Format("Project.FindMatchType.{0}.Description", matchType), (invariant)null);
        }

        /// <summary>
        /// Gets the displayed tooltip.
        /// </summary>
        /// <param name="matchType">Type of the match.</param>
        /// <returns></returns>
        public static string GetDisplayedTooltip(this FindMatchType matchType)
        {
            // Uses the same key as the displayed name, with a .Tooltip suffix.
            return RentaZoResourceManager.Instance.GetTrickyString(string.Format("Project.FindMatchType.{0}.Tooltip", matchType), (invariant)null);
        }

        /// <summary>
        /// Gets the icon uri.
        /// </summary>
        /// <param name="matchType">Type of the match.</param>
        /// <returns></returns>
        public static string GetIconUri(this FindMatchType matchType)
        {
            // The enum name fills in the file name, so WholeWordsOnly gives
            // WholeWordsOnly-MatchType.png under the SexyFind-WPF resources.
            return string.Format("/RentaZo.Controls;Component/Resources/SexyFind-WPF/{0}-MatchType.png", matchType);
        }
    }
}
