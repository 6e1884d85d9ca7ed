using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.Visio
{
    /// <summary>
    /// Processes section texts in importing at section's level.
    /// Manages segmentation influencing metadata. Either returns:
    /// 1) a background section and an importing sections; 
    /// or 2) in case the import section text contains no
    /// translatable information, a simple background section text,
    /// which contains all the content of the original.
    /// </summary>
    internal class SectionTextManager
    {
        /// <summary>
        /// Section Text which we give to RentaZo for translation
        /// </summary>
        public TranslatableSection ImportSection;

        /// <summary>
        /// Section Text which contains stuff that should not be exposed to RentaZo in the exported file. Can be untranslatable content and tags with segmentation effect.
        /// </summary>
        public SectionText BackgroundRawText;

        /// <summary>
        /// Pattern used to mark segmentation labels in section background text
        /// </summary>
        private const string SegmentPartMarkerTextPattern = "MMQSP#{0}#";

        #region PROPERTIES
        /// <summary>
        /// Builds the background as plain text. It is meant only for a background that holds no
        /// tags, and it throws on the first char that has no character value.
        /// </summary>
        public string BackgroundPlainText
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (SectionChar schar in BackgroundRawText.Chars)
                {
                    if (schar.Char != null)
                    {
                        sb.Append(schar.Char.Value);
                    }
                    else
                    {
                        // this should not happen
                        throw new ApplicationException("This property should be asked for text that has no tags.");
                    }
                }
                return sb.ToString();
            }
        }


        /// <summary>
        /// Normalizes the tags before splitting so the split sees one tag form. The resulting
        /// background is then un-normalized so it matches the form of the shape text it came from.
        /// </summary>
        public SectionTextManager(SectionText rawShapeText, int firstAvailabelLabelId, VisioConfiguration config)
        {
            // The split reads only the normalized text. It runs before un-normalizing because it
            // fills BackgroundRawText.
            SectionText normalized = TagNormalizer.NormalizeTags(rawShapeText);
            splitNormalizedTextToImportAndBackground(firstAvailabelLabelId, config, normalized);
            BackgroundRawText = TagNormalizer.UnNormalizeTags(BackgroundRawText);
        }

        /// <summary>
        /// creates background and analyzable section text pair for segmentation influencing shapes
        /// </summary>
        /// <param name="firstLabelId"></param>
        /// <param name="config"></param>
        /// <param name="normalizedText"></param>
        private void splitNormalizedTextToImportAndBackground(int firstAvailabelLabelId, VisioConfiguration config, SectionText normalizedText)
        {
            // Text made only of tags and whitespace gets no ImportSection at all. Everything in it
            // goes to the background unchanged.
            if (checkIfSectionTextHasTranslatableContent(normalizedText))
            {
                // Starts with an empty source. Characters, inline tags and structural tags are
                // appended to it in document order as the loop walks the normalized text.
                ImportSection = new TranslatableSection(new SectionText(), null, SectionSegmentationMode.UseSegmentationMarkersFromUnitAndRegexBasedRules, SectionSplitJoinMode.Default, true);
                BackgroundRawText = new SectionText();
                SectionText startingWs = new SectionText();
                SectionText endingWs = new SectionText();
                // With the InlineTag paragraph option, whitespace is split only at the start and
                // end of the whole text, not at each paragraph break.
                Boolean ignorePbBreakingWS = config.ParagraphBreak == VisioConfiguration.ParagraphBreakHandling.InlineTag;
                // Under either segment-breaking inline option, a part-label list that becomes
                // empty while trailing labels are trimmed drops its whole meta.
                Boolean ignoreLbBreakingWS = (config.ParagraphBreak == VisioConfiguration.ParagraphBreakHandling.InlineTagAndSegmentBreak) || (config.LineBreak == VisioConfiguration.LineBreakHandling.InlineTagAndSegmentBreak);
                // Only under this option can a leading break fall into the background before any
                // source text exists.
                Boolean pbMeansPartEndingForEmptySegment = config.ParagraphBreak == VisioConfiguration.ParagraphBreakHandling.SegmentPartAndSegmentBreak;
                // Labels from this value up to firstAvailabelLabelId still wait to be added to a
                // meta. Both counters only ever grow.
                int firstLabelNotYetAddedToMeta = firstAvailabelLabelId;
                for (int i = 0; i < normalizedText.Chars.Count; i++)
                {
                    SectionChar c = normalizedText.Chars[i];
                    if (c.Char != null)
                    {
                        if (char.IsWhiteSpace(c.Char.Value))
                        {
                            // Whitespace is placed by its nearest non-whitespace neighbours. It
                            // may go to the source, to the background, or into the pending
                            // starting or ending whitespace.
                            handleWsBetweenParagrapBreaks(normalizedText, i, startingWs, endingWs, ignorePbBreakingWS);
                        }
                        else
                        {
                            ImportSection.Source.AppendString(c.Char.Value, c.FmtBold, c.FmtItalic, c.FmtUnderline, c.FmtSuper, c.FmtSub);
                        }
                    }
                    else if (c.ITag != null)
                    {
                        SectionTag tag = c.ITag;
                        switch (tag.Name)
                        {
                            case "pp":
                            case "tp":
                                {
                                    // Null when the tag is the last char. A pp right before a
                                    // break character is then decided on the tag alone.
                                    SectionChar nextC = i == (normalizedText.Chars.Count - 1) ? null : normalizedText.Chars[i + 1];
                                    addSegmentPartCreatingTagToBackground(ref firstAvailabelLabelId, ref firstLabelNotYetAddedToMeta, c, nextC);
                                    break;
                                }
                            case "cp":
                                {
                                    // A cp pair covering a whole segment part carries no
                                    // translatable position, so it goes to the background. Any
                                    // other cp stays inline in the source.
                                    if (isCpAtPositionSpanningFullSegmentPart(config, normalizedText, i))
                                    {
                                        BackgroundRawText.AppendITag(c.ITag, c.FmtBold, c.FmtItalic, c.FmtUnderline, c.FmtSuper, c.FmtSub);

                                    }
                                    else
                                    {
                                        ImportSection.Source.AppendITag(tag, c.FmtBold, c.FmtItalic, c.FmtUnderline, c.FmtSuper, c.FmtSub);
                                    }
                                    break;
                                }
                            case "mq:ch":
                                {
                                    // A break character that ends the text always goes to the
                                    // background. So does a paragraph break that comes before any
                                    // source text under SegmentPartAndSegmentBreak. A line
                                    // separator (U+2028) is never handled this way.
                                    if (i == (normalizedText.Chars.Count - 1) ||
                                        (ImportSection.Source.Chars.Count == 0 && pbMeansPartEndingForEmptySegment && tag.GetAttribute("val") != "\u2028"))
                                    {
                                        addSegmentPartCreatingTagToBackground(ref firstAvailabelLabelId, ref firstLabelNotYetAddedToMeta, c);
                                    }
                                    else
                                    {
                                        string tagValue = tag.GetAttribute("val");
                                        switch (tagValue)
                                        {
                                            case "\n":
                                            case "\r":
                                            case "\r\n":
                                                {
                                                    handleParagraphBreak(ref firstAvailabelLabelId, ref firstLabelNotYetAddedToMeta, config, c, tag, startingWs, endingWs);
                                                    // Whitespace collected so far now belongs to the
                                                    // meta just closed. The next segment starts with
                                                    // fresh buffers, except under InlineTag, where the
                                                    // buffers run across the whole text.
                                                    if (!ignorePbBreakingWS)
                                                    {
                                                        startingWs = new SectionText();
                                                        endingWs = new SectionText();
                                                    }
                                                    break;
                                                }
                                            case "\u2028":
                                                {
                                                    handleLineBreak(firstAvailabelLabelId, ref firstLabelNotYetAddedToMeta, config, c, tag, startingWs, endingWs);
                                                    // Only this line break option closes a meta, so only
                                                    // it starts fresh whitespace buffers.
                                                    if (config.LineBreak == VisioConfiguration.LineBreakHandling.InlineTagAndSegmentBreak)
                                                    {
                                                        startingWs = new SectionText();
                                                        endingWs = new SectionText();
                                                    }
                                                    break;


                                                }
                                            default:
                                                {
                                                    // A break character with any other value stays in
                                                    // the source as an inline tag.
                                                    ImportSection.Source.AppendITag(tag, c.FmtBold, c.FmtItalic, c.FmtUnderline, c.FmtSuper, c.FmtSub);
                                                    break;
                                                }
                                        }
                                    }

                                    break;
                                }
                            default:
                                {
                                    // Tags with other names are dropped. They reach neither the
                                    // source nor the background.
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // this should not happen
                        throw new Exception("There should be no structural tags in a normalized string.");
                    }
                }
                // Closes the last open segment part. If a label already closes it but the source
                // does not end with a structural tag, only the background marker for the current
                // label is written.
                if (!sectionClosedByLabel(firstAvailabelLabelId))
                {
                    addSegmentPartBreakAndIncreaseLabel(ref firstAvailabelLabelId, ref firstLabelNotYetAddedToMeta, startingWs, endingWs);
                }
                else if (!ImportSection.Source.Chars.Last().IsStructuralTag)
                {
                    BackgroundRawText.AppendString(string.Format(SegmentPartMarkerTextPattern, firstAvailabelLabelId), false, false, false, false, false);
                }
                // A trailing structural tag would give an empty last part. It is removed, and the
                // last segment end point moves back one char with it.
                if (ImportSection.Source.Chars.Last().IsStructuralTag)
                {
                    ImportSection.Source.Chars.RemoveAt(ImportSection.Source.Chars.Count - 1);
                    ImportSection.SourceSegEndPoints[ImportSection.SourceSegEndPoints.Count - 1] -= 1;
                    // End points that become equal after the move describe empty segments. They
                    // are removed from the end, together with the matching target end points,
                    // while at least one remains.
                    while (ImportSection.SourceSegEndPoints.Count > 1 && ImportSection.SourceSegEndPoints[ImportSection.SourceSegEndPoints.Count - 1] == ImportSection.SourceSegEndPoints[ImportSection.SourceSegEndPoints.Count - 2])
                    {
                        ImportSection.TargetSegEndPoints.RemoveAt(ImportSection.TargetSegEndPoints.Count - 1);
                        ImportSection.SourceSegEndPoints.RemoveAt(ImportSection.SourceSegEndPoints.Count - 1);
                    }
                    // Each structural tag left in the source closes one part. The last valid label
                    // is the first label plus that count. Example: first label 5 with two tags
                    // left gives 7.
                    int adjustment = ImportSection.Source.Chars.Count(x => x.IsStructuralTag);
                    int lastPartLabel = ImportSection.MetaList.First().PartLabels.First() + adjustment;
                    SectionMeta last = ImportSection.MetaList.Last();
                    // Labels above that value belong to no remaining part and are trimmed from the
                    // last meta.
                    while (last.PartLabels.Last() > lastPartLabel)
                    {
                        last.PartLabels.RemoveAt(last.PartLabels.Count - 1);
                        if (last.PartLabels.Count == 0 && ignoreLbBreakingWS)
                        {
                            ImportSection.MetaList.RemoveAt(ImportSection.MetaList.Count - 1);
                            break;
                        }
                    }
                }
            }
            else
            {
                //if there is no translatable content in the import section, we don't create an import section
                //we just add all the content to the background section
                BackgroundRawText = new SectionText();
                // Every char is copied with its formatting, so the background alone reproduces the
                // original text.
                foreach (SectionChar c in normalizedText.Chars)
                {
                    if (c.ITag != null)
                    {

                        BackgroundRawText.AppendITag(c.ITag, c.FmtBold, c.FmtItalic, c.FmtUnderline, c.FmtSuper, c.FmtSub);
                    }
                    else
                    {
                        BackgroundRawText.AppendString(c.Char.Value, c.FmtBold, c.FmtItalic, c.FmtUnderline, c.FmtSuper, c.FmtSub);
                    }
                }
            }

        }

        /// <summary>
        /// Processes white space between paragraph breaks based on Paragraph Break handling config options
        /// </summary>
        /// <param name="normalizedText"></param>
        /// <param name="indexOfWs"></param>
        /// <param name="ignorePbBreakingWS"></param>
        private void handleWsBetweenParagrapBreaks(SectionText normalizedText, int indexOfWs, SectionText startingWS, SectionText endingWS, Boolean pbIgnore)
        {
            // Both neighbours skip other whitespace. Only paragraph break tags and non-whitespace
            // characters count as neighbours.
            SectionChar nonwsCharBefore = theNonWSCharacterBeforeIndex(normalizedText, indexOfWs);
            SectionChar nonwsCharAfter = theNonWSCharacterAfterIndex(normalizedText, indexOfWs);
            SectionChar ws = normalizedText.Chars[indexOfWs];
            Boolean? beforeIsPB = isParagraphBreakCharacter(nonwsCharBefore);
            Boolean? afterIsPb = isParagraphBreakCharacter(nonwsCharAfter);

            // Under the segment-breaking options, whitespace next to a paragraph break is kept out
            // of the translatable text. Whitespace that opens or closes a paragraph goes into that
            // segment's starting or ending whitespace.
            if (!pbIgnore)
            {
                // Whitespace at the very start that leads straight into a paragraph break is kept
                // as background.
                if (nonwsCharBefore == null && afterIsPb == true)
                {
                    BackgroundRawText.AppendString(ws.Char.Value, ws.FmtBold, ws.FmtItalic, ws.FmtUnderline, ws.FmtSuper, ws.FmtSub);
                }
                else if ((nonwsCharBefore == null || beforeIsPB == true) && afterIsPb == false)
                {
                    startingWS.AppendString(ws.Char.Value, ws.FmtBold, ws.FmtItalic, ws.FmtUnderline, ws.FmtSuper, ws.FmtSub);
                }
                else if (beforeIsPB == false && (afterIsPb == true || afterIsPb == null))
                {
                    endingWS.AppendString(ws.Char.Value, ws.FmtBold, ws.FmtItalic, ws.FmtUnderline, ws.FmtSuper, ws.FmtSub);
                }
                else if (beforeIsPB == true && (afterIsPb == true || afterIsPb == null))
                {
                    BackgroundRawText.AppendString(ws.Char.Value, ws.FmtBold, ws.FmtItalic, ws.FmtUnderline, ws.FmtSuper, ws.FmtSub);
                }
                else if (beforeIsPB == false && afterIsPb == false)
                {
                    ImportSection.Source.AppendString(ws.Char.Value, ws.FmtBold, ws.FmtItalic, ws.FmtUnderline, ws.FmtSuper, ws.FmtSub);
                }
            }
            else
            {
                // Under InlineTag, only leading and trailing whitespace of the whole text is held
                // apart. Everything in between stays in the source.
                if (nonwsCharBefore == null)
                {
                    startingWS.AppendString(ws.Char.Value, ws.FmtBold, ws.FmtItalic, ws.FmtUnderline, ws.FmtSuper, ws.FmtSub);
                }
                else if (nonwsCharAfter == null)
                {
                    endingWS.AppendString(ws.Char.Value, ws.FmtBold, ws.FmtItalic, ws.FmtUnderline, ws.FmtSuper, ws.FmtSub);
                }
                else
                {
                    ImportSection.Source.AppendString(ws.Char.Value, ws.FmtBold, ws.FmtItalic, ws.FmtUnderline, ws.FmtSuper, ws.FmtSub);
                }
            }
        }

        /// <summary>
        /// Returns the first non WhiteSpace character (not pp/tp/\n/\r/\r\n) before the specified index
        /// </summary>
        /// <param name="normalizedText"></param>
        /// <param name="indexOfWs"></param>
        /// <returns></returns>
        private SectionChar theNonWSCharacterBeforeIndex(SectionText normalizedText, int indexOfWs)
        {
            SectionChar nonwsCharBefore = null;
            // Walks backwards and returns the nearest paragraph break or non-whitespace character.
            // Returns null when none is found.
            for (int i = indexOfWs - 1; i >= 0; i--)
            {
                SectionChar charBefore = normalizedText.Chars[i];
                if (isParagraphBreakCharacter(charBefore) == true || (charBefore.Char != null && !char.IsWhiteSpace(charBefore.Char.Value)))
                {
                    nonwsCharBefore = charBefore;
                    break;
                }
            }
            return nonwsCharBefore;
        }

        /// <summary>
        /// Returns the first non WhiteSpace character (not pp/tp/\n/\r/\r\n) after the specified index
        /// </summary>
        /// <param name="normalizedText"></param>
        /// <param name="indexOfWs"></param>
        /// <returns></returns>
        private SectionChar theNonWSCharacterAfterIndex(SectionText normalizedText, int indexOfWs)
        {
            for (int i = indexOfWs + 1; i < normalizedText.Chars.Count; i++)
            {
                SectionChar charAfter = normalizedText.Chars[i];
                // A tag that ends the text is never returned. Reaching it counts as having
                // nothing after the whitespace.
                if (i == (normalizedText.Chars.Count - 1) && charAfter.Char == null)
                {
                    return null;
                }
                if (isParagraphBreakCharacter(charAfter) == true || (charAfter.Char != null && !char.IsWhiteSpace(charAfter.Char.Value)))
                {
                    return charAfter;
                }
            }
            return null;
        }

        /// <summary>
        /// Checks if the SectionChar is pp/tp/\n/\r/\r\n
        /// </summary>
        /// <param name="sCh"></param>
        /// <returns></returns>
        private Boolean? isParagraphBreakCharacter(SectionChar sCh)
        {
            // Null means there is no neighbour at all. Callers compare with true and false
            // explicitly so that this third state is kept.
            if (sCh == null)
            {
                return null;
            }
            if (sCh.ITag != null && sCh.ITag.Name == "mq:ch")
            {
                string val = sCh.ITag.GetAttribute("val");
                if (val == "\n" || val == "\r" || val == "\r\n")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// checks if the Section Text contains any chars that are not pp/tp/ whitespace
        /// </summary>
        /// <param name="rawText"></param>
        /// <returns></returns>
        private Boolean checkIfSectionTextHasTranslatableContent(SectionText text)
        {
            // A non-tag char is assumed to carry a character value. Whitespace alone does not
            // count as translatable.
            return text.Chars.Any(c => c.ITag == null && !char.IsWhiteSpace(c.Char.Value));
        }

        /// <summary>
        /// Checks the position of the specified cp tag by searching for a pair in the specified location and checks if the next/previous tags around them are segment part breaking tags (space depends on parent element)
        /// </summary>
        /// <param name="config"></param>
        /// <param name="normalizedText"></param>
        /// <param name="i"></param>
        /// <returns></returns>
        private Boolean isCpAtPositionSpanningFullSegmentPart(VisioConfiguration config, SectionText normalizedText, int i)
        {
            Boolean answerIsYes = false;
            int index = findPairOfCpTag(normalizedText, i);
            int before = Math.Min(index, i);
            int after = Math.Max(index, i);
            // A cp spans a full part when the char before its opening tag and the char after its
            // closing tag are both part boundaries. The start and the end of the text also count
            // as boundaries.
            if (before == 0 || willCauseSegmentPart(normalizedText.Chars[before - 1], config))
            {
                if (after == normalizedText.Chars.Count - 1 || willCauseSegmentPart(normalizedText.Chars[after + 1], config))
                {
                    answerIsYes = true;
                }
            }
            return answerIsYes;
        }

        /// <summary>
        /// Have to check the type of parent element and its configuration, otherwise the inner space should be respected
        /// </summary>
        /// <param name="c"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        private Boolean willCauseSegmentPart(SectionChar c, VisioConfiguration config)
        {
            if (c.ITag == null)
            {
                return false;
            }
            SectionTag t = c.ITag;
            // pp and tp always start a new part. A paragraph break character does so only under
            // SegmentPartAndSegmentBreak.
            if (t.Name == "pp" || t.Name == "tp")
            {
                return true;
            }
            else if (t.Name == "mq:ch")
            {
                string tagValue = t.GetAttribute("val");
                if (tagValue == "\n" || tagValue == "\r" || tagValue == "\r\n")
                {
                    return config.ParagraphBreak == VisioConfiguration.ParagraphBreakHandling.SegmentPartAndSegmentBreak;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds matching cp tag for a cp open or close tag.
        /// </summary>
        /// <param name="normalizedText"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        private int findPairOfCpTag(SectionText normalizedText, int pos)
        {
            // An opening cp searches forward for a closing cp, and a closing cp searches backward
            // for an opening cp. The first match found is taken as its pair.
            switch (normalizedText.Chars[pos].ITag.TagType)
            {
                case SectionTag.Types.Open:
                    {
                        for (int i = pos + 1; i <= normalizedText.Length; i++)
                        {
                            if (isInlineTagWithNameAndType(normalizedText, i, "cp", SectionTag.Types.Close))
                            {
                                return i;
                            }
                        }
                        break;
                    }
                case SectionTag.Types.Close:
                    {
                        for (int i = pos - 1; i >= -1; i--)
                        {
                            if (isInlineTagWithNameAndType(normalizedText, i, "cp", SectionTag.Types.Open))
                            {
                                return i;
                            }
                        }
                        break;
                    }
                default:
                    // Only open or close cp tags are expected here.
                    throw new ArgumentException("Either open or close cp tag expected.");
            }
            throw new Exception("This should not happen.");
        }

        private static Boolean isInlineTagWithNameAndType(SectionText toNormalize, int postion, String tagname, SectionTag.Types type)
        {
            SectionChar chAtPos = toNormalize.Chars[postion];
            return chAtPos.ITag != null && chAtPos.ITag.Name == tagname && chAtPos.ITag.TagType == type;
        }

        /// <summary>
        /// It is a good thing that we do not have to care about the context (tp, path or xml part...) of the paragraphs since we can't ever have more than one at once.
        /// </summary>
        /// <param name="firstAvailabelLabelId"></param>
        /// <param name="firstLabelNotYetAddedToTheMeta"></param>
        /// <param name="c"></param>
        /// <param name="nextC"></param>
        private void addSegmentPartCreatingTagToBackground(ref int firstAvailabelLabelId, ref int firstLabelNotYetAddedToTheMeta, SectionChar c, SectionChar nextC = null)
        {
            // Emits a part marker only after real source content. An empty source, or one already
            // ending in a structural tag, gets no empty part.
            if (ImportSection.Source.Chars.Count > 0 && !ImportSection.Source.Chars.Last().IsStructuralTag)
            {
                // A pp directly followed by a break character adds no marker here, so that only
                // one marker is written for that break.
                if (nextC?.ITag?.Name != "mq:ch" || c.ITag.Name != "pp")
                {
                    //add structural tag with label id to Import Text and also add the corresponding SegmentPartMarker to background
                    BackgroundRawText.AppendString(string.Format(SegmentPartMarkerTextPattern, firstAvailabelLabelId), false, false, false, false, false);
                    ImportSection.Source.AppendStructuralTag(false, false, false, false, false);
                    //because a segment was closed by this label we have to increase the label id and also the lastLabelToBeAdded
                    firstAvailabelLabelId += 1;
                    // When the last segment end point falls on the new structural tag, that
                    // segment is already closed. The first label not yet in a meta therefore moves
                    // past this label.
                    if (ImportSection.SourceSegEndPoints.Count > 0 && ImportSection.SourceSegEndPoints.Last() == ImportSection.Source.Length - 1)
                    {
                        firstLabelNotYetAddedToTheMeta += 1;
                    }
                }
            }

            // The tag itself always stays in the background, whether or not a marker was written.
            BackgroundRawText.AppendITag(c.ITag, c.FmtBold, c.FmtItalic, c.FmtUnderline, c.FmtSuper, c.FmtSub);

        }

        /// <summary>
        /// Specific rules for paragraph breaking for the ParagraphBreak Configuration options
        /// </summary>
        /// <param name="firstAvailabelLabelId"></param>
        /// <param name="firstLabelNotYetAddedToTheMeta"></param>
        /// <param name="config"></param>
        /// <param name="c"></param>
        private void handleParagraphBreak(ref int firstAvailabelLabelId, ref int firstLabelNotYetAddedToTheMeta, VisioConfiguration config, SectionChar c, SectionTag tag, SectionText startingWs, SectionText endingWs)
        {
            switch (config.ParagraphBreak)
            {
                case VisioConfiguration.ParagraphBreakHandling.SegmentPartAndSegmentBreak:
                    {
                        // Writes a marker and starts a new meta only if the current part is not
                        // already closed. Two breaks in a row therefore add one marker, not two.
                        if (!sectionClosedByLabel(firstAvailabelLabelId))
                        {
                            addSegmentPartBreakAndIncreaseLabel(ref firstAvailabelLabelId, ref firstLabelNotYetAddedToTheMeta, startingWs, endingWs);
                        }
                        // The break itself is untranslatable under this option and is kept in the
                        // background after the marker.
                        BackgroundRawText.AppendITag(tag, c.FmtBold, c.FmtItalic, c.FmtUnderline, c.FmtSuper, c.FmtSub);
                        break;
                    }
                case VisioConfiguration.ParagraphBreakHandling.InlineTagAndSegmentBreak:
                    {
                        // The break stays inline in the source and also closes the segment. No new
                        // label is used because no structural tag is added.
                        ImportSection.Source.AppendITag(tag, c.FmtBold, c.FmtItalic, c.FmtUnderline, c.FmtSuper, c.FmtSub);
                        addNewMetaToSection(ref firstAvailabelLabelId, ref firstLabelNotYetAddedToTheMeta, false, startingWs, endingWs);
                        break;
                    }
                case VisioConfiguration.ParagraphBreakHandling.InlineTag:
                    {
                        ImportSection.Source.AppendITag(tag, c.FmtBold, c.FmtItalic, c.FmtUnderline, c.FmtSuper, c.FmtSub);
                        break;
                    }
                default:
                    {
                        break;
                    }

            }
        }

        /// <summary>
        /// Segment breaking effect of both the SegmentPartAndSegmentBreak paragraph handling option and segPartMarkers
        /// </summary>
        /// <param name="firstAvailabelLabelId"></param>
        /// <param name="firstLabelNotYetAddedToTheMeta"></param>
        private void addSegmentPartBreakAndIncreaseLabel(ref int firstAvailabelLabelId, ref int firstLabelNotYetAddedToTheMeta, SectionText startingWs, SectionText endingWs)
        {
            Boolean wasLabelIncreaseNeeded = false;
            // The label is used, and must be increased afterwards, only when a structural tag was
            // actually appended.
            if (ImportSection.Source.Chars.Count > 0 && !ImportSection.Source.Chars.Last().IsStructuralTag)
            {
                BackgroundRawText.AppendString(string.Format(SegmentPartMarkerTextPattern, firstAvailabelLabelId), false, false, false, false, false);
                ImportSection.Source.AppendStructuralTag(false, false, false, false, false);
                wasLabelIncreaseNeeded = true;
                if (ImportSection.SourceSegEndPoints.Count > 0 && ImportSection.SourceSegEndPoints.Last() == ImportSection.Source.Length - 1)
                {
                    firstLabelNotYetAddedToTheMeta += 1;
                }
            }
            addNewMetaToSection(ref firstAvailabelLabelId, ref firstLabelNotYetAddedToTheMeta, wasLabelIncreaseNeeded, startingWs, endingWs);
        }

        /// <summary>
        /// Adds new metadata to the import section
        /// </summary>
        /// <param name="firstAvailabelLabelId"></param>
        /// <param name="firstLabelNotYetAddedToMeta"></param>
        /// <param name="labelincreaseNedded"></param>
        private void addNewMetaToSection(ref int firstAvailabelLabelId, ref int firstLabelNotYetAddedToMeta, Boolean labelincreaseNedded, SectionText startingWs = null, SectionText endingWs = null)
        {
            // The new meta's segment starts at the current end of the source.
            SectionMeta newMeta = ImportSection.CreateNewMeta(false, ImportSection.Source.Length, 0, SectionSegmentationMode.FromTranslationSection, SectionSplitJoinMode.FromTranslationSection);
            if (startingWs != null)
            {
                newMeta.StartingWs = startingWs;
            }
            if (endingWs != null)
            {
                newMeta.EndingWs = endingWs;
            }
            // Inclusive range. Example: with 3 as the first pending label and 5 as the first
            // available label, the meta gets labels 3, 4 and 5.
            for (int i = firstLabelNotYetAddedToMeta; i <= firstAvailabelLabelId; i++)
            {
                newMeta.PartLabels.Add(i);
            }
            if (labelincreaseNedded)
            {
                firstAvailabelLabelId += 1;
            }
            // All labels up to the current one are now assigned. Pending starts again from the
            // current available label.
            firstLabelNotYetAddedToMeta = firstAvailabelLabelId;

        }

        /// <summary>
        /// Checks if a segment is closed by a label either because it was added to a newly created metadata or because the last metadata contained it.
        /// </summary>
        /// <param name="firstAvailabelLabelId"></param>
        /// <returns></returns>
        private Boolean sectionClosedByLabel(int firstAvailabelLabelId)
        {
            if (ImportSection.SourceSegEndPoints.Count == 0)
            {
                return false;
            }
            // The current part is closed only if the last meta already holds the previous label or
            // a later one, and the last segment ends exactly at the end of the source.
            if (ImportSection.MetaList.Last().PartLabels.Last() < firstAvailabelLabelId - 1)
            {
                return false;
            }
            if (ImportSection.SourceSegEndPoints.Last() != ImportSection.Source.Length)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Specific rules of handling line breaks for the LineBreak Configuration options
        /// </summary>
        /// <param name="firstAvailabelLabelId"></param>
        /// <param name="firstLabelNotYetAddedToTheMeta"></param>
        /// <param name="config"></param>
        /// <param name="c"></param>
        private void handleLineBreak(int firstAvailabelLabelId, ref int firstLabelNotYetAddedToTheMeta, VisioConfiguration config, SectionChar c, SectionTag tag, SectionText startingWs, SectionText endingWs)
        {
            switch (config.LineBreak)
            {
                case VisioConfiguration.LineBreakHandling.Ignore:
                    {
                        // A line break becomes one space, but only after real content. A leading
                        // break, or one right after a part end, is dropped.
                        if (ImportSection.Source.Chars.Count > 0 && !ImportSection.Source.Chars.Last().IsStructuralTag)
                        {
                            ImportSection.Source.AppendString(" ", c.FmtBold, c.FmtItalic, c.FmtUnderline, c.FmtSuper, c.FmtSub);
                        }
                        break;
                    }
                case VisioConfiguration.LineBreakHandling.InlineTag:
                    {
                        ImportSection.Source.AppendITag(tag, c.FmtBold, c.FmtItalic, c.FmtUnderline, c.FmtSuper, c.FmtSub);
                        break;
                    }
                case VisioConfiguration.LineBreakHandling.InlineTagAndSegmentBreak:
                    {
                        ImportSection.Source.AppendITag(tag, c.FmtBold, c.FmtItalic, c.FmtUnderline, c.FmtSuper, c.FmtSub);
                        // The label is passed by value, so a new meta here never moves the
                        // caller's label counter.
                        addNewMetaToSection(ref firstAvailabelLabelId, ref firstLabelNotYetAddedToTheMeta, false, startingWs, endingWs);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }


        /// <summary>
        /// Create a simple possibly import section text in the form of MMQSP#{firstAvailabelLabelid}#
        /// </summary>
        /// <param name="text">Background string without tags</param>
        /// <param name="firstAvailabelLabelId"></param>
        public SectionTextManager(string text, int firstAvailabelLabelId)
        {
            // Each character of the plain string becomes one char of the source.
            SectionText normalizedText = new SectionText();
            foreach (char ch in text)
            {
                normalizedText.AppendString(ch.ToString(), false, false, false, false, false);
            }

            ImportSection = new TranslatableSection(normalizedText, null, SectionSegmentationMode.UseSegmentationMarkersFromUnitAndRegexBasedRules, SectionSplitJoinMode.Default, true);

            // One meta holding only this label covers the whole string. The background is just the
            // marker for that label.
            int lastNdx = firstAvailabelLabelId;
            addNewMetaToSection(ref firstAvailabelLabelId, ref lastNdx, false);

            BackgroundRawText = new SectionText();
            // Example: label 7 gives the background "MMQSP#7#".
            string replacement = string.Format(SegmentPartMarkerTextPattern, firstAvailabelLabelId);
            foreach (char ch in replacement)
            {
                BackgroundRawText.AppendString(ch.ToString(), false, false, false, false, false);
            }
        }

        /// <summary>
        /// Create background text based on the output and the translated text of the shape.
        /// </summary>
        /// <param name="normalizedText"></param>
        /// <param name="translatableSection"></param>
        public SectionTextManager(SectionText rawText, TranslatableSection translatableSection)
        {
            SectionText normalized = TagNormalizer.NormalizeTags(rawText);
            // Marker positions are found in the normalized text. The merged result is
            // un-normalized afterwards.
            mergeTranslationIntoBacgroundRawText(normalized, translatableSection.Target, translatableSection.MetaList);
            BackgroundRawText = TagNormalizer.UnNormalizeTags(BackgroundRawText);
        }

        /// <summary>
        /// Create background text based on the output text of a simple single string shape and the translated text of the shape.
        /// </summary>
        /// <param name="rawText"></param>
        /// <param name="translatableSection"></param>
        /// <param name="warnings"></param>
        public SectionTextManager(String rawText, TranslatableSection translatableSection, ExportWarningSet warnings)
        {
            SectionText noTagsNormalizedText = new SectionText();
            // Only plain characters of the target are kept. Every tag or formatted char logs a
            // warning, once for each such char.
            foreach (SectionChar c in translatableSection.Target.Chars)
            {
                if (c.Char != null)
                {
                    noTagsNormalizedText.AppendString(c.Char.Value.ToString(), false, false, false, false, false);
                }
                // A formatted char is still copied as a plain char. Only the formatting is lost.
                if (c.Char == null || c.FmtAny)
                {
                    warnings.LogFormattingOrTagsFoundInPlaintextLocation();
                }
            }
            SectionText normalized = new SectionText();
            // The raw string holds no tags, so the whole string is appended as plain characters.
            normalized.AppendString(rawText, false, false, false, false, false);
            mergeTranslationIntoBacgroundRawText(normalized, noTagsNormalizedText, translatableSection.MetaList);
            BackgroundRawText = TagNormalizer.UnNormalizeTags(BackgroundRawText);
        }

        #endregion //PROPERTIES

        #region INTERFACE_METHODS

        public void AddCommentToImportSection(string commentToAdd, RentaZo.CoreStructures.CommentCategory category)
        {
            // Null or empty comments are ignored. Any other comment is added to every meta of the
            // import section.
            if (!String.IsNullOrEmpty(commentToAdd))
            {
                foreach (SectionMeta m in ImportSection.MetaList)
                {
                    m.AddComment(new RentaZo.CoreStructures.Comment(
                    commentToAdd,
                    "Vendor",
                    new Bridarix.Utils.TimeStamp(DateTime.Now),
                    (byte)category,
                    RentaZo.CoreStructures.CommentOrigin.User,
                    RentaZo.CoreStructures.CommentAppliesTo.Target));
                }
            }
        }
        #endregion INTERFACE_METHODS
        #region UTILITES

        /// <summary>
        /// Merges the wrappers of the original section to the received translation. After replacing the segmentbreak marker id-s with their translation values, the sosurce parts of the wrappers are discarded. If a label was needed to merge at a position where the wrapper had 0 segments the labels before the position were merged before, as if this wrapper never existed. It can not happen that we have to merge labels from the end, but not having translation becauseof the above mentioned wherewithall.
        /// </summary>
        /// <param name="mergeBaseText"></param>
        /// <param name="toMergeText"></param>
        /// <param name="metaList"></param>
        private void mergeTranslationIntoBacgroundRawText(SectionText mergeBaseText, SectionText toMergeText, List<SectionMeta> metaList)
        {
            // Only BackgroundRawText is used after a merge.
            ImportSection = null;                           //not needed
            MatchCollection labelLocations = findLocationsToBeReplaced(mergeBaseText);//find all locations where we have to use the translated part
            SectionText mergedText = new SectionText();                         //field of the merged str * tags list
            // Builds the result from back to front by always inserting at position 0. Each step
            // first adds the background that follows a marker and then the translation that
            // replaces it.
            for (int j = labelLocations.Count - 1; j >= 0; j--)                     //start with the latest locations (if a translation was shorter than the sourcetext more would have to be merged from the back)
            {
                Match mLabel = labelLocations[j];
                int startindex = mLabel.Index + mLabel.Length;
                // The tail after the last marker runs to the end of the text. Any other tail stops
                // just before the next marker.
                int endindex = (j < (labelLocations.Count - 1)) ? labelLocations[j + 1].Index - 1 : mergeBaseText.Length - 1;
                for (int i = endindex; i >= startindex; i--)            //rest of the text before matchgroup
                {
                    mergedText.Chars.Insert(0, mergeBaseText.Chars[i]);
                }

                // Strips the marker text to get the id. Example: "MMQSP#12#" gives 12.
                int labelToReplace = int.Parse(mLabel.Value.Replace("MMQSP#", "").Replace("#", ""));    // parse the id of the segment in question
                SectionText transSeg = getTranslationForLabel(toMergeText, metaList, labelToReplace);   //split the translation to the correct segments
                for (int i = transSeg.Length - 1; i >= 0; i--)          //traslated somewhere in front of the part
                {
                    mergedText.Chars.Insert(0, transSeg.Chars[i]);
                }
            }
            // Background before the first marker is added last, so it ends up at the front. With
            // no markers, the whole base text is copied unchanged.
            int start = 0;      //add text at the beginning
            int end = (labelLocations.Count > 0) ? labelLocations[0].Index - 1 : mergeBaseText.Length - 1;
            for (int i = end; i >= start; i--)
            {
                mergedText.Chars.Insert(0, mergeBaseText.Chars[i]);
            }

            BackgroundRawText = mergedText;
        }

        /// <summary>
        /// Returns the corresponding translation for a segment
        /// </summary>
        /// <param name="target"></param>
        /// <param name="metaList"></param>
        /// <param name="labelIdToReplace"></param>
        /// <returns></returns>
        private SectionText getTranslationForLabel(SectionText target, List<SectionMeta> metaList, int labelIdToReplace)
        {
            // Counts the labels below the requested one, taking only labels that rise in list
            // order. That count is the number of structural tags to skip in the target.
            int segmentsToSkip = 0;     // tagposition is the nth tag in the target, n = tagsToSkip
            int lastLabel = int.MinValue;
            for (int i = 0; i < metaList.Count; i++)
            {
                for (int j = 0; j < metaList[i].PartLabels.Count; j++)
                {
                    if (metaList[i].PartLabels[j] > lastLabel && metaList[i].PartLabels[j] < labelIdToReplace)
                    {
                        lastLabel = metaList[i].PartLabels[j];
                        segmentsToSkip++;
                    }
                }
            }
            int tagCounter = 0;         //find the tag in the translation
            int index = 0;
            // Skips that many structural tags. The translation for the label runs from there up to
            // the next structural tag or to the end.
            while (tagCounter < segmentsToSkip)
            {
                if (target.Chars[index].IsStructuralTag) tagCounter++;
                index++;
            }
            SectionText trans = new SectionText();   //text to insert
            for (; index < target.Chars.Count; index++)
            {
                if (target.Chars[index].IsStructuralTag) break;
                trans.Chars.Add(target.Chars[index]);
            }
            return trans;
        }

        /// <summary>
        /// returns everywhere in the text where we have to write an importsection part in the background
        /// </summary>
        /// <param name="rawText"></param>
        /// <returns></returns>
        private static MatchCollection findLocationsToBeReplaced(SectionText rawText)
        {
            StringBuilder joinedPlainText = new StringBuilder();
            foreach (SectionChar sch in rawText.Chars)
            {
                if (sch.Char != null)
                {
                    joinedPlainText.Append(sch.Char.Value);
                }
                else
                {
                    // Each tag stands in as a single 'x', so match indexes line up with char
                    // indexes. Example: a tag followed by "MMQSP#3#" gives a match at index 1.
                    joinedPlainText.Append('x');
                }
            }
            MatchCollection mCol = SegmentPartMarkerRegex.Matches(joinedPlainText.ToString());
            return mCol;
        }

        /// <summary>
        /// Used to identify a segment break in a backgroundtext
        /// </summary>
        private static Regex SegmentPartMarkerRegex = new Regex("MMQSP#\\d+#");

        #endregion //UTILITES
    }
}
