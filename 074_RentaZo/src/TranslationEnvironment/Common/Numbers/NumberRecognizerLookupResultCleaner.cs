using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.Common.Numbers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    internal class NumberRecognizerLookupResultCleaner
    {
        public List<NumberHit> CleanUpOverlappingHits(List<NumberHit> hits)
        {
            List<NumberHit> longestHits = CollectLongestHitsFromAllStartPositions(hits);			
            FilterHitsInsideOtherHits(longestHits);
            FilterHitsOverlappedByMoreHits(longestHits);
            return longestHits;
        }


        // The regexes are only concerned with length and not position, so odd results like numbers within lists are possible "1,2345"
        // when 1, and 2345 have been found as independent numbers
        public List<NumberHit> CollectLongestHitsFromAllStartPositions(List<NumberHit> hits)
        {
            Dictionary<CharIndex, NumberHit> longestHits = new Dictionary<CharIndex, NumberHit>();
            foreach (var hit in hits)
            {
                NumberHit existingHit;
                if (!longestHits.TryGetValue(hit.StartPosInSegment, out existingHit))
                {
                    longestHits.Add(hit.StartPosInSegment, hit);
                    continue;
                }
                if (NumberHitComparisonForOverlappingHitCleanup.IsFirstHitBetter(hit, existingHit))
                {
                    longestHits[hit.StartPosInSegment] = hit;
                    continue;
                }
                // If the length is the same, the preceding word recognizer also might have chosen a longer match
                // For example "The value 123 is here" vs "The value123 is here" if the letter-digit space is to be ignored
                // but we still found a hit for the valueX123 string
                if (existingHit.LengthInSegment == hit.LengthInSegment
                    && existingHit.NumberStructure.OriginalGroupType > hit.NumberStructure.OriginalGroupType)
                {
                    longestHits[hit.StartPosInSegment] = hit;
                }
            }
            return new List<NumberHit>(longestHits.Values);
        }

        /// <summary>If a hit is inside another, but it is longer than "()" around the other, they are both valid
        /// For example: (300 kr)
        /// </summary>
        public void FilterHitsInsideOtherHits(List<NumberHit> hits)
        {
            hits.Sort(NumberHitComparisonForOverlappingHitCleanup.CompareHitsDescending);
            for (int i = hits.Count - 1; i > 0; i--)
            {
                bool continueIteration = true;
                while ((i > 0) & continueIteration)
                {
                    NumberHit currentHit = hits[i];
                    NumberHit longerHit = hits[i - 1];
                    if ("("+longerHit.Description+")" == currentHit.Description)
                    {
                        hits.RemoveAt(i);
                        i--; // The index has to be reverted, because the list shortened after the remove
                        continue;
                    }
                    CharIndex currentHitEnd = currentHit.StartPosInSegment + currentHit.LengthInSegmentWithoutMeasurement(),
                        longerHitStart = longerHit.StartPosInSegment;
                    CharIndex longerHitEnd = longerHit.StartPosInSegment + longerHit.LengthInSegmentWithoutMeasurement();
                    if (currentHitEnd > longerHitStart && currentHitEnd >= longerHitEnd)
                    {
                        hits.RemoveAt(i - 1);
                        i--; // The index has to be reverted, because the list shortened after the remove
                        continue;
                    }
                    continueIteration = false;
                }
            }
        }

        /// <summary>Even if the hits are not longer than the () around them, if two shorter hits span a longer one, the longer one is also valid
        /// For example: 100 (YES, NO, MAYBE)</summary>
        public void FilterHitsOverlappedByMoreHits(List<NumberHit> hits)
        {
            if (hits.Count < 3)
            {
                return;
            }

            for (int i = hits.Count - 2; i > 0; i--)
            {
                NumberHit currentHit = hits[i];
                NumberHit outerRight = hits[i + 1];
                NumberHit outerLeft = hits[i - 1];
                // Are the outers neighbours?
                if (HitsAreNeighboursInSegment(outerRight, outerLeft) &&
                    // Does the end of the current hit fall within the left outer?
                    PositionIsInsideHit(outerLeft, currentHit.StartPosInSegment + currentHit.LengthInSegment) &&
                    // Does the start of the current one fall within the right one?
                    PositionIsInsideHit(outerRight, currentHit.StartPosInSegment))
                {
                    hits.RemoveAt(i);
                }
            }
        }

        static bool PositionIsInsideHit(NumberHit hit, CharIndex position)
        {
            return hit.StartPosInSegment <= position && hit.StartPosInSegment + hit.LengthInSegment >= position;
        }

        static bool HitsAreNeighboursInSegment(NumberHit left, NumberHit right)
        {
            NumberHit rightmost = left.StartPosInSegment < right.StartPosInSegment ? left : right;
            NumberHit leftmost = left.StartPosInSegment < right.StartPosInSegment ? right : left;
            CharIndex rightmostEnd = rightmost.StartPosInSegment + rightmost.LengthInSegment;
            CharIndex leftmostStart = leftmost.StartPosInSegment;
            return rightmostEnd + 1 == leftmostStart;
        }
    }
}
