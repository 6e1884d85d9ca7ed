/*
 * Holds one translatable unit: a source and a target SectionText plus a list of per-segment
 * SectionMeta objects, with parallel lists of source and target segment end points filled by
 * CreateNewMeta. AcceptTrackChanges and RejectTrackChanges each build a new section from a clone
 * with an empty target and no metas. They compute the new target text and the ranges cut from it,
 * then rebuild every meta with comments, LQA errors and highlights moved to the shortened text,
 * and finally shift the target end points. SaveDataContent and LoadDataContent write and read the
 * source and metas as XML.
 */
using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// This is the basic translatable section. 
    /// </summary>
    public class TranslatableSection
    {
        /// <summary>
        /// Index i of each of these three lists describes the same segment only while every meta
        /// was created with both end positions; the track-changes code and
        /// regexBasedRulesCanBeAppliedToAllSegments read TargetSegEndPoints[i] for each meta i.
        /// </summary>
        private List<SectionMeta> metaList = new List<SectionMeta>();
        private List<int> sourceSegEndPoints = new List<int>();
        private List<int> targetSegEndPoints = new List<int>();
        private SectionText source;
        private SectionText target;
        private SectionSegmentationMode segmentationMode = SectionSegmentationMode.SegmentSource;
        private SectionSplitJoinMode splitJoinMode;
        private bool trimLeadingTrailingSpaces = true;

        public SectionText Source
        {
            get
            {
                return source;
            }
        }

        public SectionText Target
        {
            get
            {
                return target;
            }
        }

        public List<SectionMeta> MetaList
        {
            get
            {
                return metaList;
            }
        }

        public List<int> SourceSegEndPoints
        {
            get
            {
                return sourceSegEndPoints;
            }
        }
        public List<int> TargetSegEndPoints
        {
            get
            {
                return targetSegEndPoints;
            }
        }

        public SectionSegmentationMode SegmentationMode
        {
            get
            {
                return segmentationMode;
            }
        }

        /// <summary>
        /// True when no meta overrides the section's segmentation mode; an empty meta list gives
        /// true.
        /// </summary>
        public bool segmentsAndUnitHaveTheSameSegMode()
        {
            foreach (SectionMeta meta in MetaList)
            {
                if (meta.SegmentSegmentationMode != this.SegmentationMode)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Walks the metas together with their target end points; a meta using
        /// UseSegmentationMarkersFromUnitAndRegexBasedRules passes only if its end point equals the
        /// previous segment's end (0 for the first), i.e. its target span is empty. Example: end
        /// points [0, 5] with both metas in that mode gives false at i = 1, since 0 != 5. Needs at
        /// least as many target end points as metas.
        /// </summary>
        public bool regexBasedRulesCanBeAppliedToAllSegments()
        {
            int prevEndIndex = 0;
            for (int i = 0; i < this.MetaList.Count; ++i)
            {
                if (this.MetaList[i].SegmentSegmentationMode == SectionSegmentationMode.UseSegmentationMarkersFromUnitAndRegexBasedRules && prevEndIndex != TargetSegEndPoints[i])
                {
                    return false;
                }
                prevEndIndex = TargetSegEndPoints[i];
            }
            return true;
        }

        public SectionSplitJoinMode SplitJoinMode
        {
            get
            {
                return splitJoinMode;
            }
        }

        public bool TrimLeadingTrailingSpaces
        {
            get
            {
                return this.trimLeadingTrailingSpaces;
            }
        }

        /// <summary>
        /// Same check as for the segmentation mode, applied to the split/join mode; an empty meta
        /// list gives true.
        /// </summary>
        public bool segmentsAndUnitHaveTheSameSplitJoinMode()
        {
            foreach (SectionMeta meta in MetaList)
            {
                if (meta.SegmentSplitJoinMode != this.SplitJoinMode)
                {
                    return false;
                }
            }
            return true;
        }

        public int AlreadyProcessedLengthTarget
        {
            get
            {
                return getProcessedRangeBasedOnEndpoints(targetSegEndPoints);
            }

        }

        public int AlreadyProcessedLengthSource
        {
            get
            {
                return getProcessedRangeBasedOnEndpoints(sourceSegEndPoints);
            }

        }

        /// <summary>
        /// Treats the last end point as the segment still in progress and returns one past the end
        /// point before it. Example: [4, 9, 15] gives 10; a list with zero or one entries gives 0.
        /// </summary>
        private int getProcessedRangeBasedOnEndpoints(List<int> endpoints)
        {
            if (endpoints.Count > 1)
            {
                return endpoints[endpoints.Count - 2] + 1;
            }
            return 0;
        }


        public const string Tag_TranslatableSection = "TranslatableSection";
        public const string Tag_MetaList = "MetaList";
        public const string Tag_Source = "Source";

        #region Track Changes support
        /// <summary>
        /// This TranslatableSection return value has the accepted version of the changes in its text as well as its metas
        /// If there are track changes left in the target SectionText field then it will be ignored and overwritten
        /// </summary>
        /// <param name="section">A TranslatableSection object that has the track changes and comments 
        /// that should be accepted.</param>
        /// <param name="rangesToAccept">The ranges to accept. If this is null every change gets accepted.
        /// If it is not null, we accept the ranges in the list and not others.</param>
        /// <returns>A TranslatableSection with the accepted changes.</returns>
        public static TranslatableSection AcceptTrackChanges(TranslatableSection section, List<CharRange> rangesToAccept = null)
        {
            // The result starts with a cloned source, the same modes and source end points, but an
            // empty target and no metas; the calls below fill those in.
            TranslatableSection result = section.cloneWithoutTargetAndMeta();
            // Passing null accepts every insertion and deletion in the target; ranges are matched
            // by equality with each change's Range, so a range that only overlaps a change does
            // not select it.
            if (rangesToAccept == null)
            {
                rangesToAccept = new List<CharRange>();
                rangesToAccept.AddRange(section.Target.GetInsertionRanges());
                rangesToAccept.AddRange(section.Target.GetDeletionRanges());
            }

            List<CharRange> removedRanges = new List<CharRange>();
            result.target = getAcceptedVersion(section.Target, rangesToAccept, out removedRanges);

            // Metas and end points are both rebuilt from the original section's target end points
            // and the removed ranges, each of which is recorded with its position in the original
            // target.
            result.createMetaAfterRemovedRanges(section, removedRanges);
            
            result.calculateTargetSegEndPointsAfterRemovedRanges(section.TargetSegEndPoints, removedRanges);

            return result;
        }

        /// <summary>
        /// This TranslatableSection return value has the rejected version of the changes in its text as well as its metas
        /// If there are track changes left in the target SectionText field then it will be ignored and overwritten
        /// </summary>
        /// <param name="section">A TranslatableSection object that has the track changes and comments 
        /// that should be rejected.</param>
        /// <param name="rangesToReject">The ranges to reject. If this is null every change gets rejected.
        /// If it is not null, we reject the ranges in the list and not others.</param>
        /// <returns>A TranslatableSection with the rejected changes.</returns>
        public static TranslatableSection RejectTrackChanges(TranslatableSection section, List<CharRange> rangesToReject = null)
        {
            TranslatableSection result = section.cloneWithoutTargetAndMeta();
            // Passing null rejects every change: deletions become plain text and inserted text is
            // cut out.
            if (rangesToReject == null)
            {
                rangesToReject = new List<CharRange>();
                rangesToReject.AddRange(section.Target.GetInsertionRanges());
                rangesToReject.AddRange(section.Target.GetDeletionRanges());
            }
            
            List<CharRange> removedRanges = new List<CharRange>();
            result.target = getRejectedVersion(section.Target, rangesToReject, out removedRanges);

            result.createMetaAfterRemovedRanges(section, removedRanges);
            
            result.calculateTargetSegEndPointsAfterRemovedRanges(section.TargetSegEndPoints, removedRanges);

            return result;
        }

        /// <summary>
        /// Accepting keeps inserted text and cuts deleted text. Insertions not selected stay
        /// tracked, while selected ones simply drop out of the tracking data. Deletions are handled
        /// from the highest start down, so each cut only moves text after it and every recorded
        /// removed range keeps its original position. Example: a 20-character text with a selected
        /// deletion at 10 of length 3 becomes characters 0-9 plus 13-19, length 17, and a kept
        /// insertion at 15 moves to 12. A text without change-tracking info comes back as an
        /// unchanged clone with no removed ranges.
        /// </summary>
        private static SectionText getAcceptedVersion(SectionText text, List<CharRange> ranges, out List<CharRange> removedRanges)
        {
            SectionText result = text.Clone();
            removedRanges = new List<CharRange>();
            if (text.HasChangeTrackInfo)
            {
                List<ChangeTrackSection> newInsertions = new List<ChangeTrackSection>();
                List<ChangeTrackSection> newDeletions = new List<ChangeTrackSection>();

                // Accepting insertions, i.e. converting them from ChangeTrackSections to pure text ranges.
                for (int i = text.Insertions.Length - 1; i >= 0; i--)
                {
                    // Iterating backwards leaves the kept insertions in descending order in
                    // newInsertions.
                    if (!ranges.Any(rng => rng.Equals(text.Insertions[i].Range)))
                    {
                        newInsertions.Add(text.Insertions[i]);
                    }
                }

                // Accepting deletions, i.e. removing them from the text.
                // It is important to go from last to first, so the deletions ranges don't change.
                foreach (var deletion in text.Deletions.OrderByDescending(item => item.Start.Value).ToList())
                {
                    if (ranges.Any(rng => rng.Equals(deletion.Range)))
                    {
                        int start = deletion.Start.Value;
                        int length = deletion.Length;
                        SectionText tmp = new SectionText();
                        tmp.AppendSectionText(result.GetRange(0, start));
                        tmp.AppendSectionText(result.GetRange(start + length, result.Length - (start + length)));
                        result = tmp.Clone();
                        removedRanges.Add(deletion.Range);

                        // Only kept entries that lie after the cut are shifted.
                        newInsertions = newInsertions.Where(item => item.Start.Value < start + length).Concat(creaetNewListsWithModifiedStartPosition(newInsertions.Where(item => item.Start.Value >= start + length).ToList(), deletion.Length)).ToList();
                        // Kept deletions found so far start at or above this one's start, so every
                        // one of them shifts left by its length.
                        newDeletions = creaetNewListsWithModifiedStartPosition(newDeletions, deletion.Length);
                    }
                    else
                    {
                        newDeletions.Add(deletion);
                    }
                }
                
                result.SetChangeTrackData(newInsertions.ToArray(), newDeletions.ToArray());
            }
            return result;
        }

        /// <summary>
        /// Mirror of getAcceptedVersion with the roles swapped: unselected deletions stay tracked,
        /// selected deletions become plain text by dropping out of the tracking data, and selected
        /// insertions are cut from the text from the highest start down, recording each cut range
        /// and shifting later tracked entries left.
        /// </summary>
        private static SectionText getRejectedVersion(SectionText text, List<CharRange> ranges, out List<CharRange> removedRanges)
        {
            SectionText result = text.Clone();
            removedRanges = new List<CharRange>();
            if (text.HasChangeTrackInfo)
            {
                List<ChangeTrackSection> newInsertions = new List<ChangeTrackSection>();
                List<ChangeTrackSection> newDeletions = new List<ChangeTrackSection>();

                // Rejecting deletions, i.e. making them normal text.
                for (int i = text.Deletions.Length - 1; i >= 0; i--)
                {
                    if (!ranges.Any(rng => rng.Equals(text.Deletions[i].Range)))
                    {
                        newDeletions.Add(text.Deletions[i]);
                    }
                }

                // Rejecting insertions, i.e. removing their text.
                // It is important to go from last to first, so the insertions ranges don't change.
                foreach (var insertion in text.Insertions.OrderByDescending(item => item.Start.Value).ToList())
                {
                    if (ranges.Any(rng => rng.Equals(insertion.Range)))
                    {
                        int start = insertion.Start.Value;
                        int length = insertion.Length;
                        SectionText tmp = new SectionText();
                        tmp.AppendSectionText(result.GetRange(0, start));
                        tmp.AppendSectionText(result.GetRange(start + length, result.Length - (start + length)));
                        result = tmp.Clone();
                        removedRanges.Add(insertion.Range);

                        // Kept insertions found so far start at or above this cut, so all of them
                        // shift left.
                        newInsertions = creaetNewListsWithModifiedStartPosition(newInsertions, insertion.Length);
                        newDeletions = newDeletions.Where(item => item.Start.Value < start + length).Concat(creaetNewListsWithModifiedStartPosition(newDeletions.Where(item => item.Start.Value >= start + length).ToList(), insertion.Length)).ToList();
                    }
                    else
                    {
                        newInsertions.Add(insertion);
                    }
                }

                result.SetChangeTrackData(newInsertions.ToArray(), newDeletions.ToArray());
            }
            return result;
        }


        /// <summary>
        /// For meta i the segment spans from the previous target end point (0 for i = 0) to its own
        /// end point in the original text. Only removed ranges whose start is at or after the
        /// segment start and whose End is below the segment end are used, rebased to the segment's
        /// own positions; ranges outside or crossing those limits leave this meta's data where it
        /// was. Each new meta starts as a clone without comments, LQA errors and target highlights,
        /// which are then re-added with adjusted positions.
        /// </summary>
        private void createMetaAfterRemovedRanges(TranslatableSection origSection, List<CharRange> removedRangesForSegment)
        {
            for (int i = 0; i < origSection.MetaList.Count; ++i)
            {
                SectionMeta newMeta = origSection.MetaList[i].CloneWithoutCommentsLQAErrorsAndTargetHighLights();
                // Example: end points [10, 25] and a removed range at 12 of length 3 give segment
                // 1 (10..25) a local range at 2 of length 3.
                int segRangeStart = (i == 0) ? 0 : origSection.TargetSegEndPoints[i - 1];
                int segRangeEnd = origSection.TargetSegEndPoints[i];
                List<CharRange> removedRangesFromSegmentRelatedDataViewNotcorrespondsToSegmentDataView = new List<CharRange>();
                foreach (CharRange rng in removedRangesForSegment)
                {
                    if(rng.Start.Value >= segRangeStart && rng.End.Value < segRangeEnd)
                    {
                        removedRangesFromSegmentRelatedDataViewNotcorrespondsToSegmentDataView.Add
                            (CharRange.CreateFromStartLength(rng.Start - segRangeStart, rng.Length));
                    }
                }

                // Comments
                foreach (var cmt in origSection.MetaList[i].AllComments)
                {
                    // Only target-range comments move with the text; all other comments are copied
                    // with their original position.
                    if (cmt.AppliesTo == CommentAppliesTo.TargetRange)
                    {
                        int startPositionDecrease, lengthDecrease;
                        calculateStartPositionAndLengthDecreaseValue(cmt.StartPosition.Value, cmt.Length, removedRangesFromSegmentRelatedDataViewNotcorrespondsToSegmentDataView, out startPositionDecrease, out lengthDecrease);

                        // If the whole comment was removed I don't copy it!
                        if (lengthDecrease < cmt.Length)
                        {
                            Comment c = new Comment(cmt.CommentID, cmt.Text, cmt.CreatorUser, cmt.CreationTime, cmt.Category,
                                                     cmt.AppliesTo, cmt.Origin, cmt.IsDeleted);
                            newMeta.AddComment(c, false, new CharIndex(cmt.StartPosition.Value - startPositionDecrease),
                                                          cmt.Length - lengthDecrease);
                        }
                    }
                    else // LQA, Row comments
                    {
                        Comment c = new Comment(cmt.CommentID, cmt.Text, cmt.CreatorUser, cmt.CreationTime, cmt.Category,
                                                 cmt.AppliesTo, cmt.Origin, cmt.IsDeleted);
                        // The row-level flag is set when the original meta lists a row-level
                        // comment with the same CommentID.
                        newMeta.AddComment(c, (origSection.MetaList[i].RowLevelComments.Where(com => com.CommentID == cmt.CommentID).Count() > 0), cmt.StartPosition, cmt.Length);
                    }
                }

                // LQA errors
                foreach (var lqaError in origSection.MetaList[i].LQAErrors)
                {
                    int startPositionDecrease, lengthDecrease;
                    // The range is looked up on the original meta by ErrorID, then shifted and
                    // shortened like the comments; an error lying fully inside removed text is
                    // dropped.
                    CharRange origRange = origSection.MetaList[i].GetLQAErrorRange(lqaError.ErrorID);
                    calculateStartPositionAndLengthDecreaseValue(origRange.Start.Value, origRange.Length, removedRangesFromSegmentRelatedDataViewNotcorrespondsToSegmentDataView, out startPositionDecrease, out lengthDecrease);
                    // If the whole error range was removed I don't copy it!
                    if (lengthDecrease < origRange.Length)
                    {
                        newMeta.AddLQAError(lqaError, CharRange.CreateFromStartLength(new CharIndex(origRange.Start.Value - startPositionDecrease),
                                                                      origRange.Length - lengthDecrease));
                    }
                }

                // Target highlights
                List<SectionHighlight> newHighlights = new List<SectionHighlight>();
                // Highlights use the same shift-and-shrink rule; fully removed ones are dropped
                // and the rest are added in one call.
                foreach (var hl in origSection.MetaList[i].TargetHighlights)
                {
                    int startPositionDecrease, lengthDecrease;
                    calculateStartPositionAndLengthDecreaseValue(hl.Start, hl.Length, removedRangesFromSegmentRelatedDataViewNotcorrespondsToSegmentDataView, out startPositionDecrease, out lengthDecrease);
                    // If the whole highlight was removed I don't copy it!
                    if (lengthDecrease < hl.Length)
                    {
                        newHighlights.Add(new SectionHighlight(hl.Start - startPositionDecrease, hl.Length - lengthDecrease, hl.Type, hl.Creator));
                    }
                }
                newMeta.AddTargetHighlights(newHighlights);

                // Metas are appended in the original order, which keeps index i matched to the end
                // points.
                this.MetaList.Add(newMeta);
            }
        }

        /// <summary>
        /// Sums, over all removed ranges, how far the item's start moves left and how much its
        /// length shrinks, using its original start and end (start + length). Example with an item
        /// at 5 of length 10: a range at 0 of length 2 lies before it and adds 2 to the start
        /// decrease; a range at 7 of length 3 lies inside and adds 3 to the length decrease; a
        /// range starting after 15 changes nothing. A range that starts before the item and reaches
        /// into it moves the start back to the range start and takes the overlap off the length.
        /// </summary>
        private void calculateStartPositionAndLengthDecreaseValue(int origStartPos, int origLength, List<CharRange> removedRanges, out int startPositionDecrease, out int lengthDecrease)
        {
            startPositionDecrease = 0;
            lengthDecrease = 0;
            foreach (CharRange rng in removedRanges)
            {
                // If removed range starts after our end position, it does not affect us.
                if (rng.Start.Value > origStartPos + origLength)
                {
                    continue;
                }
                else if (rng.Start.Value >= origStartPos)
                {
                    // We should make the end position smaller if the removed range ends after our orig end position (but the end position does not change by the length of the whole removed range)
                    if (rng.End.Value >= origStartPos + origLength)
                    {
                        // The removed range runs past the item's end, so only the part from the
                        // range start to the item's end is taken off.
                        lengthDecrease = lengthDecrease + ((origStartPos + origLength) - rng.Start.Value);
                    }
                    else
                    {
                        lengthDecrease = lengthDecrease + rng.Length;
                    }
                }
                // If the removed range starts before our start position ...
                else if (rng.End.Value >= origStartPos)
                {
                    lengthDecrease = lengthDecrease + (rng.End.Value - origStartPos);
                    startPositionDecrease = startPositionDecrease + (origStartPos - rng.Start.Value);
                }
                else
                {
                    startPositionDecrease = startPositionDecrease + rng.Length;
                }
            }
        }

        /// <summary>
        /// The original end-point list is copied and only the copy is changed. Each
        /// end point that lies after a removed range's start drops by that range's length.
        /// </summary>
        private void calculateTargetSegEndPointsAfterRemovedRanges(List<int> origTargetSegEndPoints, List<CharRange> removedRanges)
        {
            // Example: end points [10, 20] with a removed range at 12 of length 3 become [10, 17];
            // a point equal to the range start stays where it is.
            this.targetSegEndPoints = new List<int>(origTargetSegEndPoints);
            foreach (var removedRange in removedRanges)
            {
                for (int i = 0; i < this.targetSegEndPoints.Count; ++i)
                {
                    if (this.targetSegEndPoints[i] > removedRange.Start.Value)
                    {
                        this.targetSegEndPoints[i] -= removedRange.Length;
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns new ChangeTrackSection objects with the same length, author and timestamp and
        /// the start moved left by length; the input list and its items are not modified.
        /// </summary>
        private static List<ChangeTrackSection> creaetNewListsWithModifiedStartPosition(List<ChangeTrackSection> list, int length)
        {
            List<ChangeTrackSection> newList = new List<ChangeTrackSection>();
            // If you make it with .Select it won't work since that makes a shallow list
            foreach (var item in list)
            {
                newList.Add(new ChangeTrackSection(item.Start - length, item.Length, item.Author, item.TimeStamp));
            }
            return newList;
        }

        /// <summary>
        /// Copies the source, the source end points and TransAttrMap and keeps the modes; the
        /// target, metas and target end points are left empty for the accept/reject code to fill.
        /// </summary>
        private TranslatableSection cloneWithoutTargetAndMeta()
        {
            TranslatableSection newSection = new TranslatableSection(this.source.Clone(), new SectionText(), this.segmentationMode, this.splitJoinMode, this.trimLeadingTrailingSpaces);
            newSection.sourceSegEndPoints.AddRange(this.sourceSegEndPoints);
            newSection.TransAttrMap = this.TransAttrMap.Clone();
            return newSection;
        }
        #endregion Track Changes support

        public TranslatableAttributeMap TransAttrMap = new TranslatableAttributeMap();

        #region Constructors
        /// <summary>
        /// The given SectionText objects are stored as references, not copied.
        /// </summary>
        public TranslatableSection(SectionText source, SectionText target,
            SectionSegmentationMode segMode = SectionSegmentationMode.SegmentSource,
            SectionSplitJoinMode sjMode = SectionSplitJoinMode.EverythingGoes, bool trimSpaces = true)
        {
            this.source = source; this.target = target;
            this.segmentationMode = segMode; this.splitJoinMode = sjMode;
            this.trimLeadingTrailingSpaces = trimSpaces;
        }
        #endregion

        /// <summary>
        /// Appends each character to both source and target, so both texts grow by the same
        /// characters; a marker throws, leaving the characters already added in place.
        /// </summary>
        internal void Add(FormattedString formattedString)
        {
            foreach (FormattedChar fc in formattedString)
            {
                if (fc.IsMarker)
                {
                    throw new Exception("This is not supported for markers.");
                }

                this.Source.Chars.Add(SectionChar.CreateChar(fc));
                this.Target.Chars.Add(SectionChar.CreateChar(fc));
            }
        }

        #region SectionMeta manipulation

        /// <summary>
        /// Modes passed as Default fall back to the section's own modes. End positions are recorded
        /// only when both are above -1; passing just one records neither, and that meta then has no
        /// matching end points.
        /// </summary>
        public SectionMeta CreateNewMeta(bool isExportTime = false, int srcEndPos = -1, int trgEndPos = -1,
                                         SectionSegmentationMode segmentSegMode = SectionSegmentationMode.Default,
                                         SectionSplitJoinMode segmentSJMode = SectionSplitJoinMode.Default)
        {
            SectionMeta meta = new SectionMeta(this, isExportTime);

            meta.SegmentSegmentationMode = segmentSegMode == SectionSegmentationMode.Default ? this.segmentationMode : segmentSegMode;
            meta.SegmentSplitJoinMode = segmentSJMode == SectionSplitJoinMode.Default ? this.splitJoinMode : segmentSJMode;

            if (srcEndPos > -1 && trgEndPos > -1)
            {
                sourceSegEndPoints.Add(srcEndPos);
                targetSegEndPoints.Add(trgEndPos);
            }

            metaList.Add(meta);

            return meta;
        }
        #endregion

        #region Serialize/deserialize
        /// <summary>
        /// Writes only the source and the metas; the target, the end-point lists, the modes and
        /// TransAttrMap are not written, so a loaded section has an empty target and default modes.
        /// </summary>
        public void SaveDataContent(XmlWriter dest)
        {
            dest.WriteStartElement(Tag_TranslatableSection);

            dest.WriteStartElement(Tag_Source);
            Source.SaveDataContent(dest);
            dest.WriteEndElement();

            dest.WriteStartElement(Tag_MetaList);
            foreach (SectionMeta meta in MetaList)
            {
                meta.SaveDataContent(dest);
            }
            dest.WriteEndElement();

            dest.WriteEndElement();
        }

        /// <summary>
        /// The reader must be on the TranslatableSection start element, otherwise an
        /// ApplicationException is thrown. It expects a SectionText element after the Source tag
        /// and reads it as the source.
        /// </summary>
        public static TranslatableSection LoadDataContent(XmlReader orig)
        {
            if (orig.NodeType != XmlNodeType.Element || orig.Name != TranslatableSection.Tag_TranslatableSection)
            {
                throw new ApplicationException();
            }

            if (!orig.ReadToFollowing(Tag_Source))
            {
                throw new ApplicationException("Tag Source expected!");
            }
            orig.ReadToFollowing("SectionText");
            SectionText sourceData = SectionText.LoadDataContent(orig);
            TranslatableSection trSec = new TranslatableSection(sourceData, new SectionText(),
                                                                SectionSegmentationMode.SegmentSource,
                                                                SectionSplitJoinMode.EverythingGoes);

            // Skips whatever SectionText.LoadDataContent left unread, up to the closing Source
            // tag.
            while (orig.Name != Tag_Source || orig.NodeType != XmlNodeType.EndElement)
            {
                orig.Read();
            }

            if (!orig.ReadToFollowing(Tag_MetaList))
            {
                throw new ApplicationException("Tag MetaList expected!");
            }
            // A self-closing MetaList element has no end tag, so the reader stays on it.
            if (orig.IsEmptyElement)
            {
                return trSec;
            }
            orig.Read();

            while (orig.Name != Tag_MetaList || orig.NodeType != XmlNodeType.EndElement)
            {
                if (orig.Name == "Meta" && orig.NodeType == XmlNodeType.Element)
                {
                    // Loaded metas get no end points, since none are stored.
                    SectionMeta meta = trSec.CreateNewMeta(false, -1, -1, SectionSegmentationMode.Default,
                                                           SectionSplitJoinMode.Default);
                    meta.LoadDataContent(orig);
                }

                orig.Read();
            }

            return trSec;
        }
        #endregion
    }
}
