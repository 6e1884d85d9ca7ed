/*
 * Stamps an inserted-match rate onto a range of rows. The rate comes from a nonzero matchrate or,
 * when matchrate is zero, from the state qualifier.
 */
using RentaZo.CoreStructures;
using System.Collections.Generic;

namespace RentaZo.DocConverters.XLIFF
{
    class PretranslationMatchWrapper
    {
        internal static void UpdateTranslationStates(List<TranslationRowImpl> rows, int startIdx, int endIdx, string state_qualifiervalue, int matchrate, bool hitForOriginalSegementVersion)
        {
            // With matchrate 0, only exact-match (100) and id-match (101) yield a rate. For
            // example, "id-match" with 0 gives 101, while any qualifier with 87 gives 87.
            if (state_qualifiervalue != "exact-match" && state_qualifiervalue != "id-match" && matchrate == 0) return;

            int matchRateToUse = 0;

            if (matchrate == 0)
            {
                switch (state_qualifiervalue)
                {
                    case "exact-match":
                        matchRateToUse = 100;
                        break;
                    case "id-match":
                        matchRateToUse = 101;
                        break;
                    default:
                        break;
                }
            } else
            {
                matchRateToUse = matchrate;
            }

            // A negative matchrate reaches this point and is skipped here.
            if (matchRateToUse > 0)
            {
                // endIdx is inclusive, so startIdx 3 and endIdx 5 stamp three rows, and each row
                // gets its own new InsertedMatch.
                for (int i = startIdx; i <= endIdx; i++)
                {
                    rows[i].__Decoration.InsertedMatch = new InsertedMatch(0, null, null, null, matchRateToUse, 0, false, hitForOriginalSegementVersion, false);
                }
            }
        }
    }
}
