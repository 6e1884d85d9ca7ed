using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;

using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common;
using System.IO.Abstractions;
using System.Xml;

namespace RentaZo.DocConverters.XLIFF
{
    class TagPairingChecker
    {
        internal class TagPositionList
        {
            public Dictionary<int, List<int>> TagList
            {
                get { return tagList; }
            }

            public bool HoldsTags
            {
                get { return tagList.Count > 0; }
            }

            public void AddTag(int segId, int tagId)
            {
                if (!tagList.ContainsKey(segId))
                {
                    tagList.Add(segId, new List<int>());
                }

                tagList[segId].Add(tagId);
            }

            public void MergeList(TagPositionList listToAdd)
            {
                // add tagID's from the other list
                foreach (KeyValuePair<int, List<int>> item in listToAdd.tagList)
                {
                    // add item from the other list if it does not exist 
                    if (!tagList.ContainsKey(item.Key))
                        tagList.Add(item.Key, new List<int>());

                    // add new tags based on their Id, avoid to add tags which are already added
                    foreach (int id in item.Value)
                    {
                        // Duplicates are skipped so that dropFlaggedTags never removes the same
                        // index twice.
                        if (!tagList[item.Key].Contains(id))
                            tagList[item.Key].Add(id);
                    }
                }
            }

            Dictionary<int, List<int>> tagList = new Dictionary<int, List<int>>();
        }

        /// <summary>
        /// Tag pairing can be broken by dropping ignore tags
        /// This method removes dropped ignore tags if tag pairing checker found a tag pairing error.
        /// It removes tags of a segment which contain a label - all of them will be dropped -
        /// -
        /// Solves the problem "Certain segments can't be saved to the TM when the target contains additional ignore tags"
        /// </summary>
        /// <param name="segmentedFilePath"></param>
        /// <param name="segCollection"></param>
        /// <param name="progressListener"></param>
        /// <param name="configuration"></param>
        public static void DropNonEmptyTagsFromSegmentsWithNotCorrectlyPairedTags(string segmentedFilePath,
            ExSegmentCollection segCollection, IProgressContext progressListener, XLIFFConverterConfiguration configuration)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;

            // check if there are tags which cause tag pairing inaccuracies
            // collect their segId's and positions of the tags in the segment
            TagPositionList tagsToRemove = checkForTagPairingErrors(segmentedFilePath, segCollection, configuration, fileSystem);

            // if there are tag pairing inaccuracies, then drop tags
            if (tagsToRemove.HoldsTags)
                dropFlaggedTags(tagsToRemove, segCollection, progressListener);
        }

        /// <summary>
        /// Check for too frequent / inaccurate tag pairing
        /// </summary>
        /// <param name="segmentedFilePath"></param>
        /// <param name="segCollection"></param>
        /// <param name="configuration"></param>
        /// <param name="fileSystem"></param>
        /// <returns></returns>
        private static TagPositionList checkForTagPairingErrors(string segmentedFilePath, 
            ExSegmentCollection segCollection, XLIFFConverterConfiguration configuration, IFileSystem fileSystem)
        {
            // failed order of tags
            TagPositionList positionToDropTags = new TagPositionList();

            List<LabelMrkUsageList> labelUsages = collectLabelInformation(segmentedFilePath, fileSystem);

            // segId and tagId persist across label groups, so each group takes up the walk where
            // the previous group stopped.
            int segId = 0;    // identificator of the current segment
            int tagId = 0;    // identificator of the current tag
            int labelIndex = -1;

            // to check the tag aggregation of tags per segment we need to run the algorithm once for each segment
            foreach (LabelMrkUsageList labelUsage in labelUsages)
            {
                TagStack tagStack = new TagStack();     // used to check tag pairing
                bool inaccuratePairingFound = false;    // found inaccurate label pairing

                TagPositionList failedTagPairings = new TagPositionList();

                // The walk goes on while the current tag still belongs to this group's labels;
                // labelIndex is moved forward by reference.
                while (XLIFFConverter.ActualTagBelongsToId(labelUsage, segCollection, segId, tagId, ref labelIndex))
                {
                    // consider mrk and g tags only
                    if (segId < ((CollectionBase)segCollection).Count && tagId < segCollection[segId].Tags.Count
                        && segCollection[segId].Tags[tagId] is ExITag)
                    {
                        ExITag tag = segCollection[segId].Tags[tagId] as ExITag;

                        // jump tags which do not cause tag per segment sequencing issues of embedded tags
                        // tags which become "t" after burning
                        if (canCauseTagPairingError(configuration, tag))
                        {
                            switch (tag.Type)
                            {
                                // open tag - push it to the stack
                                case ExITagType.Open:
                                    // Every counted tag is recorded, so a failing group drops all
                                    // of its paired tags, not only the one at fault.
                                    failedTagPairings.AddTag(segId, tagId);
                                    tagStack.AddToStack(tag.Name, new Dictionary<string, string>());
                                    break;

                                // close tag - check if the corresponding open tag is not on the top of the stack
                                case ExITagType.Close:
                                    failedTagPairings.AddTag(segId, tagId);

                                    // A close tag whose open tag is not on top of the stack marks
                                    // the whole group as failing.
                                    if (!tagStack.TryToRemoveFromStack(tag.Name) && !inaccuratePairingFound)
                                        // we do not need any more error findings for this segment
                                        inaccuratePairingFound = true;
                                    break;

                                default:
                                    break;
                            }
                        }
                    }

                    if (!XLIFFConverter.FindNextTagId(segCollection, ref segId, ref tagId))
                        break;
                }

                // Open tags left without a close tag also count as a pairing error.
                if (!inaccuratePairingFound && tagStack.Count > 0)
                    inaccuratePairingFound = true;

                if (inaccuratePairingFound)
                    positionToDropTags.MergeList(failedTagPairings);
            }

            return positionToDropTags;
        }

        /// <summary>
        /// drop g which is empty and belongs to ignore expression
        /// missing content information will not be shown
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="itag"></param>
        /// <returns></returns>
        private static bool canCauseTagPairingError(XLIFFConverterConfiguration configuration, ExITag itag)
        {
            string localName = itag.Name;

            if (configuration.PrefixInlineTags)
                localName = itag.Name.Substring("xliff:".Length);

            switch(configuration.NativeCodeImportOption)
            {
                // drop masked tags from tag pairing check!
                case NativeCodeImportOptions.Mask:
                    switch (localName)
                    {
                        case "x":
                        case "m":
                        case "pt":
                        case "ph":
                        case "it":
                            return false;

                        case "mrk":
                        case "g":
                            return true;

                        default:
                            break;
                    }
                        // Under Mask, names not listed fall through to the true at the end and are
                        // checked.
                        break;

                case NativeCodeImportOptions.Interpret:
                    switch (localName)
                    {
                        case "x":
                        case "m":
                            return false;

                        case "g":
                        case "mrk":
                            return true;

                        default:
                            return false;
                    }
        }



            // Import options not handled above check every tag.
            return true;
        }

        /// <summary>
        /// Get segId-s of segments which contain labels in an ordered way,
        /// return with the potential masking tags of each segment
        /// </summary>
        /// <param name="segmentedFilePath"></param>
        /// <param name="fileSystem"></param>
        /// <returns></returns>
        private static List<LabelMrkUsageList> collectLabelInformation(string segmentedFilePath, IFileSystem fileSystem)
        {
            // TargetId - LabelTagMrkUsages, 
            List<LabelMrkUsageList> result = new List<LabelMrkUsageList>();
            LabelMrkUsageList labelsInSegment = new LabelMrkUsageList();

            using (Stream labelUsagesInSegment = fileSystem.File.OpenRead(segmentedFilePath))
            using (XmlTextReader reader = new XmlTextReader(new StreamReader(labelUsagesInSegment)))
            {
                // A null resolver keeps DTDs and external entities from being fetched while
                // reading the file.
                reader.XmlResolver = null;

                while (!reader.EOF)
                {
                    reader.Read();

                    switch (reader.NodeType)
                    {
                        // beginning element start
                        case XmlNodeType.Element:
                            switch (reader.LocalName)
                            {
                                case "target":
                                    // Each target starts a new label group; groups with no labels
                                    // are not added, so the list holds only targets that use
                                    // labels.
                                    labelsInSegment = new LabelMrkUsageList();
                                    break;

                                case "mmq-label":
                                    if (reader.MoveToAttribute("id"))
                                    {

                                        string labelId = reader.Value;

                                        if (reader.MoveToAttribute("usemrk"))
                                            labelsInSegment.AddLabelMrkUsage(labelId, true);
                                        else
                                            labelsInSegment.AddLabelMrkUsage(labelId, false);
                                    }
                                    // Moves back from the attributes to the element so the next
                                    // Read moves on from the element itself.
                                    reader.MoveToElement();
                                    break;

                                default:
                                    break;
                            }
                            break;

                        // ending element end
                        case XmlNodeType.EndElement:
                            switch (reader.LocalName)
                            {
                                case "target":
                                    if (labelsInSegment.Count > 0)
                                        result.Add(labelsInSegment);
                                    break;
                            }
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Drop tags from a segment
        /// The method is needed if there are some remaining labels from masking tags are in
        /// an inaccurate format. By dropping positional information about these tags it is
        /// avoided, that these tags cause tag count extension and inaccurte tag pairing
        /// (dropped tags have no corresponding entry int the tag_info.txt file)
        /// </summary>
        /// <param name="tagsToRemove"></param>
        /// <param name="segCollection"></param>
        /// <param name="progressListener"></param>
        private static void dropFlaggedTags(TagPositionList tagsToRemove, ExSegmentCollection segCollection, IProgressContext progressListener)
        {
            string droppedTagIndexesPerSegment = string.Empty;

            Dictionary<int, List<int>> tags = tagsToRemove.TagList;

            foreach (KeyValuePair<int, List<int>> item in tags)
            {
                // Segment numbers in the warning are 1-based, so segment 0 shows as "1".
                droppedTagIndexesPerSegment = droppedTagIndexesPerSegment + (item.Key + 1).ToString() + ", ";

                // Indexes are removed from the last one back so earlier indexes still point at the
                // same tags; this relies on them being stored in rising order.
                for (int j = item.Value.Count; j > 0; j--)
                {
                    segCollection[item.Key].Tags.RemoveAt(item.Value[j - 1]);
                }
            }

            // Cuts off the final ", ". The caller only calls this when tags are present, so the
            // string is never empty here.
            droppedTagIndexesPerSegment = droppedTagIndexesPerSegment.Remove(droppedTagIndexesPerSegment.Length - 2);

            progressListener.LogWarningLocalized(ExceptionMessageSources.Converter, "XLIFFConverter.TagsRemovedFromSegment",
                droppedTagIndexesPerSegment);
        }
    }
}
