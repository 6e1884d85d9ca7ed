using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.XML
{
    /// <summary>
    /// Stateless helpers that place tracked-change open and close markers while a segmented text is
    /// written back to XML.
    /// </summary>
    public static class XMLTrackChangesHelper
    {
        /// <summary>
        /// Gets the next change track tag info from aktSegment which is next after pos parameter. It searches for the first open tag and the first close tag 
        /// and then decides which tag comes first. A tag is added to the list of lastTrackChangesTags if it has a pair 
        /// (A change track range is eligible to be added to the tag list if it is not already included in it and it has a pair "close" tag) 
        /// </summary>
        /// <param name="pos">Position from which we are searching for the next ChangeTrackTagInfo</param>
        public static ChangeTrackTagInfo GetNextChangeTrackTagInfo(ExSegment aktSegment, int pos, List<ChangeTrackTagInfo> lastTrackChangesTags)
        {
            if (!aktSegment.HasChangeTrackInfo)
            {
                return null;
            }
            bool isOpen;
            // Ranges are sorted by start so the first match found is the earliest one at or after
            // pos.
            var firstDeletionCloseTag = GetNextChangeTrackRange(aktSegment.Deletions.OrderBy(r => r.Start).ToList(), pos, true, lastTrackChangesTags, out isOpen);
            bool isOpen2;
            var firstInsertionCloseTag = GetNextChangeTrackRange(aktSegment.Insertions.OrderBy(r => r.Start).ToList(), pos, false, lastTrackChangesTags, out isOpen2);
            if (firstDeletionCloseTag == null && firstInsertionCloseTag == null)
            {
                return null;
            }
            // A missing range counts as int.MaxValue so the other kind always wins the comparison
            // below.
            int indexOfFirstInsertionStart = firstInsertionCloseTag != null ? firstInsertionCloseTag.Start.Value : int.MaxValue;
            int indexOfFirstInsertionEnd = firstInsertionCloseTag != null ? firstInsertionCloseTag.Range.End.Value : int.MaxValue;
            int indexOfFirstDeletionStart = firstDeletionCloseTag != null ? firstDeletionCloseTag.Start.Value : int.MaxValue;
            int indexOfFirstDeletionEnd = firstDeletionCloseTag != null ? firstDeletionCloseTag.Range.End.Value : int.MaxValue;
            // An open tag competes by its start, a close tag by its end; the deletion end is
            // reduced by one, so an insertion ending where a deletion ends one later goes first,
            // e.g. insertion close at 5 beats deletion close at end 6.
            if ((isOpen2 ? indexOfFirstInsertionStart : indexOfFirstInsertionEnd) <= (isOpen ? indexOfFirstDeletionStart : indexOfFirstDeletionEnd - 1))
            {
                return new ChangeTrackTagInfo(firstInsertionCloseTag, false, isOpen2);
            }
            else
            {
                return new ChangeTrackTagInfo(firstDeletionCloseTag, true, isOpen);
            }
        }


        /// <summary>
        /// Returns the first range that still needs an open tag at or after pos, or else one that
        /// needs a close tag because its open tag was already emitted and its close was not.
        /// </summary>
        private static ChangeTrackRange GetNextChangeTrackRange(List<ChangeTrackRange> tcRanges, int pos, bool isDeletion, List<ChangeTrackTagInfo> lastTrackChangesTags, out bool isOpen)
        {
            for (int i = 0; i < tcRanges.Count; i++)
            {
                ChangeTrackRange range = tcRanges[i];
                // An open tag is offered only once per range; the recorded list stops the same
                // start from being returned again at the same pos.
                if (range.Start.Value >= pos && !IsChangeTrackRangeAlreadyAdded(range, isDeletion, true, lastTrackChangesTags))
                {
                    isOpen = true;
                    return range;
                }
                else if (range.Range.End.Value >= pos && !IsChangeTrackRangeAlreadyAdded(range, isDeletion, false, lastTrackChangesTags) && lastTrackChangesTags.Any(x => x.ChangeTrackRange.Equals(range) && x.IsOpen))
                {
                    isOpen = false;
                    return range;
                }
            }
            isOpen = false;
            return null;
        }


        /// <summary>
        /// Matches on kind, open or close state and range equality; an empty list always gives
        /// false.
        /// </summary>
        private static bool IsChangeTrackRangeAlreadyAdded(ChangeTrackRange r, bool isDeletion, bool isOpen, List<ChangeTrackTagInfo> lastTrackChangesTags)
        {
            foreach (var v in lastTrackChangesTags)
            {
                if ((isOpen && v.IsOpen) || (!isOpen && !v.IsOpen))
                {
                    if (isDeletion == v.IsDeletion && r.Equals(v.ChangeTrackRange))
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Determines whether or not the closing/opening deletion/insertion tag has to be written. 
        /// We write the deletion/insertion closing/opening tag when the next text after the tag cannot be in the
        /// same deletion or in the same segment part list group.
        /// </summary>
        /// <param name="segmentedText">Contains the text that we are exporting</param>
        /// <param name="nextTrackChangeTagInfo">It can be deletion/insertion closing/opening tag</param>
        /// <param name="indices">Contains the indexes of the segmentText which we are currently at</param>
        /// <param name="groupOfLabels">Label ids of the segment parts that belong to the same group</param>
        /// <param name="isTrackChangesTag">If false then no track changes tag is needed</param>
        /// <param name="nextPosInTextWithTags">The next position in textWithTags after the tc open/or close tag</param>
        /// <returns>Returns whether a track changes tag is needed or not given the previous and the current segment and segment part</returns>
        public static bool IsChangeTrackRangeTagWriteNeeded(ExSegmentCollection segmentedText, ChangeTrackTagInfo nextTrackChangeTagInfo,
            ExportSegmentIndices indices, List<int> groupOfLabels, bool isTrackChangesTag, int nextPosInTextWithTags)
        {
            if (!isTrackChangesTag || nextTrackChangeTagInfo == null)
            {
                return false;
            }

            bool writeTag = false;
            var currentExSegment = segmentedText[indices.SegmentedTextIdx];
            var extraSegmentedText = new ExSegmentCollection();

            if (nextTrackChangeTagInfo.IsOpen)
            {
                // Open tag: the tag is judged against the last written tag unless both sit in the
                // same segment at the same character.
                if (indices.SegmentedTextIdx != indices.LastTrackChangesTagSegmentIdx || indices.LastTrackChangesTagCharIdxInTextWithTags != nextPosInTextWithTags)
                {
                    if (indices.SegmentedTextIdx != indices.LastTrackChangesTagSegmentIdx)
                    {
                        // Filling in the remaining tags of lastTrackedChangedSegment and check whether or not there are tags that can be in the same deletion/insertion group as the current segment
                        var lastTrackedChangedSegment = segmentedText[indices.LastTrackChangesTagSegmentIdx];
                        // Walks segment parts of the last tagged segment from the end to find the
                        // last part at or after the last tag position.
                        for (int posInSegmentPartList = lastTrackedChangedSegment.SegmentParts.Length - 1; posInSegmentPartList >= 0; posInSegmentPartList--)
                        {
                            var tag = lastTrackedChangedSegment.SegmentParts[posInSegmentPartList];
                            // Counts tags placed at or before this part so its text position can
                            // be compared with a position in TextWithTags, which holds the tags
                            // too.
                            var correctionFactor = 0;
                            foreach (var lastTag in segmentedText[indices.LastTrackChangesTagSegmentIdx].Tags)
                            {
                                if (lastTag is ExSegmentPart && lastTag.pos == tag.pos)
                                {
                                    break;
                                }
                                if (lastTag.pos <= tag.pos)
                                {
                                    correctionFactor++;
                                }
                            }
                            if (indices.LastTrackChangesTagCharIdxInTextWithTags <= tag.pos + correctionFactor) 
                            {
                                int labelId;
                                // A PartID that does not parse leaves labelId at 0, which then
                                // matches only if 0 is in the group.
                                int.TryParse(tag.PartID, out labelId);
                                if (groupOfLabels.Contains(labelId))
                                {
                                    extraSegmentedText.Add(segmentedText[indices.LastTrackChangesTagSegmentIdx]);
                                    break;
                                }
                                else
                                {
                                    writeTag = true;
                                    break;
                                }
                            }
                        }
                        // No part after the last tag: nothing can continue the previous range, so
                        // the tag is written straight away.
                        if (!writeTag && extraSegmentedText.Count == 0)
                        {
                            writeTag = true;
                            return writeTag;
                        }
                    }
                    if (!writeTag)
                    {
                        AddSegmentedTextsUntilCurrent(extraSegmentedText, segmentedText, indices.SegmentedTextIdx, indices.LastTrackChangesTagSegmentIdx);
                        // When the last tag sat at the very end of TextWithTags, one is subtracted
                        // to keep the start index inside the text.
                        writeTag = TrackChangeHelper.IsDifferentTrackChangeInfo(extraSegmentedText,
                            indices.LastTrackChangesTagCharIdxInTextWithTags == segmentedText[indices.LastTrackChangesTagSegmentIdx].TextWithTags.Length ? indices.LastTrackChangesTagCharIdxInTextWithTags - 1 : indices.LastTrackChangesTagCharIdxInTextWithTags,
                            nextPosInTextWithTags);
                    }
                }
                else
                {
                    // Compares the segment index with the segment part index, not the part list
                    // index.
                    if (indices.SegmentedTextIdx == indices.SegmentPartIdx)
                    {
                        return true;
                    }

                    var tags = segmentedText[indices.SegmentedTextIdx].Tags;
                    for (int i = indices.SegmentPartListIdx; i < tags.Count; i++)
                    {
                        var tag = tags[i];
                        // A segment part at the last tag position means the open tag is not
                        // written here.
                        if (indices.LastTrackChangesTagCharIdxInTextWithTags == tag.pos + i)
                        {
                            if (tag is ExSegmentPart)
                            {
                                return false;
                            }
                        }
                    }
                    writeTag = true;
                }
            }
            else
            {
                // Close tag on the last segment is always written, as no later text can continue
                // the range.
                if (indices.SegmentedTextIdx + 1 == segmentedText.Count) // This is the end of the segmentedText
                {
                    return true;
                }

                extraSegmentedText.Add(currentExSegment);
                // The next segment can only extend the range when its first part belongs to the
                // same label group.
                if (segmentedText[indices.SegmentedTextIdx + 1].SegmentParts.Length != 0)
                {
                    var firstSegmentPartOfNextSegmentedTexr = segmentedText[indices.SegmentedTextIdx + 1].SegmentParts[0];
                    int labelId;
                    int.TryParse(firstSegmentPartOfNextSegmentedTexr.PartID, out labelId);
                    if (groupOfLabels.Contains(labelId))
                    {
                        extraSegmentedText.Add(segmentedText[indices.SegmentedTextIdx + 1]);
                    }
                    else
                    {
                        // Otherwise the tag is forced only when it falls at the end of the current
                        // segment's text.
                        if (nextPosInTextWithTags == currentExSegment.TextWithTags.Length)
                        {
                            writeTag = true;
                        }
                    }
                }
                if (!writeTag)
                {
                    // The start is kept at 0 or above; with two segments the end index refers to
                    // the next segment's start.
                    writeTag = TrackChangeHelper.IsDifferentTrackChangeInfo(extraSegmentedText, nextPosInTextWithTags > 0 ? nextPosInTextWithTags - 1 : 0, extraSegmentedText.Count > 1
                                                                            ? 0 : currentExSegment.TextWithTags.Length - 1);
                }
            }
            return writeTag;
        }


        /// <summary>
        /// For adding all the ExSegments between current and lastTrackedChanged excluding the lastTrackedChanged one since it is already in the list 
        /// </summary>
        private static void AddSegmentedTextsUntilCurrent(ExSegmentCollection segments, ExSegmentCollection segmentedText, int aktSegmentIndex, int lastTrackedChangedSegmentIndex)
        {
            // Segments strictly between the two indices are added in order, then the current one;
            // an equal or adjacent index adds only the current one.
            if (aktSegmentIndex - 1 > lastTrackedChangedSegmentIndex)
            {
                for (int i = lastTrackedChangedSegmentIndex + 1; i < aktSegmentIndex; i++)
                {
                    segments.Add(segmentedText[i]);
                }
            }
            segments.Add(segmentedText[aktSegmentIndex]);
        }


        /// <summary>
        /// Returns the corresponding TrackChanges string for tcTagInfo
        /// </summary>
        public static string TrackChangesTagToString(ChangeTrackTagInfo tcTagInfo, TrackChangesTagAndAttrNames tcRelatedNames, XmlType fileType)
        {
            // Null names mean no track-change tags apply, so nothing is written.
            if (tcRelatedNames == null)
            {
                return string.Empty;
            }
            var tcNames = tcTagInfo.IsDeletion ? tcRelatedNames.Deletion : tcRelatedNames.Insertion;
            if (tcTagInfo.IsOpen)
            {
                // The timestamp attribute is left out for the minimum timestamp and otherwise
                // written as UTC in ISO form.
                string timestampAttribute = tcTagInfo.ChangeTrackRange.TimeStamp.IsMinTimeStamp ? "" : string.Format(" {0}=\"{1:yyyy-MM-ddTHH:mm:ssZ}\"", tcNames.TimeAttrName, tcTagInfo.ChangeTrackRange.TimeStamp.AsUtcDateTime());
                // docx gets self-closing markers with tagtype "o" or "c" in place of paired
                // elements.
                string tagEnding = fileType == XmlType.docx ? " tagtype=\"o\"/>" : ">";
                // The author value is the attribute text as read, entity references included, so
                // only the double quote that delimits it here is escaped.
                return "<" + tcNames.TagName + " " + tcNames.AuthorAttrName + "=\"" + tcTagInfo.ChangeTrackRange.Author?.Replace("\"", "&quot;") + "\"" + timestampAttribute + tagEnding;
            }
            else
            {
                if (fileType == XmlType.docx)
                {
                    return "<" + tcNames.TagName + " tagtype=\"c\"/>";
                }
                return "</" + tcNames.TagName + ">";
            }
        }

        /// <summary>
        /// Finds the names of the tags related to track changes ie the deletion and the insertion range tag names and it gets the names of all the attributes related to it
        /// </summary>
        public static TrackChangesTagAndAttrNames GetTrackChangesRelatedNames(ExSegmentCollection segmentText, List<XmlTag_v2> tagList)
        {
            // Returns null when no segment has tracked changes, so callers write no tags.
            bool hasTrackChangesInfo = false;
            foreach (ExSegment ex in segmentText)
            {
                if (ex.HasChangeTrackInfo)
                {
                    hasTrackChangesInfo = true;
                    break;
                }
            }

            if (!hasTrackChangesInfo)
            {
                return null;
            }

            var deletionTagNames = GetTrackChangesTagName(TrackChangeSource.Delete, tagList);
            var insertionTagNames = GetTrackChangesTagName(TrackChangeSource.Insert, tagList);
            // Both a deletion and an insertion tag must be defined; one alone gives null.
            if (deletionTagNames == null || insertionTagNames == null)
            {
                return null;
            }

            return new TrackChangesTagAndAttrNames(deletionTagNames, insertionTagNames);
        }

        /// <summary>
        /// Returns the name of the track changes tag
        /// </summary>
        private static TrackChangesRangeTagAndAttrNames GetTrackChangesTagName(TrackChangeSource tcSource, List<XmlTag_v2> tagList)
        {
            var tcTags = tagList.Where(t => t.TrackChangeSource == tcSource);
            if (tcTags.Count() > 0)
            {
                // Only the first tag of the source in list order is used.
                var tcTag = tcTags.First(t => t.TrackChangeSource == tcSource);
                var tcData = GetTrackChangesAttributes(tcTag);
                tcData.TagName = tcTag.Name;
                return tcData;
            }
            return null;
        }


        private static TrackChangesRangeTagAndAttrNames GetTrackChangesAttributes(XmlTag_v2 tcTag)
        {
            string author = null;
            string time = null;
            foreach (var attr in tcTag.GetAllAttributes())
            {
                if (attr.TrackChangeDataType == TrackChangeDataType.Author)
                {
                    author = attr.Name;
                    continue;
                }
                if (attr.TrackChangeDataType == TrackChangeDataType.Timestamp)
                {
                    time = attr.Name;
                    continue;
                }
            }
            // A missing author or time attribute name falls back to mq:author or mq:time; one
            // found name is kept.
            if (author == null || time == null)
            {
                //if time and/or author are not found they are defaulted to mq:author and mq:time
                author = author ?? "mq:author";
                time = time ?? "mq:time";
            }
            return new TrackChangesRangeTagAndAttrNames() { AuthorAttrName = author, TimeAttrName = time};
        }
       
        /// <summary>
        /// Splits overlapping change track ranges of particular segment between insertions and deletions. E.g.:
        ///
        ///                                               original range
        ///                                          |------------------------|------------------------| 
        ///                                          |000000000000000000000000|000000000000000000000000|
        ///  printed range                           |00aaaaaaaaaaaaaaaaaaaa00|00aaaaaaaaaaaaaaaaaaaa00|
        ///                                          |000000000000000000000000|000000000000000000000000|
        ///                                          |                        |                        |
        ///                                          |                        |                        |
        ///                                          |--------split range-----|------split range------|
        /// </summary>
        public static void SplitOverlappingDeletionRanges(ExSegment aktSegment)
        {
            if (!aktSegment.HasChangeTrackInfo)
            {
                return;
            }
            int deleteStartIndex = 0;
            int insStartIndex = 0;
            List<ChangeTrackRange> insertions = aktSegment.Insertions.OrderBy(r => r.Start).ToList();
            List<ChangeTrackRange> deletions = aktSegment.Deletions.OrderBy(r => r.Start).ToList();

            // Both lists are sorted by start and walked together; the loop ends when either list
            // runs out.
            while (deleteStartIndex < deletions.Count && insStartIndex < insertions.Count)
            {
                var deleteRange = deletions[deleteStartIndex];
                var insertRange = insertions[insStartIndex];

                // The deletion starts at or after the insertion end, so the next insertion is
                // tried.
                if (!(deleteRange.Start < insertRange.Range.End))
                {
                    ++insStartIndex;
                    continue;
                }
                // The deletion ends at or before the insertion start, so the next deletion is
                // tried.
                if (!(deleteRange.Range.End > insertRange.Start))
                {
                    ++deleteStartIndex;
                    continue;
                }

                // The part before the insertion becomes its own range, e.g. deletion 2 to 10 with
                // insertion at 5 gives 2 to 5 and 5 to 10.
                if (deleteRange.Start < insertRange.Start)
                {
                    var rangeDifference = insertRange.Start.Value - deleteRange.Start.Value;
                    var newDeleteRange = new ChangeTrackRange(deleteRange.Start, rangeDifference, deleteRange.Author, deleteRange.TimeStamp);
                    deletions[deleteStartIndex] = new ChangeTrackRange(insertRange.Start, deleteRange.Length - rangeDifference, deleteRange.Author, deleteRange.TimeStamp);
                    deletions.Insert(deleteStartIndex, newDeleteRange);
                    ++deleteStartIndex;
                    deleteRange = deletions[deleteStartIndex];
                }
                // Uses the deletion as left by the split above; the part after the insertion
                // end becomes its own range.
                if (deleteRange.Range.End > insertRange.Range.End)
                {
                    var rangeDifference = deleteRange.Range.End.Value - insertRange.Range.End.Value;
                    var newDeleteRange = new ChangeTrackRange(insertRange.Range.End - (deleteRange.Length - rangeDifference), deleteRange.Length - rangeDifference, deleteRange.Author, deleteRange.TimeStamp);
                    deletions[deleteStartIndex] = new ChangeTrackRange(insertRange.Range.End, rangeDifference, deleteRange.Author, deleteRange.TimeStamp);
                    deletions.Insert(deleteStartIndex, newDeleteRange);
                    ++deleteStartIndex;
                }
                ++deleteStartIndex;
            }
            // Insertions are never changed here; only their sorted order is written back.
            aktSegment.SetChangeTrackInfos(insertions.ToArray(), deletions.ToArray());
        }
    }
}
