/*
 * Converts translation states between four forms: the enum below, localized display labels,
 * numeric state codes stored on rows, and XLIFF state strings taken from a configurable mapping
 * list. On import, UpdateTranslationStates finds the mapping for an XLIFF state, falling back to
 * the list's last entry, turns it into a numeric code and writes that code onto a range of rows.
 * On export, SetExportableXliffValues picks an XLIFF state and, for pre-translated segments, a
 * state-qualifier from the first segment's status; it uses GetMappedXliffState for the reverse
 * lookup. External states without a mapping fall back to the partially edited mapping and log a
 * warning the first time each one is seen, tracked in a static list shared by every call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Common.Model;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;
using RentaZo.Common.Resources;

namespace RentaZo.DocConverters.XLIFF
{
    //Translation Status wrapper


    public class TranslationStatusWrapper
    {
        /// <summary>
        /// rentaZo translation states
        /// </summary>
        public enum TranslationState
        {
            /// <summary>
            /// not started
            /// </summary>
            NotStarted,

            /// <summary>
            /// pre-translated
            /// </summary>
            PreTranslated,

            /// <summary>
            /// edited
            /// </summary>
            PartiallyEdited,

            /// <summary>
            /// assmbled from fragments
            /// </summary>
            AssembledFromFragments,

            /// <summary>
            /// manually confirmed
            /// </summary>
            ManuallyConfirmed,

            /// <summary>
            /// proofread
            /// </summary>
            Proofread,


            /// <summary>
            /// machine translated (new in 8.0)
            /// </summary>
            MachineTranslated,

            /// <summary>
            /// rejected by TM filter (new in 8.0)
            /// </summary>
            Rejected,

            /// <summary>
            /// Reviewer1 confirmed (new in 10.0)
            /// </summary>
            Reviewer1Confirmed
        };

        #region GetLocalized translation status strings



        #region Check Translation Status When Importing

        /// <summary>
        /// Shared by all calls to mapUnmappedStateToPartialyEdited, so a state warns only on its
        /// first unmapped export while it stays in the list; nothing here clears it.
        /// </summary>
        private static List<ExTranslationState> notMappedStates = new List<ExTranslationState>();

        static string getLocalizedExportState(ExTranslationState exTransState )
        {

            // The resource key is built from the enum member's name, so renaming an
            // ExTranslationState member silently changes which label is looked up.
            return RentaZoResourceManager.Instance.GetString("TMXFilter.TranslationStates." + exTransState.ToString()); ;
        }



        /// <summary>
        /// Returns the localized label for each enum value by reading the matching property, so the
        /// text follows the resource manager; StringToTranslationState reverses it, and a value
        /// outside the enum throws.
        /// </summary>
        internal static string TranslationStateToString( TranslationState rentaZoState )
        {
            switch ( rentaZoState )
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
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Reverses TranslationStateToString by comparing the input against each label in turn; a
        /// string matching no label throws ArgumentOutOfRangeException rather than returning a
        /// default.
        /// </summary>
        internal static TranslationState StringToTranslationState( string value )
        {
            TranslationState Result;
            // String.Compare with two arguments is culture-sensitive and case-sensitive, and each
            // label is fetched again from resources for every comparison; if two labels were
            // identical, the earlier branch wins.
            if (String.Compare(value, NotStarted ) == 0)
                Result = TranslationState.NotStarted;
            else if (String.Compare(value, PreTranslated ) == 0)
                Result = TranslationState.PreTranslated;
            else if (String.Compare(value, PartiallyEdited )== 0)
                Result = TranslationState.PartiallyEdited;
            else if (String.Compare(value, AssembledFromFragments )== 0)
                Result = TranslationState.AssembledFromFragments;
            else if (String.Compare(value, ManuallyConfirmed )== 0)
                Result = TranslationState.ManuallyConfirmed;
            else if (String.Compare(value, Proofread )== 0)
                Result = TranslationState.Proofread;
            else if (String.Compare(value, MachineTranslated) == 0)
                Result = TranslationState.MachineTranslated;
            else if (String.Compare(value, Rejected) == 0)
                Result = TranslationState.Rejected;
            else if (String.Compare(value, Reviewer1Confirmed) == 0)
                Result = TranslationState.Reviewer1Confirmed;
            else
                throw new ArgumentOutOfRangeException();
            return Result;
        }

        /// <summary>
        /// Turns the enum into the numeric code stored on rows; unlike UpdateTranslationStates it
        /// applies no mapping list and no special cases.
        /// </summary>
        internal static ushort ToCommonTranslatonState( TranslationState ts )
        {
            ushort result;
            switch ( ts )
            {
                case TranslationState.NotStarted:
                    // Not started has no named constant and is stored as plain zero.
                    result = 0;
                    break;
                case TranslationState.PreTranslated:
                    result = TranslatableTextImpl.TranslationState1000PreTranslated;
                    break;
                case TranslationState.PartiallyEdited:
                    result = TranslatableTextImpl.TranslationState2000PartiallyEdited;
                    break;
                case TranslationState.AssembledFromFragments:
                    result = TranslatableTextImpl.TranslationState4000AssembledFromFragments;
                    break;
                case TranslationState.ManuallyConfirmed:
                    // The code order differs from the enum order: confirmed takes the 3000 code
                    // here, while fragments, declared before it, takes the 4000 code.
                    result = TranslatableTextImpl.TranslationState3000ManuallyConfirmed;
                    break;
                case TranslationState.Proofread:
                    result = TranslatableTextImpl.TranslationState5000Proofread;
                    break;
                case TranslationState.MachineTranslated:
                    result = TranslatableTextImpl.TranslationState6000MachineTranslated;
                    break;
                case TranslationState.Rejected:
                    result = TranslatableTextImpl.TranslationState7000Rejected;
                    break;
                case TranslationState.Reviewer1Confirmed:
                    // Reviewer 1 confirmed takes the 3200 code, which sits between confirmed and
                    // fragments rather than after the other codes.
                    result = TranslatableTextImpl.TranslationState3200Reviewer1Confirmed;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return result;
        }


        /// <summary>
        /// rentaZo string: 'Not started'
        /// </summary>
        public static string NotStarted
        { get { return RentaZoResourceManager.Instance.GetString( "Project.StatLabelNotStarted" ); } }

        /// <summary>
        /// rentaZo string: ' Pre-translated '
        /// </summary>
        public static string PreTranslated
        { get { return RentaZoResourceManager.Instance.GetString("Project.StatLabelPreTranslated"); } }

        /// <summary>
        /// rentaZo string: 'Edited'
        /// </summary>
        public static string PartiallyEdited
        { get { return RentaZoResourceManager.Instance.GetString("Project.StatLabelEdited"); } }

        /// <summary>
        /// rentaZo string: 'Assembled from fragments'
        /// </summary>
        public static string AssembledFromFragments
        { get { return RentaZoResourceManager.Instance.GetString("Project.StatLabelFragments"); } }

        /// <summary>
        /// rentaZo string: 'Confirmed'
        /// </summary>
        public static string ManuallyConfirmed
        { get { return RentaZoResourceManager.Instance.GetString("Project.StatLabelConfirmed"); } }

        /// <summary>
        /// rentaZo string: 'Proofread'
        /// </summary>
        public static string Proofread
        { get { return RentaZoResourceManager.Instance.GetString("Project.StatLabelProofread"); } }

        /// <summary>
        /// rentaZo string: 'Rejected by TM filter'
        /// </summary>
        public static string Rejected
        {
            get
            {
                // Like every label property here, this reads the resource manager on each access
                // instead of caching the text.
                return RentaZoResourceManager.Instance.GetString( "Project.StatLabelRejected" );
            }
        }

        /// <summary>
        /// rentaZo string: 'Reviewer 1 Confirmed'
        /// </summary>
        public static string Reviewer1Confirmed
        { get { return RentaZoResourceManager.Instance.GetString( "Project.StatLabelReviewer1Confirmed" ); } }

        /// <summary>
        /// rentaZo translation state: 'Machine translated'
        /// </summary>
        public static string MachineTranslated
        {
            get
            {
                // Declared after Reviewer1Confirmed even though it comes earlier in the enum; both
                // switch statements still list it.
                return RentaZoResourceManager.Instance.GetString( "Project.StatLabelMachineTranslated" );
            }
        }


        #endregion
        #endregion


        #region Update translation states


        /// <summary>
        /// Updates the appearance of a set of rentaZo untranslated rows (corresponding to a set of 
        /// XLIFF translatable groups) based on their state in the XLIFF file.
        /// rentaZo display states:
        /// 0 -- not started
        /// 1000 -- pre-translated
        /// 2000 -- edited
        /// 3000 -- confirmed
        /// 4000 -- fragments
        /// 5000 -- proofread
        /// 6000 -- machine translated
        /// 7000 -- rejected
        /// 3200 -- reviewer1 confirmed      
        /// OR this method can map unknown XLIFF states to rentaZo states.
        /// Such unknown states come from an XLIFF filter such as the XBench filter which offer filter specific states.
        /// In this case the XLIFF file stores a local state (name) and the RentaZo state (name)
        /// </summary>
        /// <param name="rows"></param>
        /// <param name="startIdx"></param>
        /// <param name="endIdx"></param>
        /// <param name="statevalue">XLIFF state</param>
        /// <param name="isTargetEmpty"></param>
        /// <param name="mappings"></param>
        /// <param name="currentToolId"></param>
        /// <param name="maxLengthChars"></param>
        public static void UpdateTranslationStates(
            List<TranslationRowImpl> rows,
            int startIdx,
            int endIdx,
            string statevalue,
            bool isTargetEmpty,
            string state_qualifiervalue,
            BindingList<XliffStateRentaZoStateMapping> mappings,
            string currentToolId,
            int maxLengthChars )
        {
            // Linear search for the first mapping whose XLIFF state string equals the incoming
            // value exactly; with duplicate XLIFF states, the earliest entry wins.
            XliffStateRentaZoStateMapping xmmapping = null;
            foreach ( XliffStateRentaZoStateMapping mapping in mappings )
            {
                if ( mapping.XliffState == statevalue )
                {
                    xmmapping = mapping;
                    break;
                }
            }

            if (xmmapping == null)
            {
                // The last mapping works as the catch-all for unknown XLIFF states; an empty list
                // makes this index -1, which throws ArgumentOutOfRangeException.
                xmmapping = mappings[mappings.Count - 1];
            }

            ushort mmqState;
            switch (xmmapping.RentaZoStateEnum)
            {
                case TranslationState.NotStarted:
                    // The check compares references, so it holds both for the fallback and for an
                    // explicit match of the last entry. Example: state "foo" matches nothing, the
                    // last mapping is NotStarted, and the target has text, so the rows get the
                    // partially edited code instead of zero.
                    if (mappings[mappings.Count - 1] == xmmapping && !isTargetEmpty)
                        mmqState = TranslatableTextImpl.TranslationState2000PartiallyEdited;
                    else
                        mmqState = 0;
                    break;
                case TranslationState.PreTranslated:
                    mmqState = TranslatableTextImpl.TranslationState1000PreTranslated;
                    break;
                case TranslationState.PartiallyEdited:
                    mmqState = TranslatableTextImpl.TranslationState2000PartiallyEdited;
                    break;
                case TranslationState.AssembledFromFragments:
                    mmqState = TranslatableTextImpl.TranslationState4000AssembledFromFragments;
                    break;
                case TranslationState.ManuallyConfirmed:
                    mmqState = TranslatableTextImpl.TranslationState3000ManuallyConfirmed;
                    break;
                case TranslationState.Proofread:
                    mmqState = TranslatableTextImpl.TranslationState5000Proofread;
                    break;
                case TranslationState.Reviewer1Confirmed:
                    mmqState = TranslatableTextImpl.TranslationState3200Reviewer1Confirmed;
                    break;
                case TranslationState.Rejected:
                    mmqState = TranslatableTextImpl.TranslationState7000Rejected;
                    break;
                case TranslationState.MachineTranslated:
                    mmqState = TranslatableTextImpl.TranslationState6000MachineTranslated;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // This override runs after the mapping, so it wins over whatever the mapping chose,
            // but only when the tool id, the state and the state-qualifier all match these exact
            // strings.
            if ((currentToolId == "ML_OTM") && (statevalue == "needs-review-translation") &&
                (state_qualifiervalue == "leveraged-repository"))
            {
                mmqState = TranslatableTextImpl.TranslationState1000PreTranslated;
            }

            // The range includes both ends: startIdx 3 and endIdx 5 update three rows, endIdx
            // below startIdx updates none, and an index outside the list throws.
            for ( int i = startIdx; i <= endIdx; ++i )
            {
                rows[i].__Decoration.TranslationState = mmqState;
                // The maximum length is written to every row in the range together with the state,
                // even when the state code itself is unchanged.
                rows[i].__Decoration.MaxLengthChars = maxLengthChars;
            }
        }


        /// <summary>
        /// Looks up the partially edited mapping first, so a list without one throws here before
        /// any warning is logged or the state is recorded.
        /// </summary>
        static string mapUnmappedStateToPartialyEdited( ExTranslationState translationState, BindingList<XliffStateRentaZoStateMapping> mappings, IProgressContext progressListener )
        {
            string mappedStateValue = GetMappedXliffState( TranslationState.PartiallyEdited, mappings );
            if ( !notMappedStates.Contains( translationState ) )
            {
                // keep a list of not handled states per import to avoid duplicate warning
                notMappedStates.Add( translationState );
                // The warning text uses the localized export label of the external state, not its
                // raw enum name.
                string localizedExportState = getLocalizedExportState( translationState );
                progressListener.LogWarningLocalized( ExceptionMessageSources.Conversion, "XLIFFConverter.UnknownSegmentStatus.Warning", localizedExportState );
            }
            return mappedStateValue;
        }


        /// <summary>
        /// Sets the XLIFF state from the first segment's status and, for pre-translated segments
        /// only, may set the state-qualifier; both are ref parameters, so a branch that assigns
        /// nothing leaves the caller's value as it was.
        /// </summary>
        internal static void SetExportableXliffValues( 
            ExTranslationSegmentStatus statusOfFirstSegment,
            ref string mappedStateValue, 
            ref string mappedStateQualifierValue,
            BindingList<XliffStateRentaZoStateMapping> mappings,
            bool contextIdUsed,
            IProgressContext progressListener)
        {
            // Only the pre-translated case sets this flag, so match rates of segments in any other
            // state never produce a state-qualifier.
            bool doFirstSectionOfStateQualifierLogic = false;
            switch (statusOfFirstSegment.TranslationState)
            {
                case ExTranslationState.NotStarted:
                    mappedStateValue = GetMappedXliffState(TranslationState.NotStarted, mappings);
                    break;
                case ExTranslationState.PartiallyEdited:
                    // Rejected is checked before machine translated, so a partially edited segment
                    // carrying both flags exports with the rejected mapping.
                    if (statusOfFirstSegment.IsRejected)
                    {
                        mappedStateValue = GetMappedXliffState(TranslationState.Rejected, mappings);
                    }
                    else
                        if (statusOfFirstSegment.MachineTranslated)
                        {
                            mappedStateValue = GetMappedXliffState(TranslationState.MachineTranslated, mappings);
                        }
                        else
                        {
                            mappedStateValue = GetMappedXliffState(TranslationState.PartiallyEdited, mappings);
                        }
                    break;
                case ExTranslationState.ManuallyConfirmed:
                    // The proofread flag turns a confirmed segment into the proofread mapping; an
                    // unflagged confirmed segment keeps the confirmed mapping.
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
                    doFirstSectionOfStateQualifierLogic = true;
                    break;
                case ExTranslationState.Reviewer1Confirmed:
                    try
                    {
                        // GetMappedXliffState throws when no mapping targets Reviewer1Confirmed;
                        // the catch below relies on that exception to find such configurations.
                        mappedStateValue = GetMappedXliffState(TranslationState.Reviewer1Confirmed, mappings);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        // keep backward compatibility: xliff filter configured map Reviewer1Confirmed to other state; express this by deleting the state mapping and export with otherwise non-mapped state handling
                        mappedStateValue = mapUnmappedStateToPartialyEdited(statusOfFirstSegment.TranslationState, mappings, progressListener);
                    }
                    break;

                default:
                    // Any external state without its own case ends up here, exporting with the
                    // partially edited mapping and logging a warning the first time that state is
                    // seen.
                    mappedStateValue = mapUnmappedStateToPartialyEdited(statusOfFirstSegment.TranslationState, mappings, progressListener);
                    break;
            }
            // state-qualifier logic

            if (doFirstSectionOfStateQualifierLogic)
            {
                // Worked values: 100 gives "exact-match", 85 gives "leveraged-tm", 101 gives
                // "id-match" when a context id was used and "exact-match" otherwise; 0, a negative
                // value or anything above 101 leaves the qualifier unchanged.
                if (statusOfFirstSegment.MatchRate == 100)
                    mappedStateQualifierValue = "exact-match";
                else if (statusOfFirstSegment.MatchRate > 0 && statusOfFirstSegment.MatchRate < 100)
                    mappedStateQualifierValue = "leveraged-tm";
                else if (statusOfFirstSegment.MatchRate == 101)
                    mappedStateQualifierValue = contextIdUsed ? "id-match" : "exact-match";
            }
        }

        /// <summary>
        /// Gets the mapped XLIFF state.
        /// This method can map unknown XLIFF states to rentaZo states.
        /// Such unknown states come from an XLIFF filter such as the XBench filter which offer filter specific states.
        /// In this case the XLIFF file stores a local state (name) and the RentaZo state (name)
        /// </summary>
        internal static string GetMappedXliffState( TranslationState translationState, BindingList<XliffStateRentaZoStateMapping> mappings )
        {
            // The first mapping whose enum state matches wins, so with several entries for one
            // state, export always writes the earliest entry's XLIFF string.
            foreach ( XliffStateRentaZoStateMapping mapping in mappings )
            {
                if ( mapping.RentaZoStateEnum == translationState )
                {
                    return mapping.XliffState;
                }
            }
            // Throwing instead of returning null lets SetExportableXliffValues catch a missing
            // Reviewer1Confirmed mapping; for any other state the exception reaches the caller.
            throw new ArgumentOutOfRangeException();
        }




        #endregion
    }
}
