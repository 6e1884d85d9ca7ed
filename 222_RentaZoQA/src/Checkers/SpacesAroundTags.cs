/*
 * Compares the whitespace on each side of the tag markers in a translated target segment with the
 * whitespace around the paired marker in the source, and records spacing warnings that carry a
 * proposed correction segment. ProcessSegment checks the configuration flag and that both sides
 * contain tags, then calls CheckTags. CheckTags pairs each target marker with a source marker and
 * derives a TagSpaceRule, either from the source neighbours or from fixed open/close rules, and
 * passes it to CheckTag. CheckTag tests the target characters next to the marker and reports
 * through AddWarning, which shares one flag array per segment so a target position is reported at
 * most once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.Languages;

namespace RentaZo.QA.Checkers
{
    /// <summary>
    /// Checkers for spaces around tags. Note: this class can not
    /// be used as generic checker for these problem types. It only
    /// checks and creates the problem once per target tag. If two source tags
    /// exist with the same name, and one is correct, the other (wrong)
    /// one can not be detected.
    /// </summary>
    class SpacesAroundTags : QACheckerBase
    {
        /// <summary>
        /// Registers the problem codes 190 to 197 as changeable warnings. From CheckTag: 190/191
        /// are a missing space before/after, 192/193 a forbidden space before/after, 194/195 a
        /// space that must become a no-break space, and 196/197 a missing no-break space.
        /// </summary>
        public SpacesAroundTags(ProblemNameRegistry reg)
        {
            reg.Add(190, QADefaultSeverity.Warning_CanChange);
            reg.Add(191, QADefaultSeverity.Warning_CanChange);
            reg.Add(192, QADefaultSeverity.Warning_CanChange);
            reg.Add(193, QADefaultSeverity.Warning_CanChange);
            reg.Add(194, QADefaultSeverity.Warning_CanChange);
            reg.Add(195, QADefaultSeverity.Warning_CanChange);
            reg.Add(196, QADefaultSeverity.Warning_CanChange);
            reg.Add(197, QADefaultSeverity.Warning_CanChange);
        }

        public override bool Enabled(QAConfigurations qaConfig)
        {
            // ProcessSegment tests the same flag again before doing any work.
            return qaConfig.CheckSpacesAroundTags;
        }

        public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
        {
            Segment trgSeg = unit.Target;
            Segment srcSeg = unit.Source;

            // we don't have the finished output on the target segment, so we
            // use this list to keep track of found problems
            bool[] foundWarnings = new bool[trgSeg.FinalView.Length];

            // The flag array is allocated before these early returns and is sized to the target
            // FinalView.
            if (!ie.Config.CheckSpacesAroundTags)
                return;
            // Without tags on both sides there is no marker pair to compare, so no warning can
            // arise.
            if ((srcSeg.FinalView.NumberOfTags == 0) || (trgSeg.FinalView.NumberOfTags == 0))
                return;

            // The flag array is shared by every CheckTag call for this segment, so a space that
            // sits between two tags is not reported once as after the first tag and again as
            // before the second.
            CheckTags(ewr, ie.Config, srcSeg, trgSeg, foundWarnings);
        }

        private void CheckTags(ErrorWarningRecorder ewr, QAConfigurations conf, Segment sourceSegment, Segment targetSegment, bool[] targetWarnings)
        {
            // sourceITagIndex is the source inline-tag index matched for the current marker, or
            // -1. srcITagIndex keeps the last successful match, so repeated tags pair in order.
            // trgStructuralTag is the source FinalText position of the last structural marker
            // taken, so structural markers also pair in order.
            int sourceITagIndex = -1;
            int trgStructuralTag = -1;
            int srcPos;
            int srcITagIndex = -1;
            for (int pos = 0; pos < targetSegment.FinalText.Length; pos++)
            {
                if (targetSegment.FinalView[pos].IsMarker)
                {
                    InlineTag tag = null;
                    // Markers that are not inline tags are structural. They get a synthesized
                    // Structural InlineTag named "rentaZo", and CheckTag tests that name to
                    // rebuild a structural tag in its corrections.
                    if (targetSegment.FinalView[pos].IsInlineTag)
                        tag = targetSegment.FinalView.GetInlineTagAtPos(pos);
                    else
                        tag = new InlineTag(InlineTagTypes.Structural, "rentaZo", new AttrValPair[0]);
                    InlineTagTypes type;
                    SpaceUsage before, after;

                    if (targetSegment.FinalView[pos].IsInlineTag)
                    {
                        // A target inline tag cannot be paired when the source has no inline tags,
                        // so its marker is skipped.
                        if (sourceSegment.FinalITags.Length == 0)
                            continue;

                        // Get the same tag from the source. First check if it's available
                        // after the last one.
                        int srcCount = 0;
                        sourceITagIndex = -1;
                        // Searching after the previous match pairs duplicates in order. With
                        // source tags [A, B, A] and target A…A, the first A matches index 0 and
                        // the second matches index 2. The guard skips the forward search when the
                        // previous match was already the last source tag.
                        if (srcITagIndex < sourceSegment.FinalITags.Length - 1)
                        {
                            sourceITagIndex = sourceSegment.FinalITags.ToList<InlineTag>().FindIndex(srcITagIndex + 1,
                                t => t.Equals(tag));
                        }
                        // Fallback search from the start. A third target A in the example above
                        // matches index 0 again.
                        if (sourceITagIndex == -1)
                        {
                            sourceITagIndex = sourceSegment.FinalITags.ToList<InlineTag>().FindIndex(0,
                                t => t.Equals(tag));
                        }
                        if (sourceITagIndex != -1)
                            srcITagIndex = sourceITagIndex;

                        // Count til the ordinal of tag appears within the source segment
                        for (srcPos = 0; (srcPos < sourceSegment.FinalView.Length) && (sourceITagIndex != -1); srcPos++)
                        {
                            // This loop turns the tag-list index into a FinalView position by
                            // counting inline-tag positions. For index 2, it stops at the third
                            // inline tag, and srcPos holds that position.
                            if (sourceSegment.FinalView[srcPos].IsInlineTag)
                            {
                                if (srcCount == sourceITagIndex)
                                    break;
                                srcCount++;
                            }
                        }

                        // A tag that has no equal in the source gets srcPos -1, and its spacing is
                        // not checked.
                        if (sourceITagIndex == -1)
                            srcPos = -1;
                    }
                    else
                    {
                        // Structural markers pair with the next source structural character after
                        // the previous one. If none remains, FindIndex returns -1, so this marker
                        // is skipped and the next search restarts at position 0.
                        trgStructuralTag = sourceSegment.FinalText.ToList<FormattedChar>().FindIndex(trgStructuralTag + 1,
                            c => c.IsStructuralTag);
                        sourceITagIndex = -1;
                        srcPos = trgStructuralTag;
                    }

                    // Only markers with a source counterpart get a rule and a check.
                    if (srcPos != -1)
                    {
                        before = SpaceUsage.Optional;
                        after = SpaceUsage.Optional;
                        // With the intelligent option on, open and close tags use fixed rules
                        // instead of the source spacing. Structural markers always have type
                        // Structural, so they take the source-derived branch.
                        if (conf.CheckSpaceOpenCloseTagIntelligently && tag.TagType == InlineTagTypes.Open)
                        {
                            // Open tag; space before, no space after
                            before = SpaceUsage.Space;
                            after = SpaceUsage.Forbiddeb;
                            type = tag.TagType;
                        }
                        else
                            if (conf.CheckSpaceOpenCloseTagIntelligently && tag.TagType == InlineTagTypes.Close)
                            {
                                // Close tag; no space before, space after
                                before = SpaceUsage.Forbiddeb;
                                after = SpaceUsage.Space;
                                type = tag.TagType;
                            }
                            else
                            {
                                // use the source to determine tag type
                                if (sourceITagIndex == -1)
                                    type = InlineTagTypes.Structural;
                                else
                                    type = sourceSegment.FinalITags[sourceITagIndex].TagType;

                                // don't check the first character before the tag and the first after the tag
                                if (srcPos != 0)
                                    before = GetUsage(sourceSegment, srcPos - 1, conf.TagsWhiteSpace, false);
                                else
                                    before = SpaceUsage.Optional;
                                // At either end of the source there is no neighbour, so that side
                                // stays Optional and CheckTag skips it. Otherwise GetUsage
                                // classifies the neighbour. For example, source "x<b> y" gives
                                // Forbiddeb before the tag and Space after it.
                                if (srcPos != (sourceSegment.FinalView.Length - 1))
                                    after = GetUsage(sourceSegment, srcPos + 1, conf.TagsWhiteSpace, true);
                                else
                                    after = SpaceUsage.Optional;
                            }
                        // The rule keeps the target tag's name for the messages, while the type
                        // and spacing come from the branch above.
                        TagSpaceRule rule = new TagSpaceRule(tag.Name, type, before, after);
                        CheckTag(ewr, conf, rule, tag, pos, targetSegment, targetWarnings);
                    }
                }
            }
        }

        private void CheckTag(ErrorWarningRecorder ewr, QAConfigurations config, TagSpaceRule rule, InlineTag currentTag, int pos, Segment targetSegment, bool[] targetWarnings)
        {
            string trgTagRuleName = rule.TagName;
            // check before the tag
            if (pos > 0 && rule.SpaceBefore != SpaceUsage.Optional)
            {
                // With the intelligent option on, a marker directly before this one ends the
                // before-check, so the spacing between adjacent tags is never judged.
                if (!config.CheckSpaceOpenCloseTagIntelligently || !targetSegment.FinalView[pos-1].IsMarker)
                {
                    char prevCh = targetSegment.FinalView[pos - 1].CharValue;
                    bool b, i, u, s, sup;
                    // The formatting of the neighbouring character is copied so that an inserted
                    // space keeps the surrounding bold, italic, underline, superscript or
                    // subscript state.
                    FormattedChar prevC = targetSegment.FinalView[pos - 1];
                    b = prevC.IsFmtBold;
                    i = prevC.IsFmtItalic;
                    u = prevC.IsFmtUnderline;
                    sup = prevC.IsFmtSuper;
                    s = prevC.IsFmtSub;

                    // The empty correction deletes the whitespace at pos - 1.
                    if (rule.SpaceBefore == SpaceUsage.Forbiddeb && CharType.IsWhiteSpace(prevCh))
                    {
                        AddWarning(ewr, 192, 5, new string[] { trgTagRuleName }, pos - 1, pos - 1, 1, Segment.Empty, 
                            targetSegment, targetWarnings);
                        targetWarnings[pos - 1] = true;
                    }
                    else
                        if (rule.SpaceBefore == SpaceUsage.Required && CharType.IsWhiteSpace(prevCh) && prevCh != '\u00A0')
                        {
                            SegmentBuilder correctionBuilder = new SegmentBuilder();
                            correctionBuilder.AppendChar('\u00A0', b, i, u, sup, s, null);
                            Segment correction  = correctionBuilder.ToSegment();
                            AddWarning(ewr, 194, 5, new string[] { trgTagRuleName }, pos - 1, pos - 1, 1, correction, 
                                targetSegment, targetWarnings);
                        }
                        else
                            if (rule.SpaceBefore == SpaceUsage.Required && prevCh != '\u00A0')
                            {
                                SegmentBuilder correctionBuilder = new SegmentBuilder();
                                correctionBuilder.AppendChar('\u00A0', b, i, u, sup, s, null);
                                if (currentTag.Name == "rentaZo")
                                    correctionBuilder.AppendStructuralTag(null);
                                else
                                    correctionBuilder.AppendInlineTag(currentTag);
                                Segment correction = correctionBuilder.ToSegment();
                                AddWarning(ewr, 196, 5, new string[] { trgTagRuleName }, pos - 1, pos, 1, correction,
                                    targetSegment, targetWarnings);
                            }
                            else
                                if (rule.SpaceBefore == SpaceUsage.Space && !CharType.IsWhitespaceOrPrePunctuation(prevCh))
                                {
                                    SegmentBuilder correctionBuilder = new SegmentBuilder();
                                    correctionBuilder.AppendChar(' ', b, i, u, sup, s, null);
                                    if (currentTag.Name == "rentaZo")
                                        correctionBuilder.AppendStructuralTag(null);
                                    else
                                        correctionBuilder.AppendInlineTag(currentTag);
                                    Segment correction = correctionBuilder.ToSegment();
                                    AddWarning(ewr, 190, 5, new string[] { trgTagRuleName }, pos - 1, pos, 1, correction,
                                        targetSegment, targetWarnings);
                                }
                }
            }

            // check after the tag
            if (pos < targetSegment.FinalView.Length - 1 && rule.SpaceAfter != SpaceUsage.Optional)
            {
                // The after-check runs only when a character follows the tag and the rule is not
                // Optional. It mirrors the before-check, with the marker test applied to pos + 1.
                if (!config.CheckSpaceOpenCloseTagIntelligently || pos >= targetSegment.FinalView.Length - 1 || !targetSegment.FinalView[pos + 1].IsMarker)
                {
                    char nextCh = targetSegment.FinalView[pos + 1].CharValue;
                    bool b, i, u, s, sup;
                    FormattedChar prevC = targetSegment.FinalView[pos + 1];
                    b = prevC.IsFmtBold;
                    i = prevC.IsFmtItalic;
                    u = prevC.IsFmtUnderline;
                    sup = prevC.IsFmtSuper;
                    s = prevC.IsFmtSub;

                    if (rule.SpaceAfter == SpaceUsage.Forbiddeb && CharType.IsWhiteSpace(nextCh))
                    {
                        // This skips a space that was already reported, for example by the
                        // before-check of a following tag. AddWarning tests the same flag as well.
                        if (!targetWarnings[pos + 1])
                        {
                            AddWarning(ewr, 193, 5, new string[] { trgTagRuleName }, pos + 1, pos + 1, 1, Segment.Empty,
                                targetSegment, targetWarnings);
                        }
                    }
                    else
                        if (rule.SpaceAfter == SpaceUsage.Required && CharType.IsWhiteSpace(nextCh) && nextCh != '\u00A0')
                        {
                            // The ordinary whitespace after the tag is replaced in place by a
                            // no-break space.
                            SegmentBuilder correctionBuilder = new SegmentBuilder();
                            correctionBuilder.AppendChar('\u00A0', b, i, u, sup, s, null);
                            Segment correction = correctionBuilder.ToSegment();
                            AddWarning(ewr, 195, 5, new string[] { trgTagRuleName }, pos + 1, pos + 1, 1, correction,
                                targetSegment, targetWarnings);
                        }
                        else
                            if (rule.SpaceAfter == SpaceUsage.Required && !IsOKNbspAfter(config.TagsWhiteSpace, targetSegment, pos + 1))
                            {
                                // A comma, a period or a whitespace tag may also follow in place
                                // of a no-break space. Otherwise the tag at pos is replaced by the
                                // tag followed by a no-break space.
                                SegmentBuilder correctionBuilder = new SegmentBuilder();
                                if (currentTag.Name == "rentaZo")
                                    correctionBuilder.AppendStructuralTag(b, i, u, sup, s, null);
                                else
                                    correctionBuilder.AppendInlineTag(currentTag);
                                correctionBuilder.AppendChar('\u00A0');
                                Segment correction = correctionBuilder.ToSegment();
                                AddWarning(ewr, 197, 5, new string[] { trgTagRuleName }, pos, pos, 1, correction,
                                    targetSegment, targetWarnings);
                            }
                            else
                                if (rule.SpaceAfter == SpaceUsage.Space && !IsOKSpaceAfter(config.TagsWhiteSpace, targetSegment, pos + 1))
                                {
                                    // The space insertion mirrors 190 on the after side: the tag
                                    // is replaced by the tag followed by a formatted space.
                                    SegmentBuilder correctionBuilder = new SegmentBuilder();
                                    if (currentTag.Name == "rentaZo")
                                        correctionBuilder.AppendStructuralTag(b, i, u, sup, s, null);
                                    else
                                        correctionBuilder.AppendInlineTag(currentTag);
                                    correctionBuilder.AppendChar(' ', b, i, u, sup, s, null);
                                    Segment correction = correctionBuilder.ToSegment();
                                    AddWarning(ewr, 191, 5, new string[] { trgTagRuleName }, pos, pos, 1, correction,
                                        targetSegment, targetWarnings);
                                }
                }
            }
        }

        /// <summary>
        /// warningPos is the position whose flag blocks duplicates. formattedPos and
        /// formattedLength are the target range that the correction replaces. They differ for
        /// insertions, where the flag sits on the neighbour and the replaced range is the tag
        /// itself.
        /// </summary>
        private void AddWarning(ErrorWarningRecorder ewr, int code, int categoryId, string[] messageArgs, int warningPos, int formattedPos, int formattedLength, Segment correction, 
            Segment targetSegment, bool[] targetWarnings)
        {
            if (targetWarnings[warningPos])
                return;

            ErrorWarningRecorderHelper.AddWarningUsingFinalPosition(ewr, targetSegment, code, categoryId, messageArgs, true, formattedPos, formattedLength,
                targetSegment.GetHashCode(), false, correction, false, false);
            // The position is marked only after recording, so the first warning at a position wins
            // and later ones are dropped.
            targetWarnings[warningPos] = true;
        }

        /// <summary>
        /// Classifies a source neighbour into the spacing the target must match. The no-break space
        /// is tested first because IsWhiteSpace can also accept it, and otherwise it would come
        /// back as Space.
        /// </summary>
        private SpaceUsage GetUsage(Segment segment, int formattedPos, List<string> tagsAsSpace, bool after)
        {
            char ch = segment.FinalView[formattedPos].CharValue;
            if (ch == '\u00A0')
                return SpaceUsage.Required;
            if (CharType.IsWhiteSpace(ch))
                return SpaceUsage.Space;
            // A comma or period right after a source tag yields Space. In the target,
            // IsOKSpaceAfter then accepts punctuation or whitespace there.
            if (after)
            {
                // Special if we're after the tag characters
                if (ch == ',' || ch == '.')
                    return SpaceUsage.Space;
            }
            // Check if it's a whitespace tag
            if (IsTagWhiteSpace(tagsAsSpace, segment, formattedPos))
                return SpaceUsage.Optional;
            return SpaceUsage.Forbiddeb;
        }

        /// <summary>
        /// True only when the position holds an inline tag whose name is in the configured list of
        /// tags treated as whitespace.
        /// </summary>
        private bool IsTagWhiteSpace(List<string> tagsAsWhitespace, Segment segment, int formattedPos)
        {
            if (segment.FinalView[formattedPos].IsInlineTag)
            {
                InlineTag tag = segment.FinalView.GetInlineTagAtPos(formattedPos);
                if (tagsAsWhitespace.Contains(tag.Name))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Target characters that satisfy a Required rule after a tag: a no-break space, a comma, a
        /// period, or a whitespace tag.
        /// </summary>
        private bool IsOKNbspAfter(List<string> tagsAsWhiteSpace, Segment segment, int formattedPos)
        {
            char ch = segment.FinalView[formattedPos].CharValue;
            if (ch == '\u00A0')
                return true;
            if (ch == ',')
                return true;
            if (ch == '.')
                return true;
            if (IsTagWhiteSpace(tagsAsWhiteSpace, segment, formattedPos))
                return true;
            return false;
        }

        /// <summary>
        /// Accepts more than IsOKNbspAfter: any whitespace or post-punctuation also satisfies a
        /// Space rule, in addition to every case accepted for a no-break space.
        /// </summary>
        private bool IsOKSpaceAfter(List<string> tagsAsWhiteSpace, Segment segment, int formattedPos)
        {
            char ch = segment.FinalView[formattedPos].CharValue;
            if (CharType.IsWhiteSpace(ch))
                return true;
            if (CharType.IsPostPunctuation(ch))
                return true;
            if (IsOKNbspAfter(tagsAsWhiteSpace, segment, formattedPos))
                return true;
            return false;
        }


    }
}
