/*
 * Converts a segment's translation state between three forms: the TranslationState enum, a text
 * label read from RentaZoResourceManager, and a numeric ushort code. TranslationStateToString and
 * StringToTranslationState convert in opposite directions through the same label properties, so
 * the label text is both what is shown and what is parsed back. ToCommonTranslatonState maps each
 * state to a fixed number, spaced mostly in thousands. In all three methods, a state or text that
 * matches no known case throws ArgumentOutOfRangeException.
 */
using System;

using RentaZo.Common;

namespace RentaZo.DocConverters.XLIFF2
{
    /// <summary>
    /// Maintains mapping with rentaZo custom statuses and commonly used Translation Status values
    /// </summary>
    public class TranslationStatusWrapper
    {
        /// <summary>
        /// Translation states of a segment
        /// </summary>
        public enum TranslationState
        {
            /// <summary>
            /// The segment has not been started.
            /// </summary>
            NotStarted,

            /// <summary>
            /// The segment was pre-translated.
            /// </summary>
            PreTranslated,

            /// <summary>
            /// The segment has been edited.
            /// </summary>
            PartiallyEdited,

            /// <summary>
            /// Indicates, that the target segment contains a translation assembled from fragments.
            /// </summary>
            AssembledFromFragments,

            /// <summary>
            /// The segment was confirmed manually.
            /// </summary>
            ManuallyConfirmed,

            /// <summary>
            /// The segment was proofread.
            /// </summary>
            Proofread,

            /// <summary>
            /// The segment was machine translated.
            /// </summary>
            MachineTranslated,

            /// <summary>
            /// The segment has been rejected.
            /// </summary>
            Rejected,

            /// <summary>
            /// The segment was confirmed by the first reviewer.
            /// </summary>
            Reviewer1Confirmed
        }

        /// <summary>
        /// Returns the label by reading the matching static property, so the result is whatever
        /// resource string the manager returns at the time of the call.
        /// </summary>
        internal static string TranslationStateToString(TranslationState rentaZoState)
        {
            switch (rentaZoState)
            {
                case TranslationState.NotStarted:
                    return NotStarted;

                case TranslationState.PreTranslated:
                    return PreTranslated;

                case TranslationState.PartiallyEdited:
                    return PartiallyEdited;

                case TranslationState.AssembledFromFragments:
                    return AssembledFromFragments;

                case TranslationState.ManuallyConfirmed:
                    return ManuallyConfirmed;

                case TranslationState.Proofread:
                    return Proofread;

                case TranslationState.MachineTranslated:
                    return MachineTranslated;

                case TranslationState.Rejected:
                    return Rejected;

                case TranslationState.Reviewer1Confirmed:
                    return Reviewer1Confirmed;

                default:
                    // Reached only by an integer cast to TranslationState that matches none of the
                    // nine members.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Inverse of TranslationStateToString; the properties are tested in enum declaration order
        /// and the first equal label wins, so if two resources held the same text the earlier state
        /// would be returned.
        /// </summary>
        internal static TranslationState StringToTranslationState(string value)
        {
            // string.Compare with two arguments is culture-sensitive and case-sensitive, so a
            // label that differs only in letter case does not match and falls through to the
            // exception.
            if (string.Compare(value, NotStarted) == 0)
            {
                return TranslationState.NotStarted;
            }
            else if (string.Compare(value, PreTranslated) == 0)
            {
                return TranslationState.PreTranslated;
            }
            else if (string.Compare(value, PartiallyEdited) == 0)
            {
                return TranslationState.PartiallyEdited;
            }
            else if (string.Compare(value, AssembledFromFragments) == 0)
            {
                return TranslationState.AssembledFromFragments;
            }
            else if (string.Compare(value, ManuallyConfirmed) == 0)
            {
                return TranslationState.ManuallyConfirmed;
            }
            else if (string.Compare(value, Proofread) == 0)
            {
                return TranslationState.Proofread;
            }
            else if (string.Compare(value, MachineTranslated) == 0)
            {
                return TranslationState.MachineTranslated;
            }
            else if (string.Compare(value, Rejected) == 0)
            {
                return TranslationState.Rejected;
            }
            else if (string.Compare(value, Reviewer1Confirmed) == 0)
            {
                return TranslationState.Reviewer1Confirmed;
            }

            // Reached when the value equals no current label, for example text whose case or
            // wording differs from the resource strings.
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Maps to common translation states
        /// </summary>
        /// <param name="ts">Custom status, enumerated <see cref="TranslationState"/></param>
        /// <returns>Common numeric translation state</returns>
        public static ushort ToCommonTranslatonState(TranslationState ts)
        {
            // The codes do not follow the enum's declaration order: Reviewer1Confirmed, declared
            // last, gives 3200, which sorts between ManuallyConfirmed (3000) and
            // AssembledFromFragments (4000) when codes are compared numerically.
            switch (ts)
            {
                case TranslationState.NotStarted:
                    return 0;
                case TranslationState.Reviewer1Confirmed:
                    return 3200;
                case TranslationState.PreTranslated:
                    return 1000;

                case TranslationState.PartiallyEdited:
                    return 2000;
                case TranslationState.ManuallyConfirmed:
                    return 3000;

                case TranslationState.AssembledFromFragments:
                    return 4000;

                case TranslationState.Proofread:
                    return 5000;

                case TranslationState.MachineTranslated:
                    return 6000;

                case TranslationState.Rejected:
                    return 7000;

                // Reached only for a TranslationState value that matches none of the cases above.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Each label property performs a resource lookup on every read with no caching, so both
        /// conversion methods always compare against the manager's current strings.
        /// </summary>
        public static string NotStarted => RentaZoResourceManager.Instance.GetString("Project.StatLabelNotStarted");
        public static string PreTranslated => RentaZoResourceManager.Instance.GetString("Project.StatLabelPreTranslated");
        public static string PartiallyEdited => RentaZoResourceManager.Instance.GetString("Project.StatLabelEdited");
        public static string AssembledFromFragments => RentaZoResourceManager.Instance.GetString("Project.StatLabelFragments");
        public static string ManuallyConfirmed => RentaZoResourceManager.Instance.GetString("Project.StatLabelConfirmed");
        public static string Proofread => RentaZoResourceManager.Instance.GetString("Project.StatLabelProofread");
        public static string Rejected => RentaZoResourceManager.Instance.GetString("Project.StatLabelRejected");
        public static string Reviewer1Confirmed => RentaZoResourceManager.Instance.GetString("Project.StatLabelReviewer1Confirmed");
        public static string MachineTranslated => RentaZoResourceManager.Instance.GetString("Project.StatLabelMachineTranslated");
    }
}
