/*
 * Writes a segmented XML-family document back out as text. The file-based ExportDocument opens the
 * stored segment file, picks an output encoding and passes both streams to the reader/writer
 * overload of ExportDocument, deleting the target if anything throws. MakeExportValue rebuilds the
 * output for one segment part. It walks segments and their tag lists from the position held in
 * ExportSegmentIndices, mixing plain text, inline tags, track-changes tags and Leverage processing
 * instructions. Text runs go through GetFormatedOutput, which for office-style types calls
 * AddFormatingTagsToExportString per character to open and close formatting tags in a fixed
 * nesting order. FormattingFlags is shared state across these calls: it records which formatting
 * tags are open in the output, and CloseFormatingsInOutput closes them and clears the flags at
 * each segment boundary.
 */
using System;
using Bridarix.Utils;
using System.Text;
using RentaZo.CoreStructures;
using System.Collections.Generic;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.XmlUtils;
using System.Linq;
using System.Diagnostics;
using System.IO;

namespace RentaZo.DocConverters.XML
{
    /// <summary>
    /// Main class representing the XML converter
    /// </summary>
    public partial class XMLConverter : CharacterBasedConverterBase, IDocumentExaminer
    {
        #region Export-export helper methods
        /// <summary>
        /// Produces the output text for segment part number indices.SegmentPartIdx, starting at the
        /// segment, tag-list entry and character held in indices and advancing those indices in
        /// place. It first finds the last tag-list entry that still belongs to this part, which may
        /// lie in a later segment. Then it writes everything up to that entry, and finally steps
        /// past the part marker itself. In the sinsidetagtag state the result is also passed
        /// through TransformPIAttributeAtExport; groupOfLabels and tcRelatedNames are only
        /// forwarded to XMLTrackChangesHelper.
        /// </summary>
        string MakeExportValue(ExSegmentCollection segmentedText,
            ExTranslationStatusCollection status,
            ExportSegmentIndices indices,
            XmlConverterStates s,
            CodePageDetector cpdetector,
            FormattingFlags formatting,
            TrackChangesTagAndAttrNames tcRelatedNames,
            List<int> groupOfLabels
            )
        {
            bool bbold, bitalic, bunderline;
            StringBuilder ret = new StringBuilder();
            string add = null;

            int startIdx = indices.SegmentedTextIdx; // We keep track of where the segment was started for Leverage export.

            // ssegmentidx and ssegpartidx are the cursor of the first scan; after it they are
            // overwritten with the end position of the part.
            int ssegmentidx = indices.SegmentedTextIdx;
            int ssegpartidx = indices.SegmentPartListIdx;

            //we skip zero-length segments in tagLists
            //but we need the info that these zero-length segments have to take part
            //in the output, since their TrackChangesTags don't influence on the text
            int vsegmentedTextIdx = indices.SegmentedTextIdx;
            // The v-position remembers the last tag-list entry found to belong to this part; it
            // starts at the current position, so the end equals the start when no matching part
            // marker follows.
            int vsegpartidx = indices.SegmentPartListIdx;

            // The scan starts from the index SkipAttVals returns rather than the raw index; the
            // same is done each time the scan moves on to the next segment.
            ssegmentidx = SkipAttVals(segmentedText, ssegmentidx);

            // bstop becomes true once a part marker of another part is found; running out of
            // segments ends the scan with it still false.
            bool bstop = false;

            while (!bstop)
            {
                //parts can begin or end inside another parts! (eg. when a tag begins inside a change-tracked chunk
                //and ends inside another one)
                //so we might need to skip some parts, but only by reading them -- we still have to see the content they
                //had when the document was exported
                while (ssegpartidx < segmentedText[ssegmentidx].Tags.Count)
                {
                    // Only ExSegmentPart entries are compared; every other tag-list entry is
                    // passed over.
                    ExSegmentPart ssp = segmentedText[ssegmentidx].Tags[ssegpartidx] as ExSegmentPart;
                    if (ssp != null)
                    {
                        string partid = ssp.PartID;
                        // Trailing letters are stripped before the comparison, so a PartID such as
                        // "3b" is compared as "3".
                        while (Char.IsLetter(partid[partid.Length - 1]))
                            partid = partid.Remove(partid.Length - 1);
                        // The first part marker with a different number ends the scan, leaving the
                        // v-position on the last marker of this part.
                        if (partid.CompareTo(indices.SegmentPartIdx.ToString()) != 0)
                        {
                            bstop = true;
                            break;
                        }
                        vsegmentedTextIdx = ssegmentidx;
                        vsegpartidx = ssegpartidx;
                        ssegpartidx++;
                    }
                    else
                    {
                        ssegpartidx++;
                    }
                }

                if (!bstop)
                {
                    // No foreign part marker was found in this segment, so the scan goes on at
                    // entry 0 of the next one; running past the last segment ends it with the last
                    // match as the end.
                    ssegmentidx++;
                    ssegpartidx = 0;
                    ssegmentidx = SkipAttVals(segmentedText, ssegmentidx);
                    if (ssegmentidx >= segmentedText.Count)
                    {
                        break;
                    }
                }
            }

            //this is neccessary to get tagTS from (tagR and tagD) into the export output

            ssegmentidx = vsegmentedTextIdx;
            // From here ssegmentidx and ssegpartidx mean the end position of the part; the loop
            // below writes content until indices reach it.
            ssegpartidx = vsegpartidx;

            // stp maps text positions to the tag-inclusive positions used by change-track ranges.
            // It starts at the tag-list index already passed, grows by one for each inline tag
            // handled and is reset to 0 in a new segment; for example, a range starting at 12 with
            // stp 2 maps to text position 10.
            int stp = indices.SegmentPartListIdx;  // segment part
            int v = -1;                            // last segment index
            // vchar is the text position from which the next change-track tag is searched; it
            // moves to each change-track boundary handled and is reset with the segment.
            int vchar = indices.LastCharIdx;       // last char index
            //we collect the hierarchical order of TrackChanges-tags in a list
            ////we remove deletion tags when a second insertion comes along so we can't just return with the last one
            List<ChangeTrackTagInfo> changeTrackTagList = new List<ChangeTrackTagInfo>();

            // At the end position the loop still runs while the current segment carries
            // change-track info, so pending change-track tags there can be written before the
            // break below.
            while (indices.SegmentedTextIdx != ssegmentidx
                || indices.SegmentPartListIdx != ssegpartidx
                || segmentedText[indices.SegmentedTextIdx].HasChangeTrackInfo)
            {
                // In the sinsidetagtag state the current segment's tracked changes are accepted
                // before anything is read from it, passing that segment's status when status is
                // not null.
                if (s == XmlConverterStates.sinsidetagtag)
                {
                    segmentedText[indices.SegmentedTextIdx].AcceptTrackChanges(status?[indices.SegmentedTextIdx]);
                }

                ExSegment es = segmentedText[indices.SegmentedTextIdx];
                // Overlapping deletion ranges are split once per segment, the first time the loop
                // reaches it; v starts at -1, so the first segment is always processed.
                if (v != indices.SegmentedTextIdx)
                {
                    XMLTrackChangesHelper.SplitOverlappingDeletionRanges(es);
                }

                v = indices.SegmentedTextIdx;

                // vsplitidx is the text position of the current tag-list entry; text is written up
                // to the earlier of this and the next change-track boundary.
                int vsplitidx = es.Tags[indices.SegmentPartListIdx].pos;

                // The search starts at the tag-inclusive position vchar + stp and gets the
                // change-track tags already handled in this segment through changeTrackTagList.
                ChangeTrackTagInfo nextCTTagInfo = 
                    XMLTrackChangesHelper.GetNextChangeTrackTagInfo(es, vchar + stp, changeTrackTagList);

                // At the end position the loop stops once no change-track tag is left, so the end
                // entry itself is handled after the loop rather than inside it.
                if (indices.SegmentedTextIdx == ssegmentidx &&
                    indices.SegmentPartListIdx == ssegpartidx &&
                    nextCTTagInfo == null)
                {
                    break;
                }

                // A Leverage segment-start PI is written when the walk stands at entry 0 and
                // character 0 of a segment, and only when both Leverage options and status are
                // present.
                if (leverageExportOptions != null && status != null && indices.SegmentPartListIdx == 0 && indices.LastCharIdx == 0)
                {
                    LeverageInfoGenerator.AppendSegmentStartPI(ret, startIdx, status[startIdx], segmentedText[startIdx].ContainsOnlyTags());
                }

                //if nextchangetrackTagInfo is an open-tag, then split less if we have to (add extra offset according to added open-tags)
                int nextCTTagSplitIdx = 
                    nextCTTagInfo == null 
                    ? int.MaxValue 
                    : (nextCTTagInfo.IsOpen ? nextCTTagInfo.ChangeTrackRange.Start.Value : nextCTTagInfo.ChangeTrackRange.Range.End.Value) - stp;
                // use the earlier pos to split
                int spos = Math.Min(vsplitidx, nextCTTagSplitIdx); 
                // When the change-track boundary comes at or before the current tag, this
                // iteration handles the boundary and the tag waits. Example: stp 2, an open range
                // starting at 12 and the tag at 15 give a split index of 10 and spos 10, so text
                // up to 10 is written and then the change-track tag. With no change-track tag the
                // split index is int.MaxValue and the tag always comes first.
                bool hasTagBeforeChangeTrackRange = nextCTTagSplitIdx <= vsplitidx;
                //we decide which parts to write and which to keep for later iterations and if the current tag is at the border of a TrackChangesRange or inside one
                bool toWrite = XMLTrackChangesHelper.IsChangeTrackRangeTagWriteNeeded(
                    segmentedText, nextCTTagInfo, indices, groupOfLabels, 
                    hasTagBeforeChangeTrackRange, spos + stp);

                // Text from LastCharIdx to the split point is written with formatting, and
                // LastCharIdx then moves to the split so the next iteration continues from there.
                string txt = es.Text.Substring(indices.LastCharIdx, spos - indices.LastCharIdx);
                add = GetFormatedOutput(txt, indices.LastCharIdx,
                    es, s, cpdetector, formatting);
                ret.Append(add);
                indices.LastCharIdx = spos;
                //tags, open and closed in the TS-range should not be written to output -- these are the garbage tracked chunks
                //we write a special tag to the output for them realting to td or tr
                if (hasTagBeforeChangeTrackRange)
                {
                    // Written or not, the info goes into changeTrackTagList and vchar moves to its
                    // boundary; the indices are not advanced, so the next iteration looks at the
                    // same tag-list entry again.
                    if (toWrite)
                    {
                        // The indices record the segment and the tag-inclusive position of the
                        // last change-track tag written.
                        ret.Append(XMLTrackChangesHelper.TrackChangesTagToString(nextCTTagInfo, tcRelatedNames, filetype));
                        indices.LastTrackChangesTagSegmentIdx = indices.SegmentedTextIdx;
                        indices.LastTrackChangesTagCharIdxInTextWithTags = nextCTTagSplitIdx + stp;
                    }
                    changeTrackTagList.Add(nextCTTagInfo);
                    //important to keep this value
                    vchar = nextCTTagSplitIdx;
                }
                else
                {
                    // Only ExITag entries produce output here; a part marker passes through with
                    // nothing written and stp unchanged.
                    ExITag tag = segmentedText[indices.SegmentedTextIdx].Tags[indices.SegmentPartListIdx] as ExITag;
                    if (tag != null)
                    {
                        // Leverage PIs are not exported.
                        string val = this.TagToString(tag, segmentedText, indices.SegmentedTextIdx);
                        // In ODT output, open u, i and b tags may be closed before an hlink tag
                        // and reopened right after it; every other tag is written unchanged.
                        if(filetype == XmlType.odt)
                        {
                            // For an opening hlink, the matching close is the first later hlink
                            // close in the same segment's tag list.
                            if(tag.Name == "hlink" && tag.Type == ExITagType.Open)
                            {
                                bool addslashu = false;
                                bool addslashi = false;
                                bool addslashb = false;

                                ExITag closetag = null;
                                for(int i = indices.SegmentPartListIdx + 1; i< segmentedText[indices.SegmentedTextIdx].Tags.Count; i++)
                                {
                                    ExITag secondtag = segmentedText[indices.SegmentedTextIdx].Tags[i] as ExITag;
                                    if(secondtag != null && secondtag.Name == "hlink" && secondtag.Type == ExITagType.Close)
                                    {
                                        closetag = secondtag;
                                        break;
                                    }
                                }

                                if(closetag != null)
                                {
                                    // bbold, bunderline and bitalic tell whether each format
                                    // covers the whole linked text between the open and close tag
                                    // positions.
                                    segmentedText[indices.SegmentedTextIdx].GetFormattingAtRange(tag.pos, closetag.pos - tag.pos, out bbold, out bunderline, out bitalic, out _, out _);
                                    bool cbold, citalic, cunderline;
                                    cbold = citalic = cunderline = false;
                                    //appears not be possible
                                    if(closetag.pos < segmentedText[indices.SegmentedTextIdx].Text.Length + 1)
                                    {
                                        // The formatting at the close tag's position, just after
                                        // the link, stays off when that position is out of range.
                                        segmentedText[indices.SegmentedTextIdx].GetFormattingAtPos(closetag.pos, out cbold, out cunderline, out citalic, out bool bisrtl, out bool cisrtl);
                                    }
                                    // An open format is closed around the link unless it covers
                                    // both the link text and the character after it. Example:
                                    // underline open and the link fully underlined, but the next
                                    // character not, gives </u> before the link and <u> after it.
                                    if(formatting.Underline)
                                    {
                                        if(!bunderline || !cunderline)
                                        {
                                            ret.Append("</u>");
                                            addslashu = true;
                                        }
                                    }
                                    if(formatting.Italic)
                                    {
                                        if(!bitalic || !citalic)
                                        {
                                            ret.Append("</i>");
                                            addslashi = true;
                                        }
                                    }
                                    if(formatting.Bold)
                                    {
                                        if(!bbold || !cbold)
                                        {
                                            ret.Append("</b>");
                                            addslashb = true;
                                        }
                                    }

                                }
                                else
                                {
                                    // Without a matching close tag the link's extent is unknown,
                                    // so every active u, i and b tag is closed.
                                    if(formatting.Underline)
                                    {
                                        ret.Append("</u>");
                                        addslashu = true;
                                    }
                                    if(formatting.Italic)
                                    {
                                        ret.Append("</i>");
                                        addslashi = true;
                                    }
                                    if(formatting.Bold)
                                    {
                                        ret.Append("</b>");
                                        addslashb = true;
                                    }
                                }
                                

                                // Reopening runs in b, i, u order, the reverse of closing, so tags
                                // nest properly; FormattingFlags is not changed because the
                                // formats are open again afterwards.
                                ret.Append(val);

                                if(addslashb)
                                {
                                    ret.Append("<b>");
                                }
                                if(addslashi)
                                {
                                    ret.Append("<i>");
                                }
                                if(addslashu)
                                {
                                    ret.Append("<u>");
                                }
                            }
                            else if(tag.Name == "hlink" && tag.Type == ExITagType.Close)
                            {
                                bool addslashu = false;
                                bool addslashi = false;
                                bool addslashb = false;

                                ExITag opentag = null;
                                // For a closing hlink, the matching open is the nearest earlier
                                // hlink open in the same tag list.
                                for(int i = indices.SegmentPartListIdx - 1; i > -1; i--)
                                {
                                    ExITag secondtag = segmentedText[indices.SegmentedTextIdx].Tags[i] as ExITag;
                                    if(secondtag != null && secondtag.Name == "hlink" && secondtag.Type == ExITagType.Open)
                                    {
                                        opentag = secondtag;
                                        break;
                                    }
                                }

                                if(opentag != null)
                                {
                                    bool rbold, ritalic, runderline;
                                    // The r flags tell whether each format covers the whole link
                                    // text; the p flags give the formatting of the character just
                                    // before the link.
                                    segmentedText[indices.SegmentedTextIdx].GetFormattingAtRange(opentag.pos, tag.pos - opentag.pos, out rbold, out runderline, out ritalic, out _, out _);
                                    bool pbold, pitalic, punderline;
                                    pbold = pitalic = punderline = false;
                                    //appears not be possible
                                    if(opentag.pos > 0)
                                    {
                                        // When the link starts at position 0 there is no preceding
                                        // character, and the p flags stay off.
                                        segmentedText[indices.SegmentedTextIdx].GetFormattingAtPos(opentag.pos - 1, out pbold, out punderline, out pitalic, out bool bisrtl, out bool cisrtl);
                                    }
                                    // Same rule as for the opening tag, using the text before the
                                    // link instead of the text after it.
                                    if(formatting.Underline)
                                    {
                                        if(!runderline || !punderline)
                                        {
                                            ret.Append("</u>");
                                            addslashu = true;
                                        }
                                    }
                                    if(formatting.Italic)
                                    {
                                        if(!ritalic || !pitalic)
                                        {
                                            ret.Append("</i>");
                                            addslashi = true;
                                        }
                                    }
                                    if(formatting.Bold)
                                    {
                                        if(!rbold || !pbold)
                                        {
                                            ret.Append("</b>");
                                            addslashb = true;
                                        }
                                    }
                                }
                                else
                                {
                                    if(formatting.Underline)
                                    {
                                        ret.Append("</u>");
                                        addslashu = true;
                                    }
                                    if(formatting.Italic)
                                    {
                                        ret.Append("</i>");
                                        addslashi = true;
                                    }
                                    if(formatting.Bold)
                                    {
                                        ret.Append("</b>");
                                        addslashb = true;
                                    }
                                }

                                

                                ret.Append(val);

                                if(addslashb)
                                {
                                    ret.Append("<b>");
                                }
                                if(addslashi)
                                {
                                    ret.Append("<i>");
                                }
                                if(addslashu)
                                {
                                    ret.Append("<u>");
                                }
                            }
                            else
                            {
                                ret.Append(val);
                            }
                        }
                        else if(tag.Name == "mq:ch" || s != XmlConverterStates.sinsidetagtag && (tag.Name != "mq:pi" || leverageExportOptions == null || !leverageExportOptions.RemoveExistingPIs))
                        {
                            // Outside ODT an mq:ch tag is always written, because && binds tighter
                            // than ||. Any other tag is written only outside the sinsidetagtag
                            // state, and an mq:pi tag is dropped when Leverage options ask to
                            // remove existing PIs.
                            ret.Append(val);
                        }
                        // stp counts every ExITag handled, written or not, keeping text positions
                        // aligned with the tag-inclusive change-track positions.
                        stp++;
                    }
                }

                //ANALOG WITH COMMENTINFO
                if (hasTagBeforeChangeTrackRange == false)
                {
                    // After an ordinary tag the walk advances; reaching the end position stops it
                    // without moving past the end entry, which is handled after the loop.
                    if (indices.SegmentedTextIdx == ssegmentidx && indices.SegmentPartListIdx == ssegpartidx)
                    {
                        break;
                    }
                    // Within a segment the next tag-list entry is taken; after the last entry the
                    // walk starts the next segment at its beginning, resetting every per-segment
                    // position and the change-track list.
                    if (indices.SegmentPartListIdx < (segmentedText[indices.SegmentedTextIdx].Tags.Count - 1))
                    {
                        indices.SegmentPartListIdx++;
                    }
                    else
                    {
                        indices.SegmentedTextIdx++;
                        indices.SegmentPartListIdx = 0;
                        indices.LastCharIdx = 0;
                        vchar = 0;
                        stp = 0;
                        changeTrackTagList = new List<ChangeTrackTagInfo>();
                        indices.SegmentedTextIdx = SkipAttVals(segmentedText, indices.SegmentedTextIdx);
                        // Open formatting is closed at each segment boundary so it never spans
                        // segments in the output; then the Leverage end PI for the finished
                        // segment is written and startIdx moves to the new segment.
                        CloseFormatingsInOutput(ref ret, formatting);
                        if (leverageExportOptions != null && status != null)
                        {
                            LeverageInfoGenerator.AppendSegmentEndPI(ret, startIdx);
                        }
                        startIdx = indices.SegmentedTextIdx;
                    }
                }
                // The walk relies on indices always pointing at an existing tag-list entry; moving
                // to a new segment assumes it has at least one entry.
                Debug.Assert(indices.SegmentPartListIdx < segmentedText[indices.SegmentedTextIdx].Tags.Count);
            }

            // Covers the case where the walk stands at the start of a segment when the loop ends.
            if (leverageExportOptions != null && status != null && indices.SegmentPartListIdx == 0 && indices.LastCharIdx == 0)
            {
                LeverageInfoGenerator.AppendSegmentStartPI(ret, startIdx, status[startIdx], segmentedText[startIdx].ContainsOnlyTags());
            }


            //the filter doesn't store segments if there is no TrackChanges-related tag in it;
            //so iterating through such a segment doesn't make sense for the TrackChangesTag-Hierarchy-decision:
            //even if segment-parts have odd order (tr before td) in the output file the element with these tags was atomic; 
            //these changes handle this scenario
            //(eg. when a td tag and the last paragraph are in diffrent segments)
            string txt1 = segmentedText[indices.SegmentedTextIdx].Text.Substring(indices.LastCharIdx,
                segmentedText[indices.SegmentedTextIdx].Tags[indices.SegmentPartListIdx].pos - indices.LastCharIdx);
            // Text up to the end entry is written, and LastCharIdx moves onto that entry's
            // position.
            add = GetFormatedOutput(txt1, indices.LastCharIdx,
                segmentedText[indices.SegmentedTextIdx], s, cpdetector, formatting);
            ret.Append(add);
            indices.LastCharIdx = segmentedText[indices.SegmentedTextIdx].Tags[indices.SegmentPartListIdx].pos;
            //considering parts that belong to one word, but separates at the start of a segment; tags not printed, if bstop is false
            if (segmentedText[indices.SegmentedTextIdx].Tags[indices.SegmentPartListIdx] is ExSegmentPart
                && (segmentedText[indices.SegmentedTextIdx].Tags[indices.SegmentPartListIdx] as ExSegmentPart).PartID.Contains(
                    indices.SegmentPartIdx.ToString()))
            {
                // The end entry is stepped over only when it is a part marker whose PartID
                // contains this part's number as text; otherwise the indices stay on it.
                if (indices.SegmentPartListIdx < (segmentedText[indices.SegmentedTextIdx].Tags.Count - 1))
                {
                    indices.SegmentPartListIdx++;
                }
                else
                {
                    // The next change-track tag of the segment being left is looked up before the
                    // indices move, and is written only when the advanced indices equal the end
                    // position.
                    ChangeTrackTagInfo nextCTTagInfo = XMLTrackChangesHelper.GetNextChangeTrackTagInfo(
                        segmentedText[indices.SegmentedTextIdx], vchar + stp, changeTrackTagList);
                    indices.SegmentedTextIdx++;
                    indices.SegmentPartListIdx = 0;
                    indices.LastCharIdx = 0;
                    vchar = 0;
                    indices.SegmentedTextIdx = SkipAttVals(segmentedText, indices.SegmentedTextIdx);
                    // Same boundary handling as inside the loop: formats closed, Leverage end PI
                    // written, startIdx moved to the new segment.
                    CloseFormatingsInOutput(ref ret, formatting);
                    if (leverageExportOptions != null && status != null)
                    {
                        LeverageInfoGenerator.AppendSegmentEndPI(ret, startIdx);
                    }
                    startIdx = indices.SegmentedTextIdx;
                    if (indices.SegmentedTextIdx == ssegmentidx && indices.SegmentPartListIdx == ssegpartidx && nextCTTagInfo != null)
                    {
                        ret.Append(XMLTrackChangesHelper.TrackChangesTagToString(nextCTTagInfo, tcRelatedNames, filetype));
                    }
                }
            }

            string rets = ret.ToString();

            // For attribute values the assembled text is checked for an escaped processing
            // instruction and unescaped; the isPI result is not needed here.
            if(s == XmlConverterStates.sinsidetagtag)
            {
                rets = this.TransformPIAttributeAtExport(rets, out bool dummy);
            }

            return rets;
        }
        /// <summary>
        /// Turns an attribute value holding an escaped processing instruction back into raw form
        /// when the filter configuration enables PI attributes. The value must start with "&lt;?"
        /// or "&amp;lt;?" and the first "?&gt;" or "?&amp;gt;" must end it. For example,
        /// "&amp;lt;?pi data?&amp;gt;" becomes "&lt;?pi data?&gt;", and "&lt;?pi?&gt;" is returned
        /// unchanged. isPI reports whether the value qualified; any other value comes back as
        /// passed.
        /// </summary>
        private string TransformPIAttributeAtExport(string attval, out bool isPI)
        {
            isPI = false;
            if(filterconfig.HasProcessingInstructionAttributes)
            {
                if(attval.IndexOf("<?") == 0 || attval.IndexOf("&lt;?") == 0)
                {
                    // IndexOf finds the first occurrence, so an earlier "?>" makes the test fail;
                    // the length checks keep a -1 from IndexOf from matching a -1 from Length - 2
                    // on a one-character value.
                    if((attval.IndexOf("?>") == attval.Length - 2 && attval.Length >= 2)
                        || (attval.IndexOf("?&gt;") == attval.Length - 5 && attval.Length >= 5))
                    {
                        isPI = true;
                    }
                }

            }
            if(isPI)
            {
                if(attval[0] == '&')
                {
                    // "&lt;" is 4 characters, so the escaped opener is replaced with a single '<'.
                    // The same applies to the 4-character "&gt;" at the end.
                    attval = attval.Remove(0, 4);
                    attval = attval.Insert(0, "<");
                }
                // A trailing ';' can only come from a "?&gt;" ending here, since a "?>" ending
                // leaves '>' last.
                if(attval[attval.Length - 1] == ';')
                {
                    attval = attval.Remove(attval.Length - 4);
                    attval = attval.Insert(attval.Length, ">");
                }
            }
            return attval;
        }

        /// <summary>
        /// Appends a closing tag for each format flagged open, innermost first: vertAlign, then
        /// underline, italic, bold. It uses the same names as the inx branch of
        /// AddFormatingTagsToExportString, then marks all five formats closed. One vertAlign closer
        /// is written per flag, so sub- and superscript both open give two; Rtl is left as it is.
        /// </summary>
        void CloseFormatingsInOutput(ref StringBuilder ret, FormattingFlags formatting)
        {
            if (formatting.Subscript)
            {
                ret.Append("</vertAlign>");
            }
            if (formatting.Superscript)
            {
                ret.Append("</vertAlign>");
            }
            if (formatting.Underline)
            {
                ret.Append("</underline>");
            }
            if (formatting.Italic)
            {
                ret.Append("</italic>");
            }
            if (formatting.Bold)
            {
                ret.Append("</bold>");
            }

            formatting.Bold = formatting.Underline = formatting.Italic = formatting.Subscript= formatting.Superscript = false;
        }

        /// <summary>
        /// Returns the formatted output of the given part of a segment
        /// </summary>
        /// <remarks>
        /// This method is only meaningful if the XmlType is either odt, inx, docx, xlsx or pptx, 
        /// since for all other fileformat the formatting is lost at the conversion.
        /// </remarks>
        /// <param name="cpdetector">If not null, then we ensure the returned output has only
        /// characters in this (non-UTF) codepage, replacing others to a numeric entity reference</param>
        string GetFormatedOutput(string str, int idx,
            ExSegment segment, XmlConverterStates s, CodePageDetector cpdetector,
           FormattingFlags formatting)
        {
            // idx is the position of str's first character within segment.Text, used to match the
            // positions of CharFormats and RightToLeftRuns.
            switch (filetype)
            {
                case XmlType.xlsx:
                case XmlType.docx:
                case XmlType.pptx:
                case XmlType.odt:
                case XmlType.inx:
                    {
                        // Characters are emitted one by one, so formatting tags can be placed at
                        // exactly the positions where runs start and end.
                        var ret = new StringBuilder();

                        for (int i = 0; i < str.Length; i++)
                        {
                            bool isUTF16surrogate = Char.IsSurrogatePair(str, i);
                            // Characters XmlEscapeHelper reports as invalid are dropped, and no
                            // formatting tags are emitted at their position either; a surrogate
                            // pair bypasses the check.
                            if (isUTF16surrogate || !XmlEscapeHelper.InvalidCharacter(str[i], null, out _))
                            {

                                // starttoken is true for the first character, so runs ending
                                // exactly at idx are not closed here; endtoken is false, so runs
                                // starting at the character are opened.
                                AddFormatingTagsToExportString(ref ret, idx + i, segment.CharFormats,
                                    formatting, segment.RightToLeftRuns, i == 0, false, s);
                                // For docx, xlsx and pptx the marks U+200E and U+200F are left
                                // out, after any formatting tags at their position; other
                                // characters and types are written.
                                if (filetype != XmlType.docx && filetype != XmlType.xlsx && filetype != XmlType.pptx 
                                    || !(str[i] == '\u200e' || str[i] == '\u200f'))
                                {

                                    // Both halves of a surrogate pair are written unchanged and
                                    // the loop skips the low half, so formatting is checked only
                                    // at the high surrogate's index.
                                    if (isUTF16surrogate)
                                    {
                                        ret.Append(str[i]);
                                        ret.Append(str[i + 1]);
                                        i++;
                                    }
                                    else
                                    {
                                        // Every other character goes through ReplaceIllegalChars,
                                        // with '"' as the quote character and cpdetector for the
                                        // code-page check.
                                        ret.Append(ReplaceIllegalChars(str[i].ToString(), s, cpdetector, '"'));
                                    }
                                }
                            }
                        }

                        // After the text, runs ending at idx + str.Length are closed, with
                        // endtoken set so nothing opens there; an empty string adds no tags at
                        // all.
                        if (str.Length > 0)
                        {
                            AddFormatingTagsToExportString(ref ret, idx + str.Length, segment.CharFormats,
                                formatting, segment.RightToLeftRuns, false, true, s);
                        }

                        return ret.ToString();
                    }
                case XmlType.normal:
                case XmlType.mif:
                case XmlType.html:
                case XmlType.idml:
                    {
                        // These types get no character formatting; only the escaped text is
                        // returned.
                        return ReplaceIllegalChars(str, s, cpdetector, '"');
                    }
                default:
                    throw new Exception("Unexpected use of Xml Filter!");
            }            
        }


        /// <summary>
        /// Writes the formatting tags that change at text position idx and updates the shared
        /// FormattingFlags to match. Zero-length runs are ignored; a run opens where Start equals
        /// idx and closes where Start + Length equals idx. For example, a bold run with Start 3 and
        /// Length 4 opens at 3 and closes at 7. Only the sbase state gets tags; starttoken
        /// suppresses closings and endtoken suppresses openings.
        /// </summary>
        void AddFormatingTagsToExportString(ref StringBuilder ret, int idx,
            ExCharFormat[] formats,
           FormattingFlags formatting,
            ExRightToLeftRun[] rtlruns,
            bool starttoken, bool endtoken, XmlConverterStates s)
        {
            if (s != XmlConverterStates.sbase) return;

            bool openBold, openItalic, openUnderline, openSuperscript, openSubscript, openRTL;
            bool closeBold, closeItalic, closeUnderline, closeSuperscript, closeSubscript, closeRTL;
            openBold = openItalic = openUnderline = openSuperscript = openSubscript = openRTL = false;
            closeBold = closeItalic = closeUnderline = closeSuperscript = closeSubscript = closeRTL = false;

            for (int i = 0; i < formats.Length; i++)
            {
                if (formats[i].Length != 0)
                {
                    if (formats[i].Start == idx && !endtoken)
                    {
                        switch (formats[i].FormatType)
                        {
                            case ExCharFormatType.Bold:
                                openBold = true;
                                break;
                            case ExCharFormatType.Italics:
                                openItalic = true;
                                break;
                            case ExCharFormatType.Underline:
                                openUnderline = true;
                                break;
                            case ExCharFormatType.Subscript:
                                openSubscript = true;
                                break;
                            case ExCharFormatType.Superscript:
                                openSuperscript = true;
                                break;
                        }

                    }
                    if (formats[i].Length == (idx - formats[i].Start) && !starttoken)
                    {
                        switch (formats[i].FormatType)
                        {
                            case ExCharFormatType.Bold:
                                closeBold = true;
                                break;
                            case ExCharFormatType.Italics:
                                closeItalic = true;
                                break;
                            case ExCharFormatType.Underline:
                                closeUnderline = true;
                                break;
                            case ExCharFormatType.Subscript:
                                closeSubscript = true;
                                break;
                            case ExCharFormatType.Superscript:
                                closeSuperscript = true;
                                break;
                        }
                    }
                }
            }

            for (int i = 0; i < rtlruns.Length; i++)
            {
                if (rtlruns[i].Length != 0)
                {
                    if (rtlruns[i].Start == idx && !endtoken)
                    {
                        openRTL = true;
                    }
                    if (rtlruns[i].Length == idx - rtlruns[i].Start && !starttoken)
                    {
                        closeRTL = true;
                    }
                }
            }

            // Tag strings left empty, such as sub- and superscript outside xlsx, pptx and docx or
            // RTL outside docx, still update the flags but write nothing.
            string open = String.Empty;
            string close = String.Empty;
            string openItalicTag = String.Empty;
            string closeItalicTag = String.Empty;
            string openBoldTag = String.Empty;
            string closeBoldTag = String.Empty;
            string closeSuper = String.Empty;
            string openSuper = String.Empty;
            string closeSub = String.Empty;
            string openSub = String.Empty;
            string openRtl = String.Empty;
            string closeRtl = String.Empty;

            if (filetype == XmlType.idml || filetype == XmlType.odt || filetype == XmlType.xlsx)
            {
                open = "<u>";
                close = "</u>";
                openItalicTag = "<i>";
                closeItalicTag = "</i>";
                openBoldTag = "<b>";
                closeBoldTag = "</b>";
                if (filetype == XmlType.xlsx)
                {
                    openSub = "<vertAlign val=\"subscript\">";
                    closeSub = "</vertAlign>";
                    openSuper = "<vertAlign val=\"superscript\">";
                    closeSuper = "</vertAlign>";
                }
            }
            else if (filetype == XmlType.inx)
            {
                open = "<underline>";
                close = "</underline>";
                openItalicTag = "<italic>";
                closeItalicTag = "</italic>";
                openBoldTag = "<bold>";
                closeBoldTag = "</bold>";
            }
            else if (filetype == XmlType.pptx || filetype == XmlType.docx)
            {
                open = "<u tagtype=\"o\" type=\"sng\" />";
                close = "<u tagtype=\"c\" type=\"none\" />";
                openItalicTag = "<i tagtype=\"o\" />";
                closeItalicTag = "<i tagtype=\"c\" />";
                openBoldTag = "<b tagtype=\"o\" />";
                closeBoldTag = "<b tagtype=\"c\" />";
                openSub = "<vertAlign tagtype=\"o\" type=\"subscript\" />";
                closeSub = "<vertAlign tagtype=\"c\" type=\"none\" />";
                openSuper = "<vertAlign tagtype=\"o\" type=\"superscript\" />";
                closeSuper = "<vertAlign tagtype=\"c\" type=\"none\" />";
                if (filetype == XmlType.docx)
                {
                    openRtl = "<rtl-on />";
                    closeRtl = "<rtl-off />";
                }
            }
            else
            {
                // File types without a tag set here raise an exception.
                throw new Exception("Unhandled formating type.");
            }

            // If a run of the same kind ends and another starts at idx, nothing is written and the
            // flag keeps its value, so back-to-back runs merge. For example, bold runs [0,5) and
            // [5,8) give one bold pair at 0 and 8.
            if (!(openRTL && closeRTL))
            {
                if (openRTL)
                {
                    ret.Append(openRtl);
                    formatting.Rtl = true;
                }
                if (closeRTL)
                {
                    ret.Append(closeRtl);
                    formatting.Rtl = false;
                }
            }

            if (!(openSubscript && closeSubscript))
            {
                if (openSubscript)
                {
                    ret.Append(openSub);
                    formatting.Subscript = true;
                }
                if (closeSubscript)
                {
                    ret.Append(closeSub);
                    formatting.Subscript = false;
                }
            }

            // Tags nest in a fixed order: bold outermost, then italic, underline, superscript, and
            // subscript innermost. Changing one format first closes each open format nested inside
            // it and reopens them afterwards, so tags never overlap. For example, opening
            // superscript while subscript is open writes the subscript close, the superscript open
            // and the subscript open.
            if (!(openSuperscript && closeSuperscript))
            {
                if (openSuperscript)
                {
                    if(formatting.Subscript) ret.Append(closeSub);
                    ret.Append(openSuper);
                    if(formatting.Subscript) ret.Append(openSub);
                    formatting.Superscript = true;
                }
                if (closeSuperscript)
                {
                    if(formatting.Subscript) ret.Append(closeSub);
                    ret.Append(closeSuper);
                    if(formatting.Subscript) ret.Append(openSub);
                    formatting.Superscript = false;
                }
            }

            if (!(openUnderline && closeUnderline))
            {
                if (openUnderline)
                {
                    if(formatting.Subscript) ret.Append(closeSub);
                    if(formatting.Superscript) ret.Append(closeSuper);
                    ret.Append(open);
                    if(formatting.Superscript) ret.Append(openSuper);
                    if(formatting.Subscript) ret.Append(openSub);
                    formatting.Underline = true;
                }
                if (closeUnderline)
                {
                    if(formatting.Subscript) ret.Append(closeSub);
                    if(formatting.Superscript) ret.Append(closeSuper);
                    ret.Append(close);
                    if(formatting.Superscript) ret.Append(openSuper);
                    if(formatting.Subscript) ret.Append(openSub);
                    formatting.Underline = false;
                }
            }

            // Example: with underline open, opening italic writes the underline close, the italic
            // open and the underline open again, which is </u><i><u> for odt.
            if (!(openItalic && closeItalic))
            {
                if (openItalic)
                {
                    if(formatting.Subscript) ret.Append(closeSub);
                    if(formatting.Superscript) ret.Append(closeSuper);
                    if (formatting.Underline) ret.Append(close);
                    ret.Append(openItalicTag);
                    if (formatting.Underline) ret.Append(open);
                    if(formatting.Superscript) ret.Append(openSuper);
                    if(formatting.Subscript) ret.Append(openSub);
                    formatting.Italic = true;
                }
                if (closeItalic)
                {
                    if(formatting.Subscript) ret.Append(closeSub);
                    if(formatting.Superscript) ret.Append(closeSuper);
                    if (formatting.Underline) ret.Append(close);
                    ret.Append(closeItalicTag);
                    if (formatting.Underline) ret.Append(open);
                    if(formatting.Superscript) ret.Append(openSuper);
                    if(formatting.Subscript) ret.Append(openSub);
                    formatting.Italic = false;
                }
            }

            // Bold is outermost, so opening or closing it wraps around every other open format.
            if (!(openBold && closeBold))
            {
                if (openBold)
                {
                    if(formatting.Subscript) ret.Append(closeSub);
                    if(formatting.Superscript) ret.Append(closeSuper);
                    if (formatting.Underline) ret.Append(close);
                    if (formatting.Italic) ret.Append(closeItalicTag);
                    ret.Append(openBoldTag);
                    if (formatting.Italic) ret.Append(openItalicTag);
                    if (formatting.Underline) ret.Append(open);
                    if(formatting.Superscript) ret.Append(openSuper);
                    if(formatting.Subscript) ret.Append(openSub);
                    formatting.Bold = true;
                }
                if (closeBold)
                {
                    if(formatting.Subscript) ret.Append(closeSub);
                    if(formatting.Superscript) ret.Append(closeSuper);
                    if (formatting.Underline) ret.Append(close);
                    if (formatting.Italic) ret.Append(closeItalicTag);
                    ret.Append(closeBoldTag);
                    if (formatting.Italic) ret.Append(openItalicTag);
                    if (formatting.Underline) ret.Append(open);
                    if(formatting.Superscript) ret.Append(openSuper);
                    if(formatting.Subscript) ret.Append(openSub);
                    formatting.Bold = false;
                }
            }
        }

        #endregion
        #region IDocumentConverter Members

        /// <summary>
        /// Exports to targetPath. The stored segment file, the .mrd in the working directory unless
        /// alternativeMrdPath is set, is read together with segmentedText and status by the
        /// reader/writer overload that writes the target. Progress runs from 0 up to the segment
        /// count, and a new CommentDictionary is created for each export.
        /// </summary>
        public override void ExportDocument(ExSegmentCollection segmentedText,
            ExTranslationStatusCollection status,
            string targetPath, DocumentExportInfo documentExportInfo,
            List<TranslationRowImpl> rows = null)
        {
            base.MaxProgress = segmentedText.Count;
            base.ProgressN = 0;
            commentDictionary = new CommentDictionary(this.workingDirectory);
            segmentedFilePath = alternativeMrdPath ?? Path.Combine(this.workingDirectory, this.workingFileName + ".mrd");
            this.documentExportInfo = documentExportInfo;

            try
            {
                LeverageExportOptions options = documentExportInfo.XMLLeverageExportOptions;
                // The options are kept in leverageExportOptions, which MakeExportValue checks
                // before writing Leverage PIs; null turns them off.
                leverageExportOptions = options;
                if (options != null)
                {
                    // With Leverage options, the export reads from the path PrintBlockLeverageInfo
                    // returns instead of the original segment file.
                    LeverageInfoGenerator infoGenerator = new LeverageInfoGenerator(segmentedFilePath, options);
                    segmentedFilePath = infoGenerator.PrintBlockLeverageInfo(segmentedText, status);
                }

                // The segment file is read as UTF-16 little-endian with byte-order-mark detection
                // turned off.
                using (StreamReader sr = new StreamReader(base.FileSystem.File.OpenRead(segmentedFilePath), Encoding.Unicode, false))
                {
                    // cpdetector is derived from the output encoding key and passed down to
                    // ReplaceIllegalChars.
                    CodePageDetector cpdetector = CodePageDetector.GetDetector(filterconfig.RealOutputEncodingKey);

                    // The target folder is created when missing, so File.Create does not fail on a
                    // new path.
                    if (!base.FileSystem.Directory.Exists(Path.GetDirectoryName(targetPath)))
                    {
                        base.FileSystem.Directory.CreateDirectory(Path.GetDirectoryName(targetPath));
                    }

                    // GetExportEncoding makes the byte-order mark of Unicode encodings follow the
                    // WriteBom setting.
                    Encoding encoding = GetExportEncoding();
                    using (StreamWriter sw = new StreamWriter(base.FileSystem.File.Create(targetPath), encoding))
                    {
                        ExportDocument(segmentedText, status, targetPath, sw, sr, cpdetector, documentExportInfo);
                        sr.Close();
                        sw.Close();
                    }
                }
            }
            catch (Exception)
            {
                // The using blocks have closed both streams by now, so the partly written target
                // can be deleted; errors from the deletion are swallowed and the original
                // exception is rethrown with its stack trace.
                try
                {
                    base.FileSystem.File.Delete(targetPath);
                }
                catch { }

                throw;
            }
        }

        /// <summary>
        /// Unicode code pages are rebuilt so the byte-order mark follows filterconfig.WriteBom; any
        /// other encoding is returned as GetEncoding created it. For example, code page 1201 yields
        /// big-endian UTF-16 that writes a BOM only when WriteBom is set.
        /// </summary>
        private Encoding GetExportEncoding()
        {
            Encoding orgEnc = Encoding.GetEncoding(filterconfig.RealOutputEncodingKey);
            switch (orgEnc.CodePage)
            {
                case 65001: //utf-8
                    return new UTF8Encoding(filterconfig.WriteBom);
                case 12000: //utf-32le
                    return new UTF32Encoding(false, filterconfig.WriteBom);
                case 12001: //utf-32be
                    return new UTF32Encoding(true, filterconfig.WriteBom);
                case 1200: //utf-16le
                    return new UnicodeEncoding(false, filterconfig.WriteBom);
                case 1201: //utf-16be
                    return new UnicodeEncoding(true, filterconfig.WriteBom);
                default:
                    return orgEnc;
            }
        }

        /// <summary>
        /// Exports into memory with no status, no target path and no Leverage step; the writer uses
        /// the output encoding directly, without the WriteBom adjustment. The writer is flushed
        /// rather than disposed, because disposing it would close the MemoryStream, and the stream
        /// is rewound to 0 before it is returned.
        /// </summary>
        public MemoryStream ExportDocumentIntoStream(ExSegmentCollection segmentedText, DocumentExportInfo documentExportInfo)
        {
            //no need to report progress
            base.ProgressN = -1;
            MemoryStream ms = new MemoryStream();

            segmentedFilePath = alternativeMrdPath ?? Path.Combine(this.workingDirectory, this.workingFileName + ".mrd");

            using (StreamReader sr = new StreamReader(base.FileSystem.File.OpenRead(segmentedFilePath), Encoding.Unicode, false))
            {
                CodePageDetector cpdetector = CodePageDetector.GetDetector(filterconfig.RealOutputEncodingKey);

                StreamWriter sw = new StreamWriter(ms, Encoding.GetEncoding(filterconfig.RealOutputEncodingKey));

                ExportDocument(segmentedText, null, String.Empty, sw, sr, cpdetector, documentExportInfo);
                sw.Flush();

                ms.Position = 0;

                return ms;
            }
        }

        /// <summary>
        /// Wraps the in-memory export in a reader over the same output encoding with BOM detection
        /// off; documentExportInfo is passed as null.
        /// </summary>
        public StreamReader ExportDocument(ExSegmentCollection segmentedText)
        {
            return new StreamReader(ExportDocumentIntoStream(segmentedText, null), Encoding.GetEncoding(filterconfig.RealOutputEncodingKey), false);
        }

        #endregion
    }
}
