/*
 * Tracks tag positions and ids for the SDLXLIFF converter. TagPositionStorage collects index sets
 * for several kinds of tags and turns them into an offset count for a given index.
 * SDLXLIFFTagCatalog maps ids to tag pairs and placeholders, and keeps a mirror map from a tag's
 * string form to the ids that share it. SDLXLIFFTagCatalogHandler holds the catalog read from the
 * file plus a second catalog of tags added on export. It resolves a tag to an id through the
 * mirror maps first and then by tag equality, and it can skip a forbidden id once each time a
 * ForbiddenTagHandler asks for it.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace RentaZo.DocConverters.SDLXLIFF
{
    public class TagPositionStorage
    {
        /// <summary>
        /// Each set holds the indices of one tag kind, and repeated adds of the same index are
        /// ignored.
        /// </summary>
        private HashSet<int> interpretedTagPositions;
        private HashSet<int> emptyTagPositions;
        private HashSet<int> mergedTagPositions;
        private HashSet<int> combinedNewLineTagPosition;
        private HashSet<int> invisibleTagPosition;

        public TagPositionStorage()
        {
            interpretedTagPositions = new HashSet<int>();
            emptyTagPositions = new HashSet<int>();
            mergedTagPositions = new HashSet<int>();
            combinedNewLineTagPosition = new HashSet<int>();
            invisibleTagPosition = new HashSet<int>();
        }

        public void AddInterpretedTagPosition(int index)
        {
            interpretedTagPositions.Add(index);
        }

        public void AddEmptyTagPosition(int index)
        {
            emptyTagPositions.Add(index);
        }

        public void AddMergedTagPosition(int currentPos)
        {
            // Walks the interpreted positions in the set's enumeration order. For each one at or
            // before the running value it adds one, and it stops at the first larger one. Example:
            // interpreted {2, 5} in that order and currentPos 4: 2 ≤ 4 gives 5, then 5 ≤ 5 gives
            // 6, so 6 is stored.
            List<int> sortedInterpretedTagPositions = interpretedTagPositions.ToList();

            for (int i = 0; i < sortedInterpretedTagPositions.Count && sortedInterpretedTagPositions[i] <= currentPos; i++, currentPos++);
            mergedTagPositions.Add(currentPos);
        }

        public void AddCombinedNewLineTagPosition(int index)
        {
            combinedNewLineTagPosition.Add(index);
        }

        public void AddInvisibleTagPosition(int index)
        {
            invisibleTagPosition.Add(index);
        }

        public int CountInterpretedPositionsBeforeIndex(int index)
        {
            // Counts the positions strictly below index in the interpreted, merged,
            // combined-newline and invisible sets.
            int difference = interpretedTagPositions.Count(el => el < index);
            difference += mergedTagPositions.Count(el => el < index);
            difference += combinedNewLineTagPosition.Count(el => el < index);
            difference += invisibleTagPosition.Count(el => el < index);

            // Subtracts one for each empty position below index that is merged or not interpreted,
            // while an empty position that is interpreted and not merged keeps its count. Example:
            // index 10, interpreted {3}, empty {3, 7}, other sets empty gives 1; 3 is not
            // subtracted and 7 is, so the result is 0. The result can go negative.
            foreach (int emptyTagPosition in emptyTagPositions.Where(el => el < index))
            {
                if (mergedTagPositions.Contains(emptyTagPosition))
                {
                    difference--;
                }
                else if (!interpretedTagPositions.Contains(emptyTagPosition))
                {
                    difference--;
                }
            }

            return difference;
        }
    }

    public class SDLXLIFFTagCatalog
    {
        /// <summary>
        /// Keys are tag ids, and Dictionary.Add throws on a repeated id.
        /// </summary>
        public Dictionary<string, SDLXLIFFTag> TagPairList;
        public Dictionary<string, SDLXLIFFTag> PlaceHolderList;
        /// <summary>
        /// Maps a tag's ToString text to every tag-pair id with that text, in the order the ids
        /// were added.
        /// </summary>
        private Dictionary<string, List<string>> mirrorTagPairCatalog;
        private List<string> tagsWithMultiLevelBpt;

        public SDLXLIFFTagCatalog()
        {
            TagPairList = new Dictionary<string, SDLXLIFFTag>();
            PlaceHolderList = new Dictionary<string, SDLXLIFFTag>();
            mirrorTagPairCatalog = new Dictionary<string, List<string>>();
            tagsWithMultiLevelBpt = new List<string>();
        }

        public bool CatalogHoldsEntries {
            get { return TagPairList.Count > 0 || PlaceHolderList.Count > 0; }
        }

        /// <summary>
        /// With addToMirrorCatalog the id is also appended under the tag's string form, so later
        /// text lookups find it without scanning TagPairList.
        /// </summary>
        public void AddTagPair(string id, SDLXLIFFTag tag, bool addToMirrorCatalog = false)
        {
            TagPairList.Add(id, tag);

            if (addToMirrorCatalog)
            {
                if (!mirrorTagPairCatalog.ContainsKey(tag.ToString()))
                {
                    mirrorTagPairCatalog.Add(tag.ToString(), new List<string>());
                }

                mirrorTagPairCatalog[tag.ToString()].Add(id);
            }
        }

        public void AddPlaceHolder(string id, SDLXLIFFTag tag)
        {
            PlaceHolderList.Add(id, tag);
        }

        public void AddMultiLevelTags(List<string> list)
        {
            tagsWithMultiLevelBpt.AddRange(list);
        }

        /// <summary>
        /// Appends every tag-pair id under its tag text; placeholders are not included.
        /// </summary>
        public void PopulateMirrorCatalog()
        {
            foreach (KeyValuePair<string, SDLXLIFFTag> tagPairElement in TagPairList)
            {
                string valueAsString = tagPairElement.Value.ToString();

                if (!mirrorTagPairCatalog.ContainsKey(valueAsString))
                {
                    mirrorTagPairCatalog.Add(valueAsString, new List<string>());
                }

                mirrorTagPairCatalog[valueAsString].Add(tagPairElement.Key);
            }
        }

        public bool TagIdPresentInCatalog(string id, bool isTagPair)
        {
            if (isTagPair)
            {
                return TagPairList.ContainsKey(id);
            }
            else
            {
                return PlaceHolderList.ContainsKey(id);
            }
        }

        public SDLXLIFFTag GetTagCatalogEntryById(string id, bool isTagPair)
        {
            if (isTagPair && TagPairList.ContainsKey(id))
            {
                return TagPairList[id];
            }
            else if (!isTagPair && PlaceHolderList.ContainsKey(id))
            {
                return PlaceHolderList[id];
            }

            // Also reached when the id exists only in the other dictionary than the one isTagPair
            // selects.
            throw new Exception("Tag id not present in catalog!");
        }

        public bool MirrorTagCatalogContainsKey(string key)
        {
            return mirrorTagPairCatalog.ContainsKey(key);
        }

        public string GetMirrorCatalogValue(string key, ForbiddenTagHandler forbiddenTagHandler, ref bool forbiddenIdAvoided, string forbiddenTagId)
        {
            if (MirrorTagCatalogContainsKey(key))
            {
                // Skips the forbidden id only when it is the first id for this text and avoidance
                // is still requested. The flag is cleared, so only one lookup skips it. Example:
                // ids "4" then "9" with "4" forbidden: this call returns "9" and a later one
                // returns "4". With a single id the result is empty, and forbiddenIdAvoided shows
                // the miss was a deliberate skip.
                if (forbiddenTagHandler.ForbiddenTagAvoidanceIsNeeded && mirrorTagPairCatalog[key].First() == forbiddenTagId)
                {
                    forbiddenTagHandler.ForbiddenTagAvoidanceIsNeeded = false;
                    forbiddenIdAvoided = true;

                    if (mirrorTagPairCatalog[key].Count >= 2)
                    {
                        return mirrorTagPairCatalog[key].ElementAt(1);
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return mirrorTagPairCatalog[key].First();
                }
            }

            // A missing key throws, so callers test MirrorTagCatalogContainsKey first.
            throw new Exception("Mirror catalog does not hold given tag!");
        }

        public bool TagPairCatalogHoldsTag(SDLXLIFFTag tagToCheck, ref string tagIndex, ForbiddenTagHandler forbiddenTagHandler, string forbiddenTagId)
        {
            foreach (var tagPair in TagPairList)
            {
                // Linear scan by Equals in dictionary enumeration order, and only the first match
                // counts.
                if (tagToCheck.Equals(tagPair.Value))
                {
                    // A match on the forbidden id while avoidance is requested clears the flag and
                    // returns true, but tagIndex keeps the value passed in.
                    if (tagPair.Key == forbiddenTagId && forbiddenTagHandler.ForbiddenTagAvoidanceIsNeeded)
                    {
                        forbiddenTagHandler.ForbiddenTagAvoidanceIsNeeded = false;
                        return true;
                    }

                    tagIndex = tagPair.Key;
                    return true;
                }
            }

            return false;
        }

        public void WriteNewTagsFromCatalogToFile(XmlTextWriter writer)
        {
            // Only tag pairs are written, each with its id; placeholders are not.
            foreach (KeyValuePair<string, SDLXLIFFTag> tagPair in TagPairList)
            {
                tagPair.Value.WriteTag(writer, tagPair.Key);
            }
        }

        public bool TagsWithMultiLevelBptContains(string id)
        {
            return tagsWithMultiLevelBpt.Contains(id);
        }
    }

    public class SDLXLIFFTagCatalogHandler
    {
        public string LastIdAsString {
            get { return lastId.ToString(); }
        }
        /// <summary>
        /// Catalog read from the file's tag definitions.
        /// </summary>
        internal SDLXLIFFTagCatalog tagCatalog;
        /// <summary>
        /// Tags created during export. It is searched after tagCatalog by text but before it by
        /// equality, and it is the only catalog WriteNewTagsFromCatalogToFile writes.
        /// </summary>
        private SDLXLIFFTagCatalog newTagCatalogForExport;
        private string forbiddenTagId;
        /// <summary>
        /// Last id reported by the reader through its out parameter; IncreaseTagCatalogId advances
        /// it and LastIdAsString reads it.
        /// </summary>
        internal int lastId;

        public SDLXLIFFTagCatalogHandler()
        {
            tagCatalog = new SDLXLIFFTagCatalog();
            newTagCatalogForExport = new SDLXLIFFTagCatalog();
            forbiddenTagId = string.Empty;
            lastId = 0;
        }

        public void ReadSDLXliffTagCatalog(string tagDefs, bool isImport, Extension origFileExt, ParagraphBasedImportOptions pbio)
        {
            List<string> tagsOutsideSpecification = new List<string>();
            // Replaces the whole catalog and lastId. Tags the reader does not process are
            // collected in tagsOutsideSpecification.
            tagCatalog = SDLXLIFFTag.ReadSDLXliffTagCatalog(tagDefs, out lastId, origFileExt, tagsOutsideSpecification);

            if (isImport && tagsOutsideSpecification.Count > 0)
            {
                StringBuilder sb = new StringBuilder();

                foreach (string tag in tagsOutsideSpecification)
                {
                    sb.Append(tag + ", ");
                }
                // Drops the trailing ", " before adding a period, so tags a and b are logged as
                // "a, b.".
                sb.Length -= 2;
                sb.Append(".");

                pbio.ProgressListener.LogWarning(string.Format(
                RentaZoResourceManager.Instance.GetString("SDLXLIFFConverter.Import.NotProcessedElements"), 
                sb.ToString()));
            }

            // The mirror map is filled only when not importing, so text lookups find entries from
            // tagCatalog only on export.
            if (!isImport)
            {
                tagCatalog.PopulateMirrorCatalog();
            }
        }

        public bool TagIdPresentInCatalog(string id, bool isTagPair)
        {
            return tagCatalog.TagIdPresentInCatalog(id, isTagPair);
        }

        public SDLXLIFFTag GetTagCatalogEntryById(string id, bool isTagPair)
        {
            return tagCatalog.GetTagCatalogEntryById(id, isTagPair);
        }

        public bool ContainsTagDefinitions()
        {
            return tagCatalog.CatalogHoldsEntries;
        }
        public bool IsMultiLevelBptTag(string id)
        {
            return tagCatalog.TagsWithMultiLevelBptContains(id);
        }

        public void IncreaseTagCatalogId()
        {
            lastId++;
        }

        public string GetTagIndex(SDLXLIFFTag tagToCheck, ForbiddenTagHandler forbiddenTagHandler)
        {
            bool forbiddenIdAvoided = false;
            // Exact text match comes first, searching the original catalog before the new one.
            string tagIndex = getTagIndexFromMirrorCatalogs(tagToCheck.ToString(), forbiddenTagHandler, out forbiddenIdAvoided);
            // Falls back to the equality scan only if the text lookup found nothing and did not
            // skip the forbidden id. After a skip with no second id, empty is returned without a
            // scan. An empty result means no usable id was found.
            if (string.IsNullOrEmpty(tagIndex) && !forbiddenIdAvoided)
            {
                tagIndex = getTagDefIndexFromCatalogs(tagToCheck, forbiddenTagHandler);
            }

            return tagIndex;
        }

        private string getTagIndexFromMirrorCatalogs(string tagAsString, ForbiddenTagHandler forbiddenTagHandler, out bool forbiddenIdAvoided)
        {
            forbiddenIdAvoided = false;

            if (tagCatalog.MirrorTagCatalogContainsKey(tagAsString))
            {
                return tagCatalog.GetMirrorCatalogValue(tagAsString, forbiddenTagHandler, ref forbiddenIdAvoided, forbiddenTagId);
            }
            else if (newTagCatalogForExport.MirrorTagCatalogContainsKey(tagAsString))
            {
                return newTagCatalogForExport.GetMirrorCatalogValue(tagAsString, forbiddenTagHandler, ref forbiddenIdAvoided, forbiddenTagId);
            }

            return string.Empty;
        }

        private string getTagDefIndexFromCatalogs(SDLXLIFFTag tagToCheck, ForbiddenTagHandler forbiddenTagHandler)
        {
            string tagIndex = string.Empty;
            // The export catalog is scanned before the original one here, the reverse of the
            // mirror lookup order.
            if (newTagCatalogForExport.TagPairCatalogHoldsTag(tagToCheck, ref tagIndex, forbiddenTagHandler, forbiddenTagId))
            {
                return tagIndex;
            }

            // The return value is ignored: tagIndex stays empty when nothing matches or when the
            // only match was the skipped forbidden id.
            tagCatalog.TagPairCatalogHoldsTag(tagToCheck, ref tagIndex, forbiddenTagHandler, forbiddenTagId);
            return tagIndex;
        }

        public bool NeedToAddNewTags()
        {
            return newTagCatalogForExport.CatalogHoldsEntries;
        }

        public void AddTagToNewCatalog(string index, SDLXLIFFTag tag)
        {
            // The mirror entry is added at once, so later GetTagIndex calls find the tag by its
            // text.
            newTagCatalogForExport.AddTagPair(index, tag, addToMirrorCatalog: true);
        }

        public void WriteNewTagsFromCatalogToFile(XmlTextWriter writer)
        {
            newTagCatalogForExport.WriteNewTagsFromCatalogToFile(writer);
        }

        /// <summary>
        /// The id is skipped only while the ForbiddenTagHandler flag is set. Each skip clears that
        /// flag, not this id.
        /// </summary>
        public void SetForbiddenTagId(string forbiddenTagId)
        {
            this.forbiddenTagId = forbiddenTagId;
        }
        public void ClearForbiddenTagId()
        {
            this.forbiddenTagId = string.Empty;
        }
    }
}
