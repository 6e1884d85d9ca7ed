/*
 * Converts NGTM hit freckle flags into RentaZo near-exact freckle bits. A static constructor fills
 * a twelve-entry table of Ok/Bad pairs and computes the OR of every defined NGTM freckle value.
 * The conversion then walks the six low input bits. For each bit it ORs in either the Ok or the
 * Bad flag of that position's pair, so every position contributes exactly one flag.
 */
using System;
using System.Linq;
using RentaZo.CoreStructures;

namespace NGTM.Model.Extensions
{
    public static class FrecklesExtensions
    {
        private static int[] nearExactFreckles; // indexed by [FreckleIndex, Ok|Bad]
        private static int maxKnownNGTMFreckles;

        static FrecklesExtensions()
        {
            // order must be:
            // SpaceOk,Bad PunctOk,Bad CaseOk,Bad FormatOk,Bad EntOk,Bad TagsOk,Bad RentaZo.CoreStructures.NearExactFreckles.fTagsBad
            nearExactFreckles = new int[] {
                RentaZo.CoreStructures.NearExactFreckles.fSpaceOk,
                RentaZo.CoreStructures.NearExactFreckles.fSpaceBad,
                RentaZo.CoreStructures.NearExactFreckles.fPunctOk,
                RentaZo.CoreStructures.NearExactFreckles.fPunctBad,
                RentaZo.CoreStructures.NearExactFreckles.fCaseOk,
                RentaZo.CoreStructures.NearExactFreckles.fCaseBad,
                RentaZo.CoreStructures.NearExactFreckles.fFormatOk,
                RentaZo.CoreStructures.NearExactFreckles.fFormatBad,
                RentaZo.CoreStructures.NearExactFreckles.fEntOk,
                RentaZo.CoreStructures.NearExactFreckles.fEntBad,
                RentaZo.CoreStructures.NearExactFreckles.fTagsOk,
                RentaZo.CoreStructures.NearExactFreckles.fTagsBad };

            // The OR of all defined enum values serves as the upper bound for accepted input in
            // ToRentaZoFreckles.
            maxKnownNGTMFreckles = 0;
            var e = from int n in Enum.GetValues(typeof(NGTM.Model.Commands.LookupResult.Result.Hit.FreckleTypes))
                    select n;
            foreach (int flag in e)
            {
                maxKnownNGTMFreckles |= flag;
            }
        }

        public static int ToRentaZoFreckles(this NGTM.Model.Commands.LookupResult.Result.Hit.FreckleTypes frecklesIn)
        {
            int ngtmFreckles = (int)frecklesIn;
            // Inputs numerically above that combined mask are rejected with
            // ArgumentOutOfRangeException.
            if (ngtmFreckles > maxKnownNGTMFreckles)
                throw new ArgumentOutOfRangeException(string.Format("Unknown freckle type encountered: {0}.",
                    ngtmFreckles));

            int retVal = 0, j = 0;
            // There are six iterations: i takes 1, 2, 4, 8, 16 and 32 while j counts 0 to 5. Here
            // j selects the pair, and b picks Ok when the bit is clear or Bad when it is set.
            // Example: input 5 sets bits 1 and 4, giving fSpaceBad, fPunctOk, fCaseBad, fFormatOk,
            // fEntOk and fTagsOk. Input 0 gives all six Ok flags.
            for (int i = 1; i <= 32; i <<= 1, j++)
            {
                int b = Convert.ToInt32((i & ngtmFreckles) != 0);
                retVal |= nearExactFreckles[2 * j + b];
            }
            return retVal;
        }
    }
}
