using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;

namespace RentaZo.Common
{
    /// <summary>
    /// Which rows a status filter (go-to-next, dynamic filter, view creation) lets through. Each
    /// Status/Has flag asks for rows having that property; kept as XML with the user's preferences.
    /// </summary>
    [Serializable]
    public class RowFilterOptions
    {
        public enum LockedMatchingOptions { All, Locked, NotLocked, ExactTU, LockedMatchingLocked = Locked, LockedMatchingNotLocked = NotLocked } // the last two: older names (242's CollectionAccessor)

        public LockedMatchingOptions LockedMatching { get; set; }

        public bool StatusNotStarted { get; set; }
        public bool StatusEdited { get; set; }
        public bool StatusAssembled { get; set; }
        public bool StatusMachineTranslated { get; set; }
        public bool StatusPreBelow100 { get; set; }
        public bool StatusPreUnambiguous { get; set; }
        public bool StatusMultiple100_101Matches { get; set; }
        public bool StatusTCMatch { get; set; }
        public bool StatusXTranslated { get; set; }
        public bool StatusConfirmed { get; set; }
        public bool StatusReviewer1Confirmed { get; set; }
        public bool StatusProofread { get; set; }
        public bool StatusRejected { get; set; }
        public bool StatusFuzzyOrFragments { get; set; }
        public bool Status100Match { get; set; }
        public bool Status101Match { get; set; }

        public bool HasMatchrate { get; set; }
        public int MatchrateLower { get; set; }
        public int MatchrateUpper { get; set; }

        public bool AutoPropagated { get; set; }
        public bool AutoSplitJoined { get; set; }
        public bool BilingUpdateWarning { get; set; }
        public bool HasChange { get; set; }
        public bool HasChangeTracked { get; set; }
        public bool HasComment { get; set; }
        public bool HasTopic { get; set; }
        public bool HasConflictAccepted { get; set; }
        public bool HasConflictRejected { get; set; }
        public bool HasError { get; set; }
        public bool HasLQAError { get; set; }
        public bool HasLiveWarning { get; set; }
        public bool HasFindReplaceMark { get; set; }
        public bool HasRentaZoTagSource { get; set; }
        public bool HasRentaZoTagTarget { get; set; }
        public bool InsertedMatchEdited { get; set; }
        public bool NoInsertedMatch { get; set; }
        public bool RepetitionYes { get; set; }
        public bool RepetitionNo { get; set; }

        public bool HasLastModifyingUserName { get; set; }
        public List<string> LastModifyingUserNames { get; set; } = new List<string>();
        public bool HasModifyingTranslator { get; set; }
        public List<string> ModifyingTranslators { get; set; } = new List<string>();
        public bool HasModifiedAfter { get; set; }
        public TimeStamp ModifiedAfter { get; set; }

        /// <summary>Comma separated keywords searched in the row's comments; null: no comment filter.</summary>
        public string CommentText { get; set; }
        /// <summary>Tag names the source must hold (empty: any tag); null: no tag filter.</summary>
        public List<string> InlineTagsSource { get; set; }
        public bool InlineTagsSourceListValid { get; set; }
        public List<string> InlineTagsTarget { get; set; }
        public bool inlineTagsTargetListValid { get; set; }

        /// <summary>
        /// Clears every criterion, then sets those of the preset: confirmed rows (at any level), rows not confirmed yet,
        /// pre-translated rows, locked or unlocked rows, rows that are no repetitions, or every workflow state;
        /// AllRows and FilterResults (a custom filter the caller fills) set nothing.
        /// </summary>
        public void SetCommonType(CommonRowFilters type)
        {
            foreach (var property in typeof(RowFilterOptions).GetProperties())
                if (property.PropertyType == typeof(bool))
                    property.SetValue(this, false);
            LockedMatching = LockedMatchingOptions.All;
            bool notConfirmed = type == CommonRowFilters.NotConfirmed || type == CommonRowFilters.Type_AllWorkflowSegments;
            bool confirmed = type == CommonRowFilters.Confirmed || type == CommonRowFilters.Type_AllWorkflowSegments;
            StatusNotStarted = StatusEdited = StatusAssembled = StatusMachineTranslated = StatusRejected = StatusXTranslated = notConfirmed;
            StatusPreBelow100 = StatusPreUnambiguous = StatusMultiple100_101Matches = StatusTCMatch = notConfirmed || type == CommonRowFilters.Pretranslated;
            StatusConfirmed = StatusReviewer1Confirmed = StatusProofread = confirmed;
            RepetitionNo = type == CommonRowFilters.HideRepetitions;
            if (type == CommonRowFilters.Locked)
                LockedMatching = LockedMatchingOptions.Locked;
            else if (type == CommonRowFilters.Unlocked)
                LockedMatching = LockedMatchingOptions.NotLocked;
        }

        /// <summary>The preset whose criteria these are (AllRows when none is set); FilterResults for any other set.</summary>
        public CommonRowFilters GetCommonType()
        {
            var boolProperties = typeof(RowFilterOptions).GetProperties().Where(p => p.PropertyType == typeof(bool)).ToList();
            foreach (CommonRowFilters type in new[] { CommonRowFilters.AllRows, CommonRowFilters.Confirmed, CommonRowFilters.NotConfirmed,
                CommonRowFilters.Pretranslated, CommonRowFilters.Locked, CommonRowFilters.Unlocked, CommonRowFilters.HideRepetitions,
                CommonRowFilters.Type_AllWorkflowSegments })
            {
                var preset = new RowFilterOptions();
                preset.SetCommonType(type);
                if (preset.LockedMatching == LockedMatching && boolProperties.All(p => (bool)p.GetValue(preset) == (bool)p.GetValue(this)))
                    return type;
            }
            return CommonRowFilters.FilterResults;
        }
    }
}
