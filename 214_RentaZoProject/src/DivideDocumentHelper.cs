using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Networking.Common;

namespace RentaZo.Project
{
    /// <summary>
    /// A class which defines a set of helper methods used for dividing a document for split workflow.
    /// </summary>
    public static class DivideDocumentHelper
    {
        /// <summary>
        /// Walks the rows in order and closes a range once its unlocked words, characters or
        /// segments reach the total divided by numOfRanges. Locked rows count toward no range, but
        /// they are kept inside the segment span of the range they fall in.
        /// </summary>
        public static List<DividedDocumentDetailedRangeInfo> DivideDocument(RentaZo.Networking.Common.ServerProject.RowStatistics[] rowsInDocument, int numOfRanges, CalculationBase divideBy)
        {
            //we cannot have more ranges than rows
            if (numOfRanges > rowsInDocument.Length)
            {
                numOfRanges = rowsInDocument.Length;
            }
            //first we compute how many words should we have per chunk, and as we approach this number, we pack our chunk, 
            //and create a new one.
            List<DividedDocumentDetailedRangeInfo> result = new List<DividedDocumentDetailedRangeInfo>();

            int rangeCount = -1; //the number of words, characters or segments we should have per range approximately

            if (divideBy == CalculationBase.Segment)
            {
                // Integer division drops the remainder, so 10 unlocked segments in 3 ranges gives
                // a target of 3, and the last range takes what is left.
                rangeCount = rowsInDocument.NumOfRowsNoLocked(0, rowsInDocument.Length - 1) / numOfRanges;
            }
            else if (divideBy == CalculationBase.Word)
            {
                rangeCount = rowsInDocument.NumOfWords(0, rowsInDocument.Length - 1) / numOfRanges;
            }
            else if (divideBy == CalculationBase.Character)
            {
                rangeCount = rowsInDocument.NumOfCharacters(0, rowsInDocument.Length - 1) / numOfRanges;
            }

            int rangeIndex = 1;
            int startingSegment = 1;
            int countSoFar = 0; //this variable contains how much has been accumulated so far for the current range
            bool shouldUseForceToPackChunk = false;
            bool shouldPackChunk = false;
            for (int i = 0; i < rowsInDocument.Length; i++)
            { //we traverse all segments in the document
                if (rowsInDocument[i].Locked)
                { //if a segment is locked, we do not add it to any range
                    if (i + 1 == rowsInDocument.Length)
                    { //but if this is the last row, we need to pack the chunk
                        shouldPackChunk = true;
                    }
                }
                else
                { // if the segment is not locked, see if we have enough words to exceed the range word count (make a new range)/pack the new chunk
                    if (divideBy == CalculationBase.Word)
                    {
                        countSoFar += rowsInDocument[i].WordCount;
                        // A range also closes on the last row, or when the next row would push it
                        // past the target while the split is running ahead of the target.
                        if (countSoFar >= rangeCount ||
                            (i + 1 == rowsInDocument.Length || (countSoFar + rowsInDocument[Math.Min(i + 1, rowsInDocument.Length - 1)].WordCount > rangeCount && shouldUseForceToPackChunk)))
                        {
                            shouldPackChunk = true;
                        }
                    }
                    else if (divideBy == CalculationBase.Character)
                    {
                        countSoFar += rowsInDocument[i].CharCount;
                        if (countSoFar >= rangeCount ||
                            (i + 1 == rowsInDocument.Length || (countSoFar + rowsInDocument[Math.Min(i + 1, rowsInDocument.Length - 1)].CharCount > rangeCount && shouldUseForceToPackChunk)))
                        {
                            shouldPackChunk = true;
                        }
                    }
                    else if (divideBy == CalculationBase.Segment)
                    {
                        countSoFar += 1;
                        if (countSoFar >= rangeCount ||
                            (i + 1 == rowsInDocument.Length || (countSoFar + 1 > rangeCount && shouldUseForceToPackChunk)))
                        {
                            shouldPackChunk = true;
                        }
                    }
                }
                if (shouldPackChunk)
                { //pack the chunk
                    shouldPackChunk = false;
                    int chunkEndsAt = -1;
                    // The range that would reach numOfRanges is stretched to the end of the
                    // document, so the main loop never produces more ranges than requested.
                    if (result.Count + 1 == numOfRanges)
                    { //if we are in the last range, the chunk must contain the remaining segments
                        chunkEndsAt = rowsInDocument.Length; //the index of the last segment in the chunk
                        // startingSegment and chunkEndsAt are 1-based, so 1 is taken from each
                        // before they are passed to the 0-based counting helpers.
                        DividedDocumentDetailedRangeInfo newChuck = new DividedDocumentDetailedRangeInfo(rangeIndex, startingSegment, chunkEndsAt, rowsInDocument.NumOfRowsNoLocked(startingSegment - 1, chunkEndsAt - 1), rowsInDocument.NumOfCharacters(startingSegment - 1, chunkEndsAt - 1), rowsInDocument.NumOfWords(startingSegment - 1, chunkEndsAt - 1));
                        if (divideBy == CalculationBase.Word)
                        {
                            // The percent is this range's share of the whole document's unlocked
                            // content, measured the same way the split is made.
                            newChuck.ContentPercent = ((double)newChuck.WordCount) / ((double)rowsInDocument.NumOfWords(0, rowsInDocument.Length - 1)) * 100;
                        }
                        else if (divideBy == CalculationBase.Character)
                        {
                            newChuck.ContentPercent = ((double)newChuck.CharCount) / ((double)rowsInDocument.NumOfCharacters(0, rowsInDocument.Length - 1)) * 100;
                        }
                        else if (divideBy == CalculationBase.Segment)
                        {
                            newChuck.ContentPercent = ((double)newChuck.SegmentCountUnlocked) / ((double)rowsInDocument.NumOfRowsNoLocked(0, rowsInDocument.Length - 1)) * 100;
                        }
                        result.Add(newChuck);
                        // Pushes i past the end so the loop stops after the final range.
                        i = rowsInDocument.Length; //enough is enough
                    }
                    else
                    { //we have one or more range after this contents
                        chunkEndsAt = i + 1;
                        DividedDocumentDetailedRangeInfo newChuck = new DividedDocumentDetailedRangeInfo(rangeIndex, startingSegment, chunkEndsAt, rowsInDocument.NumOfRowsNoLocked(startingSegment - 1, chunkEndsAt - 1), rowsInDocument.NumOfCharacters(startingSegment - 1, chunkEndsAt - 1), rowsInDocument.NumOfWords(startingSegment - 1, chunkEndsAt - 1));
                        if (divideBy == CalculationBase.Word)
                        {
                            newChuck.ContentPercent = ((double)newChuck.WordCount) / ((double)rowsInDocument.NumOfWords(0, rowsInDocument.Length - 1)) * 100;
                        }
                        else if (divideBy == CalculationBase.Character)
                        {
                            newChuck.ContentPercent = ((double)newChuck.CharCount) / ((double)rowsInDocument.NumOfCharacters(0, rowsInDocument.Length - 1)) * 100;
                        }
                        else if (divideBy == CalculationBase.Segment)
                        {
                            newChuck.ContentPercent = ((double)newChuck.SegmentCountUnlocked) / ((double)rowsInDocument.NumOfRowsNoLocked(0, rowsInDocument.Length - 1)) * 100;
                        }
                        result.Add(newChuck);
                    }
                    
                    // The running total is always measured in words, whatever divideBy is. Because
                    // chunkEndsAt is 1-based here, 1 is taken from it before the total is counted.
                    if (rowsInDocument.NumOfWords(0, chunkEndsAt - 1) > result.Count * rangeCount)
                    {
                        shouldUseForceToPackChunk = true;
                    }
                    else
                    {
                        shouldUseForceToPackChunk = false;
                    }
                    rangeIndex++;
                    // The next range starts right after this one, so the ranges never overlap and
                    // leave no gaps.
                    startingSegment = chunkEndsAt + 1;
                    countSoFar = 0;
                }
            }

            //we have to make sure we have the correct number of ranges by splitting one in half as many times as necessary
            while (result.Count < numOfRanges)
            {
                result = splitLargestRange(rowsInDocument, result, divideBy);
            }
            return result;
        }

        /// <summary>
        /// Halves the range of more than one row with the most unlocked segments by row count and renumbers every range
        /// from 1. When several ranges tie, the first of them is chosen.
        /// </summary>
        private static List<DividedDocumentDetailedRangeInfo> splitLargestRange(RentaZo.Networking.Common.ServerProject.RowStatistics[] rowsInDocument, List<DividedDocumentDetailedRangeInfo> ranges, CalculationBase divideBy)
        {
            DividedDocumentDetailedRangeInfo largestRange = null;
            foreach (DividedDocumentDetailedRangeInfo r in ranges)
            {
                if (r.RowCount < 2) continue;
                if (largestRange == null) largestRange = r;
                if (largestRange.SegmentCountUnlocked < r.SegmentCountUnlocked) largestRange = r;
            }

            int iFirstFrom = largestRange.RangeIndex;
            int iFirstSegmentFrom = largestRange.StartingSegment;
            // Rounds down, so a range of 5 rows starting at 10 becomes 10 - 11 and 12 - 14. A
            // range of 1 row is never chosen.
            int iFirstSegmentTo = (largestRange.StartingSegment) + (largestRange.RowCount / 2) - 1;
            DividedDocumentDetailedRangeInfo first = new DividedDocumentDetailedRangeInfo(iFirstFrom, iFirstSegmentFrom, iFirstSegmentTo, rowsInDocument.NumOfRowsNoLocked(iFirstSegmentFrom - 1, iFirstSegmentTo - 1), rowsInDocument.NumOfCharacters(iFirstSegmentFrom - 1, iFirstSegmentTo - 1), rowsInDocument.NumOfWords(iFirstSegmentFrom - 1, iFirstSegmentTo - 1));
            if (divideBy == CalculationBase.Word)
            {
                first.ContentPercent = ((double)first.WordCount) / ((double)rowsInDocument.NumOfWords(0, rowsInDocument.Length - 1)) * 100;
            }
            else if (divideBy == CalculationBase.Character)
            {
                first.ContentPercent = ((double)first.CharCount) / ((double)rowsInDocument.NumOfCharacters(0, rowsInDocument.Length - 1)) * 100;
            }
            else if (divideBy == CalculationBase.Segment)
            {
                first.ContentPercent = ((double)first.SegmentCountUnlocked) / ((double)rowsInDocument.NumOfRowsNoLocked(0, rowsInDocument.Length - 1)) * 100;
            }

            int iSecondFrom = iFirstFrom + 1;
            int iSecondSegmentFrom = iFirstSegmentTo + 1;
            int iSecondSegmentTo = largestRange.EndingSegment;
            DividedDocumentDetailedRangeInfo second = new DividedDocumentDetailedRangeInfo(iSecondFrom, iSecondSegmentFrom, iSecondSegmentTo, rowsInDocument.NumOfRowsNoLocked(iSecondSegmentFrom - 1, iSecondSegmentTo - 1), rowsInDocument.NumOfCharacters(iSecondSegmentFrom - 1, iSecondSegmentTo - 1), rowsInDocument.NumOfWords(iSecondSegmentFrom - 1, iSecondSegmentTo - 1));
            if (divideBy == CalculationBase.Word)
            {
                second.ContentPercent = ((double)second.WordCount) / ((double)rowsInDocument.NumOfWords(0, rowsInDocument.Length - 1)) * 100;
            }
            else if (divideBy == CalculationBase.Character)
            {
                second.ContentPercent = ((double)second.CharCount) / ((double)rowsInDocument.NumOfCharacters(0, rowsInDocument.Length - 1)) * 100;
            }
            else if (divideBy == CalculationBase.Segment)
            {
                second.ContentPercent = ((double)second.SegmentCountUnlocked) / ((double)rowsInDocument.NumOfRowsNoLocked(0, rowsInDocument.Length - 1)) * 100;
            }

            List<DividedDocumentDetailedRangeInfo> result = new List<DividedDocumentDetailedRangeInfo>();
            int newRangeIndex = 1;
            foreach (DividedDocumentDetailedRangeInfo r in ranges)
            {
                // Equals here is reference equality, since the class does not override it, so only
                // the instance that was picked is replaced.
                if (r.Equals(largestRange))
                {
                    first.RangeIndex = newRangeIndex;
                    newRangeIndex++;
                    second.RangeIndex = newRangeIndex;
                    newRangeIndex++;
                    result.Add(first);
                    result.Add(second);
                }
                else
                {
                    r.RangeIndex = newRangeIndex;
                    newRangeIndex++;
                    result.Add(r);
                }
            }
            return result;
        }

        /// <summary>
        /// Method which alocates a subrange letting the user to split only one subrange corresponding to the contents of one trg lang tab.
        /// </summary>
        /// <param name="rowsInDocument">The range where to split.</param>
        /// <param name="numOfRanges">How many ranges the user wants.</param>
        /// <param name="range">A subrange defined by a user.</param>
        /// <param name="divideBy">How to split the document (by words, characters or segments).</param>
        /// <returns>A list of new ranges.</returns>
        public static List<DividedDocumentDetailedRangeInfo> SplitRange(RentaZo.Networking.Common.ServerProject.RowStatistics[] rowsInDocument, DividedDocumentDetailedRangeInfo range, int numOfRanges, CalculationBase divideBy)
        {
            // The target count is capped by the unlocked segments in the range, so each new range
            // can get at least one. A range with no unlocked segments is kept whole as one range.
            if (numOfRanges > range.SegmentCountUnlocked)
            {
                numOfRanges = Math.Max(range.SegmentCountUnlocked, 1);
            }
            //first we compute how many words should we have per chunk, and as we approach this number, we pack our chunk, 
            //and create a new one.
            int rangeCount = -1; //the number of words, characters or segments we should have per range approximately

            List<DividedDocumentDetailedRangeInfo> result = new List<DividedDocumentDetailedRangeInfo>();

            if (divideBy == CalculationBase.Segment)
            {
                rangeCount = (range.SegmentCountUnlocked) / numOfRanges;
            }
            else if (divideBy == CalculationBase.Word)
            {
                rangeCount = range.WordCount / numOfRanges;
            }
            else if (divideBy == CalculationBase.Character)
            {
                rangeCount = range.CharCount / numOfRanges;
            }

            int rangeIndex = 1;
            int startingSegment = range.StartingSegment;
            int countSoFar = 0; //this variable contains how much has been accumulated so far for the current range
            bool shouldUseForceToPackChunk = false;
            bool shouldPackChunk = false;
            // i is the 0-based row index and runs across the range's 1-based span, from
            // StartingSegment to EndingSegment.
            for (int i = range.StartingSegment - 1; i < range.EndingSegment; i++)
            { //we traverse all segments in the range
                // The last row in the range always closes a range, even when it is locked.
                if (i + 1 == range.EndingSegment)
                { //if this is the last row, we need to pack the chunk
                    shouldPackChunk = true;
                }
                else if (rowsInDocument[i].Locked)
                {
                    continue;
                }
                else
                { // if the segment is not locked, see if we have enough words to exceed the range word count (make a new range)/pack the new chunk
                    if (divideBy == CalculationBase.Word)
                    {
                        countSoFar += rowsInDocument[i].WordCount;
                        if (countSoFar >= rangeCount ||
                            (countSoFar + rowsInDocument[Math.Min(i + 1, range.EndingSegment - 1)].WordCount > rangeCount && shouldUseForceToPackChunk))
                        {
                            shouldPackChunk = true;
                        }
                    }
                    else if (divideBy == CalculationBase.Character)
                    {
                        countSoFar += rowsInDocument[i].CharCount;
                        if (countSoFar >= rangeCount ||
                            (countSoFar + rowsInDocument[Math.Min(i + 1, range.EndingSegment - 1)].CharCount > rangeCount && shouldUseForceToPackChunk))
                        {
                            shouldPackChunk = true;
                        }
                    }
                    else if(divideBy == CalculationBase.Segment)
                    {
                        countSoFar += 1;
                        if (countSoFar >= rangeCount ||
                            countSoFar + 1 > rangeCount && shouldUseForceToPackChunk) 
                        {
                            shouldPackChunk = true;
                        }
                    }
                }
                if (shouldPackChunk)
                { //pack the chunk
                    shouldPackChunk = false;
                    int chunkEndsAt = -1;
                    if (result.Count + 1 == numOfRanges)
                    { //if we are in the last range, the chunk must contain the remaining segments
                        chunkEndsAt = range.EndingSegment; //the index of the last segment in the chunk
                        DividedDocumentDetailedRangeInfo newChuck = new DividedDocumentDetailedRangeInfo(rangeIndex, startingSegment, chunkEndsAt, rowsInDocument.NumOfRowsNoLocked(startingSegment - 1, chunkEndsAt - 1), rowsInDocument.NumOfCharacters(startingSegment - 1, chunkEndsAt - 1), rowsInDocument.NumOfWords(startingSegment - 1, chunkEndsAt - 1));
                        if (divideBy == CalculationBase.Word)
                        {
                            newChuck.ContentPercent = ((double)newChuck.WordCount) / ((double)rowsInDocument.NumOfWords(0, rowsInDocument.Length - 1)) * 100;
                        }
                        else if (divideBy == CalculationBase.Character)
                        {
                            newChuck.ContentPercent = ((double)newChuck.CharCount) / ((double)rowsInDocument.NumOfCharacters(0, rowsInDocument.Length - 1)) * 100;
                        }
                        else if (divideBy == CalculationBase.Segment)
                        {
                            newChuck.ContentPercent = ((double)newChuck.SegmentCountUnlocked) / ((double)rowsInDocument.NumOfRowsNoLocked(0, rowsInDocument.Length - 1)) * 100;
                        }
                        result.Add(newChuck);
                        // Sets i to the end of the range so the loop stops.
                        i = range.EndingSegment; //enough is enough
                    }
                    else
                    { //we have one or more range after this contents
                        chunkEndsAt = i + 1;
                        DividedDocumentDetailedRangeInfo newChuck = new DividedDocumentDetailedRangeInfo(rangeIndex, startingSegment, chunkEndsAt, rowsInDocument.NumOfRowsNoLocked(startingSegment - 1, chunkEndsAt - 1), rowsInDocument.NumOfCharacters(startingSegment - 1, chunkEndsAt - 1), rowsInDocument.NumOfWords(startingSegment - 1, chunkEndsAt - 1));
                        if (divideBy == CalculationBase.Word)
                        {
                            newChuck.ContentPercent = ((double)newChuck.WordCount) / ((double)rowsInDocument.NumOfWords(0, rowsInDocument.Length - 1)) * 100;
                        }
                        else if (divideBy == CalculationBase.Character)
                        {
                            newChuck.ContentPercent = ((double)newChuck.CharCount) / ((double)rowsInDocument.NumOfCharacters(0, rowsInDocument.Length - 1)) * 100;
                        }
                        else if (divideBy == CalculationBase.Segment)
                        {
                            newChuck.ContentPercent = ((double)newChuck.SegmentCountUnlocked) / ((double)rowsInDocument.NumOfRowsNoLocked(0, rowsInDocument.Length - 1)) * 100;
                        }
                        result.Add(newChuck);
                    }
                    
                    // Measured in words from the start of the range, whatever divideBy is. This
                    // decides whether the next range is closed early.
                    if (rowsInDocument.NumOfWords(range.StartingSegment - 1, chunkEndsAt - 1) > result.Count * rangeCount)
                    { //if we are going faster than we should, we start a new range
                        shouldUseForceToPackChunk = true;
                    }
                    else
                    {
                        shouldUseForceToPackChunk = false;
                    }
                    rangeIndex++;
                    startingSegment = chunkEndsAt + 1;
                    countSoFar = 0;
                }
            }

            //we have to make sure we have the correct number of ranges by splitting one in half as many times as necessary
            while (result.Count < numOfRanges)
            {
                result = splitLargestRange(rowsInDocument, result, divideBy);
            }
            return result;
        }

        /// <summary>
        /// Replaces every range lying wholly between startingRange and endingRange with one range
        /// covering their span, keeps the ranges outside it, and renumbers them all from 1.
        /// </summary>
        public static List<DividedDocumentDetailedRangeInfo> MergeRanges(RentaZo.Networking.Common.ServerProject.RowStatistics[] rowsInDocument, List<DividedDocumentDetailedRangeInfo> ranges, DividedDocumentDetailedRangeInfo startingRange, DividedDocumentDetailedRangeInfo endingRange, CalculationBase howToCalcContentPercent)
        {
            List<DividedDocumentDetailedRangeInfo> result = new List<DividedDocumentDetailedRangeInfo>();
            bool createNew = false;
            foreach (DividedDocumentDetailedRangeInfo r in ranges)
            {
                // Only the first range inside the span makes the merged range; createNew makes the
                // rest of that span get dropped.
                if (r.StartingSegment >= startingRange.StartingSegment 
                    && r.EndingSegment <= endingRange.EndingSegment && !createNew)
                {
                    createNew = true;
                    DividedDocumentDetailedRangeInfo newRange = new DividedDocumentDetailedRangeInfo(0, startingRange.StartingSegment, endingRange.EndingSegment, rowsInDocument.NumOfRowsNoLocked(startingRange.StartingSegment - 1, endingRange.EndingSegment - 1), rowsInDocument.NumOfCharacters(startingRange.StartingSegment - 1, endingRange.EndingSegment - 1), rowsInDocument.NumOfWords(startingRange.StartingSegment - 1, endingRange.EndingSegment - 1));
                    if (howToCalcContentPercent == CalculationBase.Segment)
                    {
                        newRange.ContentPercent = ((double)newRange.SegmentCountUnlocked) / ((double)rowsInDocument.NumOfRowsNoLocked(0, rowsInDocument.Length - 1)) * 100;
                    }
                    else if (howToCalcContentPercent == CalculationBase.Word)
                    {
                        newRange.ContentPercent = ((double)newRange.WordCount) / ((double)rowsInDocument.NumOfWords(0, rowsInDocument.Length - 1)) * 100;
                    }
                    else if (howToCalcContentPercent == CalculationBase.Character)
                    {
                        newRange.ContentPercent = ((double)newRange.CharCount) / ((double)rowsInDocument.NumOfCharacters(0, rowsInDocument.Length - 1)) * 100;
                    }
                    result.Add(newRange);
                }
                else if (r.StartingSegment < startingRange.StartingSegment
                    || r.EndingSegment > endingRange.EndingSegment)
                {
                    result.Add(r);
                }
            }
            for (int i = 0; i < result.Count; i++)
            {
                // The indexes run from 1 and follow list order, so the input must already be in
                // segment order.
                result[i].RangeIndex = i + 1; // ReNumber range indexes after MERGE operation
            }
            return result;
        }

        /// <summary>
        /// Method which can be used to sort ranges by using this method as a parameter of List.Sort method.
        /// </summary>
        /// <param name="x">One range.</param>
        /// <param name="y">Another range.</param>
        /// <returns>Depending on rangeIndex on the first above the other one, it returns -1, 0 or 1.</returns>
        public static int CompareDividedDocumentRangeInfoGuiByRangeIndex(DividedDocumentDetailedRangeInfo x, DividedDocumentDetailedRangeInfo y)
        {
            // Orders ranges by ascending RangeIndex.
            if (x.RangeIndex == y.RangeIndex)
            {
                return 0;
            }
            else if (x.RangeIndex > y.RangeIndex)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
    }
}
