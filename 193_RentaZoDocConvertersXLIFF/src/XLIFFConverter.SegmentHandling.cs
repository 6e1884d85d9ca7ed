using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Model;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using RentaZo.Utils.Zip;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.DocConverters.XLIFF
{
	/// <summary>
	/// Contains the main logic for the XLIFF converter. 
	/// </summary>
	public partial class XLIFFConverter : CharacterBasedConverterBase, IDocumentExaminer
    {
        /// <summary>
        /// Works on one segment laid out as start delimiter, source rows, border delimiter
        /// (segbord), target rows, and end delimiter (segend). It moves translations into the
        /// source rows, deletes the target rows and delimiters, and returns the index where the
        /// next segment can be scanned, which is the shifted end position.
        /// </summary>
        private int HandleSegment(
            int segstart, int segbord, int segend,
            List<TranslationRowImpl> rows,
            EmbeddedMatchCollection embeddedMatches)
        {

            // BUG 48241
            List<int> sourceattidxs = new List<int>();
            List<int> targattidxs = new List<int>();

            // get a list of indices which point to the terminal rows,
            // and which will need to be handled "splittedly". 
            for (int i = segstart; i < segbord; i++) {
                // A negative FirstStructuralTagLabel marks a terminal attribute row. These rows
                // are paired one by one between source and target, not by segment count.
                if (rows[i].Meta.FirstStructuralTagLabel < 0) {
                    sourceattidxs.Add(i);
                }
            }
            // These are absolute indices into rows. Target attribute rows are removed from the end
            // backwards, so the earlier indices stay valid.
            for (int i = segbord; i < segend; i++) {
                if (rows[i].Meta.FirstStructuralTagLabel < 0) {
                    // BUG 48241: do not add len here so that this list contains positions within the actual target
                    targattidxs.Add(i);
                }
            }

            // We need to span the attribute changes over the actually present rows.
            // We do this by siplitting the attribute changes painfully for all the rows.
            // Segment end tags will be carried over without splitting for the time being.

            /* We are trying to create the following table
               Source                       Target
               ------                       ------
               rows[1] ='first sentence   / rows[3] = 'Ez az első szé
               rows[2] = '.   second'     / rows[4] =  ntence.  Ez a 
               rows[5] = ' sentence.'     / rows[6] = sec. szö'
            */
            for (int i = 0; i < Math.Min(sourceattidxs.Count, targattidxs.Count); i++)
            {
                // The target row's Source becomes the translation of the matching source attribute
                // row. Any surplus attribute rows on either side stay unpaired.
                rows[sourceattidxs[i]] = new TranslationRowImpl(
                    rows[sourceattidxs[i]].Source,
                    rows[targattidxs[i]].Source,
                    rows[sourceattidxs[i]].Meta,
                    rows[sourceattidxs[i]].__Decoration
                    );
            }
            // Removal runs from the highest index down, because removing from the front would
            // shift the indices that come after it.
            for (int i = targattidxs.Count - 1; i >= 0; i--)
            {
                rows.RemoveAt(targattidxs[i]);
                segend--;
            }

            // patch the segmentation
            int segmentsDiff = segbord - segstart - 1 - sourceattidxs.Count;       // this many FEWER segments acording to the segsource
            // The extra -1 skips the end delimiter. Example: segbord=5, segend=8 gives 2 target
            // segments.
            int targetSegmentCount = segend - segbord - 1; // this many segments according to rentaZo

            // A value above zero means more target segments than source segments. Example: 3
            // target and 1 source gives extraSegments=2.
            int extraSegments = targetSegmentCount - segmentsDiff;
            if (extraSegments != 0 && targetSegmentCount != 0 &&
                info.XliffFlavor == XLIFFFlavors.Vanilla)
            {
                if (configuration.BreakSegmentAfterNL || configuration.SegmentationOption == SegmentationOptions.SegmentSourceIfNoSegsource
                    )
                {
                    // Only the warning flag is set. The rows themselves are left unchanged.
                    turnOffSegmentationOfContentWarn = true;
                    // segmentation is based on the rentaZo internal Content
                }
            }


            // The old behaviour merges the last extraSegments+1 target rows into one. Example:
            // with 3 target and 1 source, the final 3 target rows collapse into 1.
            if (ShouldRowsBeMerged_OldBehavior(extraSegments, targetSegmentCount))
            {
                // If there is a mismatch (e.g. 2 targer segments but just one in the XLIFF), merge adjacent 
                // segments into one.
                // BUG 38483
                this.MergeRows(
                    rows,
                    segend - 1 - extraSegments,
                    extraSegments + 1
                    );
                // BUG 47654
                segend -= extraSegments;
                // The end index and the target count both shrink by the number of rows that
                // merging removed.
                targetSegmentCount -= extraSegments;
            }
            else if (ShouldRowsBeMerged(extraSegments, targetSegmentCount))
            {
                // Target rows are merged first because they sit after the source rows. Merging
                // them cannot shift the source indices.
                MergeRows(rows, segbord + 1, targetSegmentCount);
                // MergeRows returns without doing anything when count is 1. A count of 0 would
                // make newMeta read the row before from.
                MergeRows(rows, segstart + 1, segmentsDiff);
                // Each of the two groups collapses to one row. Example: segend=10, 3 target and 2
                // source gives 10-3-2+2 = 7.
                segend = segend - targetSegmentCount - segmentsDiff + 2; // BUG 53320: It was 3 here so it miscounted once the segments got merged.
                // The border moves down by the number of source rows removed. Example: segbord=5
                // with 2 source rows gives 4.
                segbord = segbord - segmentsDiff + 1; // BUG 53320
                segmentsDiff = targetSegmentCount = 1;
            }

            // Source rows start one past the segment start delimiter, and target rows start one
            // past the border delimiter.
            int currsegsrc = segstart + 1;
            int skipcount = 0;
            // transfer structural whitespaces for each source segment.
            // skipcount tells how many target rows to skip over in order not to transfer their metadata
            // only their translation. Because after "total" segmentation only the translations should be used
            // from every more granular segmentation but metadata from the one that is structural for the
            // current source segment.
            for (int i = 0; i < Math.Min(segmentsDiff, targetSegmentCount); i++)
            {
                if (rows[currsegsrc + i].Meta.FirstStructuralTagLabel >= 0)
                {
                    // BUG 48240
                    RowMeta sourceMeta = rows[currsegsrc + i].Meta;
                    // skipcount counts only source rows that have a structural label, so a target
                    // row is paired with the n-th structural source row rather than with the same
                    // offset.
                    RowMeta targetMeta = rows[segbord + 1 + skipcount].Meta;
                    bool startingWsMatch, endingWsMatch;
                    // This counts the whitespace that source and target share from the start, and
                    // reports whether both strings are exactly equal.
                    int startingWsMatchCount = this.getMatchingCharacterCount(sourceMeta.StartingWhitespaces, targetMeta.StartingWhitespaces, true, out startingWsMatch);
                    int endingWsMatchCount = this.getMatchingCharacterCount(sourceMeta.EndingWhitespaces, targetMeta.EndingWhitespaces, false, out endingWsMatch);
                    Segment newSrcSegment = rows[currsegsrc + i].Source;
                    RowMeta newSourceMeta = sourceMeta;
                    Segment newTargetSegment = rows[segbord + 1 + skipcount].Source;

                    // Adjust new segments and metadata to having the correct starting and ending whitespaces.
                    if (!(/* segment start tag should be omitted */startingWsMatch) ||
                        !(/* segment end tag should be omitted */endingWsMatch))
                    {
                        if (startingWsMatchCount < sourceMeta.StartingWhitespaces.Length)
                        {
                            newSourceMeta = newSourceMeta.CloneWithNewStartingWs(sourceMeta.StartingWhitespaces.Substring(0, startingWsMatchCount));
                        }
                        if (endingWsMatchCount < sourceMeta.EndingWhitespaces.Length)
                        {
                            // Only the shared tail of the ending whitespace is kept in the
                            // metadata. Example: "  \n" against "\n" keeps "\n".
                            newSourceMeta = newSourceMeta.CloneWithNewEndingWs(sourceMeta.EndingWhitespaces.Substring(sourceMeta.EndingWhitespaces.Length - endingWsMatchCount));
                        }

                        newSrcSegment = mergeWhiteSpacesToSegment(sourceMeta, startingWsMatchCount, endingWsMatchCount, newSrcSegment);
                        newTargetSegment = mergeWhiteSpacesToSegment(targetMeta, startingWsMatchCount, endingWsMatchCount, newTargetSegment);
                    }

                    rows[currsegsrc + i] = new TranslationRowImpl(
                        newSrcSegment,
                        newTargetSegment,
                        // Squeeze the source start and end tags into the end tags.
                        newSourceMeta,
                        rows[currsegsrc + i].__Decoration
                        );

                    skipcount++;
                }
            }
            // EXT-7526 and EXT-8284
            if (targetSegmentCount < segmentsDiff && info.XliffFlavor == XLIFFFlavors.WorldServer)
            {
                for (int i = targetSegmentCount; i < segmentsDiff; i++)
                {
                    // Point 4 in EXT-8284:
                    // If we have a source row but there is no translation in the target section, we should not
                    // have the source whitespaces at the row level. Instead we will copy the whitespaces to the
                    // left or to the right source in the row, effectively removing row-level markers that are redundant.
                    RowMeta currMeta = rows[currsegsrc + i].Meta;
                    SegmentBuilder sb = new SegmentBuilder();
                    sb.Append(currMeta.StartingWhitespaces);
                    sb.AppendSegment(rows[currsegsrc + i].Source);
                    sb.Append(currMeta.EndingWhitespaces);
                    currMeta = currMeta.CloneWithNewStartingWs(FormattedString.Empty);
                    currMeta = currMeta.CloneWithNewEndingWs(FormattedString.Empty);
                    rows[currsegsrc + i] = new TranslationRowImpl(
                        sb.ToSegment(),
                        rows[currsegsrc + i].Target,
                        currMeta,
                        rows[currsegsrc + i].__Decoration
                        );
                }
            }
            // Each pass removes the row at segbord + 1 and decrements segend, while i-- then i++
            // leave i unchanged, so the loop deletes every target row between segbord and segend
            // in place.
            for (int i = segbord + 1; i < segend; i--, segend--, i++)
            {
                rows.RemoveAt(i);
            }
            // The segment start row is removed before the border, so segend and segbord both shift
            // down by one. The source rows then start at segstart, and the border row sits at
            // segbord.
            rows.RemoveAt(segstart);
            segend--;
            segbord--;

            // Since we have already transferred the data to the source rows, discard the target data

            // BUG 37269 - The next bug fix enforces the getting of the state and the percentage from the XLIFF
            //             which is not quite correct and ruins the DTS exported xliffs if they do not have the 
            //             extra attributes inserted by rentazo. However, there is little hope of finding out if the 
            //             XLIFF was produced by RentaZo, also other XLIFF editors could come up with the same
            //             customattibutes, we do not have to dig into this now.

            // import translation status for the segment
            InlineTag x = rows[segbord].Source.FinalITags.First();

            // getting the segment level metadata
            List<SDLXliffSegmentMeta> sdlXliffSegmentMetas = null;
            string transUnitId = null;
            int lengthLimitInChars = -1;
            if (info.XliffFlavor == XLIFFConverter.XLIFFFlavors.SdlXliff)
            {
                // Single throws when the sdloptions attribute is missing or appears twice, so this
                // flavour requires exactly one.
                sdlXliffSegmentMetas = SDLXliffSegmentMeta.DeserializeSegmentMetaXml(x.Attributes.Single(a => a.Name.Equals("sdloptions")).ValueString, out transUnitId, out lengthLimitInChars);
            }
            
            string state = null;
            foreach (AttrValPair pair in x.Attributes)
            {
                if (pair.Name == "state")
                {
                    state = pair.ValueString;
                    break;
                }
            }

            string stateQualifier = null;
            foreach (AttrValPair pair in x.Attributes)
            {
                if (pair.Name == "state-qualifier")
                {
                    stateQualifier = pair.ValueString;
                    break;
                }
            }

            // currentToolId is a field, so a value from an earlier segment carries over when this
            // tag has no such attribute.
            foreach (AttrValPair pair in x.Attributes)
            {
                if (pair.Name == "currentToolId")
                {
                    currentToolId = pair.ValueString;
                    break;
                }
            }

            int maxLenghtChar = -1;
            int percent = 0;
            foreach (AttrValPair pair in x.Attributes)
            {
                if (pair.Name == "maxLengthChar")
                {
                    // int.Parse throws on a value that is not numeric. For these two attributes
                    // the last occurrence wins.
                    maxLenghtChar = int.Parse(pair.ValueString);
                }
                else if (pair.Name == "matchrate")
                {
                    percent = int.Parse(pair.ValueString);
                }
            }

            // Figure out if this transunit is untranslated. It is relevant for determining 
            // new/changed segments.
            bool isUntranslated = true;
            // The segment counts as untranslated only when every source row has an empty target.
            for (int i = segstart; i < segbord; i++)
            {
                if (rows[i].Target.FinalText.Length > 0)
                {
                    isUntranslated = false;
                    break;
                }
            }

            if (info.XliffFlavor == XLIFFConverter.XLIFFFlavors.SdlXliff)
            {
                for (int i = segstart; i < segbord; i++)
                {
                    if (rows[i].Target.FinalText.Length > 0)
                    {
                        try
                        {
                            // The meta list is indexed by row offset within the segment. An empty
                            // catch makes a missing entry skip that row silently.
                            if (sdlXliffSegmentMetas[i - segstart].Percent > 0)
                            {
                                rows[i].__Decoration.InsertedMatch = new InsertedMatch(0, null, null, null, sdlXliffSegmentMetas[i - segstart].Percent, 0, false, false);
                            }
                            rows[i].__Decoration.Locked = sdlXliffSegmentMetas[i - segstart].Locked;
                        }
                        catch
                        {
                        }
                    }
                }

                // If this is the 1 to 1 segment and we have a length limit then copy it
                if (transUnitsWithSegLengthLimit.Contains(transUnitId) && lengthLimitInChars > -1 && (segbord - segstart) == 1)
                {
                    rows[segstart].__Decoration.MaxLengthChars = lengthLimitInChars;
                }
            }

            if (configuration.MapStatesAtImport)
            {
                switch (info.XliffFlavor)
                {
                    case XLIFFFlavors.Vanilla:

                        // state handling
                        TranslationStatusWrapper.UpdateTranslationStates(rows, segstart, segbord - 1, state, isUntranslated, stateQualifier,
                            configuration.xliffRentaZoStateMapping, currentToolId, maxLenghtChar);

                        // stateQualifier handling (pretranslations)
                        PretranslationMatchWrapper.UpdateTranslationStates(rows, segstart, segbord - 1, stateQualifier, percent, false);

                        break;
                    case XLIFFFlavors.WorldServer:
                        if (configuration.IsWorldServerFilterConfig)
                        {
                            WorldServerBorderInformation.UpdateTranslationStates(rows, embeddedMatches, segstart, segbord - 1,
                                configuration.xliffRentaZoWorldServerStateMapping2, x.Attributes, configuration);
                        }
                        else
                        {
                            WorldServerBorderInformation.UpdateTranslationStates(rows, segstart, segbord - 1,
                                configuration.xliffRentaZoWorldServerStateMapping, x.Attributes, configuration);
                        }
                        break;
                    case XLIFFFlavors.SdlXliff:
                        SDLXliffSegmentMeta.UpdateTranslationStates(rows, segstart, segbord, configuration.xliffMemoQSDLStateMapping, sdlXliffSegmentMetas, configuration.SdlXliffOptions.ImportTmSegments);
                        break;
                    default:
                        // Any flavour not listed aborts the import while state mapping is enabled.
                        throw new ArgumentOutOfRangeException();
                }
            }

            // The comparison is case sensitive, so only the exact string "True" locks the rows.
            bool importAsLocked = x.Attributes.Any(p => p.Name == "importAsLocked" && p.ValueString == "True");
            if (importAsLocked)
            {
                for (int i = segstart; i < segbord; i++)
                {
                    rows[i].__Decoration.Locked = true;
                }
            }

            // EXT-7130 - checking if we have new/changed segments
            if (this.info.XliffFlavor == XLIFFConverter.XLIFFFlavors.WorldServer && this.configuration.ConsiderMetadataChangesForWorldServer)
            {
                // getting target check sum
                string targetChecksum = String.Empty;
                foreach (AttrValPair pair in x.Attributes)
                {
                    if (pair.Name == "target_hash")
                    {
                        targetChecksum = pair.ValueString;
                        break;
                    }
                }

                string miniNonTranslatedContextId = String.Empty;
                foreach (AttrValPair pair in x.Attributes)
                {
                    if (pair.Name == "transunit_id") 
                    {
                        miniNonTranslatedContextId = pair.ValueString;
                        break;
                    }
                }

                // EXT-8284 We should deliver non-translated metainfo to the current transunit
                // EXT-9294 XliffImport: Don't trust trans unit ids
                worldServerTransUnitChangeDetectionHelper.AddRowDataToList(rows[segstart], targetChecksum, miniNonTranslatedContextId);

            }
            // Removing the border row first moves the end row to the old segend - 1, so segend is
            // decremented before the second RemoveAt; this order matters.
            rows.RemoveAt(segbord);
            segend--;
            rows.RemoveAt(segend);

            // EXT-5781
            moveTranslatableAttributesToSegEnd(rows, sourceattidxs, segend);

            return segend;
        }

        internal bool ShouldRowsBeMerged(int segmentsDiff, int targetSegmentCount)
        {
            return (configuration.SegmentationOption == SegmentationOptions.SegmentSourceIfNoSegsource &&
                    (
                        (segmentsDiff != 0 && targetSegmentCount != 0 && configuration.SegmentationModeWhenNoSegSource == Xliff1SegmentationMode.WheneverSameNumberOfSegments) ||
                        (targetSegmentCount != 0 && configuration.SegmentationModeWhenNoSegSource == Xliff1SegmentationMode.IfThereIsNoTarget)
                    )
                );
        }

        internal bool ShouldRowsBeMerged_OldBehavior(int segmentsDiff, int targetSegmentCount)
        {
            return (configuration.SegmentationOption == SegmentationOptions.SegmentSourceIfNoSegsource &&
                    segmentsDiff > 0 && configuration.SegmentationModeWhenNoSegSource == Xliff1SegmentationMode.DifferentNumberOfSegments);
        }

		/// <summary>
		/// A source or target that consists only of one xliff:empty or xliff:whitespace tag is
		/// replaced by the text of that tag's val attribute.
		/// </summary>
		private void HandleEmptyAndWsOnlySource(List<TranslationRowImpl> rows)
        {
            for (int i = 0; i < rows.Count; i++)
            {
                Segment srcSeg = rows[i].Source;
                if (rows[i].Source.NumberOfInlineTags == 1 && rows[i].Source.Length == 1)
                { // BUG 47654: a single mmq:binary whitespace could also serve as an empty or ws-only source so we process that as well
                    if (rows[i].Source.ITags[0].Name == "xliff:empty"
                        || rows[i].Source.ITags[0].Name == "xliff:whitespace")
                    {
                        SegmentBuilder sb = new SegmentBuilder();
                        // Single requires exactly one val attribute on the tag, otherwise it
                        // throws.
                        sb.AppendString(rows[i].Source.ITags[0].Attributes.Single(a => a.Name == "val").ValueString, null);
                        srcSeg = sb.ToSegment();
                    }
                }
                Segment targSeg = rows[i].Target;
                if (rows[i].Target.NumberOfInlineTags == 1 && rows[i].Target.Length == 1)
                {
                    if (rows[i].Target.ITags[0].Name == "xliff:empty"
                        || rows[i].Target.ITags[0].Name == "xliff:whitespace")
                    {
                        SegmentBuilder sb = new SegmentBuilder();
                        sb.AppendString(rows[i].Target.ITags[0].Attributes.Single(a => a.Name == "val").ValueString, null);
                        targSeg = sb.ToSegment();
                    }
                }
                rows[i] = new TranslationRowImpl(srcSeg, targSeg, rows[i].Meta, rows[i].__Decoration);
            }
        }

        /// <summary>
        /// Wraps the segment in the whitespace that did not match: the leading part after the
        /// common prefix and the trailing part before the common suffix.
        /// </summary>
        private static Segment mergeWhiteSpacesToSegment(RowMeta meta, int startingWsMatchCount, int endingWsMatchCount, Segment seg)
        {
            if (startingWsMatchCount < meta.StartingWhitespaces.Length ||
                endingWsMatchCount < meta.EndingWhitespaces.Length)
            {
                var srcSb = new SegmentBuilder();
                srcSb.Append(meta.StartingWhitespaces.Substring(startingWsMatchCount));
                srcSb.AppendSegment(seg);
                srcSb.Append((meta.EndingWhitespaces).Substring(0,
                    meta.EndingWhitespaces.Length - endingWsMatchCount));

                seg = srcSb.ToSegment();
            }
            return seg;
        }

        /// <summary>
        /// Compares characters from the start when checkStart is true, or from the end when it is
        /// false. Example: "ab" and "ac" from the start gives 1, with fullMatch false.
        /// </summary>
        private int getMatchingCharacterCount(FormattedString fs1, FormattedString fs2, bool checkStart, out bool fullMatch)
        {
            int idx = 0;
            while ((checkStart && idx < fs1.Length && idx < fs2.Length && fs1[idx].CharValue == fs2[idx].CharValue) ||
                  (!checkStart && idx < fs1.Length && idx < fs2.Length && fs1[fs1.Length - 1 - idx].CharValue == fs2[fs2.Length - 1 - idx].CharValue))
            {
                idx++;
            }

            // fullMatch is true only when both strings have the same length and match completely.
            // Two empty strings give true.
            fullMatch = idx == fs1.Length && idx == fs2.Length;
            return idx;
        }

		/// <summary>
		/// Merges the rows starting at index <c>from</c>, with <c>count</c> rows.
		/// This function is necessary for proper handling of newly imported pretranslations (XLIFF1.1) 
		/// </summary>
		/// <param name="rows"></param><param name="from"></param><param name="count"></param>
		private void MergeRows(List<TranslationRowImpl> rows, int from, int count)
        {
            if (count == 1)
            {
                return;
            }
            var sb = new SegmentBuilder();
            for (int i = 0; i < count; i++)
            {
                int idx = from + i;
                if (i != 0)
                {
                    // Whitespace between the rows is kept inside the merged text. The outer
                    // whitespace comes from the first and last rows' metadata.
                    sb.AppendFormattedString(rows[idx].Meta.StartingWhitespaces);
                }
                sb.AppendSegment(rows[idx].Source);
                if (i != count - 1)
                {
                    sb.AppendFormattedString(rows[idx].Meta.EndingWhitespaces);
                    if (rows[idx].Meta.LastStructuralTagLabel !=
                        rows[idx + 1].Meta.FirstStructuralTagLabel)
                    {
                        // A structural tag boundary is inserted wherever adjacent rows do not
                        // share a structural label.
                        sb.AppendStructuralTag(null);
                    }
                }
            }

            RowMeta newMeta = new RowMeta(
                rows[from].Meta.RowID,
                rows[from].Meta.ContextId,
                rows[from].Meta.StructuralPosition,
                rows[from].Meta.StartingWhitespaces,
                rows[from + count - 1].Meta.EndingWhitespaces,

                rows[from].Meta.FirstStructuralTagLabel,
                rows[from + count - 1].Meta.LastStructuralTagLabel
                );
            TranslationRowImpl newRow = new TranslationRowImpl(
                sb.ToSegment(),
                Segment.Empty,
                newMeta,
                rows[from].__Decoration);

            // The merged rows are replaced by the single new row at the same position.
            rows.RemoveRange(from, count);
            rows.Insert(from, newRow);
        }

		/// <summary>
		/// Function that is meant to move source segments to the end of the content (prior to the segment end but
		/// preceded by a virtual whitespace)
		/// </summary>
		/// <param name="rows">The list of rows of the segment </param>
		/// <param name="sourceattidxs"> The structural indixes of rows to be moved </param>
		/// <param name="segend"> The index of the segment end marker</param>
		private void moveTranslatableAttributesToSegEnd(List<TranslationRowImpl> rows, List<int> sourceattidxs, int segend)
        {
            if (sourceattidxs.Count < 1)
            {
                return;
            }
            // Each moved row takes the next slot before the end. The first moved row goes just
            // before segend - 1, and later ones go one slot earlier each time.
            int vWsCount = 1;  // number of insert activities - compensate for prior insertions
            // Iterate from end to start, otherwise the positions in the list relative to the end get out of kilter
            for (int i = sourceattidxs.Count - 1; i >= 0; i--)
            {
                // Needs moving only if it is not already the last before the segend
                if (sourceattidxs[i] - 1 != segend - vWsCount)
                {
                    TranslationRowImpl row = rows[sourceattidxs[i] - 1];
                    rows.RemoveAt(sourceattidxs[i] - 1);
                    rows.Insert(segend - vWsCount, row);
                }
                vWsCount++;
            }
        }

        /// <summary>
        /// True only when the row's source is exactly one inline tag with the given name.
        /// </summary>
        private bool IsSegDelimiterSegment(TranslationRowImpl row, string name)
        {
            if (row.Source.FinalITags.Length != 1)
            {
                return false;
            }
            if (row.Source.FinalITags[0].Name != name) // BUG 38483
            {
                return false;
            }
            return true;
        }

		private void HandleSubElements(List<TranslationRowImpl> rows)
        {
            switch (configuration.NativeCodeImportOption)
            {
                case NativeCodeImportOptions.Mask :
                    // 1. Collect the values of the text holders
                    var guid2offsetMap = GetTextHolders(rows);
                     
                    // 2. Insert the proper values
                    for (int i = 0; i < rows.Count; i++)
                    {
                        for (int j = 0; j < rows[i].Source.FinalView.NumberOfInlineTags; j++)
                        {
                            // A j + 1 lookahead means the tag at j is handled only when the next
                            // tag is a sub replacement tag.
                            if ((j + 1) < rows[i].Source.FinalView.NumberOfInlineTags)
                            {
                                if (rows[i].Source.FinalITags[j + 1].Name == SubTagReplacementItagName)
                                {
                                    // j is advanced by the number of sub tags consumed, so those
                                    // tags are not handled a second time.
                                    TranslationRowImpl row = SubstituteSubElements(rows[i], ref j, guid2offsetMap);
                                    rows[i] = row;
                                }
                            }
                        }
                    }
                    break;
                case NativeCodeImportOptions.Interpret :
                    break;
                default:
                    throw new Exception("Unexpected type");
            }
        }

        /// <summary>
        /// Maps each row guid of a separately translatable value to its offset from the row that
        /// references it. The first reference wins.
        /// </summary>
        private Dictionary<Guid, int> GetTextHolders(List<TranslationRowImpl> rows)
        {
            var map = new Dictionary<Guid, int>();
            var rowGuid2IndexMap = new Dictionary<Guid, int>();
            for (int i = 0; i < rows.Count; i++)
            {
                if (rows[i].Meta.FirstStructuralTagLabel < 0)
                {
                    rowGuid2IndexMap.Add(rows[i].Meta.RowID, i);
                }
            }
            for (int i = 0; i < rows.Count; i++)
            {
                foreach (var itag in rows[i].Source.FinalITags)
                {
                    foreach (var av in itag.Attributes)
                    {
                        if (av.IsSeparateRowTranslatable && !map.ContainsKey(av.ValueRowGuid))
                        {
                            // The indexer throws when a referenced guid has no terminal row.
                            map.Add(av.ValueRowGuid, rowGuid2IndexMap[av.ValueRowGuid] - i);
                        }
                    }
                }
            }
            return map;
        }

        private TranslationRowImpl SubstituteSubElements(TranslationRowImpl row, ref int j, Dictionary<Guid, int> textHolders)
        {
            InlineTag subTag = row.Source.FinalITags[j];
            var av = subTag.Attributes.First();
            var sb = new SegmentBuilder();
            int k = 0; // This is the counter to count the sub elements

            // Pick up all the tags and text until the tag in question
            int l = 0; // This is to count on all the chars
            // Copies text and tags up to the sub tag itself. The identity comparison separates it
            // from other tags that are equal in value.
            while (l < row.Source.FinalText.Length)
            {
                FormattedChar sym = row.Source.FinalText[l];
                if (sym.IsInlineTag)
                {
                    if (ReferenceEquals(row.Source.FinalView.GetInlineTagAtPos(l), subTag))
                    {
                        break;
                    }
                }
                if (!sym.IsInlineTag)
                {
                    sb.AppendFormattedChar(sym, null);
                }
                else
                {
                    sb.AppendInlineTag(row.Source.FinalView.GetInlineTagAtPos(l));
                }
                l++;
            }
            sb.AppendInlineTag(subTag);
            l++;

            // After this is at least one mmq-sub
            StringBuilder subValBuilder = new StringBuilder(av.ValueString);
            List<InlineTag> subInlineTags = new List<InlineTag>();
            while (l < row.Source.FinalView.Length && row.Source.FinalText[l].IsInlineTag)
            {
                InlineTag tag = row.Source.FinalView.GetInlineTagAtPos(l);
                if (tag.Name != SubTagReplacementItagName)
                {
                    break;
                }

                // The k-th placeholder is matched by text. IndexOf returning -1 would make the
                // Remove fail.
                string subToReplace = ">sub@" + k.ToString() + "</sub>";
                int subStartIdx = subValBuilder.ToString().IndexOf(subToReplace);
                // The original subtag 
                int subTagLength = ("sub@" + k.ToString()).Length;
                // Removes the placeholder name that follows the ">" character and keeps the
                // surrounding markup.
                subValBuilder.Remove(subStartIdx + 1, subTagLength);
                AttrValPair av2 = tag.Attributes.First();
                if (av2.IsSeparateRowTranslatable) // so we are talking about the textholder
                {
                    // And these below are the @n ids
                    subValBuilder.Insert(subStartIdx + 1, "@" + textHolders[av2.ValueRowGuid]);
                }
                InlineTag iTag = new InlineTag(tag.TagType, tag.Name, null);
                k++;
                subInlineTags.Add(iTag);
                l++;
            }
            foreach (InlineTag inlineTag in subInlineTags)
            {
                List<AttrValPair> set = new List<AttrValPair>();
                // Every rebuilt sub tag carries the same fully substituted value.
                set.Add(new AttrValPair(av.Name, subValBuilder.ToString(), true)); // Here the text content of the embedded xml is actually the rentaZo attribute value that has been made
                InlineTag preaddr = new InlineTag(inlineTag.TagType, inlineTag.Name, set.ToArray());
                sb.AppendInlineTag(preaddr);
            }

            // The remaining content
            Segment fin = row.Source.Subsegment(l);
            sb.AppendSegment(fin);

            // Increment the counter to avoid duplicated processing if the subElement is replaced with more than one embedded row
            j = j + k;

            // Build the finished segment
            TranslationRowImpl ret = new TranslationRowImpl(sb.ToSegment(), row.Target, row.Meta, row.__Decoration);
            return ret;
        }
        
        public override void AnnounceLabelMappingChange(LabelTransformationDictionary labelTransformationDictionary)
        {
            if (createPreview && easylingPreviewHelper.CreateEasylingPreview)                     // no need to calculate the easyling transformations 
                                                                                                  // for the source LastWrite task
            {
                // The preview file is read, relabelled, and then written back to the same path.
                string a = this.workingDirectory + Path.DirectorySeparatorChar + this.workingFileName + ".preview";
                this.easylingPreviewDescriptor = new ELPreviewDescriptor(a);
       
                ELPreviewDescriptor newDescriptor = new ELPreviewDescriptor();
                // BUG 51029: we need to make a copy of all easyling trans unit ids with their old labels replaced
                foreach (int oldLabel in this.easylingPreviewDescriptor.StructuralLabelList)
                {
                    // The old-label list is fetched anew on every iteration, although it does not
                    // depend on the loop variable.
                    IList<int> allOldLabels = labelTransformationDictionary.GetAllOldLabels();

                    // Labels that are not in the transformation are dropped from the new
                    // descriptor.
                    if (allOldLabels.Contains(oldLabel))
                    {
                        ELTransUnitDescriptorWithIdAndTargetLang oldDescriptor = this.easylingPreviewDescriptor.GetEasylingTransUnitDescriptor(oldLabel);

                        ELTransUnitDescriptor newTransUnitDescriptor = new ELTransUnitDescriptor(
                            oldDescriptor.EasylingId,
                            oldDescriptor.PageUrl,
                            new List<int> { labelTransformationDictionary.GetNewLabel(oldLabel) } 
                        );
                        newDescriptor.AddTransUnitDescriptor(newTransUnitDescriptor, oldDescriptor.ProjectId, oldDescriptor.TargetLanguage);

                    }
                }
                
                newDescriptor.WriteIntoFile(a);
            }
        }
	}
}
