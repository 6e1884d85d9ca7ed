/*
 * Orders translation hits for display through Compare. Hits of different kinds are ranked by a
 * fixed priority ladder, and hits of the same kind are then ordered by keys specific to that kind.
 * Fuzzy hits sort by falling match rate and then by newest modification, and a user setting can
 * push hits with empty targets after filled ones. TB hits sort alphabetically or by position, as
 * chosen by the static TBHitOrderMode, which every caller shares through the singleton instance.
 */
using System;
using System.Windows.Forms;
using System.Collections;

using RentaZo.Common.Application;
using RentaZo.Common.LSC;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Controls.MTToolStrip;

namespace RentaZo.Common
{
    /// <summary>
    /// Implements the TranslationHit sort algorithm that is defined in the design document.
    /// </summary>
    public class TranslationHitComparer : IComparer
    {		
        #region Comparison modes

        /// <summary>
        /// Defines the ordering of TB hits.
        /// Either Alphabetically, or 
        /// In the order of appearance in the segment
        /// </summary>
        public enum TBHitOrderModes
        {
            /// <summary>
            /// Alphabetically compares GetText1 text and then GetText2 text; OrderOfAppearance
            /// compares start position and then length.
            /// </summary>
            Alphabetically,
            OrderOfAppearance
        }

        /// <summary>
        /// Implements singleton pattern.
        /// </summary>
        private static TranslationHitComparer instance;
        /// <summary>
        /// Created on first access and reused afterwards; the comparer has no instance fields, so
        /// its results depend only on the arguments and the static settings.
        /// </summary>
        public static TranslationHitComparer Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TranslationHitComparer();
                }
                return instance;
            }
        }

        /// <summary>
        /// Defines if TB hits are going to be ordered alphabetically,
        /// or by their order of appearance in the segment
        /// </summary>
        public static TBHitOrderModes TBHitOrderMode = TBHitOrderModes.Alphabetically;

        #endregion
        #region Private methods

        /// <summary>
        /// Compares segments that are empty.
        /// </summary>
        /// <returns></returns>
        private static bool segmentIsEmpty(Segment segment)
        {
            // A segment with tags but no text counts as non-empty.
            return segment == null || ((String.IsNullOrEmpty(segment.Text)) && (segment.ITags.Length == 0));
        }

        #endregion
        #region IComparer Members

        /// <summary>
        /// Returns -1, 0 or 1 to reflect the relative order of two TranslationHits.
        /// The implemented order is defined in the design document.
        /// </summary>
        /// <param name="x">first TranslationHit instance</param>
        /// <param name="y">second TranslationHit instance</param>
        /// <returns>-1, 0 or 1</returns>
        public int Compare(object x, object y)
        {

            #region Getting out if possible

            // Reference equality, so the same object compares equal without any type checks.
            if (x == y)
            {
                return 0;
            }

            #endregion
            #region Getting TranslationHit priorities and handling the no-fuzzy-relation cases
            int xPriority;
            int yPriority;

            // Entered when the runtime types differ, unless both implement IFuzzyHit; two
            // different fuzzy classes skip the ladder and go on to the fuzzy ordering below.
            if (x.GetType() != y.GetType() && (!(x is IFuzzyHit) || !(y is IFuzzyHit)))
            {
                xPriority = -1;
                // The tests run in order, so an object that matches several of them takes the
                // first priority it matches, with fuzzy checked before everything else.
                if (x is IFuzzyHit && (!(segmentIsEmpty((x as IFuzzyHit).TargetSegment))))
                {
                    xPriority = 1;
                }
                else if (x is IFuzzyHit && segmentIsEmpty((x as IFuzzyHit).TargetSegment))
                {
                    xPriority = 2;
                }
                else if (x is MachineTranslatableHit)
                {
                    xPriority = 3;
                }
                else if (x is TBHitEx)
                {
                    xPriority = 4;
                }
                else if (x is TerminologyHit)
                {
                    xPriority = 5;
                }
                else if (x is VeldeViklatableHit)
                {
                    xPriority = 6;
                }
                else if (x is NonTranslatableHit)
                {
                    xPriority = 7;
                }
                else if (x is FragmentAssemblerHit)
                {
                    xPriority = 8;
                } 
                else if (x is LSCHit)
                {
                    xPriority = 9;
                }
                else
                {
                    // Unknown kinds throw only on this path, where the types differ; two unknown
                    // objects of the same type reach the final else branch and compare equal.
                    throw new ArgumentException("Variable is not TranslationHit, cannot be compared.");
                }

                yPriority = -1;
                if (y is IFuzzyHit && (!(segmentIsEmpty((y as IFuzzyHit).TargetSegment))))
                {
                    yPriority = 1;
                }
                else if (y is IFuzzyHit && segmentIsEmpty((y as IFuzzyHit).TargetSegment))
                {
                    yPriority = 2;
                }
                else if (y is MachineTranslatableHit)
                {
                    yPriority = 3;
                }
                else if (y is TBHitEx)
                {
                    yPriority = 4;
                }
                else if (y is TerminologyHit)
                {
                    yPriority = 5;
                } 
                else if (y is VeldeViklatableHit)
                {
                    yPriority = 6;
                }
                else if (y is NonTranslatableHit)
                {
                    yPriority = 7;
                }
                else if (y is FragmentAssemblerHit)
                {
                    yPriority = 8;
                } 
                else if (y is LSCHit)
                {
                    yPriority = 9;
                }
                else
                {
                    throw new ArgumentException("Variable is not TranslationHit, cannot be compared.");
                }

                // A lower priority sorts first: for example, a filled fuzzy hit (1) against an
                // LSCHit (9) gives -1. Two different non-fuzzy types that land on the same
                // priority compare equal.
                return xPriority.CompareTo(yPriority);

            }
            #endregion
            #region Fuzzy ordering
            // Either both items are Fuzzy or both items are TB's or all are something else.
            // If they are fuzzy then we have to take the MatchRate first, and LastModified second.
            // If they are TB's then we have to take the StartPosInSegment first, and LengthInSegment second.
            // For other TranslationHits, if the order in the Results list was a tie so will we assume it here too.
            if (x is IFuzzyHit)
            {
                // Both casts yield hits, because y either has x's runtime type or also implements
                // IFuzzyHit.
                IFuzzyHit xFuzzyHit = x as IFuzzyHit;
                IFuzzyHit yFuzzyHit = y as IFuzzyHit;

                // With the setting on, filled and empty-target hits form separate groups before
                // match rate is looked at.
                if (Common.Application.UserApplicationData.Instance.LimitTMHitsEnabled)
                {
                    if (segmentIsEmpty(xFuzzyHit.TargetSegment) == segmentIsEmpty(yFuzzyHit.TargetSegment))
                    {
                        if (xFuzzyHit.MatchRate != yFuzzyHit.MatchRate)
                        {
                            int i = xFuzzyHit.MatchRate;
                            // Member access binds tighter than unary minus, so the comparison
                            // result is negated and higher rates come first: with 95 against 80,
                            // CompareTo gives 1 and the method returns -1.
                            return -i.CompareTo(yFuzzyHit.MatchRate);
                        }
                        else
                        {
                            DateTime d = xFuzzyHit.LastModified;
                            // On equal rates, the more recently modified hit comes first.
                            return -d.CompareTo(yFuzzyHit.LastModified);
                        }
                    }
                    else
                    {
                        // x is empty and y is filled, so x goes after y.
                        if (segmentIsEmpty(xFuzzyHit.TargetSegment))
                        {
                            return 1;
                        }
                        else
                        {
                            return -1;
                        }
                    }
                }
                else
                {
                    // Without the setting, empty and filled targets are mixed and ordered only by
                    // rate and then by date.
                    if (xFuzzyHit.MatchRate != yFuzzyHit.MatchRate)
                    {
                        return -xFuzzyHit.MatchRate.CompareTo(yFuzzyHit.MatchRate);
                    }
                    else
                    {
                        return -xFuzzyHit.LastModified.CompareTo(yFuzzyHit.LastModified);
                    }
                }
            }
            #endregion
            #region TB ordering
            else if (x is TBHitEx)
            {
                if (TBHitOrderMode == TBHitOrderModes.Alphabetically)
                {
                    // Here x and y share a runtime type, so the y cast succeeds. string.CompareTo
                    // is culture-sensitive.
                    int ret = (x as TBHitEx).GetText1.Text.CompareTo((y as TBHitEx).GetText1.Text);
                    if (ret == 0)
                    {
                        ret = (x as TBHitEx).GetText2.Text.CompareTo((y as TBHitEx).GetText2.Text);
                    }
                    return ret;
                }
                else
                {
                    TBHitEx x2 = x as TBHitEx;
                    TBHitEx y2 = y as TBHitEx;

                    // An earlier start comes first, and on the same start a shorter length comes
                    // first: start 5 with length 3 against start 5 with length 7 gives -1.
                    if (x2.StartPosInSegment < y2.StartPosInSegment)
                    {
                        return -1;
                    }
                    else if (x2.StartPosInSegment == y2.StartPosInSegment)
                    {
                        if (x2.LengthInSegment < y2.LengthInSegment)
                        {
                            return -1;
                        }
                        else if (x2.LengthInSegment == y2.LengthInSegment)
                        {
                            return 0;
                        }
                    }
                    // Reached when x starts later, or starts at the same place with a greater
                    // length.
                    return 1;
                }
            }
            #endregion
            #region LSC ordering
            else if (x is LSCHit)
            {
                // LSC hits are ordered by source range start and then by length, both ascending.
                int retVal = (x as LSCHit).RangeInSource.Start.CompareTo((y as LSCHit).RangeInSource.Start);
                if (retVal == 0)
                {
                    retVal = (x as LSCHit).RangeInSource.Length.CompareTo((y as LSCHit).RangeInSource.Length);
                }
                return retVal;
            }
            #endregion
            #region Other ordering
            else if (x is VeldeViklatableHit)
            {
                VeldeViklatableHit x2 = x as VeldeViklatableHit;
                VeldeViklatableHit y2 = y as VeldeViklatableHit;

                // Only the start position counts, so hits with equal starts compare equal whatever
                // their lengths.
                if (x2.StartPosInSegment < y2.StartPosInSegment)
                {
                        return -1;
                }
                else if (x2.StartPosInSegment == y2.StartPosInSegment)
                {
                        return 0;
                }
                else
                {
                        return 1;
                }
            }
            else
            {
                // All other same-type hits compare equal, so their relative order is left to the
                // sort that uses this comparer.
                return 0;
            }
            #endregion
        }

        #endregion
    }
}
