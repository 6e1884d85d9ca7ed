/*
 * Translates between the TranslationState enum, localized status labels, numeric codes and the
 * XLIFF state strings held in a caller-supplied list of mappings. SetExportableXliffValues reads a
 * segment status, picks a TranslationState from its state and flags, and looks up the XLIFF string
 * through GetMappedXliffState. For pre-translated segments it also sets a qualifier from the match
 * rate. A state with no mapping falls back to the PartiallyEdited mapping and logs a warning, once
 * per state, by way of the static notMappedStates list that every call for the same T shares.
 * Labels are read from the resource manager on each access, so lookups follow the current
 * localization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using RentaZo.Common;

namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// Status values that mapping rows key on; ToCommonTranslatonState gives each one a numeric
    /// code, and those codes do not follow declaration order.
    /// </summary>
    public enum TranslationState
    {
        NotStarted,
        PreTranslated,
        PartiallyEdited,
        AssembledFromFragments,
        ManuallyConfirmed,
        Proofread,
        MachineTranslated,
        Rejected,
        Reviewer1Confirmed
    }
    
    /// <summary>
    /// Wraps translation status name to keep up to date with any changes in rentaZo (localization, state renaming),
    /// So we won't need to change any Code Behind.
    /// </summary>
    public class TranslationStatusWrapper<T> where T : IXliffRentazoStateMapping
    {
        /// <summary>
        /// Each label getter reads the resource on every call and caches nothing, so a change of
        /// culture shows up at once.
        /// </summary>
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
        /// The default branch throws for any integer cast to TranslationState that is not a
        /// declared member.
        /// </summary>
        public static string TranslationStateToString(TranslationState rentaZoState)
        {
            switch (rentaZoState)
            {
                case TranslationState.NotStarted:  return NotStarted;
                case TranslationState.PreTranslated:  return PreTranslated;
                case TranslationState.PartiallyEdited: return PartiallyEdited;
                case TranslationState.AssembledFromFragments: return AssembledFromFragments;
                case TranslationState.ManuallyConfirmed: return ManuallyConfirmed;
                case TranslationState.Proofread: return Proofread;
                case TranslationState.MachineTranslated: return MachineTranslated;
                case TranslationState.Rejected: return Rejected;
                case TranslationState.Reviewer1Confirmed: return Reviewer1Confirmed;
                default: throw new ArgumentOutOfRangeException();
            }
        }
        
        /// <summary>
        /// The value is checked against each current label in turn with a culture-sensitive,
        /// case-sensitive comparison. If two labels are equal, the earlier check wins. Text that
        /// matches no label throws ArgumentOutOfRangeException.
        /// </summary>
        public static TranslationState StringToTranslationState(string value)
        {
            if (string.Compare(value, NotStarted) == 0) return TranslationState.NotStarted;
            if (string.Compare(value, PreTranslated) == 0) return TranslationState.PreTranslated;
            if (string.Compare(value, PartiallyEdited) == 0) return TranslationState.PartiallyEdited;
            if (string.Compare(value, AssembledFromFragments) == 0) return TranslationState.AssembledFromFragments;
            if (string.Compare(value, ManuallyConfirmed) == 0) return TranslationState.ManuallyConfirmed;
            if (string.Compare(value, Proofread) == 0) return TranslationState.Proofread;
            if (string.Compare(value, MachineTranslated) == 0) return TranslationState.MachineTranslated;
            if (string.Compare(value, Rejected) == 0) return TranslationState.Rejected;
            if (string.Compare(value, Reviewer1Confirmed) == 0) return TranslationState.Reviewer1Confirmed;
           
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Only declared members return a code. For example, ManuallyConfirmed gives 3000 and
        /// Reviewer1Confirmed gives 3200, both below AssembledFromFragments at 4000. Any other
        /// value falls through the switch to the throw.
        /// </summary>
        public static UInt16 ToCommonTranslatonState(TranslationState ts) {
            switch (ts)
            {
                case TranslationState.NotStarted: return 0;
                case TranslationState.PreTranslated: return 1000;
                case TranslationState.PartiallyEdited: return 2000;
                case TranslationState.AssembledFromFragments: return 4000;
                case TranslationState.ManuallyConfirmed: return 3000;
                case TranslationState.Proofread: return 5000;
                case TranslationState.MachineTranslated: return 6000;
                case TranslationState.Rejected: return 7000;
                case TranslationState.Reviewer1Confirmed: return 3200;
            }

            throw new ArgumentOutOfRangeException();
        }
        
        /// <summary>
        /// Holds the states already warned about, so each one is reported only once. Being a static
        /// field of a generic class, there is one list per closed type T, and nothing here ever
        /// clears it.
        /// </summary>
        private static List<ExTranslationState> notMappedStates = new List<ExTranslationState>();

        /// <summary>
        /// mappedStateValue is always set unless a lookup throws. Only the Reviewer1Confirmed
        /// branch and the fallback path catch a missing mapping, so a missing NotStarted mapping,
        /// for example, escapes to the caller. mappedStateQualifierValue is written only for
        /// pre-translated states with a matching rate; otherwise it keeps whatever value the caller
        /// passed in.
        /// </summary>
        public static void SetExportableXliffValues(ExTranslationSegmentStatus statusOfFirstSegment,
            ref string mappedStateValue,
            ref string mappedStateQualifierValue, 
            BindingList<T> mappings,
            bool contextIdUsed,
            IProgressContext progressListener)
        {
            bool exportMatchType = false;
            switch (statusOfFirstSegment.TranslationState)
            {
                case ExTranslationState.NotStarted:
                    mappedStateValue = GetMappedXliffState(TranslationState.NotStarted, mappings);
                    break;
                case ExTranslationState.PartiallyEdited:
                    // Rejected is checked before MachineTranslated, so a segment flagged as both
                    // exports as Rejected.
                    if (statusOfFirstSegment.IsRejected)
                    {
                        mappedStateValue = GetMappedXliffState(TranslationState.Rejected, mappings);
                    }
                    else if (statusOfFirstSegment.MachineTranslated)
                    {
                        mappedStateValue = GetMappedXliffState(TranslationState.MachineTranslated, mappings);
                    }
                    else
                        mappedStateValue = GetMappedXliffState(TranslationState.PartiallyEdited, mappings);
                    break;
                case ExTranslationState.ManuallyConfirmed:
                    // A confirmed segment that is also proofread exports as Proofread rather than
                    // ManuallyConfirmed.
                    if (statusOfFirstSegment.ProofRead)
                    {
                        mappedStateValue = GetMappedXliffState(TranslationState.Proofread, mappings);
                    }
                    else
                        mappedStateValue = GetMappedXliffState(TranslationState.ManuallyConfirmed, mappings);
                    break;
                case ExTranslationState.AssembledFromFragments:
                    mappedStateValue = GetMappedXliffState(TranslationState.AssembledFromFragments, mappings);
                    break;
                // These four states all export as PreTranslated, and only they turn on the
                // match-type qualifier.
                case ExTranslationState.PreTranslated:
                case ExTranslationState.AutoJoined:
                case ExTranslationState.AutoSplit:
                case ExTranslationState.AutoSplitAndEmpty:
                    mappedStateValue = GetMappedXliffState(TranslationState.PreTranslated, mappings);
                    exportMatchType = true;
                    break;
                case ExTranslationState.Reviewer1Confirmed:
                    // If the list has no Reviewer1Confirmed row, the segment exports with the
                    // PartiallyEdited mapping and a one-time warning is logged.
                    try
                    {
                        mappedStateValue = GetMappedXliffState(TranslationState.Reviewer1Confirmed, mappings);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        mappedStateValue = mapUnmappedStateToPartialyEdited(statusOfFirstSegment.TranslationState, mappings, progressListener);
                    }
                    break;
                default:
                    mappedStateValue = mapUnmappedStateToPartialyEdited(statusOfFirstSegment.TranslationState, mappings, progressListener);
                    break;
            }

            if (exportMatchType)
            {
                // A rate of 100 gives exact-match, and 75 gives leveraged-tm. A rate of 101 gives
                // id-match when contextIdUsed is true and exact-match when it is false. A rate of
                // 0 or above 101 leaves the qualifier unchanged.
                if (statusOfFirstSegment.MatchRate == 100)
                {
                    mappedStateQualifierValue = "exact-match";
                }
                else if (statusOfFirstSegment.MatchRate > 0 && statusOfFirstSegment.MatchRate < 100)
                {
                    mappedStateQualifierValue = "leveraged-tm";
                }
                else if (statusOfFirstSegment.MatchRate == 101)
                {
                    mappedStateQualifierValue = contextIdUsed ? "id-match" : "exact-match";
                }
            }
        }

        /// <summary>
        /// The PartiallyEdited lookup runs first, so if that mapping is missing the exception is
        /// thrown before the state is recorded or any warning is logged.
        /// </summary>
        private static string mapUnmappedStateToPartialyEdited(ExTranslationState translationState, BindingList<T> mappings, IProgressContext progressListener)
        {
            string mappedStateValue;
            mappedStateValue = GetMappedXliffState(TranslationState.PartiallyEdited, mappings);
            // The Contains check and the Add keep each state's warning to the first time it
            // occurs.
            if (!notMappedStates.Contains(translationState))
            {
                notMappedStates.Add(translationState);
                string localizedExportState = getLocalizedExportState(translationState);
                progressListener.LogWarningLocalized(ExceptionMessageSources.Default, "XLIFFConverter.UnknownSegmentStatus.Warning", new object[] {
                    localizedExportState
                });
            }

            return mappedStateValue;
        }

        /// <summary>
        /// The resource key is built from the enum member name; ExTranslationState.AutoSplit, for
        /// example, becomes "TMXFilter.TranslationStates.AutoSplit".
        /// </summary>
        public static string getLocalizedExportState(ExTranslationState exTransState)
        {
            return RentaZoResourceManager.Instance.GetString("TMXFilter.TranslationStates." + exTransState);
        }

        /// <summary>
        /// Rows are scanned in list order and the first row whose state matches is returned, so
        /// when rows duplicate a state the later ones are ignored. Callers rely on
        /// ArgumentOutOfRangeException to detect a state that has no row.
        /// </summary>
        internal static string GetMappedXliffState(TranslationState translationState, BindingList<T> mappings)
        {
            foreach (T row in mappings)
            {
                if (row.RentaZoStateEnum == translationState)
                {
                    return row.XliffState;
                }
            }
            throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// One row of the state mapping list, pairing a TranslationState with the XLIFF state string it
    /// exports as.
    /// </summary>
    public interface IXliffRentazoStateMapping
    {
        string XliffState { get; set; }
        TranslationState RentaZoStateEnum {get; set;}
    }
}
