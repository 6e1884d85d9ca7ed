/*
 * Presents one division of a local translation document as a grid row, reading every displayed
 * value from the DocDivisionInfo held by the base class. Size, status and deadline values come
 * from the division's segment statistics, analyzed weighted counts and basic workflow info, and
 * the user settings decide which count is shown. Column visibility hinges on whether the user is a
 * PM in an online project: PMs get the per-role assignee and deadline columns, everyone else gets
 * the combined users column. GetLocalCopyUserAssignmentString refreshes the actual-user role field
 * that DeadlineState later reads, and InitializeAssignedRoles matches the document creator against
 * the assigned names.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using RentaZo.Project.Logic;

namespace RentaZo.Project
{
    internal class LocalTranslationDocDivisionViewModel : LocalTranslationDocViewModel
    {
        /// <summary>
        /// The document info is passed to the base and also kept in a field of its own, which the
        /// DocInfo override returns.
        /// </summary>
        public LocalTranslationDocDivisionViewModel(ProjectTranslationDocumentInfo docInfo, bool showFullPath, DocDivisionInfo divisionInfo, ProjectDocument projectDocument, ILocalTranslationDocCommandHandler commandHandler) : base(docInfo, showFullPath, divisionInfo, projectDocument, commandHandler) { this.docInfo = docInfo; }

        #region Properties

        public override Guid TranslatableItemId => DivisionInfo.DivisionGuid;

        /// <summary>
        /// The as cast yields null if model holds some other type, and the members below
        /// dereference DivisionInfo without a check.
        /// </summary>
        public DocDivisionInfo DivisionInfo => model as DocDivisionInfo;

        public override ProjectTranslationDocumentInfo DocInfo => this.docInfo;

        public override bool IsDocumentDivision => true;

        public override bool BindCommentsColumn => false;

        public override bool BindVersionColumn => false;

        public override bool BindUserRoleColumn => true;

        /// <summary>
        /// The single deadline column shows only when the workflow has a deadline and the user is
        /// not a PM in an online project; PMs see the three per-role deadline columns instead.
        /// </summary>
        public override bool BindDeadlineColumn => this.DivisionInfo.BasicWorkflowInfo.IsDeadlineApplicable && (!this.projectDocument.UserIsPMInOnlineProject);

        public override bool BindHandoffRoleColumn => false;

        public override bool BindTranslatorColumn => this.projectDocument.UserIsPMInOnlineProject;

        public override bool BindTranslatorDeadlineColumn => this.projectDocument.UserIsPMInOnlineProject;

        public override bool BindReviewer1Column => this.projectDocument.UserIsPMInOnlineProject;

        public override bool BindReviewer1DeadlineColumn => this.projectDocument.UserIsPMInOnlineProject;

        public override bool BindReviewer2Column => this.projectDocument.UserIsPMInOnlineProject;

        public override bool BindReviewer2DeadlineColumn => this.projectDocument.UserIsPMInOnlineProject;

        /// <summary>
        /// This is the exact complement of the per-role columns above, so for a given user exactly
        /// one of the two layouts is bound.
        /// </summary>
        public override bool BindUsersColumn => !this.projectDocument.UserIsPMInOnlineProject;

        public override bool BindLastChangedColumn => false;

        public override BitmapImage DocumentStatusImage
        {
            get
            {
                // The load call runs on every get, ahead of the lookup, so the image table is
                // filled before the translation status indexes it.
                TranslationsTabViewModelHelper.LoadDocumentStatusImagesAndTooltips();
                return TranslationsTabViewModelHelper.DocumentStatusImages[this.DivisionInfo.SegmentStatistics.TranslationStatus];
            }
        }

        public override BitmapImage WorkflowStatusImage
        {
            get
            {
                TranslationsTabViewModelHelper.LoadWorkflowStatusImagesAndTooltips();
                return TranslationsTabViewModelHelper.WorkflowStatusImages[this.DivisionInfo.BasicWorkflowInfo.WorkFlowStatus];
            }
        }

        public override String DocumentSize
        {
            get
            {
                // Three modes are handled: segments, words, and anything else falls through to
                // characters. In the word and character modes, weighted counts are used only when
                // that setting is on. When no analysis counts are available, "?" is shown instead
                // of a number.
                if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segments)
                    return DivisionInfo.SegmentStatistics.SegmentsAll.ToString();
                else if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Words)
                {
                    if (UserApplicationData.Instance.UseWeightedCounts)
                        return DivisionInfo.AnalyzedSize.WeightedCounts.CountsAvailable ? DivisionInfo.AnalyzedSize.WeightedCounts.Words.ToString("0") : "?";
                    return DivisionInfo.SegmentStatistics.WordsAll.ToString();
                }
                else
                {
                    if (UserApplicationData.Instance.UseWeightedCounts)
                        return DivisionInfo.AnalyzedSize.WeightedCounts.CountsAvailable ? DivisionInfo.AnalyzedSize.WeightedCounts.Chars.ToString("0") : "?";
                    return DivisionInfo.SegmentStatistics.CharsAll.ToString();
                }
            }
        }

        public override DateTime Deadline =>
            this.DivisionInfo.BasicWorkflowInfo.Deadline.AsUtcDateTime();

        public override DateTime? TranslatorDeadline => DivisionInfo.BasicWorkflowInfo.TranslatorDeadline != null ? (DateTime?)DivisionInfo.BasicWorkflowInfo.TranslatorDeadline.AsUtcDateTime() : null;

        public override DateTime? Reviewer1Deadline => DivisionInfo.BasicWorkflowInfo.Reviewer1Deadline != null ? (DateTime?)DivisionInfo.BasicWorkflowInfo.Reviewer1Deadline.AsUtcDateTime() : null;

        public override DateTime? Reviewer2Deadline => DivisionInfo.BasicWorkflowInfo.Reviewer2Deadline != null ? (DateTime?)DivisionInfo.BasicWorkflowInfo.Reviewer2Deadline.AsUtcDateTime() : null;

        /// <summary>
        /// A deadline stored as the minimum timestamp counts as no deadline and is passed on as
        /// null. The role argument is the field that GetLocalCopyUserAssignmentString assigns, so
        /// its value depends on whether that method has already run.
        /// </summary>
        public override DeadlineStatePack DeadlineState =>
            TranslationsTabViewModelHelper.GetDeadlineState(this.DivisionInfo.BasicWorkflowInfo.Deadline.IsMinTimeStamp ? null : (DateTime?)this.DivisionInfo.BasicWorkflowInfo.Deadline.AsUtcDateTime(), this.localCopyActualUserRole, this.DivisionInfo.BasicWorkflowInfo.WorkFlowStatus);

        /// <summary>
        /// The fixed codes 1000, 2000 and 3000 are the same role codes that
        /// GetLocalCopyUserAssignmentString maps to the translator, reviewer 1 and reviewer 2
        /// names.
        /// </summary>
        public override DeadlineStatePack TranslatorDeadlineState => TranslationsTabViewModelHelper.GetDeadlineState(DivisionInfo.BasicWorkflowInfo.TranslatorDeadline != null ? (DateTime?)DivisionInfo.BasicWorkflowInfo.TranslatorDeadline.AsUtcDateTime() : null, 1000, DivisionInfo.BasicWorkflowInfo.WorkFlowStatus);

        public override DeadlineStatePack Reviewer1DeadlineState => TranslationsTabViewModelHelper.GetDeadlineState(DivisionInfo.BasicWorkflowInfo.Reviewer1Deadline != null ? (DateTime?)DivisionInfo.BasicWorkflowInfo.Reviewer1Deadline.AsUtcDateTime() : null, 2000, DivisionInfo.BasicWorkflowInfo.WorkFlowStatus);

        public override DeadlineStatePack Reviewer2DeadlineState => TranslationsTabViewModelHelper.GetDeadlineState(DivisionInfo.BasicWorkflowInfo.Reviewer2Deadline != null ? (DateTime?)DivisionInfo.BasicWorkflowInfo.Reviewer2Deadline.AsUtcDateTime() : null, 3000, DivisionInfo.BasicWorkflowInfo.WorkFlowStatus);

        public override String DocumentStatusTooltip
        {
            get
            {
                // As with the status image, the tables are loaded before they are indexed.
                TranslationsTabViewModelHelper.LoadDocumentStatusImagesAndTooltips();
                return TranslationsTabViewModelHelper.DocumentStatusTooltips[this.DivisionInfo.SegmentStatistics.TranslationStatus];
            }
        }

        public override String WorkflowStatusTooltip
        {
            get
            {
                TranslationsTabViewModelHelper.LoadWorkflowStatusImagesAndTooltips();
                return TranslationsTabViewModelHelper.WorkflowStatusTooltips[this.DivisionInfo.BasicWorkflowInfo.WorkFlowStatus];
            }
        }

        public override String DocumentSizeTooltip
        {
            get
            {
                if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segments)
                    return String.Format(RentaZoResourceManager.Instance.GetTrickyString("SegmentNumber.DocumentDivision.Tooltip"), DivisionInfo.SegmentStatistics.SegmentsAll);
                else if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Words)
                {
                    if (UserApplicationData.Instance.UseWeightedCounts)
                        return DivisionInfo.AnalyzedSize.WeightedCounts.CountsAvailable ? String.Format(RentaZoResourceManager.Instance.GetTrickyString("WeightedWordNumber.DocumentDivision.Tooltip"), DivisionInfo.AnalyzedSize.WeightedCounts.Words) : string.Format(RentaZoResourceManager.Instance.GetTrickyString("WeightedWordNumber.DocumentDivision.Tooltip"), "?");
                    return String.Format(RentaZoResourceManager.Instance.GetTrickyString("WordNumber.DocumentDivision.Tooltip"), DivisionInfo.SegmentStatistics.WordsAll);
                }
                else
                {
                    if (UserApplicationData.Instance.UseWeightedCounts)
                        return DivisionInfo.AnalyzedSize.WeightedCounts.CountsAvailable ? String.Format(RentaZoResourceManager.Instance.GetTrickyString("WeightedCharacterNumber.DocumentDivision.Tooltip"), DivisionInfo.AnalyzedSize.WeightedCounts.Chars) : String.Format(RentaZoResourceManager.Instance.GetTrickyString("WeightedCharacterNumber.DocumentDivision.Tooltip"), "?");
                    return String.Format(RentaZoResourceManager.Instance.GetTrickyString("CharacterNumber.DocumentDivision.Tooltip"), DivisionInfo.SegmentStatistics.CharsAll);
                }
            }
        }

        #endregion

        #region Logics

        /// <summary>
        /// These casts to int read the same statistics used for DocumentSize, so the numeric and
        /// displayed sizes agree in the plain modes.
        /// </summary>
        protected override int GetSegmentNumber()
        {
            return (int)DivisionInfo.SegmentStatistics.SegmentsAll;
        }

        protected override int GetWordNumber()
        {
            return (int)DivisionInfo.SegmentStatistics.WordsAll;
        }

        protected override int GetCharacterNumber()
        {
            return (int)DivisionInfo.SegmentStatistics.CharsAll;
        }

        /// <summary>
        /// The assignment flags come straight from the workflow info, while the six counters are
        /// computed by the shared helper from the division's segment statistics.
        /// </summary>
        public override void GetProgressValues(out int trCompletedItems, out int trTotalItems, out int r1CompletedItems, out int r1TotalItems, out int r2CompletedItems, out int r2TotalItems, out bool hasTrAssigned, out bool hasR1Assigned, out bool hasR2Assigned)
        {
            hasTrAssigned = DivisionInfo.BasicWorkflowInfo.IsTranslatorAssigned;
            hasR1Assigned = DivisionInfo.BasicWorkflowInfo.IsReviewer1Assigned;
            hasR2Assigned = DivisionInfo.BasicWorkflowInfo.IsReviewer2Assigned;
            TranslationsTabViewModelHelper.GetProgressValuesCore(DivisionInfo.SegmentStatistics, out trCompletedItems, out trTotalItems, out r1CompletedItems, out r1TotalItems, out r2CompletedItems, out r2TotalItems);
        }

        protected override String GetLocalCopyUserAssignmentString(ushort role)
        {
            // The role is recomputed from the document creator on every call and stored, so later
            // reads of DeadlineState see the latest value.
            this.localCopyActualUserRole = DivisionInfo.GetUserRole(projectDocument.CreatedBy); // Corrects to reality.
            // When the actual role equals 127, an empty string is returned, not null, and the role
            // switch is skipped entirely, so no exception is thrown even for an unknown role.
            if (this.localCopyActualUserRole != 127)
            {
                String username = null;
                switch (role)
                {
                    case 1000:
                        username = DivisionInfo.BasicWorkflowInfo.TranslatorName;
                        break;
                    case 2000:
                        username = DivisionInfo.BasicWorkflowInfo.Reviewer1Name;
                        break;
                    case 3000:
                        username = DivisionInfo.BasicWorkflowInfo.Reviewer2Name;
                        break;
                    default:
                        // Only the codes 1000, 2000 and 3000 are accepted; any other role value
                        // throws.
                        throw new ApplicationException("Unexpected case.");
                }

                // An unassigned role yields null, which callers can tell apart from the empty
                // string returned for role 127.
                if (String.IsNullOrEmpty(username))
                    return null;

                // When the creator holds the requested role, the name is wrapped in the
                // actual-user format. For example, requesting 2000 when the actual role is 2000
                // formats Reviewer1Name, while requesting 1000 returns TranslatorName unchanged.
                if (this.localCopyActualUserRole == (ushort)role)
                    return String.Format(RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationDocGrid.ActualUser.Text"), username);
                else
                    return username;
            }
            else
                return String.Empty;
        }

        protected override void InitializeAssignedRoles()
        {
            // The list is rebuilt from scratch on each call. CreatedBy must not be null, since
            // Equals is called on it; a null assignee name simply fails to match.
            this.localCopyUserRoles = new List<ushort>();
            var createdBy = projectDocument.CreatedBy;

            // The comparisons are case-insensitive and independent of each other, so a creator
            // named as both translator and reviewer 1 gets the list [1000, 2000].
            if (createdBy.Equals(DivisionInfo.BasicWorkflowInfo.TranslatorName, StringComparison.InvariantCultureIgnoreCase))
                this.localCopyUserRoles.Add(1000); // RentaZoProjectUserRole

            if (createdBy.Equals(DivisionInfo.BasicWorkflowInfo.Reviewer1Name, StringComparison.InvariantCultureIgnoreCase))
                this.localCopyUserRoles.Add(2000); // RentaZoProjectUserRole

            if (createdBy.Equals(DivisionInfo.BasicWorkflowInfo.Reviewer2Name, StringComparison.InvariantCultureIgnoreCase))
                this.localCopyUserRoles.Add(3000); // RentaZoProjectUserRole

            // When the creator matches no assignee, the list gets the single value 4, so it is
            // never left empty.
            if (this.localCopyUserRoles.Count == 0)
                this.localCopyUserRoles.Add(4); // RentaZoProjectUserRole
        }
        #endregion

        #region Sortable members

        /// <summary>
        /// The first row index is zero-padded to ten digits so that text ordering matches numeric
        /// ordering. For example, "Doc-0000000042" sorts before "Doc-0000000100", whereas unpadded
        /// "Doc-42" would sort after "Doc-100". As a result, divisions of one document sort
        /// together and stay in row order.
        /// </summary>
        public override String SortableName => String.Format("{0}-{1:0000000000}", this.ShowFullPath ? this.DocInfo.QualifiedName : this.DocInfo.Name, this.DivisionInfo.FirstRowIndex);

        public override UInt16 SortableDocumentStatus => this.DivisionInfo.SegmentStatistics.TranslationStatus;

        public override UInt16 SortableWorkflowStatus => this.DivisionInfo.BasicWorkflowInfo.WorkFlowStatus;

        /// <summary>
        /// Divisions carry no comments, version, handoff state, embedded objects or last-changed
        /// time. Fixed values are returned here so the sort keys are still defined, matching the
        /// columns that are unbound above.
        /// </summary>
        public override Boolean SortableHasComments => false;

        public override Double SortableVersion => 0.0;

        public override Byte SortableTranslatorHandoffStatus => 0;

        public override Byte SortableReviewer1HandoffStatus => 0;

        public override Byte SortableReviewer2HandoffStatus => 0;

        public override Boolean SortableHasEmbeddedObjects => false;

        public override DateTime SortableLastChanged => DateTime.MinValue;

        public override int SizeInSegments => (int)this.DivisionInfo.SegmentStatistics.SegmentsAll;

        public override int SizeInWords => (int)this.DivisionInfo.SegmentStatistics.WordsAll;

        /// <summary>
        /// Rounding uses midpoint away from zero, so 12.5 weighted words gives 13. When counts are
        /// unavailable, -1 is returned, which sorts below any real size.
        /// </summary>
        public override int SizeInWeightedWords => this.DivisionInfo.AnalyzedSize.WeightedCounts.CountsAvailable ? (int)Math.Round(this.DivisionInfo.AnalyzedSize.WeightedCounts.Words, MidpointRounding.AwayFromZero) : -1;

        public override int SizeInCharacters => (int)this.DivisionInfo.SegmentStatistics.CharsAll;

        public override int SizeInWeightedCharacters => this.DivisionInfo.AnalyzedSize.WeightedCounts.CountsAvailable ? (int)Math.Round(this.DivisionInfo.AnalyzedSize.WeightedCounts.Chars, MidpointRounding.AwayFromZero) : -1;

        #endregion
        /// <summary>
        /// This field is set only by the constructor and backs the DocInfo override.
        /// </summary>
        private readonly ProjectTranslationDocumentInfo docInfo;
    }
}
