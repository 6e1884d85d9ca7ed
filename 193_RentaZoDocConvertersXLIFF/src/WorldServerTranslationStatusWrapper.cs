/*
 * Converts between the converter's TranslationState enum, the localized display labels, the
 * numeric state codes stored on rows, and XLIFF state strings taken from a user-configured mapping
 * list. On import, UpdateTranslationStates chooses the mapping for an XLIFF state attribute and
 * writes the resulting code and maximum length onto a range of rows. On export,
 * SetExportableXliffValues chooses the XLIFF state for a segment's status, plus a state-qualifier
 * for pre-translated segments. For statuses outside the listed cases, and for Reviewer1Confirmed
 * when it has no mapping, the partially edited mapping is used and a warning is logged once per
 * status. The lookups throw ArgumentOutOfRangeException when nothing matches.
 */
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace RentaZo.DocConverters.XLIFF
{
    public class WorldServerTranslationStatusWrapper
    {
        #region Translation wrapper methods

        /// <summary>
        /// Returns the localized label and reads it from the resource manager on every call.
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
                case TranslationState.NotSpecified:
                    return NotSpecified;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }


        /// <summary>
        /// string.Compare is culture-sensitive and case-sensitive. The value is checked against the
        /// current localized labels in order, and the first equal label wins.
        /// </summary>
        internal static TranslationState StringToTranslationState(string value)
        {
            TranslationState rentaZoState;
            if (string.Compare(value, NotStarted) == 0)
            {
                rentaZoState = TranslationState.NotStarted;
            }
            else if (string.Compare(value, PreTranslated) == 0)
            {
                rentaZoState = TranslationState.PreTranslated;
            }
            else if (string.Compare(value, PartiallyEdited) == 0)
            {
                rentaZoState = TranslationState.PartiallyEdited;
            }
            else if (string.Compare(value, AssembledFromFragments) == 0)
            {
                rentaZoState = TranslationState.AssembledFromFragments;
            }
            else if (string.Compare(value, ManuallyConfirmed) == 0)
            {
                rentaZoState = TranslationState.ManuallyConfirmed;
            }
            else if (string.Compare(value, Proofread) == 0)
            {
                rentaZoState = TranslationState.Proofread;
            }
            else if (string.Compare(value, MachineTranslated) == 0)
            {
                rentaZoState = TranslationState.MachineTranslated;
            }
            else if (string.Compare(value, Rejected) == 0)
            {
                rentaZoState = TranslationState.Rejected;
            }
            else if (string.Compare(value, Reviewer1Confirmed) == 0)
            {
                rentaZoState = TranslationState.Reviewer1Confirmed;
            }
            else if (string.Compare(value, NotSpecified) == 0)
            {
                rentaZoState = TranslationState.NotSpecified;
            }
            else
            {
                throw new ArgumentOutOfRangeException();
            }
            return rentaZoState;
        }

        /// <summary>
        /// The underlying values run from 0 to 9 in declaration order, and these names are what
        /// mapping files store. The codes written onto rows come from ToCommonTranslatonState
        /// instead. For example, ManuallyConfirmed is 4 here but 3000 on a row.
        /// </summary>
        public enum TranslationState : int
        {
            NotStarted,
            PreTranslated,
            PartiallyEdited,
            AssembledFromFragments,
            ManuallyConfirmed,
            Proofread,
            MachineTranslated,
            Rejected,
            Reviewer1Confirmed,
            NotSpecified
        }

        /// <summary>
        /// The codes are not in enum order: ManuallyConfirmed is 3000, Reviewer1Confirmed 3200,
        /// PartiallyEdited 2000 and AssembledFromFragments 4000. NotSpecified has no code and
        /// throws.
        /// </summary>
        internal static ushort ToCommonTranslatonState(TranslationState ts)
        {
            ushort CommonTranslationState;

            switch (ts)
            {
                case TranslationState.NotStarted:
                    CommonTranslationState = 0;
                    break;
                case TranslationState.PreTranslated:
                    CommonTranslationState = 1000;
                    break;
                case TranslationState.PartiallyEdited:
                    CommonTranslationState = 2000;
                    break;
                case TranslationState.AssembledFromFragments:
                    CommonTranslationState = 4000;
                    break;
                case TranslationState.ManuallyConfirmed:
                    CommonTranslationState = 3000;
                    break;
                case TranslationState.Proofread:
                    CommonTranslationState = 5000;
                    break;
                case TranslationState.MachineTranslated:
                    CommonTranslationState = 6000;
                    break;
                case TranslationState.Rejected:
                    CommonTranslationState = 7000;
                    break;
                case TranslationState.Reviewer1Confirmed:
                    CommonTranslationState = 3200;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return CommonTranslationState;
        }

        //How the translation states are shown for users -> localized user friendly representation of the states:

        public static string NotStarted { get { return RentaZoResourceManager.Instance.GetString("Project.StatLabelNotStarted"); } }
        public static string PreTranslated { get { return RentaZoResourceManager.Instance.GetString("Project.StatLabelPreTranslated"); } }
        public static string PartiallyEdited { get { return RentaZoResourceManager.Instance.GetString("Project.StatLabelEdited"); } }
        public static string AssembledFromFragments { get { return RentaZoResourceManager.Instance.GetString("Project.StatLabelFragments"); } }
        public static string ManuallyConfirmed { get { return RentaZoResourceManager.Instance.GetString("Project.StatLabelConfirmed"); } }
        public static string Proofread { get { return RentaZoResourceManager.Instance.GetString("Project.StatLabelProofread"); } }
        public static string Rejected { get { return RentaZoResourceManager.Instance.GetString("Project.StatLabelRejected"); } }
        public static string Reviewer1Confirmed { get { return RentaZoResourceManager.Instance.GetString("Project.StatLabelReviewer1Confirmed"); } }
        public static string MachineTranslated { get { return RentaZoResourceManager.Instance.GetString("Project.StatLabelMachineTranslated"); } }
        /// <summary>
        /// Unlike the other labels, this one is read from a WorldServerConverter resource key, not
        /// a Project.StatLabel key.
        /// </summary>
        public static string NotSpecified { get { return RentaZoResourceManager.Instance.GetString("WorldServerConverter.NotSpecified"); } }

        #endregion Translation wrapper methods


        /// <summary>
        /// Rows from startIdx to endIdx inclusive all receive the same state code and the same
        /// MaxLengthChars. If startIdx is greater than endIdx, no row changes, and any index
        /// outside the list throws.
        /// </summary>
        internal static void UpdateTranslationStates(List<TranslationRowImpl> rows, Int32 startIdx, Int32 endIdx,
            string statevalue, bool isTargetEmpty, string state_qualifiervalue, BindingList<WorldServerStateRentaZoStateMapping> mappings, string currentToolId, int maxLengthChars)
        {
            WorldServerStateRentaZoStateMapping mapping = null;
            UInt16 rentaZoState;
            Int32 i;
            // The search stops before the last entry, so the last mapping is never matched by its
            // XliffState and acts as the default for any unmatched statevalue. For example, with
            // mappings for "translated" and "final" followed by a last entry mapped to NotStarted,
            // a statevalue of "new" uses the last entry. An empty list makes mappings[-1] throw.
            for (i = 0; i < mappings.Count - 1; i++)
            {
                if (mappings[i].XliffState == statevalue)
                {
                    mapping = mappings[i];
                    break;
                }
            }
            if (mapping == null)
                mapping = mappings[mappings.Count - 1];
            
            switch (mapping.RentaZoStateEnum)
            {
                // The promotion to 2000 for a non-empty target applies only when the default
                // (last) mapping was chosen. An explicit NotStarted mapping earlier in the list
                // always gives 0.
                case TranslationState.NotStarted:
                    //if target is empty, set state to "not started", otherwise to partially edited
                    if (mapping == mappings[mappings.Count - 1] && !isTargetEmpty)
                        rentaZoState = 2000;
                    else
                        rentaZoState = 0;
                    break;
                // NotSpecified is not handled here, so a mapping to it throws on import.
                case TranslationState.MachineTranslated:
                // These two yield 6000 and 7000 from the shared table, while the cases below write
                // the same table's values as literals.
                case TranslationState.Rejected:
                    rentaZoState = ToCommonTranslatonState(mapping.RentaZoStateEnum);
                    break;
                case TranslationState.PreTranslated:
                    rentaZoState = 1000;
                    break;
                case TranslationState.PartiallyEdited:
                    rentaZoState = 2000;
                    break;
                case TranslationState.AssembledFromFragments:
                    rentaZoState = 4000;
                    break;
                case TranslationState.ManuallyConfirmed:
                    rentaZoState = 3000;
                    break;
                case TranslationState.Proofread:
                    rentaZoState = 5000;
                    break;
                case TranslationState.Reviewer1Confirmed:
                    rentaZoState = 3200;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
           
            //#22348 - leveraged-repository match with needs-review-translation exported states in XLIFF files should be imported as Pre-translated segments for OTM
            if (currentToolId == "ML_OTM" && statevalue == "needs-review-translation" && state_qualifiervalue == "leveraged-repository")
                rentaZoState = 1000;

            for (Int32 idx = startIdx; idx <= endIdx; idx++)
            {
                rows[idx].__Decoration.TranslationState = rentaZoState;
                rows[idx].__Decoration.MaxLengthChars = maxLengthChars;
            }

        }

        /// <summary>
        /// The list is static and nothing here clears it, so each unmapped status logs its warning
        /// at most once across all exports in the process.
        /// </summary>
        private static List<ExTranslationState> notMappedStates = new List<ExTranslationState>();
        /// <summary>
        /// Only the first segment's status decides the values. mappedStateQualifierValue is
        /// assigned only for PreTranslated with a qualifying match rate; otherwise it keeps
        /// whatever the caller passed in.
        /// </summary>
        internal static void SetExportableXliffValues(ExTranslationSegmentStatus statusOfFirstSegment,
            ref string mappedStateValue, ref string mappedStateQualifierValue, BindingList<WorldServerStateRentaZoStateMapping> mappings, bool contextIdUsed, IProgressContext progressListener)
        {
            bool setQualifier = false;
            switch (statusOfFirstSegment.TranslationState)
            {
                case ExTranslationState.NotStarted:
                    mappedStateValue = GetMappedXliffState(TranslationState.NotStarted, mappings);
                    break;
                case ExTranslationState.PartiallyEdited:
                    // A rejected segment uses the Rejected mapping. If no Rejected mapping exists,
                    // the ArgumentOutOfRangeException is not caught here and reaches the caller.
                    if (statusOfFirstSegment.IsRejected)
                        mappedStateValue = GetMappedXliffState(TranslationState.Rejected, mappings);
                    else
                        mappedStateValue = GetMappedXliffState(TranslationState.PartiallyEdited, mappings);
                    break;
                case ExTranslationState.ManuallyConfirmed:
                    if (statusOfFirstSegment.ProofRead)
                        mappedStateValue = GetMappedXliffState(TranslationState.Proofread, mappings);
                    else
                        mappedStateValue = GetMappedXliffState(TranslationState.ManuallyConfirmed, mappings);
                    break;
                case ExTranslationState.AssembledFromFragments:
                    mappedStateValue = GetMappedXliffState(TranslationState.AssembledFromFragments, mappings);
                    break;
                case ExTranslationState.PreTranslated:
                    mappedStateValue = GetMappedXliffState(TranslationState.PreTranslated, mappings);
                    setQualifier = true;
                    break;
                case ExTranslationState.Reviewer1Confirmed:
                    // Reviewer1Confirmed is the only listed status with a fallback. For the other
                    // listed statuses, a missing mapping throws to the caller.
                    try
                    {
                        mappedStateValue = GetMappedXliffState(TranslationState.Reviewer1Confirmed, mappings);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        // mapping not found, switch to partially edited and let user know
                        mappedStateValue = GetMappedXliffState(TranslationState.PartiallyEdited, mappings);
                        if (!notMappedStates.Contains(statusOfFirstSegment.TranslationState))
                        {
                            notMappedStates.Add(statusOfFirstSegment.TranslationState);
                            string localizedExportState = getLocalizedExportState(statusOfFirstSegment.TranslationState);
                            progressListener.LogWarningLocalized(ExceptionMessageSources.Unspecified, "XLIFFConverter.UnknownSegmentStatus.Warning", new[] { localizedExportState });
                        }
                    }
                    break;
                // The fallback can still throw if the list has no PartiallyEdited mapping.
                default:
                    // not mapped states: switch to partially edited and let user know
                    mappedStateValue = GetMappedXliffState(TranslationState.PartiallyEdited, mappings);
                    if (!notMappedStates.Contains(statusOfFirstSegment.TranslationState))
                    {
                        notMappedStates.Add(statusOfFirstSegment.TranslationState);
                        string localizedExportState = getLocalizedExportState(statusOfFirstSegment.TranslationState);
                        progressListener.LogWarningLocalized(ExceptionMessageSources.Unspecified, "XLIFFConverter.UnknownSegmentStatus.Warning", new[] { localizedExportState });
                    }
                    break;
            }

            // Match rate 100 gives "exact-match" and 1 to 99 gives "leveraged-tm". Rate 101 gives
            // "id-match" when a context id was used, otherwise "exact-match". Rate 0, or any rate
            // above 101, leaves the qualifier unchanged.
            if (setQualifier)
            {
                if (statusOfFirstSegment.MatchRate == 100)
                    mappedStateQualifierValue = "exact-match";
                else if ((statusOfFirstSegment.MatchRate < 100) && (statusOfFirstSegment.MatchRate > 0))
                    mappedStateQualifierValue = "leveraged-tm";
                else if (statusOfFirstSegment.MatchRate == 101)
                    mappedStateQualifierValue = (contextIdUsed) ? "id-match" : "exact-match";
            }
        }

        /// <summary>
        /// The resource key is built from the enum name, for example
        /// "TMXFilter.TranslationStates.PreTranslated".
        /// </summary>
        private static string getLocalizedExportState(ExTranslationState exTransState)
        {
            return RentaZoResourceManager.Instance.GetString("TMXFilter.TranslationStates." + exTransState.ToString());
        }

        /// <summary>
        /// Mappings are searched in list order, so when several map to the same state, the first
        /// one's XliffState is returned.
        /// </summary>
        internal static string GetMappedXliffState(TranslationState translationState, BindingList<WorldServerStateRentaZoStateMapping> mappings)
        {
            foreach (var mapping in mappings)
            {
                if (mapping.RentaZoStateEnum == translationState)
                    return mapping.XliffState;
            }
            throw new ArgumentOutOfRangeException();
        }
    }
}
