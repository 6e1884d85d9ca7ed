/*
 * Summarises a segment collection's formatting as per-type character counts for bold, italic and
 * underline, plus each count's share of the total text length, and compares two such summaries.
 * The counts come from the four-argument constructor or from calculateFromSegment, and both also
 * derive the ratios and the NoFormatting flag. differenceBasedDistance scores the ratio triples
 * and angleBasedDifference measures the angle between the count triples. The parameterless
 * constructor starts from all zeros with NoFormatting true.
 */
using System;
using RentaZo.Common;
using RentaZo.TranslationMemory;

namespace RentaZo.Alignment
{
    /// <summary>
    /// Class for calculating the FormatVector of a segment, and comparing it to another.
    /// </summary>
    class FormatVector
    {
        /// <summary>
        /// Per-type character totals, summed from CharFormat lengths rather than counted from
        /// distinct characters.
        /// </summary>
        uint numberOfBoldCharacters;
        uint numberOfItalicCharacters;
        uint numberOfUnderlineCharacters;
        /// <summary>
        /// Sum of the segment text lengths, used as the denominator for the three ratios.
        /// </summary>
        uint totalNumberOfCharacters;

        /// <summary>
        /// Count divided by total, computed only when the total is non-zero; otherwise the ratio
        /// keeps its earlier value.
        /// </summary>
        double ratioOfBoldCharacters;

        /// <summary>
        /// Setting a count through these properties does not recompute the ratios or NoFormatting;
        /// only the four-argument constructor and calculateFromSegment do.
        /// </summary>
        public uint NumberOfBoldCharacters
        {
            get { return numberOfBoldCharacters; }
            set { numberOfBoldCharacters = value; }
        }

        public uint NumberOfItalicCharacters
        {
            get { return numberOfItalicCharacters; }
            set { numberOfItalicCharacters = value; }
        }

        public uint NumberOfUnderlineCharacters
        {
            get { return numberOfUnderlineCharacters; }
            set { numberOfUnderlineCharacters = value; }
        }

        public uint TotalNumberOfCharacters
        {
            get { return totalNumberOfCharacters; }
            set { totalNumberOfCharacters = value; }
        }

        public double RatioOfBoldCharacters
        {
            get { return ratioOfBoldCharacters; }
        }
        double ratioOfItalicCharacters;

        public double RatioOfItalicCharacters
        {
            get { return ratioOfItalicCharacters; }
        }
        double ratioOfUnderlineCharacters;

        public double RatioOfUnderlineCharacters
        {
            get { return ratioOfUnderlineCharacters; }
        }

        /// <summary>
        /// True exactly when all three counts are zero, as set by the constructors and
        /// calculateFromSegment.
        /// </summary>
        bool noFormatting;

        public bool NoFormatting
        {
            get { return noFormatting; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public FormatVector()
        {
            numberOfBoldCharacters = numberOfItalicCharacters = numberOfUnderlineCharacters = 0;
            totalNumberOfCharacters = 0;

            ratioOfBoldCharacters = ratioOfItalicCharacters = ratioOfUnderlineCharacters = 0.0;
            noFormatting = true;
        } // End of FormatVector.

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="newNrOfBoldChar"></param>
        /// <param name="newNrOfItalicChar"></param>
        /// <param name="newNrOFUnderlineChar"></param>
        /// <param name="newTotalNumberOfCharacters"></param>
        public FormatVector(uint newNrOfBoldChar, uint newNrOfItalicChar, uint newNrOFUnderlineChar, uint newTotalNumberOfCharacters)
        {
            numberOfBoldCharacters = newNrOfBoldChar;
            numberOfItalicCharacters = newNrOfItalicChar;
            numberOfUnderlineCharacters = newNrOFUnderlineChar;
            totalNumberOfCharacters = newTotalNumberOfCharacters;

            // A zero total leaves the ratios at their default 0.0, which avoids dividing by zero.
            if (totalNumberOfCharacters != 0)
            {
                ratioOfBoldCharacters = (double)numberOfBoldCharacters / totalNumberOfCharacters;
                ratioOfItalicCharacters = (double)numberOfItalicCharacters / totalNumberOfCharacters;
                ratioOfUnderlineCharacters = (double)numberOfUnderlineCharacters / totalNumberOfCharacters;
            }

            if (numberOfBoldCharacters == 0 && numberOfItalicCharacters == 0 && numberOfUnderlineCharacters == 0)
                noFormatting = true;
            else
                noFormatting = false;
        } // End of FormatVector.

        /// <summary>
        /// Calculates the FormatVector from the given Segment.
        /// </summary>
        /// <param name="segments"></param>
        public void calculateFromSegment(SegmentCollection segments)
        {
            // The counts are added to their current values rather than reset, so calling this on a
            // fresh instance gives the totals for this collection alone.
            uint sourceTextLen = 0;

			foreach (Segment segment in segments)
            {
                // The length of every segment's text is added, whether or not it carries
                // formatting.
                sourceTextLen += (uint)segment.Text.Length;
                foreach (CharFormat format in segment.CharFormats)
                {
                    // Format types other than the three handled here are ignored.
                    switch (format.FormatType)
                    {
                        case CharFormatType.Bold:
                            numberOfBoldCharacters += (uint)format.Length;
                            break;

                        case CharFormatType.Italic:
                            numberOfItalicCharacters += (uint)format.Length;
                            break;

                        case CharFormatType.Underline:
                            numberOfUnderlineCharacters += (uint)format.Length;
                            break;

                        default:
                            break;
                    }
                }
            }

            // Formatting:

            if (numberOfBoldCharacters == 0 && numberOfItalicCharacters == 0 && numberOfUnderlineCharacters == 0)
                noFormatting = true;
            else
                noFormatting = false;

            // With zero total length, the ratios are not reassigned and keep whatever values they
            // held before.
            totalNumberOfCharacters = sourceTextLen;

            // Ratios:

            if (totalNumberOfCharacters != 0)
            {
                ratioOfBoldCharacters = (double)numberOfBoldCharacters / totalNumberOfCharacters;
                ratioOfItalicCharacters = (double)numberOfItalicCharacters / totalNumberOfCharacters;
                ratioOfUnderlineCharacters = (double)numberOfUnderlineCharacters / totalNumberOfCharacters;
            }
        } // End of calculateFromSegment().

        /// <summary>
        /// Calculates the distance between two FormatVector objects, based on the differences of the elements.
        /// </summary>
        /// <param name="formatV"></param>
        /// <returns></returns>
        public float differenceBasedDistance(FormatVector formatV, double threshold)
        {
            // A type that is present in one vector but absent from the other ends the comparison
            // with a score of 0, and the same holds for the next two checks.
            if ((numberOfBoldCharacters == 0 && formatV.numberOfBoldCharacters != 0) ||
                (numberOfBoldCharacters != 0 && formatV.numberOfBoldCharacters == 0))
                return 0;

            if ((numberOfItalicCharacters == 0 && formatV.numberOfItalicCharacters != 0) ||
                (numberOfItalicCharacters != 0 && formatV.numberOfItalicCharacters == 0))
                return 0;

            if ((numberOfUnderlineCharacters == 0 && formatV.numberOfUnderlineCharacters != 0) ||
                (numberOfUnderlineCharacters != 0 && formatV.numberOfUnderlineCharacters == 0))
                return 0;

            // Reached only when every type's presence matches, so this returns 0 when neither side
            // has any formatting.
            if ((noFormatting == true) && (formatV.noFormatting == true))
                return 0;

            float retVal = 0;

            // Euclidean distance between the two ratio triples, for example (0.5,0,0) against
            // (0.2,0,0) gives 0.3.
            retVal = (float)Math.Sqrt((Math.Pow(ratioOfBoldCharacters - formatV.ratioOfBoldCharacters, 2)) +
                (Math.Pow(ratioOfItalicCharacters - formatV.ratioOfItalicCharacters, 2)) +
                (Math.Pow(ratioOfUnderlineCharacters - formatV.ratioOfUnderlineCharacters, 2)));

            // Distances above the threshold score 0. Otherwise the score is |log10(1/(1+√2−d))|,
            // so d=0 gives about 0.383, d=0.3 about 0.327, d=1 about 0.151 and d=√2 gives 0,
            // meaning closer vectors score higher.
            if (retVal > threshold)
                retVal = 0;
            else
                retVal = (float)Math.Abs((Math.Log10(1 / (1 + Math.Sqrt(2) - retVal))));

            return retVal;
        } // end of differenceBasedDistance().

        /// <summary>
        /// Calculates the distance between two FormatVector objects, based on the angle of the vectors.
        /// </summary>
        /// <param name="formatV"></param>
        /// <returns></returns>
        public double angleBasedDifference(FormatVector formatV)
        {

        	// Stays 0 when either vector has all-zero counts, so such a comparison reports no
        	// angle.
        	double retVal = 0;

            double[] v1 = { 0.0, 0.0, 0.0 };
            double[] v2 = { 0.0, 0.0, 0.0 };

            // Calculate FormatVector modulus, of first format vector.
            double foMod = Math.Sqrt(((double)numberOfBoldCharacters * numberOfBoldCharacters)
                + ((double)numberOfItalicCharacters * numberOfItalicCharacters)
                + ((double)numberOfUnderlineCharacters * numberOfUnderlineCharacters));

            // The modulus is the length of the raw count triple, and dividing by it gives a unit
            // vector.
            if (foMod != 0.0)
            {
                // Calculate normalized unit vector of first format vector.
                v1[0] = numberOfBoldCharacters / foMod;
                v1[1] = numberOfItalicCharacters / foMod;
                v1[2] = numberOfUnderlineCharacters / foMod;

                // Calculate FormatVector modulus, of the second format vector.
                foMod = Math.Sqrt(((double)formatV.numberOfBoldCharacters * formatV.numberOfBoldCharacters)
                    + ((double)formatV.numberOfItalicCharacters * formatV.numberOfItalicCharacters)
                    + ((double)formatV.numberOfUnderlineCharacters * formatV.numberOfUnderlineCharacters));

                // The second vector is normalised only after the first is known to be non-zero.
                if (foMod != 0.0)
                {
                    // Calculate normalized unit vector of second format vector.
                    v2[0] = formatV.numberOfBoldCharacters / foMod;
                    v2[1] = formatV.numberOfItalicCharacters / foMod;
                    v2[2] = formatV.numberOfUnderlineCharacters / foMod;

                    // Calculate cos between the two vectors, based on scalar product.
                    for (int i = 0; i < 3; i++)
                        retVal += (v1[i] * v2[i]);

                    // Calc arccos of the value.
                    retVal = Math.Acos(Math.Min(1.0, retVal));
                }
            }

            // The angle is in radians. Counts are never negative, so it lies between 0 for the
            // same proportions and π/2 ≈ 1.571 for disjoint types, for example (1,0,0) against
            // (0,1,0).
            return retVal;
        } // End of angleBasedDifference().
    } // End of FormatVector.
} // End of namespace.
