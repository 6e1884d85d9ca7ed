/*
 * Keeps an ordered list of Segment objects and edits it by joining neighbouring segments or
 * cutting one segment in two, while keeping the text holder links (TextHolderSegment values on
 * ITag attributes) pointing at the right segments. Merge and split work on clones that replace the
 * stored segments only on success. They then call FixTextHolders, which shifts link values in the
 * preceding segments and records the changed indices; the smallest of these is reported as
 * firstSegmentAffected. Other methods switch link values between relative and global form, widen
 * an index range so that links stay inside it, and build export forms that adjust the whitespace
 * between segments depending on whether the source and target languages are CJK. ValidateLimits
 * reads link values as offsets relative to their own segment.
 */
using System;
using System.Collections;
using RentaZo.Common;
using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.Common
{
	#region SegmentCollection
	/// <summary>
	/// Segment ecollection. Suports merging and splitting.
	/// </summary>
    [Serializable]
    public class SegmentCollection : CollectionBase
    {

        #region Dependencies: Segment
        public Segment this[int index]
        {
            // On an empty collection the getter returns null for any index, even a negative one.
            // Otherwise a negative index, or one at or past Count, throws
            // IndexOutOfRangeException.
            get
            {
                // no items
                if (List.Count == 0)
                    return null;

                int i;
                if (index >= 0)
                    i = index;
                else
                    throw new IndexOutOfRangeException("Negative index values are not allowed in segment collections");

                if (i >= List.Count)
                    throw new IndexOutOfRangeException("Overindexing segment collections is not allowed ");
                return (Segment)List[i];

                
            }
            set
            {
                 // The setter does no checks of its own and leaves bounds handling to the
                 // inherited List.
                 List[index] = value;
            }
     
        }
        public void Add(Segment segment) { List.Add(segment); } // Add a segment
        public void Insert(int index, Segment segment) { List.Insert(index, segment); } // Insert a segment
        #endregion

        #region Merging of segments
        /// <summary>
        /// Merges two sequential segments
        /// </summary>
        /// <param name="fromIndex"></param>
        /// <returns>True if join could be done, false otherwise</returns>
		private bool mergeTwoSegments(int fromIndex, List<int> adjustedIdxs)
		{
            // With no following segment nothing is merged, yet true is returned, and MergeSegments
            // counts this call in its result.
            if (fromIndex + 1 == this.Count)
            {
                return true;
            }
            // Both segments are cloned, so the stored ones stay untouched if the merge is refused
            // below; the merged clone replaces the stored first segment only at the end.
            Segment first = this[fromIndex].Clone();

            // resolving bug 483: id collision leading to duplicate text holders
            first.Id = Guid.NewGuid();

            Segment next = this[fromIndex + 1].Clone();
                
            //Breaked joint 
            if (first.NoSplitJoinMQ || next.NoSplitJoinMQ)
            {
                // A NoSplitJoinMQ flag on either segment blocks the merge, leaves the collection
                // as it was and makes MergeSegments stop.
                return false;
            }
            
            // The tag count is taken before AddSegment appends the second segment's tags, so that
            // FixTextHolders later adjusts only the tags that came from the first segment.
            int originalTagCount = first.Tags.Count;

            first.AddSegment(next, true);
			
            // The merged clone takes the first slot and the second segment is removed, so every
            // later segment moves up one index; hence the -1 passed to FixTextHolders.
            this[fromIndex] = first;
            this.RemoveAt(fromIndex + 1);

            // Now fix the text holder positions:

            this.FixTextHolders(fromIndex, -1, originalTagCount, adjustedIdxs);

            return true;
		}

         /// <summary>
        /// Merges several sequential segments from the specified position
        /// </summary>
        /// <param name="from"></param>
        /// <param name="count"></param>
        /// <param name="firstSegmentAffected"></param>
        /// <returns>Number of successful merges</returns>
        public int MergeSegments(int from, int count, out int firstSegmentAffected)
        {
            List<int> adjustedIdxs = new List<int>();
            int ret = MergeSegments(from, count, adjustedIdxs);

            // firstSegmentAffected is the smallest index whose link values were changed, or -1
            // when none were; the list may hold the same index several times, which sorting
            // tolerates.
            adjustedIdxs.Sort();
            if (adjustedIdxs.Count == 0)
                firstSegmentAffected = -1;
            else
                firstSegmentAffected = adjustedIdxs[0];

            return ret;
        }

		/// <summary>
		/// Merges several sequential segments from the specified position
		/// </summary>
		/// <param name="from"></param>
		/// <param name="count"></param>
		/// <returns></returns>
        public int MergeSegments(int from, int count, List<int> adjustedIdxs)
		{

			int cnt = 0;
			// Each pass merges at the same from index, because after a merge the following segment
			// slides into from+1; joining count segments takes count-1 passes. Example: from=2,
			// count=3 joins 2 with 3, then the result with what was 4. A count of 1 or less does
			// nothing and returns 0.
			for(int i = 0;i<count-1;i++)
			{
				// The first refused merge ends the loop; merges already done stay in place, and
				// the return value tells how many happened.
				if (!mergeTwoSegments(from, adjustedIdxs))
				{
					// *** BREAKED
					break;
				}
				cnt++;
			}
			return cnt;
		}
        #endregion


        #region Splitting of segments
        /// <summary>
        /// Splitting up a segment at a given position
        /// </summary>
        /// <param name="index"></param>
        /// <param name="beforeChar"></param>
        /// <returns></returns>
        public bool SplitSegment(int index, int beforeChar, out int firstSegmentAffected)
        {
            firstSegmentAffected = -1;
            Segment s = this[index];
            // A NoSplitJoinMQ segment is refused before any counting, and firstSegmentAffected
            // stays -1.
            if (s.NoSplitJoinMQ)
                return false;

            // beforeTag counts the tags that stay in the first part: each tag at or before
            // beforeChar, stopping right after a SegmentPart placed exactly at beforeChar. Tags
            // are expected in position order, since the first one past beforeChar ends the count.
            // Example: tags at 0, 4 plain, 4 SegmentPart, 4 plain, 9 with beforeChar 4 give
            // beforeTag 3.
            int beforeTag = 0;
            foreach (Tag tag in s.Tags)
            {
                if (tag.pos > beforeChar)
                {
                    break;
                }
                else
                {
                    beforeTag++;
                    if (tag.pos == beforeChar && tag is SegmentPart)
                    { 
                        break;
                    }
                }
            }
            return SplitSegment(index, beforeChar, beforeTag, out firstSegmentAffected);
        }

		
        /// <summary>
        /// Splitting up a segment at a given position
        /// </summary>
		/// <param name="index">Segment index</param>
		/// <param name="beforeChar">First character of second segment</param>
		/// <param name="beforeTag">First tag of second segment</param>
		/// <returns></returns>
        public bool SplitSegment(int index, int beforeChar, int beforeTag, out int firstSegmentAffected)
        {
            // Passes false for considerWSasAllowedCharacterInSegments, which goes on to
            // ValidateSplittingParameters.
            return SplitSegment(index, beforeChar, beforeTag, out firstSegmentAffected, false);
        }

		/// <summary>
		/// Splitting up a segment at a given position
		/// </summary>
		/// <param name="index">Segment index</param>
		/// <param name="beforeChar">First character of second segment</param>
		/// <param name="beforeTag">First tag of second segment</param>
		/// <returns></returns>
		public bool SplitSegment(int index, int beforeChar, int beforeTag, out int firstSegmentAffected, bool considerWSasAllowedCharacterInSegments)
		{
            List<int> adjustedIdxs = new List<int>();
            bool ret = SplitSegment(index, beforeChar, beforeTag, considerWSasAllowedCharacterInSegments, adjustedIdxs);

            // Same reduction as in MergeSegments: the smallest changed index, or -1.
            adjustedIdxs.Sort();
            if (adjustedIdxs.Count == 0)
                firstSegmentAffected = -1;
            else
                firstSegmentAffected = adjustedIdxs[0];

            return ret;
		}

        public bool SplitSegment(int index, int beforeChar, int beforeTag,bool considerWSasAllowedCharacterInSegments , List<int> adjustedIdxs)
        {
			// Works on a clone, so the stored segment is replaced only when the split succeeds;
			// each false return or exception leaves the collection unchanged.
			Segment s = this[index].Clone();
            
            // resolving bug 483: id collision leading to duplicate text holders
            s.Id = Guid.NewGuid();

            // checking the correctness of the splitting parameters
            if (!s.ValidateSplittingParameters(beforeChar, beforeTag, considerWSasAllowedCharacterInSegments))
            {
                // Invalid parameters throw even for a segment that the NoSplitJoinMQ check would
                // refuse, because validation runs first.
                throw new InvalidOperationException(@"Attempting to split with invalid splitting parameters; beforeChar=" + beforeChar.ToString() + @" beforeTag=" + beforeTag.ToString());
            }
            if (s.NoSplitJoinMQ)
				return false;

			// After this call s is stored as the first part and the returned segment as the
			// second; null means no split, and nothing is stored.
			Segment newSegment = s.Split(beforeChar, beforeTag);
			if (newSegment == null)
				return false;
			
			this[index] = s;
			// Inserting shifts later segments down by one, hence +1. FixTextHolders starts at the
			// new segment with originalTagCount 0, so the new segment's own tags are not adjusted,
			// only those of segments above it.
			this.Insert(index + 1, newSegment);
            FixTextHolders(index + 1, +1, 0, adjustedIdxs);
			return true;
		}
        #endregion

        /// <summary>
        /// Adds diff to each non-negative TextHolderSegment in those of the first originalTagCount
        /// tags of s that are ITags. Values below 0 mean no text holder and are left alone.
        /// originalTagCount must not exceed s.Tags.Count.
        /// </summary>
        public static void FixTextHoldersInSplitJoinRow(Segment s, int diff, int originalTagCount)
        {
            for (int j = 0; j < originalTagCount; j++)
            {
                if (s.Tags[j] is ITag)
                {
                    ITag it = s.Tags[j] as ITag;
                    if (it.Attributes != null)
                        for (int k = 0; k < it.Attributes.Length; k++)
                        {
                            if (it.Attributes[k].TextHolderSegment > -1)
                                it.Attributes[k].TextHolderSegment += diff;
                        }
                }
            }
        }

        public void FixTextHolders(int startIndex, int diff, int originalTagCount, List<int> adjustedIdxs)
        {
            // The walk tests startIndex itself first: if its last tag's PartID contains "-1", no
            // earlier segment is touched. Otherwise it moves up past segments with no tags or
            // whose last PartID lacks "-1". It stops on the first segment that has it, or at index
            // 0, and that segment is included in the adjustment.
            int up = startIndex;
            while (up > 0 &&
                ((this[up].Tags.Count > 0 && 
                    (this[up].Tags[this[up].Tags.Count - 1] as SegmentPart).PartID.IndexOf("-1") < 0) 
                    || this[up].Tags.Count == 0))
            {
                up--;
            }
            // Each non-negative TextHolderSegment in the ITags of segments up to startIndex-1 is
            // shifted by diff. The segment index is recorded once per changed attribute, so
            // adjustedIdxs can hold duplicates. Example: after a merge at 3 with diff -1, a value
            // of 3 in segment 1 becomes 2.
            while (up < startIndex)
            {
                for (int i = 0; i < this[up].ITags.Length; i++)
                {
                    ITag it = this[up].ITags[i];
                    if (it.Attributes != null)
                    {
                        for (int k = 0; k < it.Attributes.Length; k++)
                        {
                            if (it.Attributes[k].TextHolderSegment > -1)
                            {
                                adjustedIdxs.Add(up);
                                it.Attributes[k].TextHolderSegment += diff;
                            }
                        }
                    }
                }
                up++;
            }

            // The segment at startIndex is handled by tag count instead of ITags, so only the tags
            // it had before a merge appended more are shifted; with 0, as in a split, nothing
            // there changes.
            FixTextHoldersInSplitJoinRow(this[startIndex], diff, originalTagCount);
        }


        /// <summary>
        /// Global stores each link as an absolute segment index, Relative as the distance from the
        /// owning segment. Example: segment 5 with value 2 becomes 7 in Global, and 7 turns back
        /// into 2 in Relative.
        /// </summary>
        public enum TextHolderAddressingType { Global, Relative};
        public void ConvertTextHolderAddressing(TextHolderAddressingType destType)
        {
            // Every non-negative TextHolderSegment is changed with no record of the current form,
            // so running the same conversion twice shifts values twice; calls must alternate.
            switch (destType)
            {
                case TextHolderAddressingType.Global:
                    for (int i = 0; i < Count; i++)
                    {
                        for (int j = 0; j < this[i].Tags.Count; j++)
                        {
                            if (this[i].Tags[j] is ITag)
                            {
                                Attr[] attrs = (this[i].Tags[j] as ITag).Attributes;
                                if (attrs != null)
                                {
                                    for (int k = 0; k < attrs.Length; k++)
                                    {
                                        if (attrs[k].TextHolderSegment > -1)
                                        {
                                            attrs[k].TextHolderSegment += i;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                case TextHolderAddressingType.Relative:
                    for (int i = 0; i < Count; i++)
                    {
                        for (int j = 0; j < this[i].Tags.Count; j++)
                        {
                            if (this[i].Tags[j] is ITag)
                            {
                                Attr[] attrs = (this[i].Tags[j] as ITag).Attributes;
                                if (attrs != null)
                                {
                                    for (int k = 0; k < attrs.Length; k++)
                                    {
                                        if (attrs[k].TextHolderSegment > -1)
                                        {
                                            attrs[k].TextHolderSegment -= i;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
            }
        }

        public static SegmentCollection PreprocessBeforeExport(SegmentCollection sc, bool source, LanguagePair lang)
        {
            // Source text skips the whitespace step and only gets the filter-compatible form.
            SegmentCollection res = sc;

            // target text handling
            if (!source)
            {
                // WSHandling prediction
                int wsHandling = 0;
                // Korean and Thai are excluded from the CJK test even when the language-code
                // helper accepts them, so they count as non-CJK here.
                bool sourceIsCJK = Bridarix.Utils.LanguageCodes.IsCCJK(lang.Source.LangCode) && lang.Source.LangCode != @"kor" && lang.Source.LangCode != @"tha";
                bool targetIsCJK = Bridarix.Utils.LanguageCodes.IsCCJK(lang.Target.LangCode) && lang.Target.LangCode != @"kor" && lang.Target.LangCode != @"tha";
                // wsHandling ends as 1 for a non-CJK source with a CJK target, -1 for a CJK source
                // with a non-CJK target, and 0 when both are on the same side.
                if (sourceIsCJK && targetIsCJK)
                    wsHandling = 0;
                if (!sourceIsCJK && targetIsCJK)
                    wsHandling = 1;
                if (sourceIsCJK && !targetIsCJK)
                    wsHandling = -1;

                res = res.GetWSHandlingTranslatedForm(wsHandling);
            }


            // finBug#875
            return res.GetFilterCompatibileForm();
        }

        /// <summary>
        /// Widens posStart..posEnd to finStart..finEnd so that text holder links, read as offsets
        /// from their own segment, do not cross the range edges.
        /// </summary>
        public void ValidateLimits(int posStart, int posEnd, out int finStart, out int finEnd)
        {
            // Reversed ranges and a negative start are rejected; posStart equal to posEnd is a
            // single segment.
            if (posStart > posEnd || posStart < 0 || posEnd > this.Count)
                throw new IndexOutOfRangeException(@"Invalid arguments!");

            // finding the tagsegments in our scope
            ArrayList actualTagSegmentsInScope = new ArrayList();
            // Collects the segments in range whose last tag's PartID contains "-1". Each of these
            // must be reached by some link before the upward walk may stop.
            for (int i = posStart; i <= posEnd; i++)
            {
                if ((this[i].Tags[this[i].Tags.Count - 1] as SegmentPart).PartID.IndexOf(@"-1") >= 0)
                {
                    actualTagSegmentsInScope.Add(i);
                }
            }

            // now expanding up
            bool actualExpanded = false;
            
            finStart = posEnd;
            // Walks finStart down from posEnd, striking from the set any segment a link in
            // finStart points to (finStart plus value). Qualifying segments below posStart are
            // added as they are passed, so their own referrers are sought too. Example: range
            // 5..5, segment 5 in the set, value 2 in segment 3: the walk stops after 3.
            while (finStart >= 0 && actualTagSegmentsInScope.Count > 0)
            {
                actualExpanded = true;
                if (finStart < posStart 
                    && (this[finStart].Tags[this[finStart].Tags.Count - 1] as SegmentPart).PartID.IndexOf(@"-1") >= 0)
                {
                    actualTagSegmentsInScope.Add(finStart);
                }

                // forgetting about the solved tags
                for (int i = 0; i < this[finStart].Tags.Count; i++)
                {
                    if (this[finStart].Tags[i] is ITag)
                        {
                            Attr[] attrs = (this[finStart].Tags[i] as ITag).Attributes;
                            if (attrs != null)
                            {
                                for (int k = 0; k < attrs.Length; k++)
                                {
                                    if (attrs[k].TextHolderSegment > -1 && actualTagSegmentsInScope.Contains(finStart + (int)attrs[k].TextHolderSegment))
                                    {
                                        actualTagSegmentsInScope.Remove(finStart + (int)attrs[k].TextHolderSegment);
                                    }
                                }
                            }
                        }
                }
                finStart--;
            }
            // A segment still in the set after index 0 has no referrer, so the range cannot be
            // closed.
            if(actualTagSegmentsInScope.Count>0)
                throw new IndexOutOfRangeException(@"Something is wrong");

            // finalizing
            if (actualExpanded)
                finStart++;

            // The loop ends one below the last segment inspected, and the increment above takes
            // that back; the minimum keeps finStart from rising past posStart.
            finStart = (finStart < posStart) ? finStart : posStart;

            // now expanding down

            finEnd = posEnd;
            // finEnd grows to the furthest segment any link in the range points to. Because the
            // loop bound is read on each pass, newly included segments are scanned too. Example:
            // finEnd 6 and value 3 in segment 5 move finEnd to 8, and segments 7 and 8 are then
            // checked.
            for (int i = finStart; i <= finEnd; i++)
            {
                for (int j = 0; j < this[i].Tags.Count; j++)
                {

                    if (this[i].Tags[j] is ITag)
                    {
                        Attr[] attrs = (this[i].Tags[j] as ITag).Attributes;
                        if (attrs != null)
                        {
                            for (int k = 0; k < attrs.Length; k++)
                            {
                                if (attrs[k].TextHolderSegment > -1)
                                {
                                    if (i + attrs[k].TextHolderSegment > finEnd)
                                        finEnd = i + attrs[k].TextHolderSegment;
                                }
                            }
                        }
                    }
                }
            }
        }
        




        /// <summary>
        /// Builds a new collection from each segment's GetFilterCompatibileForm result, in the same
        /// order.
        /// </summary>
        public SegmentCollection GetFilterCompatibileForm()
        {
            SegmentCollection res = new SegmentCollection();
            foreach (Segment s in this)
            {
                res.Add(s.GetFilterCompatibileForm());
            }
            return res;
        }

        /// <summary>
        /// Direction 1 strips short pure whitespace between neighbours, and -1 adds a space where
        /// neighbours touch. Direction 0, and a collection of one segment, return this same
        /// instance. Any other value returns an empty collection. Results are built from clones.
        /// </summary>
        public SegmentCollection GetWSHandlingTranslatedForm(int direction)
        {
            SegmentCollection tmp = new SegmentCollection();

            Segment s1;
            Segment s2;
            switch (direction)
            {
                // short, pure whitespace between segments is removed
                case 1:
                    if (this.Count == 1)
                        return this;

                    for (int i = 0; i < this.List.Count - 1; i++)
                    {
                        // first iteration, fill everything
                        if (i == 0)
                        {
                            s1 = this[i].Clone();
                            // Copies keep the source Id value instead of getting a new Guid,
                            // unlike merge and split.
                            s1.Id = new Guid(this[i].Id.ToByteArray());

                            s2 = this[i + 1].Clone();
                            s2.Id = new Guid(this[i + 1].Id.ToByteArray());
                        }
                        else
                        {
                            // From the second pair on, s1 is the segment already placed in tmp, so
                            // edits to s1 land on that entry.
                            s1 = tmp[tmp.Count - 1];
                            
                            s2 = this[i + 1].Clone();
                            s2.Id = new Guid(this[i + 1].Id.ToByteArray());
                        }

                        // Whitespace is cleared only when the gap, counted without formatting
                        // characters, is at most 2 characters, all of them whitespace, and s1 has
                        // no following object. Example: " " plus " " gives 2 and is cleared; three
                        // spaces are kept.
                        bool clearWS = Segment.GetLengthWithoutFormattingChars(s1.EndingWS) + Segment.GetLengthWithoutFormattingChars(s2.StartingWS) <= 2;
                        if (clearWS)
                        {
                            foreach (char ch in Segment.GetStringWithoutFormattingChars(s1.EndingWS))
                            {
                                if (!CharType.isWhiteSpace(ch))
                                {
                                    clearWS = false;
                                    break;
                                }
                            }
                        }
                        if (clearWS)
                        {
                            foreach (char ch in Segment.GetStringWithoutFormattingChars(s2.StartingWS))
                            {
                                if (!CharType.isWhiteSpace(ch))
                                {
                                    clearWS = false;
                                    break;
                                }
                            }
                        }
                        if (clearWS)
                            clearWS = !s1.HasFollowingObject;

                        if (clearWS)
                        {
                            // Both sides are emptied, including any formatting characters they
                            // held.
                            s1.EndingWS = "";
                            s2.StartingWS = "";
                        }

                        // The first pass adds both segments and later passes only the new s2, so
                        // tmp ends with Count segments.
                        if (i == 0)
                        {
                            tmp.Add(s1);
                            tmp.Add(s2);
                        }
                        else
                        {
                            tmp.Add(s2);
                        }
                    }


                    break;
                case 0:
                    return this;

                case -1:
                    // The theory behind is the following:
                    // currently, in the WSHandling real mode the spaces between the segments are note represented
                    // to represent what is hidden the other way round, we need to show >=1 space between the segments if there is none between them but the the text edges

                    if (this.Count == 1)
                        return this;

                    for (int i = 0; i < this.List.Count - 1; i++)
                    {
                        // first iteration, fill everything
                        if (i == 0)
                        {
                            s1 = this[i].Clone();
                            s1.Id = new Guid(this[i].Id.ToByteArray());

                            s2 = this[i + 1].Clone();
                            s2.Id = new Guid(this[i + 1].Id.ToByteArray());
                        }
                            // next iteration, use the previous one as s1
                        else
                        {
                            s1 = tmp[tmp.Count - 1];
                            s2 = this[i+1].Clone();
                            s2.Id = new Guid(this[i + 1].Id.ToByteArray());
                        }

                        // A space is added only when the gap holds nothing but formatting
                        // characters, neither the end of s1.Text nor the start of s2.Text is
                        // whitespace, and s1 has no following object. The space goes after any
                        // formatting characters in s1.EndingWS.
                        bool addSpace = Segment.GetLengthWithoutFormattingChars(s1.EndingWS) + Segment.GetLengthWithoutFormattingChars(s2.StartingWS) == 0;
                        if (addSpace && s1.Text.Length > 0 && CharType.isWhiteSpace(s1.Text[s1.Text.Length - 1]))
                            addSpace = false;
                        if (addSpace && s2.Text.Length > 0 && CharType.isWhiteSpace(s2.Text[0]))
                            addSpace = false;
                        if (addSpace)
                            addSpace = !s1.HasFollowingObject;

                        if (addSpace)
                            s1.EndingWS += ' ';

                        if (i == 0)
                        {
                            tmp.Add(s1);
                            tmp.Add(s2);
                        }
                        else
                        {
                            tmp.Add(s2);
                        }
                    }
                    break;
            }
            return tmp;
        }



        /// <summary>
        /// Returns the index of the segment in the collection
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public int IndexOf(Segment s)
        {
            // Uses the inherited list's IndexOf, which gives -1 when s is not present.
            return List.IndexOf(s);
        }

        /// <summary>
        /// Clones the segment collection
        /// </summary>
        public SegmentCollection Clone()
        {
            // Builds a new collection holding each segment's Clone result, in the same order.
            SegmentCollection clone = new SegmentCollection();
            foreach(Segment s in this.List)
            {
                clone.Add(s.Clone());
            }
            return clone;
        }
	}
	#endregion
}
