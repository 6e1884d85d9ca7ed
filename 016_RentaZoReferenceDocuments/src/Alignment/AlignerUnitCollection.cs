using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using Bridarix.Utils;
using RentaZo.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SubSegmentLookupInfo = RentaZo.CoreStructures.RowDecorations.SubSegmentLookupInfo;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.ReferenceDocuments.Alignment
{
    /// <summary>
    /// Collection of alignerunits
    /// </summary>
    public class AlignerUnitCollection
    {
        private List<AlignerUnit> alignerUnits;
        private bool structuralAlignment;

        public AlignerUnitCollection(IList<AlignerUnit> parAlignerUnitsIList, bool structural)
        {
            this.alignerUnits = new List<AlignerUnit>(parAlignerUnitsIList);
            structuralAlignment = structural;
        }
        public AlignerUnitCollection(IEnumerator<AlignerUnit> parAlignerUnitsEnum, bool structural)
        {
            var tmp = parAlignerUnitsEnum;
            this.alignerUnits = new List<AlignerUnit>();
            while (tmp.MoveNext())
            {
                this.alignerUnits.Add(tmp.Current);
            }
            structuralAlignment = structural;
        }

        public IEnumerator<AlignerUnit> GetEnumerator()
        {
            return alignerUnits.GetEnumerator();
        }

        /// <summary>
        /// Indexer for retriveing alignerunits at given index
        /// </summary>
        /// <param name="idx">index</param>
        /// <returns>given alignerunit</returns>
        public AlignerUnit this[int idx]
        {
            set => this.alignerUnits[idx] = value;
            get => this.alignerUnits[idx];
        }

        /// <summary>
        /// Returns the Region of the alignerUnit at a given row position.
        /// </summary>
        /// <param name="ix">index of row where we want to get the Region, if row has
        /// a paragraph level structural position that will be used for the Region. If row
        /// has both a paragraph level and a page level structural position we will determine
        /// the Region otherwise (see View/Options/etc for exact behavior).</param>
        /// <returns>structural position represented as string or null if no structural
        /// tags have to be considered (see determining algorithm in parameter ix).</returns>
        public string Section(int ix)
        {
            Veri.Fy(ix < this.alignerUnits.Count, "");
            return this.alignerUnits[ix].Meta.StructuralPositionForAlignment(structuralAlignment);
        }

        /// <summary>
        /// Returns the index of an alignerUnit.
        /// </summary>
        /// <param name="item">AlignerUnit to be looked up.</param>
        /// <returns>AlignerUnit's index.</returns>
        public int IndexOf(AlignerUnit item)
        {
            return this.alignerUnits.IndexOf(item);
        }

        /// <summary>
        /// Property that gives back the number of alignerUnits.
        /// </summary>
        public int Count
        {
            get { return this.alignerUnits.Count; }
        }

        /// <summary>
        /// Adds an alignerUnit to the collection.
        /// </summary>
        /// <param name="item">Item to be added.</param>
        public void Add(AlignerUnit item)
        {
            this.alignerUnits.Add(item);
        }

        /// <summary>
        /// Merging alignerUnits in the list which specified by their position.
        /// </summary>
        /// <param name="positions">Positions of alignerUnits to be merged. You have to specify the index
        /// of the FIRST element of a range to be merged.</param>
        /// <returns>True if merging was successful, False if it is not possible (by position or formatting).</returns>
        public bool MergeAlignerUnits(List<int> positions, bool mergeByUser)
        {
            AlignerUnit mergeResult;
            mergeResult = mergeAlignerUnits(positions, mergeByUser);
            if (mergeResult != null)
            {
                // The merged unit takes the slot of the smallest position; the other units are
                // then removed from the highest index down.
                int firstPos = positions.Min();
                positions.Sort();
                // The list passed in is sorted in place, so the caller's list is changed.
                positions.Reverse(); //descending order, so removing doesn't shift the indices still to be removed
                alignerUnits[firstPos] = mergeResult;
                foreach (int i in positions) //remove the stuff after
                    if (i != firstPos)
                        this.alignerUnits.RemoveAt(i);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Function that merging alignerUnits into one.
        /// </summary>
        /// <param name="positions">List of which alignerUnits to be merged. Positions need not be ordered.</param>
        /// <returns>Merged alignerUnit, null if merging is not possible</returns>
        private AlignerUnit mergeAlignerUnits(IList<int> positions, bool mergeByUser)
        {
            if (positions == null || positions.Count == 0)
                return null;
            positions = positions.OrderBy(p => p).ToList();

            SegmentBuilder sb = new SegmentBuilder(); // the SegmentBuilder

            /////////////////////////////////////////////////////////////////////
            /// Setting the StartingWS and EndingWS of the merged AlignerUnit ///
            /////////////////////////////////////////////////////////////////////
            int begin = positions[0];
            // The positions were sorted above, so the text below is appended in index order.
            int bottom = positions[0];
            //firstly, find the smallest and biggest index
            for (int i = 1; i < positions.Count; i++)
            {
                if (begin > positions[i])
                    begin = positions[i];
                if (bottom < positions[i])
                    bottom = positions[i];
            }

            foreach (int i in positions) // the series is in ascending order
            {
                //Add Starting Ws from all AlignerUnit except the first one, which will be added
                //when createing the RowMeta. Important is to have the correct order
                if (i > begin)
                {
                    for (int j = 0; j < this.alignerUnits[i].Meta.StartingWhitespaces.Length; j++)
                    {
                        sb.AppendChar(this.alignerUnits[i].Meta.StartingWhitespaces[j].CharValue);
                    }
                }

                for (int j = 0; j < this.alignerUnits[i].Segment.FinalText.Length; j++)
                {
                    //create new Segment
                    if (this.alignerUnits[i].Segment.FinalView[j].IsInlineTag)
                    {
                        sb.AppendInlineTag(this.alignerUnits[i].Segment.FinalView.GetInlineTagAtPos(j), this.alignerUnits[i].Segment.FinalView[j].Flags);
                    }
                    else if (this.alignerUnits[i].Segment.FinalView[j].IsStructuralTag)
                    {
                        sb.AppendStructuralTag(this.alignerUnits[i].Segment.FinalView[j].Flags);
                    }
                    else
                    {
                        sb.AppendFormattedChar(this.alignerUnits[i].Segment.FinalView[j]);
                    }
                }

                //Add structural tags at the paragraph border
                if (i < bottom)
                {
                    int curLastStructuralTagLabel = this.alignerUnits[i].Meta.LastStructuralTagLabel;
                    // Reads the unit at i + 1, so this assumes the positions are contiguous.
                    int nextFirstStructuralTagLabel = this.alignerUnits[i + 1].Meta.FirstStructuralTagLabel;
                    if (curLastStructuralTagLabel < nextFirstStructuralTagLabel)
                    {
                        sb.AppendStructuralTag();
                    }
                }

                //Add Ending Ws to all sentences but the last, which is added at EndingTags
                if (i < bottom)
                    for (int j = 0; j < this.alignerUnits[i].Meta.EndingWhitespaces.Length; j++)
                    {
                        sb.AppendChar(this.alignerUnits[i].Meta.EndingWhitespaces[j].CharValue);
                    }

            }

            //check, whether all units has the same position
            //set to null if not
            //set to value if yes
            bool positionSame = true;
            // The merged row keeps a structural position only if every unit in the range has the
            // same one.
            for (int i = begin + 1; i <= bottom; i++)
            {

                if (this.alignerUnits[i].Meta.StructuralPositionForAlignment(structuralAlignment) != this.alignerUnits[begin].Meta.StructuralPositionForAlignment(structuralAlignment))
                {
                    positionSame = false;
                    break;
                }
            }

            int firstStructuralTagLabel = begin;
            // Finds the first unit in the range that has a first structural tag label; -1 means
            // the unit has none.
            while (firstStructuralTagLabel <= bottom && this.alignerUnits[firstStructuralTagLabel].Meta.FirstStructuralTagLabel == -1)
            {
                firstStructuralTagLabel++;
            }
            // If the scan ran past the end of the range, it steps back to the last unit so the
            // index stays valid.
            if (firstStructuralTagLabel > bottom)
            {
                firstStructuralTagLabel--;
            }
            firstStructuralTagLabel = this.alignerUnits[firstStructuralTagLabel].Meta.FirstStructuralTagLabel;
            //similarly, take the last StructuralTag in the merged rows
            int lastStructuralTagLabel = bottom;
            // Searches backwards for a last label but stops at begin, so the result is begin if no
            // unit has a label.
            while (lastStructuralTagLabel > begin && this.alignerUnits[lastStructuralTagLabel].Meta.LastStructuralTagLabel == -1)
            {
                lastStructuralTagLabel--;
            }
            if (lastStructuralTagLabel < 0 && this.alignerUnits.Count > 0 && this.alignerUnits[0].Meta.LastStructuralTagLabel == -1)
            {
                lastStructuralTagLabel++;
            }
            lastStructuralTagLabel = this.alignerUnits[lastStructuralTagLabel].Meta.LastStructuralTagLabel;

            // The labels are swapped so that first is never greater than last.
            if (lastStructuralTagLabel < firstStructuralTagLabel)
            {
                int tmpStructuralTagLabel = firstStructuralTagLabel;
                firstStructuralTagLabel = lastStructuralTagLabel;
                lastStructuralTagLabel = tmpStructuralTagLabel;
            }

            var mergedRow = new RowMeta(
                Guid.NewGuid(),
                this.alignerUnits[positions[0]].Meta.ContextId,
                positionSame ? this.alignerUnits[positions[0]].Meta.StructuralPosition : null,
                this.alignerUnits[begin].Meta.StartingWhitespaces,
                this.alignerUnits[bottom].Meta.EndingWhitespaces,
                firstStructuralTagLabel,
                lastStructuralTagLabel
            );

            List<int> mergedSplitList = new List<int>();
            int offsetTmp = 0;
            // Split positions of later units are shifted by the text lengths before them. For
            // example, lengths 5 and 7 with a split at 2 in the second unit give 7.
            for (int i = 0; i < positions.Count; i++)
            {
                foreach (int tmp in this.alignerUnits[positions[i]].SplitPosList)
                {
                    mergedSplitList.Add(tmp + offsetTmp);
                }
                offsetTmp += this.alignerUnits[positions[i]].Segment.FinalText.Length;
            }
            List<SubSegmentLookupInfo> mergedSubSegmentList = new List<SubSegmentLookupInfo>();
            offsetTmp = 0;
            for (int i = 0; i < positions.Count; i++)
            {
                foreach (SubSegmentLookupInfo tmp in this.alignerUnits[positions[i]].SubSegmentLookupInfos)
                {
                    mergedSubSegmentList.Add(new SubSegmentLookupInfo(tmp.StartPos + offsetTmp, tmp.Length, tmp.Id));
                }
                offsetTmp += this.alignerUnits[positions[i]].Segment.FinalText.Length;
            }

            return new AlignerUnit(sb.ToSegment(), mergedRow, Guid.NewGuid(), mergeByUser, mergedSplitList, mergedSubSegmentList);
        }

        /// <summary>
        /// Finds the row number of the alignerUnit with the given guid.
        /// </summary>
        /// <param name="guidToFind">guid of the row that is being looked for</param>
        /// <returns>-1 if not found, number of row if found. </returns>
        public int FindAlignerUnitIndexByGUID(Guid guidToFind)
        {
            // linear search, can be made faster if the array is sorted on guids...
            for (int i = 0; i < this.alignerUnits.Count; ++i)
            {
                if (this.alignerUnits[i].Id == guidToFind)
                    return i;
            }
            return -1; //not found
        }

        /// <summary>
        /// Splitting an aligned segment into two parts.
        /// </summary>
        /// <param name="nr">Index of the alignerUnit to be resgemented</param>
        /// <param name="splitPos">Position where the splitt take place.</param>
        /// <returns></returns>
        private AlignerUnit[] splitAlignerUnit(int nr, int splitPos)
        {

            if (nr >= this.alignerUnits.Count || nr < 0)
            {
                throw new ArgumentException("Invalid split index: row=" + nr);
            }
            // Both parts must be non-empty, so splitPos must lie strictly inside the text.
            if (splitPos <= 0 || splitPos >= this.alignerUnits[nr].Segment.FinalText.Length)
            {
                throw new ArgumentOutOfRangeException("splitPos");
            }

            var segSplit = this.alignerUnits[nr].Segment.SplitSegment(splitPos, false);

            // The second part starts its labels after the structural tags that went into the first
            // part.
            int middleStructTagLabel = this.alignerUnits[nr].Meta.FirstStructuralTagLabel + segSplit.NumOfStructuralTags1;

            int begin = middleStructTagLabel;
            // If part 1 ends with a structural tag, that tag closes part 1, so its last label is
            // one lower.
            if (segSplit.LastCharIsStructTag)
            {
                begin--;
            }

            RowMeta meta1 = new RowMeta(
                Guid.NewGuid(),
                this.alignerUnits[nr].Meta.ContextId,
                this.alignerUnits[nr].Meta.StructuralPosition,
                this.alignerUnits[nr].Meta.StartingWhitespaces,
                segSplit.EndingWS1,
                this.alignerUnits[nr].Meta.FirstStructuralTagLabel,
                begin
            );
            RowMeta meta2 = new RowMeta(
                Guid.NewGuid(),
                this.alignerUnits[nr].Meta.ContextId,
                this.alignerUnits[nr].Meta.StructuralPosition,
                segSplit.StartingWS2,
                this.alignerUnits[nr].Meta.EndingWhitespaces,
                middleStructTagLabel,
                this.alignerUnits[nr].Meta.LastStructuralTagLabel
            );

            List<int> splitPos1 = new List<int>();
            splitPos1.Add(splitPos);

            // Only the first part is marked as split by the user and records the split position;
            // the second keeps the original flag.
            return new AlignerUnit[] {
                new AlignerUnit(
                    segSplit.Part1,
                    meta1,
                    System.Guid.NewGuid(),
                    true,
                    splitPos1,
                    new List<SubSegmentLookupInfo>()
                ),
                new AlignerUnit(
                    segSplit.Part2,
                    meta2,
                    System.Guid.NewGuid(),
                    this.alignerUnits[nr].SplitJoinByUser,
                    new List<int>(),
                    new List<SubSegmentLookupInfo>()
                )
            };
        }

        /// <summary>
        /// Splits an alignerUnit at the specified position.
        /// </summary>
        /// <param name="nr">Index of the alignerUnit we are going to split.</param>
        /// <param name="splitPos">Valid position in the string where we are going to split.</param>
        /// <returns>True if split is succesful, False if it is failed, for example if newly created Segments formatting isn't correct.</returns>
        public bool SplitAlignerUnitCollection(int nr, int splitPos)
        {
            AlignerUnit[] splitSegments;

            splitSegments = splitAlignerUnit(nr, splitPos);

            if (splitSegments.Count() != 2)
            {
                return false;
            }
            else //lets add the "empty" to the end
            {
                // The list grows by one, then the units after nr are shifted right, so that the
                // two halves fill positions nr and nr + 1.
                this.alignerUnits.Add(
                    new AlignerUnit(Segment.Empty, null, System.Guid.NewGuid(), false, new List<int>(), new List<SubSegmentLookupInfo>())
                );
                for (int i = this.alignerUnits.Count - 1; i >= nr + 2; --i)
                {
                    this.alignerUnits[i] = this.alignerUnits[i - 1];
                }
                this.alignerUnits[nr] = splitSegments[0];
                this.alignerUnits[nr + 1] = splitSegments[1];
                return true;
            }
        }
    }

}
