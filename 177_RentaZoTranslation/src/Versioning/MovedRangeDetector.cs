using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.CoreStructures;


namespace RentaZo.Translation.Versioning
{
    /// <summary>
    /// This class contains the algorithms to detect the moved blocks in a DiffRangeArray
    /// </summary>
    internal static class MovedRangeDetector<TRowDiffPolicy> where TRowDiffPolicy : IRowDiffPolicy, new()
    {
        /// <summary>
        /// A single static policy instance exists for each closed generic type, so IsIdentical has
        /// to be stateless.
        /// </summary>
        static TRowDiffPolicy diffPolicy = new TRowDiffPolicy();

        /// <summary>
        /// Deleted or inserted runs shorter than this are never treated as moves.
        /// </summary>
        const int MinBlockSize = 3;

        /// <summary>
        /// Does the detection and returns the new, extended document difference array. 
        /// The returned array has the 
        /// same difference blocks as the input arryay, except some of the deletions will be 
        /// substituted with their smaller deletion+insertion blocks getting MovedDestination.
        /// Also, there will be the same number of MovedDestination blocks but without deletion
        /// source row counterpart as the number of MovedDestination input blocks.
        /// </summary>
        /// <param name="diffList">Input Doc Diff Range Array.</param>
        /// <returns>Extended Doc Diff Range Array with Moved Ranges.</returns>
        public static DocumentRowDiffRange[] AddMovedBlocksToDiffRanges(DocumentRowDiffRange[] diffList)
        {
          List<DocumentRowDiffRange> newBlockList = new List<DocumentRowDiffRange>(diffList.Length + 10);
          List<DocumentRowDiffRange> movedRanges = new List<DocumentRowDiffRange>(diffList.Length);

          // Only insertions of at least MinBlockSize rows can be move destinations; keys are row
          // indices in the final document.
          Dictionary<int, TranslationRow> newRowIndexTable = buildNewRowIdxTable(diffList);

          foreach (var difRange in diffList)
          {
            // blocks shorter than the smallest moved block: insertions have to be kept
            if (difRange.OldRows.Length < MinBlockSize)
            {
              newBlockList.Add(difRange);
              continue;
            }

            List<DocumentRowDiffRange> movedBlocks = findMovedBlocks(difRange, newRowIndexTable);
            // findMovedBlocks returns the input block itself when nothing moved, so the original
            // block is kept untouched.
            if (movedBlocks.Count == 1 && !movedBlocks[0].RowIdxInFinalIfMoved.HasValue)
            {
              // in this case no elements were actually moved, there no moved rows to find
              // put it to the result as it was (without allocating new processed items):
              newBlockList.Add(difRange);
              continue;
            }

            // if there is insertions too, add it first:
            if (difRange.NewRows.Length > 0)
            {
              // The insertion part is split off and placed before the deletion sub-blocks, which
              // all share the same original start index.
              DocumentRowDiffRange r = createInsertionSubblock(difRange.NewRows, difRange.RowIdxInOriginal, 0, difRange.NewRows.Length);
              newBlockList.Add(r); // insertion have to be added first
            }
            // we use here previously allocated blocks - not new ones - only rowidxfinal changed
            for (int k = 0; k < movedBlocks.Count; k++)
            {
              DocumentRowDiffRange movedSubBlock = movedBlocks[k];
              if (movedSubBlock.RowIdxInFinalIfMoved.HasValue)
              {
                // Two moves may claim the same destination rows in the final document. Only the
                // first one kept stays a move, and the later one goes back to a plain deletion.
                if (!overlapsWithAnyExistingMovedRange(movedRanges, movedSubBlock))
                {
                  movedRanges.Add(movedSubBlock);                   
                }
                else
                {
                  // overlap -> not a move, but a delete (double delete)+ insert (we already added the insert)
                  movedSubBlock.RowIdxInFinalIfMoved = null;
                }
              }
              // Deletion sub-blocks are added in their original order, so RowIdxInOriginal keeps
              // rising through newBlockList.
              newBlockList.Add(movedSubBlock);
            }
          }

          //add moved ranges which the destinations are in the middle of insertions:
          newBlockList = spiltInsertionsByMovedRanges(newBlockList, movedRanges);

          return newBlockList.ToArray();
        }

        /// <summary>
        /// returns true, if a TranslationRow destination will be covered by any already moved
        /// row source
        /// </summary>
        /// <param name="currentMovedRanges"></param>
        /// <param name="range"></param>
        /// <returns></returns>
        private static bool overlapsWithAnyExistingMovedRange(List<DocumentRowDiffRange> currentMovedRanges, DocumentRowDiffRange range)
        {
          foreach (var addedMovedRange in currentMovedRanges)
          {            
            int? added_beg = addedMovedRange.RowIdxInFinalIfMoved;
            int? added_end = addedMovedRange.RowIdxInFinalIfMoved + addedMovedRange.OldRows.Length;
            // The test is a half-open interval overlap on the final-side destination, [beg, beg +
            // OldRows.Length). A null destination makes the comparison false.
            if (added_end > range.RowIdxInFinalIfMoved && added_beg < (range.RowIdxInFinalIfMoved + range.OldRows.Length))
            {
              return true;
            }            
          }

          return false;
        }

        private static List<DocumentRowDiffRange> spiltInsertionsByMovedRanges(List<DocumentRowDiffRange> rangeList, List<DocumentRowDiffRange> movedRanges)
        {
          if (movedRanges.Count == 0)
          {
            return rangeList;
          }
          List<DocumentRowDiffRange> newRangeList = new List<Translation.Versioning.DocumentRowDiffRange>();
                    
          int currentFinalSideRowIdx = 0;
          int currentOriginalRowIdx = 0;
          foreach (DocumentRowDiffRange block in rangeList)
          {
            // Rows between blocks are unchanged, so both counters advance by the same gap.
            if (currentOriginalRowIdx != block.RowIdxInOriginal)
            {
              //skipped alteration
              int skip = (int)block.RowIdxInOriginal - currentOriginalRowIdx;
              currentOriginalRowIdx += skip;
              currentFinalSideRowIdx += skip;
            }

            // do process only insertions, which are longer or equal than min length:
            if (block.NewRows.Length < MinBlockSize || block.OldRows.Length != 0)
            {
              newRangeList.Add(block);
            }
            else
            {
              AddSplittedBlocks(newRangeList, block, movedRanges, currentFinalSideRowIdx);
            }

            // Both sides advance by the whole block, including blocks that were split, so later
            // blocks see correct final-side indices.
            currentOriginalRowIdx += block.OldRows.Length;
            currentFinalSideRowIdx += block.NewRows.Length;
          }

          return newRangeList;
        }

        /// <summary>
        /// Recursive method, which will Split insertion blocks by existing moved ranges
        /// </summary>
        /// <param name="result">Processed ranges.</param>
        /// <param name="block">block which have to be checked.</param>
        /// <param name="movedRanges">list of the actual moved ranges</param>
        /// <param name="currentFinalSideRowIdx">Actual new side rowidx</param>
        private static void AddSplittedBlocks(List<DocumentRowDiffRange> result, DocumentRowDiffRange block, List<DocumentRowDiffRange> movedRanges, int currentFinalSideRowIdx)
        {
          // true if there is a move range, which destination is in the inserted block:
          DocumentRowDiffRange? splitter = findSplitterRange(movedRanges, currentFinalSideRowIdx, currentFinalSideRowIdx + block.NewRows.Length);

          // set the move destination of the overlapping range, and remove it from the move list
          // (because we are splitting it now by its overlapping moved range)
          if (splitter.HasValue)
          {
            DocumentRowDiffRange spl = splitter.Value;
            // Removing the used range keeps one moved range from splitting two insertion blocks.
            movedRanges.Remove(spl);
            block.RowIdxInFinalIfMoved = spl.RowIdxInFinalIfMoved;
          }
          //There is no splitter range, or it covers the whole block:
          if (splitter.HasValue == false || splitter.Value.OldRows.Length == block.NewRows.Length)
          {
            result.Add(block);
            return;
          }

          DocumentRowDiffRange r = splitter.Value;
          // Rows before the moved destination (processed recursively)
          int processRowsBefore = r.RowIdxInFinalIfMoved.Value - currentFinalSideRowIdx;
          if (processRowsBefore > 0)
          {
            // recursion on the part of the block before the moved destination: 
            DocumentRowDiffRange nextBlock = createInsertionSubblock(block.NewRows, block.RowIdxInOriginal, 0, processRowsBefore);
            AddSplittedBlocks(result, nextBlock, movedRanges, currentFinalSideRowIdx);
          }

          int begin = processRowsBefore;
          int end = begin + (int)r.Length;
          // add moved block's new side part: 
          DocumentRowDiffRange insertedMovingCounterpart = createInsertionSubblock(block.NewRows, block.RowIdxInOriginal, begin, end);
          // The destination part gets the splitter's final-side position, which line 491 copied
          // onto block.
          insertedMovingCounterpart.RowIdxInFinalIfMoved = block.RowIdxInFinalIfMoved;
          result.Add(insertedMovingCounterpart);

          // if there is new rows to process after the moved destination:
          if (block.NewRows.Length > end)
          {
            // the rest of the block after the moved destination
            DocumentRowDiffRange nextBlock = createInsertionSubblock(block.NewRows, block.RowIdxInOriginal, end, block.NewRows.Length);
            // recursion on the rest of the block:
            AddSplittedBlocks(result, nextBlock, movedRanges, currentFinalSideRowIdx + end);
          }
        }

        //Searches if there is a move range, which destination is in the inserted block
        private static DocumentRowDiffRange? findSplitterRange(List<DocumentRowDiffRange> movedRanges, int from, int to)
        {
          foreach (DocumentRowDiffRange r in movedRanges)
          {
            // check if the inserted block contains the range destination
            int? rangeMovedPosition = r.RowIdxInFinalIfMoved;
            // The destination must fit fully inside [from, to). A range only partly inside does
            // not split this block.
            if (rangeMovedPosition >= from && rangeMovedPosition + r.OldRows.Length <= to)
            {
              return r; //the splitter
            }
          }
          return null; // no splitter found          
        }

        /// <summary>
        /// Creates a  look up table, whose key is the row index in the 'new' document body,
        /// and whose values are the rows. Only insertion blocks with MinBlockSize or more rows
        /// are considered.
        /// </summary>
        /// <param name="diffList">The input array ranges.</param>
        /// <returns>The dictionary/lookup table</returns>
        private static Dictionary<int, TranslationRow> buildNewRowIdxTable(DocumentRowDiffRange[] diffList)
        {

          // The capacity is only an estimate. Add throws on a duplicate key, but final-side
          // indices rise steadily, so the keys stay unique.
          Dictionary<int, TranslationRow> output = new Dictionary<int, TranslationRow>(diffList.Length * 10);
          int currentFinalSideRowIdx = 0;
          int currentOriginalRowIdx = 0;

          foreach (DocumentRowDiffRange difRange in diffList)
          {
            // (Insertions at the beginning of the document might not be processed in the loop)
            if (currentOriginalRowIdx != difRange.RowIdxInOriginal)
            {
              //skipped alteration
              int skip = (int)difRange.RowIdxInOriginal - currentOriginalRowIdx;
              currentOriginalRowIdx += skip;
              currentFinalSideRowIdx += skip;
            }
            // do process only insertions, which are longer or equal than min length:
            if (difRange.OldRows.Length == 0 && difRange.NewRows.Length >= MinBlockSize)
            {

              for (int i = 0; i < difRange.NewRows.Length; i++)
              {
                // The key is the absolute row index in the final document, which
                // RowIdxInFinalIfMoved is later set from.
                output.Add(currentFinalSideRowIdx + i, difRange.NewRows[i]);
              }

            }

            currentOriginalRowIdx += difRange.OldRows.Length;
            currentFinalSideRowIdx += difRange.NewRows.Length;
          }

          return output;
        }

        /// <summary>
        /// Finds the moved blocks in a range block: splits the block if necessary.
        /// </summary>
        /// <param name="difRange">The range to split (if needed)</param>
        /// <param name="newRowDict">The helper dictionary (from <code>buildNewRowIdxTable</code>
        /// to find moved blocks more quickly)</param>
        /// <returns></returns>
        private static List<DocumentRowDiffRange> findMovedBlocks(DocumentRowDiffRange difRange, Dictionary<int, TranslationRow> newRowDict)
        {
          List<DocumentRowDiffRange> result = new List<DocumentRowDiffRange>();

          // we need the rows, which have pairs, and to remember if previous row is pair, and which is the previous pair's index:
          uint offset = 0; // offset relative to the actual docdifrange's start, which is not included already in the 'inserted blocks'


          int lastPairIdx = -1;
          // The old rows are cut into runs: rows with no pair, and rows whose pairs sit next to
          // each other in the final document. Each run ends where either kind changes.
          for (uint i = 0; i < difRange.OldRows.Length; i++)
          {
            bool wasInsidedPair = lastPairIdx >= 0; // when this block is written, the last row was inside a block
            // getPairIndex scans the whole table each time, so this loop costs old rows times
            // table size. The first matching row wins even when several rows are identical.
            int pairIdx = getPairIndex(difRange.OldRows[i], newRowDict);

            // - If 'sourceRow' has a pair, but it is at different new way than
            //   the neighbor in the block  
            // OR
            // - If it doesn't have pair and it is not the first of a deleted block
            // ==> add everything to the range from the block's beginning or from the
            //     last added position to here
            if (pairIdx < 0 && wasInsidedPair)  // row has NOT pair, and previous was inside
            {
              addSubblockToResult(difRange, result, ref offset, i, lastPairIdx);
            }
            if (pairIdx >= 0)  //row HAS a pair
            {
              if (!wasInsidedPair) //previous row was NOT a pair,
              {
                addSubblockToResult(difRange, result, ref offset, i, lastPairIdx);
              }

              // A pair that is not right after the previous one ends the current run, even though
              // both rows have pairs.
              if (wasInsidedPair && lastPairIdx + 1 != pairIdx) // on new side are NOT neighbours (pair+pair=max 1+1)
              {
                addSubblockToResult(difRange, result, ref offset, i, lastPairIdx);
              }
            }
            lastPairIdx = pairIdx;
          }

          // Add the rest (if any)
          addSubblockToResult(difRange, result, ref offset, (uint)difRange.OldRows.Length, lastPairIdx);

          bool thereAreMovedBlocks = result.Any(rng => rng.RowIdxInFinalIfMoved.HasValue);
          // When no run qualifies as a move, the caller gets the single original block, which it
          // detects on line 374.
          return thereAreMovedBlocks ? result : new List<DocumentRowDiffRange> { difRange };
        }

        /// <summary>
        /// Adds a deletion/moved range block to the processing result.
        /// </summary>
        /// <param name="difRange">The range to split (if needed)</param>
        /// <param name="result">The array we are adding new units to</param>
        /// <param name="nextIdxToAdd">The new input range's first uninserted row's index relative to the start
        /// of the given input range</param>
        /// <param name="afterLastIdx">The index (relative to the start of the input range) where
        /// this deletion/moved block ended</param>
        private static void addSubblockToResult(DocumentRowDiffRange difRange, List<DocumentRowDiffRange> result,
          ref uint nextIdxToAdd, uint afterLastIdx, int lastPairIdx)
        {
          uint subLength = afterLastIdx - nextIdxToAdd;

          if (subLength == 0)
          {
            return; // empty range: nothing to add 
          }
          DocumentRowDiffRange r = createDeletionSubblock(difRange, ref nextIdxToAdd, afterLastIdx);

          // simplify it if it can be: if it long enougth then make it moved range:
          if (subLength >= MinBlockSize && lastPairIdx >= 0)
          {
            // lastPairIdx is the final-side index of the run's last row. Example: last pair 12
            // with 4 rows gives a destination of 12 + 1 - 4 = 9.
            r.RowIdxInFinalIfMoved = (int)(lastPairIdx + 1 - subLength);
          }

          result.Add(r);
        }

        #region block creation helpers
        private static DocumentRowDiffRange createInsertionSubblock(TranslationRow[] rowsForInsertionRows,
                                                                                    uint originalRowIdx, int from, int to)
        {
          DocumentRowDiffRange r = new DocumentRowDiffRange();
          r.RowIdxInOriginal = originalRowIdx;
          r.OldRows = new TranslationRow[0]; // no deletion
          r.NewRows = new TranslationRow[to - from];
          for (int k = from; k < to; k++)
          {
            r.NewRows[k - from] = rowsForInsertionRows[k];
          }
          return r;
        }

        private static DocumentRowDiffRange createDeletionSubblock(DocumentRowDiffRange difRange,
                                                                                   ref uint from, uint to)
        {
          DocumentRowDiffRange r = new DocumentRowDiffRange();
          r.RowIdxInOriginal = difRange.RowIdxInOriginal + from;
          r.NewRows = new TranslationRow[0];
          r.OldRows = new TranslationRow[to - from];
          for (uint k = from; k < to; k++)
          {
            r.OldRows[k - from] = difRange.OldRows[k];
          }
          // Advancing the shared cursor here means the next sub-block starts where this one ended.
          from = to;
          return r;
        }
        #endregion

        #region identity measurement

        //The result less than 0 if there is no other row, otherwise
        //the pair's new index
        private static int getPairIndex(TranslationRow row, Dictionary<int, TranslationRow> newRowDict)
        {
          foreach (var kvPair in newRowDict)
          {
            // The first dictionary entry that matches is used. Dictionary order is not a
            // documented contract, so with several identical candidates the one chosen is not
            // defined.
            if (diffPolicy.IsIdentical(kvPair.Value, row))
            {
              return kvPair.Key;
            }
          }
          return -1;
        }

        #endregion
    }


  internal class RowDiffPolicySourceOnlyBase : IRowDiffPolicy
  {
    readonly System.Collections.Generic.IEqualityComparer<RentaZo.CoreStructures.Segment> comparer;

    protected RowDiffPolicySourceOnlyBase(System.Collections.Generic.IEqualityComparer<RentaZo.CoreStructures.Segment> comparer)
    {
      this.comparer = comparer;
    }

    public bool IsIdentical(RentaZo.CoreStructures.TranslationRow row1, RentaZo.CoreStructures.TranslationRow row2)
    {
      // Only source segments are compared; target, meta and decoration take no part in whether two
      // rows are identical.
      return this.SegmentsEqual(row1.Source, row2.Source);
    }

    public bool SegmentsEqual(RentaZo.CoreStructures.Segment s1, RentaZo.CoreStructures.Segment s2)
    {
      return this.comparer.Equals(s1, s2);
    }
  }

  internal class RowDiffPolicyXTranslate : RowDiffPolicySourceOnlyBase
  {
    public RowDiffPolicyXTranslate()
		: base(SegmentEqualityComparerFactory.XTranslate)
    {
    }
  }
  internal class RowDiffPolicyMajorCompare : RowDiffPolicySourceOnlyBase
  {
    public RowDiffPolicyMajorCompare()
		: base(SegmentEqualityComparerFactory.MajorVersionCompare)
    {
    }
  }

    /// <summary>
    /// Helper class for row difference comparison (with Source Language)
    /// </summary>
  internal class RowToDiff<TDiffPolicy>: IEquatable<RowToDiff<TDiffPolicy>> where TDiffPolicy : IRowDiffPolicy, new()
  {
    private RentaZo.CoreStructures.TranslationRow myRow;

    public RentaZo.CoreStructures.TranslationRow Row
    {
      get { return myRow; }
      set { myRow = value; }
    }

    #region IEquatable<RowToDiffWithSrcLang> Members

    /// <summary>
    /// Indicates whether the rows of the operands are identical
    /// </summary>
    /// <param name="other">Another Instance of the class</param>
    /// <returns><b>true</b> if the two rows are identical, otherwise false</returns>
    public bool Equals(RowToDiff<TDiffPolicy> other)
    {
      return diffPolicy.IsIdentical(this.myRow, other.myRow);
      
   }

    /// <summary>
    /// Indicates whether operands are equal.
    /// </summary>
    /// <param name="lhs">left operand</param>
    /// <param name="rhs">right operand</param>
    public static bool operator ==(RowToDiff<TDiffPolicy> lhs, RowToDiff<TDiffPolicy> rhs)
    {
      // A null left operand throws here instead of comparing, and a null right operand fails
      // inside Equals.
      return lhs.Equals(rhs);
    }

    /// <summary>
    /// Indicates whether operands differ.
    /// </summary>
    /// <param name="lhs">left operand</param>
    /// <param name="rhs">right operand</param>
    public static bool operator !=(RowToDiff<TDiffPolicy> lhs, RowToDiff<TDiffPolicy> rhs)
    {
      return !(lhs == rhs);
    }

      /// <summary>
      /// Indicates whether the Obj parameter is the same object as this one
      /// </summary>
      /// <param name="obj">the object reference we compare this to.</param>
      /// <returns><b>true</b> if the Obj parameter is the same object as this one, otherwise false.</returns>
    public override bool Equals(object obj)
    {
      if (obj == null)
      {
        // With a null argument this falls back to the reference comparison and returns false.
        return base.Equals(obj);
      }
      else if (!(obj is RowToDiff<TDiffPolicy>))
      {
        throw new InvalidCastException("The 'obj' argument is not an RowToDiff object.");
      }
      else
      {
        return this.Equals(obj as RowToDiff<TDiffPolicy>);
      }

    }

    /// <summary>
    /// This method is not supported.
    /// </summary>
    /// <returns>This method is not supported.</returns>
    public override int GetHashCode()
    {
      // Because of this, the type cannot be used as a key in hash-based collections.
      throw new InvalidProgramException("GetHashCode not supported.");
    }

    static IRowDiffPolicy diffPolicy = new TDiffPolicy();
  }
  #endregion

}
