using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using System.Linq;
using Uniscribe;

namespace RentaZo.Controls.EditBox
{
    /// <summary>
    /// Static helpers that compare source and target tag lists to suggest missing inline tags. Tag
    /// Pos values are character offsets, and tags whose Pos values go up by exactly one are treated
    /// as one adjacent sequence.
    /// </summary>
    public class TagHelper
    {
        /// <summary>
        /// Returns an array of the tags that can be inserted into the target text at the given position,
        /// marking what tags are missing from the target text, according to the tags in the source text.
        /// </summary>
        /// <param name="sTags">List of tags in the source text</param>
        /// <param name="tTags">List of tags in the target text</param>
        /// <returns>List of the tags to insert</returns>
        public static List<EbTag> GetTagsToInsert(List<EbTag> sTags, List<EbTag> tTags, int caretPos)
        {
            int searchStartIx = 0;
            EbTag sPrevTag = null;
            int foundLength;

            List<EbTag> itags = new List<EbTag>();

            int newCaret = caretPos;

            if (tTags.Count == 0)
            {
                searchStartIx = 0;
                foundLength = GetTagSequenceLength(sTags, searchStartIx);
                for (int i = searchStartIx; i < searchStartIx + foundLength; i++)
                {
                    itags.Add(new EbTag(0, sTags[i].TagData));
                }
                return itags;
            }

            // Finds the last target tag before the caret. The loop below walks back to the first
            // tag of the adjacent run that ends there.
            int lastIndex = tTags.FindLastIndex(tag => tag.Pos < newCaret);
            int startIx = -1;

            if (lastIndex != -1)
            {
                int p = tTags[lastIndex].Pos;
                for (int i = lastIndex - 1; i >= 0; i--)
                {
                    p--;
                    if (p != tTags[i].Pos)
                    {
                        startIx = i + 1;
                        break;
                    }
                }

                // If no gap is found the run starts at index 0. The -1 is bumped to 0 so the range
                // check below still covers the whole run.
                startIx = startIx < 0 ? startIx + 1 : startIx;
            }

            //find all tags in target text
            for (int i = 0; i < tTags.Count; )
            {
                int seqLength = GetTagSequenceLength(tTags, i);
                int foundLen;
                int tpos;
                // Only the closest partial match is used here. A target run may be matched in
                // pieces, and each matched piece is removed from the caller's source list, so
                // sTags is changed in place.
                FindTagSequence(sTags, tTags.GetRange(i, seqLength), 0, out foundLen, out tpos);
                if (tpos == -1)
                {
                    i++;
                    continue;
                }

                // Remembers the source tag that matches the run just before the caret, so
                // suggestions continue right after it.
                if (i >= startIx && i <= lastIndex)
                {
                    sPrevTag = sTags[tpos];
                }
                // Removing matched tags keeps each source tag from being matched twice. Whatever
                // is left over is what the target still lacks.
                sTags.RemoveRange(tpos, foundLen);

                i += foundLen;
            }

            if (sTags.Count == 0)
            {
                return itags;
            }

            // If nothing follows the remembered tag, or nothing was remembered, the search falls
            // back to the first remaining source tag.
            searchStartIx = sPrevTag != null ? sTags.FindIndex(tag => tag.Pos > sPrevTag.Pos) : 0;
            if (searchStartIx == -1)
            {
                searchStartIx = 0;
            }
            foundLength = GetTagSequenceLength(sTags, searchStartIx);
            for (int i = searchStartIx; i < searchStartIx + foundLength; i++)
            {
                itags.Add(new EbTag(0, sTags[i].TagData));
            }
            return itags;
        }

        /// <summary>
        /// Returns an array of the next tag pair that can be inserted into the target text at the given position,
        /// marking what tags are missing from the target text, according to the tags in the source text.
        /// </summary>
        /// <param name="sourceTags">List of tags in the source text</param>
        /// <param name="tTags">List of tags in the target text</param>
        /// <returns>List of the tags to insert</returns>
        public static List<EbTag> GetTagPairToInsert(List<EbTag> sourceTags, List<EbTag> tTags, int caretPos)
        {
            int searchStartIx = 0;
            EbTag sPrevTag = null;
            int start, length;
            List<EbTag> itags = new List<EbTag>();

            bool again = true;

            while (again)
            {
                // This is a copy of sourceTags, so each pass of the loop starts from the full list
                // and removals do not reach the caller.
                List<EbTag> sTags = new List<EbTag>(sourceTags);
                if (tTags.Count == 0)
                {
                    GetNextTagPair(sTags, 0, out start, out length);
                    for (int i = start; i < start + length; i++)
                    {
                        itags.Add(new EbTag(0, sTags[i].TagData));
                    }
                    return itags;
                }

                int lastIndex = tTags.FindLastIndex(tag => tag.Pos < caretPos);
                int startIx = -1;

                if (lastIndex != -1)
                {
                    int p = tTags[lastIndex].Pos;
                    for (int i = lastIndex - 1; i >= 0; i--)
                    {
                        p--;
                        if (p != tTags[i].Pos)
                        {
                            startIx = i + 1;
                            break;
                        }
                    }

                    startIx = startIx < 0 ? startIx + 1 : startIx;
                }

                //find all tags in target text
                for (int i = 0; i < tTags.Count;)
                {
                    int seqLength = GetTagSequenceLength(tTags, i);
                    int foundLen;
                    int tpos;
                    FindTagSequence(sTags, tTags.GetRange(i, seqLength), 0, out foundLen, out tpos);
                    if (tpos == -1)
                    {
                        i++;
                        continue;
                    }

                    if (i >= startIx && i <= lastIndex)
                    {
                        sPrevTag = sTags[tpos];
                    }
                    sTags.RemoveRange(tpos, foundLen);

                    i += foundLen;
                }

                if (sTags.Count == 0)
                {
                    return itags;
                }

                // If the caret run matched nothing, the caret is moved back to that run's start
                // and the search is tried again. On the next pass lastIndex is smaller, or -1.
                if (sPrevTag == null && startIx != -1)
                {
                    caretPos = tTags[startIx].Pos;
                }
                else
                {
                    again = false;
                    searchStartIx = sPrevTag != null ? sTags.FindIndex(tag => tag.Pos > sPrevTag.Pos) : 0;
                    if (searchStartIx == -1)
                    {
                        searchStartIx = 0;
                    }
                    GetNextTagPair(sTags, searchStartIx, out start, out length);
                    for (int i = start; i < start + length; i++)
                    {
                        itags.Add(new EbTag(0, sTags[i].TagData));
                    }
                    return itags;
                }
            }

            return itags;
        }

        /// <summary>
        /// Finds the first accurate or closest matching sequence in the list. Precise match found if return value is true.
        /// If precise match not found then returns false. The position of closest match (if >-1) can be found in thefoundLength variable and the position in in the 
        /// start variable.
        /// The search can be started from a position specified in the "searchStart" parameter (can be 0)
        /// </summary>
        public static bool FindTagSequence(List<EbTag> allTags, List<EbTag> sequence, int searchStart, out int foundLength, out int position)
        {
            foundLength = 0;    //closest match if exact not found
            int i, j, t, k;
            EbTag tagAtI;
            EbTag tagAtJ;

            int count = sequence.Count;

            position = -1;
            if (allTags == null || allTags.Count == 0)
            {
                return false;
            }

            if (sequence == null || count == 0)
            {
                return false;
            }

            if (searchStart + count > allTags.Count)
            {
                return false;
            }

            // Only the first sequence tag is compared in the outer loop. Later tags are compared
            // in the inner loop by index k.
            tagAtJ = sequence[0];

            int closestMatch = 0;
            int closestPos = -1;

            for (j = searchStart; j < allTags.Count; j++)
            {
                foundLength = 0;	//a sequence of immediately intext tags
                tagAtI = allTags[j];
                // A structural tag matches any structural tag. Only non-structural tags are
                // compared on their data.
                if (tagAtI.Structural != tagAtJ.Structural)
                {
                    continue;
                }
                if (!tagAtI.Structural && !InlineTag.Equals(tagAtI.TagData, tagAtJ.TagData, (InlineTag.AttributeComparisonLevel)(int)InlineTag.StandardAttributeFlags.All))
                {
                    continue;
                }

                foundLength = 1;
                i = tagAtI.Pos;
                t = j + 1;
                k = 1;
                while (t < j + count && t < allTags.Count)
                {
                    // A match stops at the first gap in Pos or the first differing tag. For
                    // example, allTags at positions 4, 5, 7 give at most length 2.
                    if (allTags[t].Pos - i != 1 || !allTags[t].Structural && !InlineTag.Equals(allTags[t].TagData, sequence[k].TagData, (InlineTag.AttributeComparisonLevel)(int)InlineTag.StandardAttributeFlags.All))
                    {
                        break;
                    }
                    foundLength++;
                    i = allTags[t].Pos;
                    t++;
                    k++;
                }

                if (foundLength == count)
                {
                    position = j;
                    return true;
                }

                if (foundLength > closestMatch)
                {
                    closestPos = j;
                    closestMatch = foundLength;
                }
            }

            //if precise match not found
            position = closestPos;
            foundLength = closestMatch;

            return false;
        }

        /// <summary>
        /// Gets the length of positionally continuous tags that start at searchStart
        /// </summary>
        /// <param name="allTags">List of tags</param>
        /// <param name="searchStart">Index to start the counting (0-based)</param>
        public static int GetTagSequenceLength(List<EbTag> allTags, int searchStart)
        {
            if (allTags == null || allTags.Count == 0)
            {
                return 0;
            }
            if (searchStart >= allTags.Count)
            {
                return 0;
            }
            if (searchStart < 0)
            {
                return 0;
            }
            // Counts tags from searchStart while each Pos is one more than the last. For example,
            // positions 3, 4, 5, 8 give 3.
            int ix1 = allTags[searchStart].Pos;

            int ix2;
            for (ix2 = searchStart + 1; ix2 < allTags.Count; ix2++)
            {
                ix1++;
                if (allTags[ix2].Pos != ix1)
                {
                    break;
                }
            }

            return ix2 - searchStart;
        }

        /// <summary>
        /// Gets the next tag pair that can be inserted into the target text from the list of tags in the source text.
        /// </summary>
        /// <param name="tags">List of tags in the source text.</param>
        /// <param name="searchStartIx">Index of the tag in the list where the search is supposed to start (if it's a start tag then it will be tried first).</param>
        /// <param name="start">The index of the first tag in the pair.</param>
        /// <param name="length">The length of the returned tag list (normally 2).</param>
        public static void GetNextTagPair(List<EbTag> tags, int searchStartIx, out int start, out int length)
        {
            int ix;

            start = -1;
            length = 0;

            if (tags == null || tags.Count == 0)
            {
                return;
            }
            if (searchStartIx >= tags.Count)
            {
                return;
            }
            if (searchStartIx < 0)
            {
                return;
            }

            int end = 0;

            ix = searchStartIx + 1;
            // Scans for End tags, grows each outward into nested Start/End pairs, and wraps to
            // index 0. The loop stops once it comes back to searchStartIx.
            while (ix != searchStartIx)
            {
                // Skips to the next non-structural End tag.
                while (ix < tags.Count && (tags[ix].Structural || tags[ix].TagData.TagType != InlineTagTypes.End))
                {
                    ix++;
                }
                if (ix == tags.Count)
                {
                    return;
                }

                // A pair needs the Start just before the End. The positions must then spread apart
                // by one step per nesting level.
                start = ix - 1;
                end = ix;
                int posStart = start >= 0 ? tags[start].Pos : 0;
                int posEnd = tags[end].Pos;

                while (start >= 0 & end < tags.Count)
                {
                    // While not structural and of right type, and the positions are correct
                    if (!tags[start].Structural && tags[start].TagData.TagType == InlineTagTypes.Start &&
                        !tags[end].Structural && tags[end].TagData.TagType == InlineTagTypes.End &&
                        tags[start].Pos == posStart && tags[end].Pos == posEnd)
                    {
                        posStart--;
                        posEnd++;
                        end++;
                        start--;
                    } else
                    {
                        break;
                    }
                }

                // Undoes the last step, which went one past the valid pair. A length of 0 means no
                // pair was found at this End.
                end--;
                start++;
                length = end - start + 1;
                if (length > 0)
                {
                    return;
                }

                ix++;
                if (ix == tags.Count - 1)
                {
                    ix = 0;
                }
            }
        }

        /// <summary>
        /// Gets the next tag to insert from all the tags in source, starting from caret position if target tag list is empty.
        /// Otherwise see if there are any missing tags, if so get the next missing tag after the caret position wrapping around to start
        /// Returns null if no next tag
        /// </summary>
        public static EbTag GetNextTag(EbTag[] sTags, EbTag[] tTags, int caretPos)
        {
            if (sTags == null || sTags.Length == 0)
            {
                return null;
            }

            EbTag result = null;
            if (tTags.Length == 0)
            {
                // When the target has no tags, the first source tag is suggested.
                result = new EbTag(0, sTags[0].TagData);
                if (result != null && result.Numbered)
                {
                    // QIX is the number shown in the tooltip for numbered tags.
                    result.QIX = 1; // Update tooltip
                }
                return result;
            }
            Func<EbTag, bool> numberedCaretPosPredicate = tag => tag.Pos < caretPos && tag.Numbered;
            // Numbered target tags before the caret set the next number. For example, 2 of them
            // give QIX 3.
            int numCounter = tTags.Count(numberedCaretPosPredicate);

            //if there is only one tag in target, the same tag in source if it is at the beginning or the end
            List<EbTag> itags;
            if (tTags.Length == 1)
            {
                // Numbered tags match any numbered source tag. Other tags must have equal data.
                int foundIndex = sTags.ToList().FindIndex(t => { return tTags[0].Numbered ? t.Numbered : t.TagData.Equals(tTags[0].TagData); });
                if (sTags.Length == 1 && foundIndex != -1)
                {
                    result = null;
                }
                else if (foundIndex < 0)
                {
                    result = new EbTag(0, sTags[0].TagData);
                }
                else if (foundIndex == 0)
                {
                    result = new EbTag(0, sTags[1].TagData);
                }
                else if (foundIndex == sTags.Length - 1)
                {
                    result = new EbTag(0, sTags[0].TagData);
                }
                else if (caretPos < tTags[0].Pos)
                {
                    result = new EbTag(0, sTags[foundIndex - 1].TagData);
                }
                else if (caretPos >= tTags[0].Pos)
                {
                    result = new EbTag(0, sTags[foundIndex + 1].TagData);
                }
            }

            // Any result from GetTagsToInsert replaces the single-tag choice above.
            itags = GetTagsToInsert(sTags.ToList(), tTags.ToList(), caretPos);
            if (itags != null && itags.Count != 0)
            {
                result = new EbTag(0, itags[0].TagData);
            }

            if (result != null && result.Numbered)
            {
                result.QIX = numCounter + 1; // Update tooltip
            }

            return result;
        }

        /// <summary>
        /// Creates a list of all tags that can be inserted to all positions in order
        /// </summary>
        /// <param name="source">The source to check for all tags</param>
        /// <param name="target">The target to check for present tags</param>
        public static Dictionary<SERange, EbTag> GetNextTagForAllPositions(EditContent source, EditContent target)
        {
            Dictionary<SERange, EbTag> inserts = new Dictionary<SERange, EbTag>();
            // The source and target tag lists are cast to EbTag. Any tag of another type becomes
            // null.
            EbTag[] sTags = Array.ConvertAll(source.Tags, tag => tag as EbTag);
            EbTag[] tTags = Array.ConvertAll(target.Tags, tag => tag as EbTag);

            EbTag etag;

            int ti = 0;
            int cp = ti;
            for (int i = 0; i < tTags.Length; i++)
            {
                EbTag tag = tTags[i];
                etag = GetNextTag(sTags, tTags, cp);
                cp = ti;
                // This empty loop only sets cp to tag.Pos + 1. Each range ends just after its tag.
                for (; cp <= tag.Pos; cp++)
                {
                }
                if (etag != null)
                {
                    inserts.Add(new SERange(ti, cp), etag);
                }
                ti = cp;
            }
            etag = GetNextTag(sTags, tTags, cp);
            if (etag != null)
            {
                // The last range reaches one past the text length, so the caret can sit at the
                // very end.
                inserts.Add(new SERange(ti, target.Length + 1), etag);
            }
            return inserts;
        }

        /// <summary>
        /// Insert a tag at the given location
        /// </summary>
        /// <param name="targetEB">EditContent</param>
        /// <param name="tagToInsert">Tag to insert</param>
        public static bool DoInsertOneTag(IEditBox targetEB, EbTag tagToInsert)
        {
            EditContent insContent;
            if (tagToInsert.Structural)
            {
                // A structural tag is inserted with null TagData.
                insContent = new EditContent("", null, new EbTag[] { new EbTag(0, null) }, null);
            }
            else
            {
                insContent = new EditContent("", null, new EbTag[] { new EbTag(0, tagToInsert.TagData) }, null);
            }
            targetEB.ReplaceSel(insContent);
            return true;
        }

        /// <summary>
        /// Orders the target tags to the correspondig place of the pairs
        /// </summary>
        /// <param name="sTags">List of source tags</param>
        /// <param name="tTags">List of target tags</param> 
        public static void OrderTargetTagsToSource(EbTag[] sTags, ref EbTag[] tTags)
        {
            if (sTags.Length == 0)
                return;
            if (tTags.Length == 0)
                return;

            // Matched source slots are set to null, so equal tags each pair with a different
            // source tag.
            List<EbTag> tempSourceTags = sTags.ToList();
            SortedDictionary<int, InlineTag> sortedDictionary = new SortedDictionary<int, InlineTag>();
            List<InlineTag> unknownTags = new List<InlineTag>();
            foreach (var tTag in tTags)
            {
                if (tTag.TagData != null)
                {
                    var pair = tempSourceTags.FindIndex(t => t != null && t.TagData != null && t.TagData.Equals(tTag.TagData));
                    if (pair != -1)
                    {
                        // Keyed by source index, so enumerating the dictionary gives tags in
                        // source order.
                        sortedDictionary.Add(pair, tTag.TagData);
                        tempSourceTags[pair] = null;
                        continue;
                    }
                }
                unknownTags.Add(tTag.TagData);
            }

            int i = 0;
            var newEbTags = new List<EbTag>();
            foreach (var item in sortedDictionary)
            {
                // Keeps the original target positions and only reorders which tag sits at each
                // one. Unmatched tags go last.
                newEbTags.Add(new EbTag(tTags[i].Pos, item.Value));
                i++;
            }

            foreach (var item in unknownTags)
            {
                newEbTags.Add(new EbTag(tTags[i].Pos, item));
                i++;
            }

            tTags = newEbTags.ToArray();
        }

        /// <summary>
        /// Returns the index range of the adjacent tag run that ends before the caret. Both values
        /// are -1 if there is none.
        /// </summary>
        public static void GetTagSequenceBeforeCaret(List<EbTag> tags, int caret, out int startIndex, out int lastIndex)
        {
            if (tags == null || tags.Count == 0)
            {
                startIndex = -1;
                lastIndex = -1;
                return;
            }

            int lastIx = tags.FindLastIndex(tag => tag.Pos < caret);
            int startIx = -1;

            if (lastIx != -1)
            {
                int p = tags[lastIx].Pos;
                for (int i = lastIx - 1; i >= 0; i--)
                {
                    p--;
                    if (p != tags[i].Pos)
                    {
                        startIx = i + 1;
                        break;
                    }
                }

                startIx = startIx < 0 ? startIx + 1 : startIx;
            }
            startIndex = startIx;
            lastIndex = lastIx;
        }
    }
}
