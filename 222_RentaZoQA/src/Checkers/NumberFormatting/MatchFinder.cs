using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.Common;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace RentaZo.QA.Checkers.NumberFormatting
{
    internal class MatchFinder
    {        
        /// <summary>
        /// Looks for a run of neighbouring target digit hits whose texts, concatenated, spell the
        /// source number with non-digits removed, e.g. "1,234" against "1" and "234".
        /// </summary>
        public List<NumberHit> FindMatchingNumbersForHit(NumberHit sourceHit, List<NumberHit> targetJustNumberHits)
        {
            if (!FindMatchingNumbersInputIsValid(sourceHit, targetJustNumberHits)) return new List<NumberHit>();

            // Candidates are ordered by position so the run is read left to right.
            List<NumberHit> candidateHits = targetJustNumberHits.OrderBy(hit => hit.StartPosInSegment).Select(hit => hit).ToList();

            var sourceNumber = Regex.Replace(sourceHit.GetText1.FinalView.PlainText, @"\D", "");

            for (int i = 0; i < candidateHits.Count; i++)
            {
                var tempSourceNumber = sourceNumber;
                int matchFoundCount = 0;

                for (int j = i; j < candidateHits.Count; j++)
                {
                    // can stop this target check if temp source number became smaller than j element of the target list

                    if (tempSourceNumber.Length < candidateHits[j].LengthInSegment) break;

                    // checks if check hits are close enough
                    var hit = candidateHits[j];
                    // After the first piece, a gap of more than one character or an overlap ends
                    // the run.
                    if (matchFoundCount > 0 && !AreHitsCloseEnough(candidateHits[j - 1], hit)) break;

                    // Each piece must be a prefix of what is left of the source number; a mismatch
                    // abandons this start index.
                    if (tempSourceNumber.StartsWith(hit.GetText1.FinalView.PlainText))
                    {
                        tempSourceNumber = tempSourceNumber.Remove(0, hit.LengthInSegment);
                        matchFoundCount++;
                    }
                    else
                    {
                        break;
                    }

                    if (tempSourceNumber.Length == 0)
                    {
                        // The run ending at j has matchFoundCount items, so it starts at j + 1 -
                        // matchFoundCount.
                        return candidateHits.OrderBy(h => h.StartPosInSegment).ToList().GetRange(j + 1 - matchFoundCount, matchFoundCount).ToList();
                    }
                }
            }

            // An empty list means no run spells the whole source number.
            return new List<NumberHit>();
        }

        /// <summary>
        /// Finder input should not be null and source hit length should not be 0 as empty.
        /// </summary>
        private bool FindMatchingNumbersInputIsValid(NumberHit sourceHit, List<NumberHit> targetJustNumberHits)
        {
            return targetJustNumberHits != null && targetJustNumberHits.Count > 0
                   && sourceHit != null && sourceHit.LengthInSegment > 0;
        }

        /// <summary>
        /// The purpose of this method is to check closeness of two items. It checks whether there are any unexpected space in between.
        /// </summary>
        private bool AreHitsCloseEnough(NumberHit first, NumberHit second)
        {
            // Distance 0 means adjacent, 1 allows exactly one separator character between the
            // hits.
            var distance = second.StartPosInSegment.Value - first.StartPosInSegment.Value - first.LengthInSegment;

            // After first element a space is expected and hits are not found if distance is bigger than 1
            return (!(distance < 0 || distance > 1));
        }
    }
}
