/*
 * Models legacy translation-document data: an ordered collection of segments, a hash-to-row index,
 * and per-segment problem records. TextHolderSegment values on ITag attributes link rows to
 * text-holder rows, normally as offsets from the owning row. Merge and split rebuild rows on
 * clones and then shift those offsets for the rows around the change. The hash table keeps row
 * numbers in step through its Correct methods, and both the hash table and the problem records
 * read and write a compact little-endian byte layout. Every load must read fields in exactly the
 * order its save wrote them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;

using RentaZo.CoreStructures;

using RentaZo.Common;

using Bridarix.Utils;
using LanguageData = RentaZo.Languages.LanguageData;
using RentaZo.Common.Resources;

namespace RentaZo.Migration.Document
{

    /// <summary>
    /// An ordered list of LegacySegment rows; it reads and writes TextHolderSegment on ITag
    /// attributes, and a value of -1 or less means no text holder.
    /// </summary>
    [Serializable]
    internal class LegacySegmentCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Global means TextHolderSegment holds an absolute row index, Relative means an offset
        /// from the owning row; ConvertTextHolderAddressing switches between them.
        /// </summary>
        public enum TextHolderAddressingType
        {
            Global, Relative
        }

        public LegacySegment this[int index]
        {
            get
            {
                // An empty collection returns null for any index, even a negative one; otherwise a
                // negative index or one at or past Count throws IndexOutOfRangeException.
                if (List.Count == 0)
                {
                    return (null);
                }
                else
                {
                    int checkedIndex;
                  
                    if (index >= 0)
                        checkedIndex = index;
                    else throw new IndexOutOfRangeException("Negative index values are not allowed in segment collections");

                     if (checkedIndex >= List.Count)
                        throw (new IndexOutOfRangeException("Overindexing segment collections is not allowed "));
                return ((LegacySegment)List[checkedIndex]);
            }
            }

            set
            {
                // The setter does no range check of its own and relies on the underlying list.
                List[index] = value;
            }
        }

        public void Add(LegacySegment segment)
        {
                List.Add(segment);
        }

        public void Insert(int index, LegacySegment segment)
        {
                List.Insert(index, segment);
        }


        /// <summary>
        /// Joins row fromIndex with the row after it and returns false, changing nothing, when
        /// either row is flagged NoSplitJoinMQ; at the last row it returns true with no change.
        /// </summary>
        private bool mergeTwoSegments(int fromIndex, List<int> adjustedIdxs)
        {
            if ((fromIndex + 1) == Count)
                return true;

            // The merged row is built on a clone with a fresh Id, and the original object is only
            // swapped out of the list once the join is done.
            LegacySegment firstSeg = (this[fromIndex]).Clone();
            firstSeg.Id = new Guid(Guid.NewGuid().ToByteArray());
            LegacySegment secondSeg = ((LegacySegment)this[fromIndex + 1]).Clone();

            if ((firstSeg.NoSplitJoinMQ) || (secondSeg.NoSplitJoinMQ))
                return false;

            // oldFirstTC minus the value AddSegment returns is passed on as the number of leading
            // tags in the merged row whose offsets are shifted.
            int oldFirstTC = firstSeg.Tags.Count;
            int firstTagToDel = firstSeg.AddSegment(secondSeg, true);

            this[fromIndex] = firstSeg;
            this.RemoveAt(fromIndex + 1);

            // Removing a row moves every later row up by one, so offsets in rows from the nearest
            // earlier text-holder row up to fromIndex drop by one.
            FixTextHolders(fromIndex, -1, oldFirstTC - firstTagToDel, adjustedIdxs);

            return true;
        }

        /// <summary>
        /// Runs the merge, then reports the smallest row whose text-holder offsets changed, or -1
        /// when none changed; the sort brings that row to the front.
        /// </summary>
        public int MergeSegments(int from, int count, out int firstSegmentAffected)
        {
            System.Collections.Generic.List<int> adjustedIdxs = new System.Collections.Generic.List<int>();

            int actuallyMerged = MergeSegments(from, count, adjustedIdxs);

            adjustedIdxs.Sort();
            if (adjustedIdxs.Count == 0)
                firstSegmentAffected = -1;
            else
                firstSegmentAffected = adjustedIdxs[0];

            return actuallyMerged;
        }

        /// <summary>
        /// Repeatedly joins row from with its successor count - 1 times, so count 3 at from 4 folds
        /// rows 5 and 6 into row 4. It stops at the first blocked join and returns how many joins
        /// reported success. A count of 0 or 1 does nothing.
        /// </summary>
        public int MergeSegments(int from, int count, System.Collections.Generic.List<int> adjustedIdxs)
        {
            int actuallyMerged = 0;
            for (int n = 0; n < count - 1; n++)
            {
                if (!mergeTwoSegments(from, adjustedIdxs))
                    break;
                else
                    actuallyMerged++;
            }
            return actuallyMerged;
        }

        /// <summary>
        /// Derives beforeTag from the tag positions and splits there; a NoSplitJoinMQ row returns
        /// false before any scan.
        /// </summary>
        public bool SplitSegment(int index, int beforeChar, out int firstSegmentAffected)
        {
            firstSegmentAffected = -1;
            LegacySegment segmentToSplit = this[index];
            if (segmentToSplit.NoSplitJoinMQ)
                return false;

            //---------------------------
            // Calculate the whitespace splitting index
            //
            int beforeTag = 0;
            // Example: tags at positions 2, 5 (ITag), 5 (LegacySegmentPart), 5, 8 with beforeChar
            // 5 count 2, the ITag and the part, then stop, giving beforeTag 3.
            foreach (LegacyTag tag in segmentToSplit.Tags)
            {
                if (tag.pos > beforeChar)
                    break;
                else
                {
                    beforeTag++;

                    // A segment part exactly at beforeChar is counted and ends the scan; other
                    // tags at that position keep being counted.
                    if ((tag.pos == beforeChar) && (tag is LegacySegmentPart))
                        break;
                }
            }
            //-- end of WS index calculation
            //---------------------------------
            return SplitSegment(index, beforeChar, beforeTag, out firstSegmentAffected);
        }

        public bool SplitSegment(int index, int beforeChar, int beforeTag, out int firstSegmentAffected)
        {
            return SplitSegment(index, beforeChar, beforeTag, out firstSegmentAffected, false);
        }

        /// <summary>
        /// Lets the caller choose whether whitespace counts as allowed text during validation, and
        /// reports the smallest affected row as MergeSegments does.
        /// </summary>
        public bool SplitSegment(int index, int beforeChar, int beforeTag, out int firstSegmentAffected, bool considerWSasAllowedCharacterInSegments)
        {
            System.Collections.Generic.List<int> adjustedIdxs = new System.Collections.Generic.List<int>();

            bool rv = SplitSegment(index, beforeChar, beforeTag, considerWSasAllowedCharacterInSegments, adjustedIdxs);

            adjustedIdxs.Sort();
            if (adjustedIdxs.Count == 0)
                firstSegmentAffected = -1;
            else
                firstSegmentAffected = adjustedIdxs[0];

            return rv;
        }
        /// <summary>
        /// Splits row index into two rows on a clone with a fresh Id; returns false with the
        /// collection unchanged when the row is locked or Split yields nothing.
        /// </summary>
        public bool SplitSegment(int index, int beforeChar, int beforeTag, bool considerWSasAllowedCharacterInSegments, System.Collections.Generic.List<int> adjustedIdxs)
        {
            LegacySegment fstSeg = (this[index]).Clone();
            fstSeg.Id = new Guid(Guid.NewGuid().ToByteArray());

            // Validation runs before the NoSplitJoinMQ check, so bad positions throw even for a
            // locked row.
            if (!fstSeg.ValidateSplittingParameters(beforeChar, beforeTag, considerWSasAllowedCharacterInSegments))
                throw new InvalidOperationException("Attempting to split with invalid splitting parameters; beforeChar=" + beforeChar + " beforeTag=" + beforeTag);

            if (fstSeg.NoSplitJoinMQ)
                return false;

            // Split returns the second part or null; up to here the collection itself has not been
            // touched.
            LegacySegment sndSeg = fstSeg.Split(beforeChar, beforeTag);

            if (sndSeg == null)
                return false;

            this[index] = fstSeg;
            this.Insert(index + 1, sndSeg);
            // Inserting a row pushes later rows down by one, so offsets in rows from the nearest
            // earlier text-holder row up to index grow by one; an originalTagCount of 0 leaves the
            // new row's own tags alone.
            FixTextHolders(index + 1, 1, 0, adjustedIdxs);

            return true;
        }
        /// <summary>
        /// Adds diff to every non-negative TextHolderSegment in the first originalTagCount tags of
        /// s; later tags and negative values stay as they are.
        /// </summary>
        public static void FixTextHoldersInSplitJoinRow(LegacySegment s, int diff, int originalTagCount)
        {
            for (int n = 0; n < originalTagCount; n++)
                if (s.Tags[n] is LegacyITag)
                {
                    LegacyITag it = s.Tags[n] as LegacyITag;
                    if (it.Attributes != null) { 
                    for(int m=0;m<it.Attributes.Length;m++)
                        if (it.Attributes[m].TextHolderSegment > -1) {
                            it.Attributes[m].TextHolderSegment += diff;
                            }

                    }
                }
        }

        /// <summary>
        /// Walks back from startIndex to the nearest row whose last part ID contains "-1", stopping
        /// at row 0. It shifts every holder offset from that row up to, but not including,
        /// startIndex. Then it shifts the leading tags of row startIndex. Example: with startIndex
        /// 5, rows 5 to 3 lacking "-1" and row 2 having it, rows 2, 3 and 4 are shifted.
        /// </summary>
        public void FixTextHolders(int startIndex, int diff, int originalTagCount, System.Collections.Generic.List<int> adjustedIdxs)
        {
            int i = startIndex;
            // The last tag of each non-empty row is cast to LegacySegmentPart, so rows scanned
            // here must end with one.
            while ((i > 0) && ((this[i].Tags.Count == 0) || (((LegacySegmentPart)this[i].Tags[this[i].Tags.Count - 1]).PartID.IndexOf("-1") < 0)))
                i--;
            while (i < startIndex)
            {
                for (int n = 0; n < this[i].ITags.Length; n++)
                {
                    LegacyITag it = this[i].ITags[n];
                    if (it.Attributes != null)
                    {
                        for (int m = 0; m < it.Attributes.Length; m++)
                            if (it.Attributes[m].TextHolderSegment > -1)
                            {
                                // A row is added once per changed attribute, so adjustedIdxs can
                                // contain duplicates.
                                adjustedIdxs.Add(i);
                                it.Attributes[m].TextHolderSegment += diff;
                            }
                    }
                }
                i++;
            }

            FixTextHoldersInSplitJoinRow(this[startIndex], diff, originalTagCount);
        }

        /// <summary>
        /// Global adds each row's index to its holder offsets and Relative subtracts it, so offset
        /// 2 in row 3 becomes 5 and back again. The collection keeps no record of its current form,
        /// so the caller must know which one it holds.
        /// </summary>
        public void ConvertTextHolderAddressing(TextHolderAddressingType destType)
        {
            switch (destType)
            {
                case TextHolderAddressingType.Global:

                    for (int n = 0; n < Count; n++)
                    {
                        for (int m = 0; m < this[n].Tags.Count; m++)
                        {
                            if (this[n].Tags[m] is LegacyITag)
                            {
                                LegacyAttr[] attrs = (this[n].Tags[m] as LegacyITag).Attributes;

                                if (attrs != null)
                                {

                                    for (int k = 0; k < attrs.Length; k++)
                                        if (attrs[k].TextHolderSegment > -1)
                                            attrs[k].TextHolderSegment += n;
                                }
                            }
                        }
                    }
                    break;
                case TextHolderAddressingType.Relative:
                    for (int n = 0; n < Count; n++)
                    {
                        for (int m = 0; m < this[n].Tags.Count; m++)
                        {
                            if (this[n].Tags[m] is LegacyITag)
                            {
                                LegacyAttr[] attrs = (this[n].Tags[m] as LegacyITag).Attributes;

                                if (attrs != null)
                                {

                                    for (int k = 0; k < attrs.Length; k++)
                                        if (attrs[k].TextHolderSegment > -1)
                                            attrs[k].TextHolderSegment -= n;
                                }
                            }

                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the export form. The target side first gets whitespace added or removed between
        /// rows according to the language pair; both sides then get the filter-compatible copy.
        /// </summary>
        public static LegacySegmentCollection PreprocessBeforeExport(LegacySegmentCollection sc, bool source, LanguagePair lang, bool isFinaelExport)
        {
            LegacySegmentCollection fc = sc;

            if (!source)
            {
                int direction = 0;
                // Korean is excluded from the CCJK test, so a Korean side is treated like a
                // non-CCJK language.
                bool srcWSRequired = LanguageData.IsCCJK(lang.Source) && lang.Source.LangCode != "kor";
                bool trgWSRequired = LanguageData.IsCCJK(lang.Target) && lang.Target.LangCode != "kor";


                // direction is +1 when only the target is CCJK without Korean, -1 when only the
                // source is, and 0 otherwise.
                if ((!srcWSRequired) && trgWSRequired) direction = +1;
                if (srcWSRequired && !trgWSRequired) direction = -1;

                fc = fc.GetWSHandlingTranslatedForm(direction);
            }


            return fc.GetFilterCompatibileForm(isFinaelExport);
        }


		/// <summary>
		/// Widens the row range posStart..posEnd so it includes every row that refers to a text
		/// holder inside it, and every holder those rows refer to. Offsets are read as relative.
		/// Example: range 4..4, row 4 a holder, row 2 holding offset 2: the upward scan claims row
		/// 4 from row 2, so the result is 2..4.
		/// </summary>
		public void ValidateLimits(int posStart, int posEnd, out int finStart, out int finEnd)
		{
			if ((posStart > posEnd) || (posStart < 0) || (posEnd > Count))
				throw new IndexOutOfRangeException("Invalid arguments!");

            // this algorithm extracts all text holders in the given region.
            // S1--TextholderInS1-----------------------------------------S2 /upward search)
            // S1--[S2---------------------------------------]------------S3 
            // S1--[Textholder on S2-------------------------]------------S3
            System.Collections.ArrayList holders = new System.Collections.ArrayList();
            // Collects the text-holder rows in the range; a holder row is one whose last part ID
            // contains "-1".
            for (int n = posStart; n <= posEnd; n++)
                if (((LegacySegmentPart)this[n].Tags[this[n].Tags.Count - 1]).PartID.IndexOf("-1") >= 0)
                    holders.Add(n);

            bool fixOK = false;
            finStart = posEnd;
            // Scans upward from posEnd, removing each holder that an attribute points to, until
            // all are claimed or row 0 is passed; holder rows met below posStart join the set.
            while ((finStart >= 0) && (holders.Count > 0))
            {
                fixOK = true;
                if ((finStart < posStart) && (((LegacySegmentPart)this[finStart].Tags[this[finStart].Tags.Count - 1]).PartID.IndexOf("-1") >= 0))
                    holders.Add(finStart);
                for (int n = 0; n < this[finStart].Tags.Count; n++)
                    if (this[finStart].Tags[n] is LegacyITag)
                    {
                        LegacyAttr[] attrs = (this[finStart].Tags[n] as LegacyITag).Attributes;

                        if (attrs != null)
                            for (int k = 0; k < attrs.Length; k++)
                                if ((attrs[k].TextHolderSegment > -1) && holders.Contains(finStart + attrs[k].TextHolderSegment))
                                    holders.Remove(finStart + attrs[k].TextHolderSegment);
                    }
                finStart = finStart - 1;
            }

            // An unclaimed holder means no row refers to it, which is reported as
            // IndexOutOfRangeException.
            if (holders.Count > 0)
                throw new IndexOutOfRangeException("Something is wrong");

            // The loop overshoots by one row, so this steps back to the last row scanned; with no
            // holders the loop never runs and finStart stays at posEnd before the min below.
            if (fixOK)
                finStart = finStart + 1;

            // this algorithm extracts all segments affected by text holders in the given region.
            // S1------------------------------------------------]--S2 /upward search)
            // S1--------------------------------[TextHolder on S3 ]-S2 
            // S1--[S3----------------------]----[TextHolder on S3 ]-S2
            finStart = finStart < posStart ? finStart : posStart;
            // Since n <= finEnd is rechecked on every pass, rows gained by raising finEnd are
            // scanned too, so chains of references widen the range further.
            finEnd = posEnd;
            for (int n = finStart; n <= finEnd; n++)
                for (int m = 0; m < this[n].Tags.Count; m++)
                    if (this[n].Tags[m] is LegacyITag)
                    {
                        LegacyAttr[] attrs = (this[n].Tags[m] as LegacyITag).Attributes;

                        if (attrs != null)
                            for (int k = 0; k < attrs.Length; k++)
                                if ((attrs[k].TextHolderSegment > -1) && (n + attrs[k].TextHolderSegment > finEnd))
                                    finEnd = n + attrs[k].TextHolderSegment;
                    }
		}

        /// <summary>
        /// Returns a new collection with each row's filter-compatible form in the same order; this
        /// collection is not changed.
        /// </summary>
        public LegacySegmentCollection GetFilterCompatibileForm(bool isFinaelExport)
        {
            LegacySegmentCollection sc = new LegacySegmentCollection();
            foreach (LegacySegment s in this)
                sc.Add(s.GetFilterCompatibileForm(isFinaelExport));

            return (sc);
        }

        /// <summary>
        /// Adjusts the whitespace between each pair of adjacent rows on clones that keep their
        /// original Ids. For direction +1, a junction of at most two whitespace characters is
        /// removed. For -1, a space is added where the rows would otherwise touch.
        /// </summary>
        public LegacySegmentCollection GetWSHandlingTranslatedForm(int direction)
        {
            //direction = +1 remove WSs
            // direciton = 0 none
            //direction = -1 insert WSs
            LegacySegmentCollection sc = new LegacySegmentCollection();

            switch (direction)
            {
                case +1:
                    {
                        // A single row returns this collection itself, not a copy; an empty one
                        // returns a new empty collection, as does any direction other than -1, 0
                        // or +1.
                        if (this.Count == 1)
                            return (this);
                        LegacySegment fSeg;
                        LegacySegment sSeg;

                        for (int s = 0; s < List.Count - 1; s++)
                        {
                            // Later pairs reuse the clone added last as their first row, so each
                            // junction edits the copy that is returned.
                            if (s == 0)
                            {
                                fSeg = ((LegacySegment)this[s]).Clone();
                                fSeg.Id = new Guid(((LegacySegment)this[s]).Id.ToByteArray());
                                sSeg = ((LegacySegment)this[s + 1]).Clone();
                                sSeg.Id = new Guid(((LegacySegment)this[s + 1]).Id.ToByteArray());
                            }
                            else
                            {
                                fSeg = (LegacySegment)sc[sc.Count - 1];
                                sSeg = ((LegacySegment)this[s + 1]).Clone();
                                sSeg.Id = new Guid(((LegacySegment)this[s + 1]).Id.ToByteArray());
                            }

                            bool rmVS = true;
                            // Formatting characters are not counted: EndingWS " " with StartingWS
                            // "" gives 1 and may be removed, while "  " with " " gives 3 and is
                            // kept.
                            rmVS = (LegacySegment.GetLengthWithoutFormattingChars(fSeg.EndingWS) + LegacySegment.GetLengthWithoutFormattingChars(sSeg.StartingWS)) <= 2;

                            if (rmVS)
                                foreach (char c in (LegacySegment.GetStringWithoutFormattingChars(fSeg.EndingWS)))
                                    if (!(CharType.IsWhiteSpace(c)))
                                    { rmVS = false; break; }
                            if (rmVS)
                                foreach (char c in (LegacySegment.GetStringWithoutFormattingChars(sSeg.StartingWS)))
                                    if (!(CharType.IsWhiteSpace(c)))
                                    { rmVS = false; break; }

                            // A row followed by an object keeps its whitespace.
                            if (rmVS)
                                rmVS = !fSeg.HasFollowingObject;

                            if (rmVS)
                            {
                                fSeg.EndingWS = "";
                                sSeg.StartingWS = "";
                            }

                            if (s == 0)
                            {
                                sc.Add(fSeg);
                                sc.Add(sSeg);
                            }
                            else
                            {
                                sc.Add(sSeg);
                            }
                        }
                    }
                    break;
                case 0: return (this);
                case -1:
                    {
                        if (this.Count == 1)
                            return (this);
                        LegacySegment fSeg;
                        LegacySegment sSeg;

                        for (int s = 0; s < List.Count - 1; s++)
                        {
                            if (s == 0)
                            {
                                fSeg = ((LegacySegment)this[s]).Clone();
                                fSeg.Id = new Guid(((LegacySegment)this[s]).Id.ToByteArray());
                                sSeg = ((LegacySegment)this[s + 1]).Clone();
                                sSeg.Id = new Guid(((LegacySegment)this[s + 1]).Id.ToByteArray());
                            }
                            else
                            {
                                fSeg = (LegacySegment)sc[sc.Count - 1];
                                sSeg = ((LegacySegment)this[s + 1]).Clone();
                                sSeg.Id = new Guid(((LegacySegment)this[s + 1]).Id.ToByteArray());
                            }

                            bool addVs = true;


                            // A space is added only when both sides carry no whitespace outside
                            // formatting characters, the texts do not already end or start with
                            // whitespace, and no object follows.
                            addVs = (LegacySegment.GetLengthWithoutFormattingChars(fSeg.EndingWS) + LegacySegment.GetLengthWithoutFormattingChars(sSeg.StartingWS)) == 0;
                            if (addVs)
                                if ((fSeg.Text.Length > 0) && (CharType.IsWhiteSpace(fSeg.Text[fSeg.Text.Length - 1])))
                                    addVs = false;
                            if (addVs)
                                if ((sSeg.Text.Length > 0) && (CharType.IsWhiteSpace(sSeg.Text[0])))
                                    addVs = false;


                            if (addVs)
                                addVs = !fSeg.HasFollowingObject;

                            if (addVs)
                                fSeg.EndingWS += " ";

                            if (s == 0)
                            {
                                sc.Add(fSeg);
                                sc.Add(sSeg);
                            }
                            else
                            {
                                sc.Add(sSeg);
                            }
                        }
                    }
                    break;
            }


            return (sc);
        }

        public int IndexOf(LegacySegment s)
        {
            return (List.IndexOf(s));
        }


        /// <summary>
        /// Builds a new collection holding a Clone of each row, in order.
        /// </summary>
        public LegacySegmentCollection Clone()
        {
            LegacySegmentCollection retval = new LegacySegmentCollection();
            foreach (LegacySegment s in this.List)
                retval.Add(s.Clone());
            return (retval);
        }
    }
    /// <summary>
    /// Maps a segment hash to the rows with that hash. AddNewIndex keeps each row at most once per
    /// hash. The Correct methods renumber stored rows after rows are split, joined, replaced or
    /// edited.
    /// </summary>
    [Serializable]
    internal class LegacySegmentHashTable : Dictionary<int, List<int>>
    {
        [NonSerialized]
        public int hashValueToRemeber;

        /// <summary>
        /// Writes a 3-byte entry count, then for each key its 4-byte hash, a 2-byte list length and
        /// 3 bytes per row, all little-endian. For example, 70000 is written as 112, 17, 1.
        /// </summary>
        public void CompactSave(LegacyByteBuffer buf)
        {
            int i = this.Count;
            if (i > 16731135)
                throw new IndexOutOfRangeException("Too array is to long for 3 byte serialisation.");
            buf.WriteByte((byte)(i % 256));
            i >>= 8;
            buf.WriteByte((byte)(i % 256));
            i >>= 8;
            buf.WriteByte((byte)(i % 256));
            int mmm;
            foreach (int n in this.Keys)
            {
                mmm = n;
                buf.WriteByte((byte)(mmm % 256));
                mmm >>= 8;
                buf.WriteByte((byte)(mmm % 256));
                mmm >>= 8;
                buf.WriteByte((byte)(mmm % 256));
                mmm >>= 8;
                buf.WriteByte((byte)(mmm % 256));

                // i is reused here as the list length that bounds the loop below.
                mmm = i = ((List<int>)this[n]).Count;
                if (mmm > 65355)
                    throw new IndexOutOfRangeException("Too array is to long for 2 byte serialisation.");
                buf.WriteByte((byte)(mmm % 256));
                mmm >>= 8;
                buf.WriteByte((byte)(mmm % 256));

                for (int m = 0; m < i; m++)
                {
                    mmm = ((List<int>)this[n])[m];
                    if (mmm > 16731135)
                        throw new IndexOutOfRangeException("Too array is to long for 3 byte serialisation.");
                    buf.WriteByte((byte)(mmm % 256));
                    mmm >>= 8;
                    buf.WriteByte((byte)(mmm % 256));
                    mmm >>= 8;
                    buf.WriteByte((byte)(mmm % 256));
                }
            }
        }
        /// <summary>
        /// Clears the table and reads the CompactSave layout. Operands are evaluated left to right,
        /// so b0 + (b1 + b2 * 256) * 256 rebuilds the little-endian value; bytes 112, 17, 1 give
        /// 70000. Rows go through AddNewIndex, so duplicates are dropped.
        /// </summary>
        public void CompactLoad(LegacyByteBuffer buf)
        {
            this.Clear();
            int i;
            int j = buf.ReadByte() + (buf.ReadByte() + buf.ReadByte() * 256) * 256;
            int k, m, n;
            for (k = 0; k < j; k++)
            {
                m = buf.ReadByte() + (buf.ReadByte() + (buf.ReadByte() + buf.ReadByte() * 256) * 256) * 256;
                n = buf.ReadByte() + buf.ReadByte() * 256;
                for (int t = 0; t < n; t++)
                {
                    i = buf.ReadByte() + (buf.ReadByte() + buf.ReadByte() * 256) * 256;
                    AddNewIndex(m, i);
                }
            }
        }

        public LegacySegmentHashTable() : base() { }
        public LegacySegmentHashTable(IDictionary<int,List<int>> source) : base(source) { }
        protected LegacySegmentHashTable(SerializationInfo si, StreamingContext context) : base(si,context) { }

        /// <summary>
        /// Appends index to the hash's list unless it is already there, creating the list on the
        /// first use of that hash.
        /// </summary>
        public void AddNewIndex(int hash, int index)
        {
            if (ContainsKey(hash))
            {
                if (!this[hash].Contains(index))
                    this[hash].Add(index);
            }
            else
            {
                List<int> newIndexList = new List<int>();
                newIndexList.Add(index);
                this[hash] = newIndexList;
            }
        }
        /// <summary>
        /// Does nothing for an unknown hash, and drops the key once its list becomes empty, so no
        /// empty lists remain.
        /// </summary>
        public void RemoveIndex(int hash, int index)
        {
            if (ContainsKey(hash))
            {
                if (this[hash].Contains(index))
                    this[hash].Remove(index);

                if ((this[hash] != null) && (((List<int>)this[hash]).Count == 0))
                    Remove(hash);
            }
        }
        /// <summary>
        /// Removes the split row, pushes every later row up by one, then stores the two halves.
        /// Example: rows {3, 7} with 3 split give 7 to 8, and the new hashes go to rows 3 and 4.
        /// </summary>
        public void CorrectAfterSplit(int oldhash, int newhash1, int newhash2, int splittedIndex)
        {
            this.RemoveIndex(oldhash, splittedIndex);
            foreach (KeyValuePair<int,List<int>> kvp in this)
                for (int n = 0; n < kvp.Value.Count; n++)
                    if (((List<int>)kvp.Value)[n] > splittedIndex)
                        ((List<int>)kvp.Value)[n]++;

            this.AddNewIndex(newhash1, splittedIndex);
            this.AddNewIndex(newhash2, splittedIndex + 1);
        }
        /// <summary>
        /// Expects oldhashes[n] to belong to row firstIndex + n. Rows after the joined block shift
        /// down by length - 1, so joining rows 5, 6 and 7 moves row 10 to 8.
        /// </summary>
        public void CorrectAfterJoin(int[] oldhashes, int newhash, int firstIndex)
        {
            for (int n = 0; n < oldhashes.Length; n++)
                RemoveIndex(oldhashes[n], firstIndex + n);

            foreach (KeyValuePair<int, List<int>> kvp in this)
                for (int n = 0; n < kvp.Value.Count; n++)
                    if (((List<int>)kvp.Value)[n] > firstIndex + oldhashes.Length - 1)
                        ((List<int>)kvp.Value)[n] -= oldhashes.Length - 1;

            this.AddNewIndex(newhash, firstIndex);
        }
        /// <summary>
        /// Rows after the old block shift by the old length minus the new one, so replacing one row
        /// with two moves row 9 to 10.
        /// </summary>
        public void CorrectAfterRegionReplace(int[] oldhashes, int[] newhashes, int firstIndex)
        {
            for (int n = 0; n < oldhashes.Length; n++)
                RemoveIndex(oldhashes[n], firstIndex + n);

            foreach (KeyValuePair<int, List<int>> kvp in this)
                for (int n = 0; n < kvp.Value.Count; n++)
                    if (((List<int>)kvp.Value)[n] > firstIndex + oldhashes.Length - 1)
                        ((List<int>)kvp.Value)[n] -= oldhashes.Length - newhashes.Length;

            for (int n = 0; n < newhashes.Length; n++)
                this.AddNewIndex(newhashes[n], firstIndex + n);
        }
        public void CorrectAfterEdit(int oldhash, int newhash, int index)
        {
            RemoveIndex(oldhash, index);
            AddNewIndex(newhash, index);
        }
    }



    /// <summary>
    /// A problem or marker tied to one segment, identified by generator id and code, with optional
    /// text range, correction segment and display-only data.
    /// </summary>
    [Serializable]
    internal class LegacySegmentInfo
    {

        /// <summary>
        /// Permanent is false only for the find/replace generator id.
        /// </summary>
        public const int FindReplaceWarningsSegmentInfoProviderId = 4;
        public const int DocumentSyncMarkProviderId = 6;

        public enum SegmentInfoType
        {
            Error, Warning, FindReplace, DocSyncMark
        }
        private int generatorId;
        private int code;
        private string problemName;
        private string displayText;
        private bool dataSpecific;
        private bool ignorable;
        private bool ignore;
        private string ignoreNote;

        private string longDesc;

        private string docName;
        private Guid docID; //doc id containing the segment...
        private Guid segmentGuid;
        private int segmentHash;
        /// <summary>
        /// -1 means no range has been set, and PosInSource throws while it stays -1.
        /// </summary>
        private int combinedPosStart = -1;
        private int combinedPosLength;
        private bool posInSource;

        private LegacySegment correction;
        /// <summary>
        /// Display data is neither serialized nor written by CompactSave, so it must be set again
        /// after loading.
        /// </summary>
        [NonSerializedAttribute()]
        private SegmentInfoDisplayData displayData;

        /// <summary>
        /// Writes 2-byte generator and code, a flag byte, the optional strings, the segment Guid,
        /// hash and start as ints, a 3-byte packed length with flags, then the optional correction
        /// and note and the problem name. docID is not written.
        /// </summary>
        public void CompactSave(LegacyByteBuffer buf)
        {
            buf.Write2ByteUint(generatorId); //max 1024
            buf.Write2ByteUint(code); //max 1024

            byte nullmask = 0;
            if (displayText != null) nullmask += 2;
            if (longDesc != null) nullmask += 4;
            if (docName != null) nullmask += 8;
            if (this.ignorable) nullmask += 16;
            if (this.ignore) nullmask += 32;
            // Bit 128 is always set and tells CompactLoad that the hash-to-problem-name block
            // follows; bits 1 and 64 are never set here, but CompactLoad handles them.
            nullmask += 128;
            buf.WriteByte(nullmask);
            if (displayText != null) buf.WriteString(displayText);
            if (longDesc != null) buf.WriteString(longDesc);
            if (docName != null) buf.WriteString(docName);

            buf.WriteGUID(segmentGuid);

            buf.WriteInt(segmentHash);
            buf.WriteInt(combinedPosStart); //max 10^6
            // The low 16 bits hold the length and higher bits flag what follows: length 10 with a
            // correction and a source position gives 10 | 65536 | 131072 = 196618.
            int pp = combinedPosLength & 65535; //max 2 byte length
            if (correction != null)
                pp |= 65536;
            if (posInSource)
                pp |= 131072;
            if (!string.IsNullOrEmpty(ignoreNote))
                pp |= 262144;
            if (this.dataSpecific)
                pp |= 524288;
            buf.Write3ByteUint(pp);
            if (correction != null)
                correction.CompactSave(buf);

            if (!string.IsNullOrEmpty(ignoreNote))
                buf.WriteString(ignoreNote);

            buf.WriteString(this.problemName); //> 2.2.9 version
        }
        /// <summary>
        /// Reads in CompactSave order. Without bit 128 the hash, range, correction, note and
        /// problem name are not read and keep their defaults, combinedPosStart staying -1. Bit 64
        /// skips a trailing region, and bit 1 reads a custom-info record first.
        /// </summary>
        public void CompactLoad(LegacyByteBuffer buf)
        {
            generatorId = buf.Read2ByteUint();
            code = buf.Read2ByteUint();
            byte nullmask = buf.ReadByte();
            this.ignorable = (nullmask & 16) > 0;
            this.ignore = (nullmask & 32) > 0;
            if ((nullmask & 1) > 0)
                compactLoadCustomInfo(buf);
            if ((nullmask & 2) > 0)
                displayText = buf.ReadString();
            if ((nullmask & 4) > 0)
                longDesc = buf.ReadString();
            if ((nullmask & 8) > 0)
                docName = buf.ReadString();

            segmentGuid = buf.ReadGUID();

            if ((nullmask & 128) != 0)
            {
                segmentHash = buf.ReadInt();
                combinedPosStart = buf.ReadInt();
                int tmp = buf.Read3ByteUint();
                combinedPosLength = tmp & 65535;
                posInSource = (tmp & 131072) > 0;
                if ((tmp & 65536) != 0)
                {
                    correction = new LegacySegment();
                    correction.CompactLoad(buf);
                }
                if ((tmp & 262144) != 0)
                    ignoreNote = buf.ReadString();
                if ((tmp & 524288) != 0)
                    this.dataSpecific = true;
                this.problemName = buf.ReadString();
            }

            if ((nullmask & 64) != 0) // future version
            {
                int endSkip = buf.GetSkipRegionEndPosition();
                buf.SkipToEndOfSkipRegion(endSkip);
            }
        }
        /// <summary>
        /// Reads past one custom-info record so the fields after it start at the right position.
        /// The type byte picks the layout: type 3 reads 2, 3 and 1 bytes, and an unknown type reads
        /// nothing more. The value lands only in a local.
        /// </summary>
        public void compactLoadCustomInfo(LegacyByteBuffer buf)
        {
            object customInfo;
            byte rectype = buf.ReadByte();
            if (rectype == 1)
            {
                customInfo = (char)buf.ReadUint();
            }
            else if (rectype == 2)
            {
                customInfo = buf.ReadString();
            }
            else if (rectype == 3)
            {
                buf.Read2ByteUint();
                buf.Read3ByteUint();
                buf.ReadByte();
            }
            else if (rectype == 4)
            {
                customInfo = (int)buf.ReadUint();
            }
            else if (rectype == 5)
            {
                customInfo = new LegacyITag();
                (customInfo as LegacyITag).CompactLoad(buf);
            }
        }

        public LegacySegmentInfo() { }
        /// <summary>
        /// Ignore starts false; range, hash, correction and note keep their defaults until
        /// SetTextRangeInfo or SetCorrection is called.
        /// </summary>
        public LegacySegmentInfo(int generatorId, int code, string displayText, bool ignorable, Guid segmentGuid, string trDocName, Guid trDocId)
        {
            this.generatorId = generatorId;
            this.code = code;
            this.displayText = displayText;
            this.ignorable = ignorable;
            this.ignore = false;
            this.segmentGuid = segmentGuid;
            this.docName = trDocName;
            this.docID = trDocId;
        }

        public LegacySegmentInfo(int generatorId, int code, string displayText,
            bool ignorable, Guid segmentGuid, string trDocName, Guid trDocId, string longDescription)
            : this(generatorId, code, displayText, ignorable, segmentGuid, trDocName, trDocId)
        {
            this.longDesc = longDescription;
        }

        /// <summary>
        /// Rejects a start above 65535 or a length above 65335 with ArgumentException.
        /// </summary>
        public void SetTextRangeInfo(bool posInSource, int combinedPosStart, int combinedPosLength, int segmentHash)
        {
            if ((combinedPosStart > 65535) || (combinedPosLength > 65335))
                throw new ArgumentException("Position or length too large");
            this.posInSource = posInSource;
            this.combinedPosStart = combinedPosStart;
            this.combinedPosLength = combinedPosLength;
            this.segmentHash = segmentHash;
        }

        public void SetCorrection(bool posInSource, int combinedPosStart, int combinedPosLength, int segmentHash, LegacySegment correction)
        {
            SetTextRangeInfo(posInSource, combinedPosStart, combinedPosLength, segmentHash);
            this.correction = correction;
        }
        /// <summary>
        /// Copies every persisted field, cloning the correction; DisplayData is not copied.
        /// </summary>
        public LegacySegmentInfo Clone()
        {
            LegacySegmentInfo retVal = new LegacySegmentInfo(this.generatorId, this.code, this.displayText,
                this.ignorable, this.segmentGuid, this.docName, this.docID, this.longDesc);
            retVal.ignore = this.ignore;
            retVal.ignoreNote = this.ignoreNote;
            retVal.problemName = this.problemName;
            retVal.dataSpecific = this.dataSpecific;
            retVal.posInSource = this.posInSource;
            retVal.combinedPosStart = this.combinedPosStart;
            retVal.combinedPosLength = this.combinedPosLength;
            retVal.segmentHash = this.segmentHash;
            if (this.correction != null)
                retVal.correction = this.correction.Clone();

            return retVal;
        }
        public override bool Equals(object o)
        {
            return (o.GetType() == this.GetType() && Equals((LegacySegmentInfo)o));
        }
        public bool Equals(LegacySegmentInfo i)
        {
            // Ignore, ignorable, ignoreNote, problemName and dataSpecific take no part in
            // equality.
            bool commonEq = Code == i.Code && GeneratorId == i.GeneratorId
                && DisplayText == i.DisplayText && segmentGuid == i.segmentGuid
                && docName == i.docName && docID == i.docID
                && longDesc == i.longDesc
                && posInSource == i.posInSource
                && combinedPosStart == i.combinedPosStart && combinedPosLength == i.combinedPosLength
                && segmentHash == i.segmentHash;

            if (!commonEq)
                return false;

            // Two null corrections count as equal; any other combination goes to
            // LegacySegment.EqualWithOptions.
            if ((correction == null) && (i.correction == null))
                return true;

            return LegacySegment.EqualWithOptions(correction, i.correction,
                true, true, true, true, null);
        }

        public override int GetHashCode()
        {
            // Uses only generator and code, both of which Equals compares, so equal infos share a
            // hash; generator 4 with code 12 gives 4012.
            return GeneratorId * 1000 + Code;
        }

        /// <summary>
        /// The unique document generator ID for this info.
        /// </summary>
        public int GeneratorId
        {
            get { return generatorId; }
        }
        /// <summary>
        /// Problem code, unique within generator ID.
        /// </summary>
        public int Code
        {
            get { return code; }
        }
        public string GeneratorAndCode
        {
            // Generator 4 with code 12 gives "04012".
            get { return generatorId.ToString("00") + code.ToString("000"); }
        }
        /// <summary>
        /// Display text.
        /// </summary>
        public string DisplayText
        {
            get { return displayText; }
        }
        /// <summary>
        /// Long description.
        /// </summary>
        public string LongDescription
        {
            get { return longDesc; }
        }
        /// <summary>
        /// Is it possible to ignore the document problem? if false, this is a fatal error.
        /// </summary>
        public bool Ignorable
        {
            get { return ignorable; }
        }
        /// <summary>
        /// Should we ignore this error?
        /// </summary>
        public bool Ignore
        {
            get { return ignore; }
            // Setting Ignore on a non-ignorable info is silently ignored.
            set
            {
                if (ignorable)
                    ignore = value;
            }
        }

        public string IgnoreNote
        {
            get { return ignoreNote; }
            set { ignoreNote = value; }
        }

        /// <summary>
        /// Is the error permanent, or will the framework generate it again each time?
        /// </summary>
        public bool Permanent
        {
            get { return generatorId != FindReplaceWarningsSegmentInfoProviderId; }
        }

        public bool DataSpecific
        {
            get { return this.dataSpecific; }
            set { this.dataSpecific = value; }
        }

        public string TranslationDocName
        {
            get { return docName; }
        }
        public Guid TranslationDocId
        {
            get { return docID; }
            set { docID = value; }
        }
        public Guid SegmentId
        {
            get { return segmentGuid; }
            set { segmentGuid = value; }
        }
        public int SegmentHash
        {
            get { return segmentHash; }
        }
        /// <summary>
        /// Length of range in source, or if 0, nothing is selected (error in other segments).
        /// A range can only be selected if the character index + length is less than 65 536.
        /// </summary>
        public int CombinedPosStart
        {
            get { return combinedPosStart; }
        }
        public int CombinedPosLength
        {
            get { return combinedPosLength; }
        }
        /// <summary>
        /// True if range is in source, false if it is in target.
        /// </summary>
        public bool PosInSource
        {
            get
            {
                // Throws unless a range with non-zero length and a start other than -1 has been
                // set.
                if (combinedPosLength == 0 || combinedPosStart == -1)
                    throw new InvalidOperationException("Segment info does not apply to a specific range");
                return posInSource;
            }
        }

        /// <summary>
        /// Can return null
        /// </summary>
        public LegacySegment Correction
        {
            get { return correction; }
        }

        /// <summary>
        /// This string is used for excluding exactly the same errors from the displayed errors.
        /// </summary>
        public string ProblemName
        {
            get { return problemName; }
            set { problemName = value; }
        }

        //---------------
        // Info functions for display purposes; they are not persistent!
        //
        public int DisplayRowNumber
        {
            // These display properties dereference displayData, so DisplayData must be assigned
            // first.
            get { return displayData.rowNumber; }
        }
        public string DisplayDocName
        {
            get
            {
                // Without a language code only the document name is shown; otherwise the code is
                // put in brackets before it.
                if (displayData.docLangCode == null)
                    return TranslationDocName;

                string fmt = "[{0}] {1}";
                fmt = string.Format(fmt, displayData.docLangCode, this.TranslationDocName);
                return fmt;
            }
        }
        public string DisplaySegmentTextWithTags
        {
            get { return displayData.SegmentTextWithTags; }
        }
        public string DisplaySegmentSourceOrTarget
        {
            get { return this.displayData.SourceSide ? RentaZoResourceManager.Instance.GetString("Common.Source") : RentaZoResourceManager.Instance.GetString("Common.Target"); }
        }
        public SegmentInfoDisplayData DisplayData
        {
            get { return displayData; }
            set { displayData = value; }
        }

        public class SegmentInfoDisplayData
        {
            public int rowNumber;
            public SegmentInfoType type;
            public string docLangCode;
            public bool SourceSide;
            public string SegmentTextWithTags;

            public SegmentInfoDisplayData(int rowNumber, SegmentInfoType type)
            {
                // The stored row number is one higher than the one passed in, so row 0 is shown as
                // 1.
                this.rowNumber = rowNumber + 1;
                this.type = type;
            }
        }
    }
}
