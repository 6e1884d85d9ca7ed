/*
 * Presents one division (a row range) of a server project translation document as a row in the
 * translations grid, with its own statistics, workflow status, assignments and deadlines. Nearly
 * every member reads through DivisionInfo, the base class's model cast to DocDivisionInfo2, while
 * the parent document info is kept separately for naming and for checks across sibling divisions.
 * Setters for users and deadlines write into DivisionInfo.WorkflowInfo.Assignments and then call
 * OnAssignmentOrDeadlineChanged with the role. Size values and tooltips follow the user's progress
 * calculation mode and weighted-count setting. The Sortable* properties give the grid comparable
 * keys, with empty strings or DateTime.MinValue standing in for missing names and deadlines.
 */
namespace RentaZo.Project
{
	using global::System;
	using global::System.Collections.Generic;
	using global::System.Linq;
	using global::System.Net;
	using global::System.Security.Cryptography;
	using global::System.Text;
	using global::System.Windows.Media.Imaging;
	using global::RentaZo.Activator.Common;
	using global::RentaZo.Common;
	using global::RentaZo.Controls.WPF;
	using global::RentaZo.CoreStructures;
	using global::RentaZo.Networking.Common.ServerProject;
	using global::RentaZo.Security;

    class ServerTranslationDocDivisionViewModel : ServerTranslationDocViewModel
    {
        /// <summary>
        /// Parent document info, kept alongside the division because DocInfo, SortableName and the
        /// cross-division user check in setUserAssignment all need the whole document, not just
        /// this range.
        /// </summary>
        private readonly ServerProjectTranslationDocInfo2 docInfo;

        public ServerTranslationDocDivisionViewModel(ServerProjectTranslationDocInfo2 docInfo, bool showFullPath,
            DocDivisionInfo2 divisionInfo, ServerProjectDocument projectDocument, IServerTranslationDocCommandHandler commandHandler)
            : base(docInfo, showFullPath, divisionInfo, projectDocument, commandHandler)
        {
            this.docInfo = docInfo;
        }

        /// <summary>
        /// Returns the division's own guid rather than the document's, so anything keyed on
        /// TranslatableItemId targets this range alone.
        /// </summary>
        public override Guid TranslatableItemId
        {
            get
            {
                return this.DivisionInfo.DivisionGuid;
            }
        }

        /// <summary>
        /// The base class's model cast with as; if the model is not a DocDivisionInfo2 this is
        /// null, and almost every member below dereferences it, so the row depends on being built
        /// around a division model.
        /// </summary>
        public DocDivisionInfo2 DivisionInfo
        {
            get
            {
                return this.model as DocDivisionInfo2;
            }
        }

        public override ServerProjectTranslationDocInfo2 DocInfo
        {
            get
            {
                return this.docInfo;
            }
        }

        public override bool IsDocumentDivision
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Divisions have no version column; SortableVersion returns a constant 0 to match.
        /// </summary>
        public override bool BindVersionColumn
        {
            get
            {
                return false;
            }
        }

        public override bool BindTranslatorAssignmentStatusColumn
        {
            get
            {
                return true;
            }
        }

        public override bool BindTranslatorColumn
        {
            get
            {
                return true;
            }
        }

        public override bool BindTranslatorDeadlineColumn
        {
            get
            {
                return true;
            }
        }

        public override bool BindReviewer1AssignmentStatusColumn
        {
            get
            {
                return true;
            }
        }

        public override bool BindReviewer1Column
        {
            get
            {
                return true;
            }
        }

        public override bool BindReviewer1DeadlineColumn
        {
            get
            {
                return true;
            }
        }

        public override bool BindReviewer2AssignmentStatusColumn
        {
            get
            {
                return true;
            }
        }

        public override bool BindReviewer2Column
        {
            get
            {
                return true;
            }
        }

        public override bool BindReviewer2DeadlineColumn
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Handoff role and delivery deadline columns are left unbound for division rows, while all
        /// nine translator and reviewer columns above are bound.
        /// </summary>
        public override bool BindHandoffRoleColumn
        {
            get
            {
                return false;
            }
        }

        public override bool BindDeliveryDeadlineColumn
        {
            get
            {
                return false;
            }
        }

        public override BitmapImage DocumentStatusImage
        {
            get
            {
                // Makes sure the shared status image table is loaded before it is indexed; the key
                // is the division's translation status taken from its segment statistics.
                TranslationsTabViewModelHelper.LoadDocumentStatusImagesAndTooltips();
                return TranslationsTabViewModelHelper.DocumentStatusImages[this.DivisionInfo.SegmentStatistics.TranslationStatus];
            }
        }

        public override BitmapImage WorkflowStatusImage
        {
            get
            {
                // Same pattern as DocumentStatusImage, but keyed on the division's workflow
                // status.
                TranslationsTabViewModelHelper.LoadWorkflowStatusImagesAndTooltips();
                return TranslationsTabViewModelHelper.WorkflowStatusImages[this.DivisionInfo.WorkflowInfo.WorkflowStatus];
            }
        }

        public override string DocumentSize
        {
            get
            {
                // Three outcomes by mode: Segments shows the segment count, Words shows weighted
                // or raw words, and any other mode falls through to characters, weighted or raw.
                // Weighted values come from AnalyzedSize and are shown with no decimals, so 1234.6
                // weighted words display as "1235"; when weighted counts are not available the
                // cell shows "?" instead of a number.
                if (RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.ProgressCalculationMode
                    == RentaZo.Controls.Application.UserSettings.ProgressCalculationMode.Segments)
                {
                    return DivisionInfo.SegmentStatistics.SegmentsAll.ToString();
                }

                if (RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.ProgressCalculationMode
                    == RentaZo.Controls.Application.UserSettings.ProgressCalculationMode.Words)
                {
                    if (RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.UseWeightedCounts)
                    {
                        if (DivisionInfo.AnalyzedSize.WeightedCounts.CountsAvailable)
                        {
                            float weightedWords = DivisionInfo.AnalyzedSize.WeightedCounts.Words;
                            return weightedWords.ToString("0");
                        }
                        else
                        {
                            return "?";
                        }
                    }
                    else
                    {
                        return DivisionInfo.SegmentStatistics.WordsAll.ToString();
                    }
                }

                // Reached for every mode other than Segments and Words, and uses the same weighted
                // or raw choice as the Words branch.
                if (RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.UseWeightedCounts)
                {
                    if (DivisionInfo.AnalyzedSize.WeightedCounts.CountsAvailable)
                    {
                        float weightedChars = DivisionInfo.AnalyzedSize.WeightedCounts.Chars;
                        return weightedChars.ToString("0");
                    }
                    else
                    {
                        return "?";
                    }
                }

                return DivisionInfo.SegmentStatistics.CharsAll.ToString();
            }
        }

        public override BitmapImage TranslatorAssignmentStatusImage
        {
            get
            {
                // Delegates to the shared helper with the Translator role; the Reviewer1 and
                // Reviewer2 status images below do the same with their roles.
                return this.getDivisionAssignmentStatusImage(DocumentUserRoles.Translator);
            }
        }

        public override string TranslatorName
        {
            get
            {
                return this.DivisionInfo.WorkflowInfo.TranslatorName;
            }
        }

        public override AssignableServerUser Translator
        {
            get
            {
                // Builds the combobox item from the division's translator id and name, or the
                // empty item when no translator is assigned.
                return this.getAssignableUserComboboxItem(DocumentUserRoles.Translator);
            }

            set
            {
                // Passes the currently assigned translator id as the old value, so
                // setUserAssignment can tell apart unassigning, a first assignment, a replacement
                // and reselecting the same user.
                this.setUserAssignment(
                    DocumentUserRoles.Translator,
                    this.DivisionInfo.WorkflowInfo.TranslatorId,
                    value);
            }
        }

        public override LowCostComboboxModesEnum TranslatorAssignmentMode
        {
            get
            {
                return this.getDivisionAssignmentComboboxMode(DocumentUserRoles.Translator);
            }
        }

        public override bool TranslatorDeadlineIsDisabled
        {
            get
            {
                // The deadline picker is disabled when no translator is assigned (there is no
                // deadline to edit) or when the row is locked.
                return !this.DivisionInfo.WorkflowInfo.TranslatorId.HasValue ||
                    this.IsLocked;
            }
        }

        public override DateTime? TranslatorDeadline
        {
            get
            {
                // A missing deadline stays null; otherwise the stored value is wrapped in a new
                // nullable.
                return this.DivisionInfo.WorkflowInfo.TranslatorDeadline == null ?
                    default(DateTime?) : new Nullable<DateTime>(this.DivisionInfo.WorkflowInfo.TranslatorDeadline.Value);
            }

            set
            {
                // A null from the picker is ignored, so a deadline can be changed here but never
                // cleared.
                if (!value.HasValue)
                    return;
                // Writes straight into the role's assignment entry, then raises the change
                // notification for that role only.
                this.DivisionInfo.WorkflowInfo.Assignments[DocumentUserRoles.Translator].Deadline = value.Value;
                this.OnAssignmentOrDeadlineChanged(DocumentUserRoles.Translator);
            }
        }

        public override BitmapImage Reviewer1AssignmentStatusImage
        {
            get
            {
                return this.getDivisionAssignmentStatusImage(DocumentUserRoles.Reviewer1);
            }
        }

        public override string Reviewer1Name
        {
            get
            {
                return this.DivisionInfo.WorkflowInfo.Reviewer1Name;
            }
        }

        public override AssignableServerUser Reviewer1
        {
            get
            {
                return this.getAssignableUserComboboxItem(DocumentUserRoles.Reviewer1);
            }

            set
            {
                this.setUserAssignment(
                    DocumentUserRoles.Reviewer1,
                    this.DivisionInfo.WorkflowInfo.Reviewer1Id,
                    value);
            }
        }

        public override LowCostComboboxModesEnum Reviewer1AssignmentMode
        {
            get
            {
                return this.getDivisionAssignmentComboboxMode(DocumentUserRoles.Reviewer1);
            }
        }

        public override bool Reviewer1DeadlineIsDisabled
        {
            get
            {
                return !this.DivisionInfo.WorkflowInfo.Reviewer1Id.HasValue ||
                    this.IsLocked;
            }
        }

        /// <summary>
        /// Mirrors the translator deadline: null reads as null, and null writes are ignored.
        /// </summary>
        public override DateTime? Reviewer1Deadline
        {
            get
            {
                return this.DivisionInfo.WorkflowInfo.Reviewer1Deadline == null ?
                    default(DateTime?) : new Nullable<DateTime>(this.DivisionInfo.WorkflowInfo.Reviewer1Deadline.Value);
            }

            set
            {
                if (!value.HasValue)
                    return;
                this.DivisionInfo.WorkflowInfo.Assignments[DocumentUserRoles.Reviewer1].Deadline = value.Value;
                this.OnAssignmentOrDeadlineChanged(DocumentUserRoles.Reviewer1);
            }
        }

        public override BitmapImage Reviewer2AssignmentStatusImage
        {
            get
            {
                return this.getDivisionAssignmentStatusImage(DocumentUserRoles.Reviewer2);
            }
        }

        public override string Reviewer2Name
        {
            get
            {
                return this.DivisionInfo.WorkflowInfo.Reviewer2Name;
            }
        }

        public override AssignableServerUser Reviewer2
        {
            get
            {
                return this.getAssignableUserComboboxItem(DocumentUserRoles.Reviewer2);
            }

            set
            {
                this.setUserAssignment(
                    DocumentUserRoles.Reviewer2,
                    this.DivisionInfo.WorkflowInfo.Reviewer2Id,
                    value);
            }
        }

        public override LowCostComboboxModesEnum Reviewer2AssignmentMode
        {
            get
            {
                return this.getDivisionAssignmentComboboxMode(DocumentUserRoles.Reviewer2);
            }
        }

        public override bool Reviewer2DeadlineIsDisabled
        {
            get
            {
                return !this.DivisionInfo.WorkflowInfo.Reviewer2Id.HasValue ||
                    this.IsLocked;
            }
        }

        /// <summary>
        /// Mirrors the translator deadline: null reads as null, and null writes are ignored.
        /// </summary>
        public override DateTime? Reviewer2Deadline
        {
            get
            {
                return this.DivisionInfo.WorkflowInfo.Reviewer2Deadline == null ?
                    default(DateTime?) : new Nullable<DateTime>(this.DivisionInfo.WorkflowInfo.Reviewer2Deadline.Value);
            }

            set
            {
                if (!value.HasValue)
                    return;
                this.DivisionInfo.WorkflowInfo.Assignments[DocumentUserRoles.Reviewer2].Deadline = value.Value;
                this.OnAssignmentOrDeadlineChanged(DocumentUserRoles.Reviewer2);
            }
        }

        /// <summary>
        /// Combines the deadline, the role and the division's current workflow status in the helper
        /// to pick the deadline's display state.
        /// </summary>
        public override DeadlineStatePack TranslatorDeadlineState 
        {
            get 
            {
                return TranslationsTabViewModelHelper.GetDeadlineState(
                    this.DivisionInfo.WorkflowInfo.TranslatorDeadline,
                    DocumentUserRoles.Translator,
                    this.DivisionInfo.WorkflowInfo.WorkflowStatus);
            }
        }

        public override DeadlineStatePack Reviewer1DeadlineState
        {
            get
            {
                return TranslationsTabViewModelHelper.GetDeadlineState(
                    this.DivisionInfo.WorkflowInfo.Reviewer1Deadline,
                    DocumentUserRoles.Reviewer1,
                    this.DivisionInfo.WorkflowInfo.WorkflowStatus);
            }
        }

        public override DeadlineStatePack Reviewer2DeadlineState
        {
            get
            {
                return TranslationsTabViewModelHelper.GetDeadlineState(
                    this.DivisionInfo.WorkflowInfo.Reviewer2Deadline,
                    DocumentUserRoles.Reviewer2,
                    this.DivisionInfo.WorkflowInfo.WorkflowStatus);
            }
        }

        public override string DocumentStatusTooltip
        {
            get
            {
                TranslationsTabViewModelHelper.LoadDocumentStatusImagesAndTooltips();
                return TranslationsTabViewModelHelper.DocumentStatusTooltips[this.DivisionInfo.SegmentStatistics.TranslationStatus];
            }
        }

        public override string WorkflowStatusTooltip
        {
            get
            {
                TranslationsTabViewModelHelper.LoadWorkflowStatusImagesAndTooltips();
                return TranslationsTabViewModelHelper.WorkflowStatusTooltips[this.DivisionInfo.WorkflowInfo.WorkflowStatus];
            }
        }

        public override string DocumentSizeTooltip
        {
            get
            {
                if (RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.ProgressCalculationMode
                    == RentaZo.Controls.Application.UserSettings.ProgressCalculationMode.Segments)
                {
                    // Follows the same branch structure as DocumentSize; the raw count or weighted
                    // float is passed into a localized format string, and "?" replaces the
                    // weighted number when counts are not available.
                    return string.Format(
                        RentaZoResourceManager.Instance.GetTrickyString("SegmentNumber.DocumentDivision.Tooltip"),
                        this.DivisionInfo.SegmentStatistics.SegmentsAll);
                }

                if (RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.ProgressCalculationMode
                    == RentaZo.Controls.Application.UserSettings.ProgressCalculationMode.Words)
                {
                    if (RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.UseWeightedCounts)
                    {
                        if (DivisionInfo.AnalyzedSize.WeightedCounts.CountsAvailable)
                        {
                            return string.Format(
                                RentaZoResourceManager.Instance.GetTrickyString("WeightedWordNumber.DocumentDivision.Tooltip"),
                                this.DivisionInfo.AnalyzedSize.WeightedCounts.Words);
                        }
                        else
                        {
                            return string.Format(
                                RentaZoResourceManager.Instance.GetTrickyString("WeightedWordNumber.DocumentDivision.Tooltip"),
                                "?");
                        }
                    }
                    else
                    {
                        return string.Format(
                            RentaZoResourceManager.Instance.GetTrickyString("WordNumber.DocumentDivision.Tooltip"),
                            this.DivisionInfo.SegmentStatistics.WordsAll);
                    }
                }

                // As in DocumentSize, reached for every mode other than Segments and Words, so it
                // covers the character counts.
                if (RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.UseWeightedCounts)
                {
                    if (DivisionInfo.AnalyzedSize.WeightedCounts.CountsAvailable)
                    {
                        return string.Format(
                            RentaZoResourceManager.Instance.GetTrickyString("WeightedCharacterNumber.DocumentDivision.Tooltip"),
                            this.DivisionInfo.AnalyzedSize.WeightedCounts.Chars);
                    }
                    else
                    {
                        return string.Format(
                            RentaZoResourceManager.Instance.GetTrickyString("WeightedCharacterNumber.DocumentDivision.Tooltip"),
                            "?");
                    }
                }

                return string.Format(
                    RentaZoResourceManager.Instance.GetTrickyString("CharacterNumber.DocumentDivision.Tooltip"),
                    this.DivisionInfo.SegmentStatistics.CharsAll);
            }
        }

        public override string TranslatorAssignmentStatusTooltip
        {
            get
            {
                return this.getDivisionAssignmentStatusTooltip(DocumentUserRoles.Translator);
            }
        }

        public override string Reviewer1AssignmentStatusTooltip
        {
            get
            {
                return this.getDivisionAssignmentStatusTooltip(DocumentUserRoles.Reviewer1);
            }
        }

        public override string Reviewer2AssignmentStatusTooltip
        {
            get
            {
                return this.getDivisionAssignmentStatusTooltip(DocumentUserRoles.Reviewer2);
            }
        }

        /// <summary>
        /// The segment, word and character counts used by the base class all come from this
        /// division's segment statistics, not from the whole document.
        /// </summary>
        protected override int GetSegmentNumber()
        {
            return this.DivisionInfo.SegmentStatistics.SegmentsAll;
        }

        protected override int GetWordNumber()
        {
            return this.DivisionInfo.SegmentStatistics.WordsAll;
        }

        protected override int GetCharacterNumber()
        {
            return this.DivisionInfo.SegmentStatistics.CharsAll;
        }

        public override WeightedCountsAccumulator GetWeightedCounts()
        {
            // Starts from an empty accumulator and adds only this division's analyzed size, so the
            // result covers this range; callers summing several rows get totals per division.
            WeightedCountsAccumulator wordRateCounts = new WeightedCountsAccumulator();
            wordRateCounts += this.DivisionInfo.AnalyzedSize;
            return wordRateCounts;
        }

        public override void GetProgressValues(out int trCompletedItems, out int trTotalItems, out int r1CompletedItems, out int r1TotalItems, out int r2CompletedItems, out int r2TotalItems, out bool hasTrAssigned, out bool hasR1Assigned, out bool hasR2Assigned)
        {
            // Each role counts as assigned only when its user id is present; the completed and
            // total counts come from the division's segment statistics via the shared helper.
            hasTrAssigned = this.DivisionInfo.WorkflowInfo.TranslatorId.HasValue;
            hasR1Assigned = this.DivisionInfo.WorkflowInfo.Reviewer1Id.HasValue;
            hasR2Assigned = this.DivisionInfo.WorkflowInfo.Reviewer2Id.HasValue;


            TranslationsTabViewModelHelper.GetProgressValuesCore(
                this.DivisionInfo.SegmentStatistics,
                out trCompletedItems, out trTotalItems,
                out r1CompletedItems, out r1TotalItems,
                out r2CompletedItems, out r2TotalItems);
                                }

        /// <summary>
        /// Picks how the assignment combobox behaves: a locked row is view-only; when the role
        /// holds the multiple-users sentinel guid the user can keep it but is not offered unassign;
        /// in every other case, including an empty assignment, unassign is offered.
        /// </summary>
        private LowCostComboboxModesEnum getDivisionAssignmentComboboxMode(ushort role)
        {
            if (this.IsLocked)
            {
                return LowCostComboboxModesEnum.View;
            }

            if (this.DivisionInfo.WorkflowInfo.Assignments[role].AssignedUserGuid.HasValue)
            {
                if (this.DivisionInfo.WorkflowInfo.Assignments[role].AssignedUserGuid.Value.Equals(
                    ServerProjectTranslationDocInfo2.MultipleUserGuid))
                {
                    return LowCostComboboxModesEnum.NoChange;
                }
            }

            return LowCostComboboxModesEnum.NoChangeWithUnassign;
        }

        /// <summary>
        /// Maps a role to its combobox item from the division's workflow info; any role other than
        /// the three handled throws ApplicationException.
        /// </summary>
        private AssignableServerUser getAssignableUserComboboxItem(ushort role)
        {
            switch (role)
            {
                case DocumentUserRoles.Translator:
                    if (this.DivisionInfo.WorkflowInfo.TranslatorId.HasValue)
                    {
                        return new AssignableServerUser(this.DivisionInfo.WorkflowInfo.TranslatorId.Value, this.DivisionInfo.WorkflowInfo.TranslatorName);
                    }
                    
                    return AssignableServerUser.CreateEmptyItem();

                case DocumentUserRoles.Reviewer1:
                    if (this.DivisionInfo.WorkflowInfo.Reviewer1Id.HasValue)
                    {
                        return new AssignableServerUser(this.DivisionInfo.WorkflowInfo.Reviewer1Id.Value, this.DivisionInfo.WorkflowInfo.Reviewer1Name);
                    }

                    return AssignableServerUser.CreateEmptyItem();

                case DocumentUserRoles.Reviewer2:
                    if (this.DivisionInfo.WorkflowInfo.Reviewer2Id.HasValue)
                    {
                        return new AssignableServerUser(this.DivisionInfo.WorkflowInfo.Reviewer2Id.Value, this.DivisionInfo.WorkflowInfo.Reviewer2Name);
                    }

                    return AssignableServerUser.CreateEmptyItem();
            }

            throw new ApplicationException("Unexpected case.");
        }

        /// <summary>
        /// Applies a combobox choice for one role. An empty guid means unassign, and only replaces
        /// the entry with NoUserAssignmentInfo if someone was assigned before. The add-new item
        /// opens the add-people command and changes nothing. Otherwise the choice may be rejected
        /// by the same-user check or by the config selector; if it passes, a first assignment
        /// creates a new entry, while a different user replaces the user but keeps the deadline.
        /// Notifications are raised only when the assignment actually changes.
        /// </summary>
        private void setUserAssignment(ushort role, Guid? oldUserGuid, AssignableServerUser newUser)
        {
            if (newUser == null)
            {
                // This means that there was no .other items, and no change is needed.
                return;
            }

            if (newUser.UserGuid.Equals(System.Guid.Empty))
            {
                if (oldUserGuid.HasValue)
                {
                    this.DivisionInfo.WorkflowInfo.Assignments[role] = new NoUserAssignmentInfo() { RoleId = role };
                    this.OnAssignmentOrDeadlineChanged(role);
                }
            }
            else
            {
                // Returns right after opening the add-people command, so the placeholder item is
                // never stored as an assignment.
                if (AssignableServerUser.IsAddNewItem(newUser))
                {
                    this.commandHandler.HandleAddPeople();
                    return;
                }

                // check if user is assigned to this document any other role, but in the same range
                if (!(RentaZo.Security.ClientSessionManager.Instance).IsServerVersionMinimum(new RentaZoVersion(7, 5, 50),
                                                                (this.projectDocument.ServerURLForServerProject)))
                {
                    if (!oldUserGuid.HasValue || !oldUserGuid.Value.Equals(newUser.UserGuid))
                    {
                        foreach (var division in this.DocInfo.Divisions)
                        {
                            // Scans every division, this one included, but only assignments for
                            // roles other than the one being set.
                            foreach (var assignment in division.WorkflowInfo.Assignments.Where(a => a.RoleId != role))
                            {
                                // Only single-user assignments are compared; entries of other
                                // types, such as NoUserAssignmentInfo, are skipped.
                                if (assignment is SingleUserRoleAssignmentDetailsInfo)
                                {
                                    if ((assignment as SingleUserRoleAssignmentDetailsInfo).AssignedUserGuid.Value.Equals(newUser.UserGuid))
                                    {
                                        var errorMessage = RentaZoResourceManager.Instance.GetString("ServerProject.SameUserInMultipleRolesInDifferentRanges.Message");

                                        System.Windows.Forms.MessageBox.Show(this.projectDocument.DocumentControl.ParentForm, errorMessage, AppDefines.AppName,
                                            System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                        // Returning here leaves the assignment untouched and
                                        // raises no change notification.
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }

                Guid? icrConfigId;
                // A false result from the selector cancels the whole change before any assignment
                // is written.
                if (!TryGetIcrConfigFromSelector(this.projectDocument, newUser, role, out icrConfigId))
                {
                    return;
                }

                // With no previous user a new single-user entry is created, and its deadline
                // starts at the current UTC time.
                if (!oldUserGuid.HasValue)
                {
                    this.DivisionInfo.WorkflowInfo.Assignments[role] = new SingleUserRoleAssignmentDetailsInfo()
                    {
                        Deadline = DateTime.UtcNow,
                        RoleId = role,
                        User = new UserHeaderInfo()
                        {
                            UserGuid = newUser.UserGuid,
                            UserName = newUser.UserName
                        }
                    };
                    this.OnAssignmentOrDeadlineChanged(role);
                }
                else
                {
                    // When the same user is reselected nothing is replaced and no notification is
                    // raised, but the config id below is still written.
                    if (!oldUserGuid.Value.Equals(newUser.UserGuid))
                    {
                        (this.DivisionInfo.WorkflowInfo.Assignments[role] as SingleUserRoleAssignmentDetailsInfo).Deadline =
                            DateTime.SpecifyKind((this.DivisionInfo.WorkflowInfo.Assignments[role] as SingleUserRoleAssignmentDetailsInfo).Deadline, DateTimeKind.Utc);

                        (this.DivisionInfo.WorkflowInfo.Assignments[role] as SingleUserRoleAssignmentDetailsInfo).User = new UserHeaderInfo()
                        {
                            UserGuid = newUser.UserGuid,
                            UserName = newUser.UserName
                        };

                        this.OnAssignmentOrDeadlineChanged(role);
                    }
                }

                // Runs for a first assignment, a replacement and a reselected same user, so
                // choosing the same user can still update the config id.
                this.DivisionInfo.WorkflowInfo.Assignments[role].IcrConfigId = icrConfigId;
            }
        }

        /// <summary>
        /// Both helpers pass this division's assignment collection to the shared base logic instead
        /// of the document's.
        /// </summary>
        private BitmapImage getDivisionAssignmentStatusImage(ushort role)
        {
            return this.GetAssignmentStatusImage(
                role, this.DivisionInfo.WorkflowInfo.Assignments);
        }

        private string getDivisionAssignmentStatusTooltip(ushort role)
        {
            return this.GetAssignmentStatusTooltip(
                role, this.DivisionInfo.WorkflowInfo.Assignments);
        }

        public override string SortableName
        {
            get 
            {
                // Pads the first row index to ten digits so divisions sort by position within
                // their document: index 42 gives "Name-0000000042", which sorts before index 100
                // ("Name-0000000100"), while unpadded "Name-100" would sort before "Name-42" as
                // text. The name part is the qualified or short document name depending on
                // ShowFullPath.
                return string.Format("{0}-{1:0000000000}", this.ShowFullPath ? this.DocInfo.QualifiedName : this.DocInfo.Name, this.DivisionInfo.DynamicInfo.FirstRowIndex);
            }
        }

        public override ushort SortableDocumentStatus
        {
            get 
            {
                return this.DivisionInfo.SegmentStatistics.TranslationStatus;
            }
        }
        
        public override ushort SortableWorkflowStatus
        {
            get 
            {
                return this.DivisionInfo.WorkflowInfo.WorkflowStatus;
            }
        }
        
        /// <summary>
        /// Constant for every division, so sorting by version does not order division rows among
        /// themselves.
        /// </summary>
        public override double SortableVersion
        {
            get
            {
                return 0;
            }
        }
        
        public override string SortableTranslator
        {
            get 
            {
                // A null name becomes an empty string so the name can be compared as text.
                return this.DivisionInfo.WorkflowInfo.TranslatorName ?? string.Empty;
            }
        }
        
        public override DateTime SortableTranslatorDeadline
        {
            get 
            {
                // A missing deadline maps to DateTime.MinValue, which places unset deadlines first
                // in ascending order; the reviewer deadlines below do the same.
                if( this.DivisionInfo.WorkflowInfo.TranslatorDeadline == null )
                {
                    return DateTime.MinValue;
                }
                return this.DivisionInfo.WorkflowInfo.TranslatorDeadline.Value;
            }
        }

        public override string SortableReviewer1
        {
            get 
            {
                return this.DivisionInfo.WorkflowInfo.Reviewer1Name ?? string.Empty;
            }
        }
        
        public override DateTime SortableReviewer1Deadline
        {
            get 
            {
                if( this.DivisionInfo.WorkflowInfo.Reviewer1Deadline == null )
                {
                    return DateTime.MinValue;
                }
                return this.DivisionInfo.WorkflowInfo.Reviewer1Deadline.Value;
            }
        }

        public override string SortableReviewer2
        {
            get 
            {
                return this.DivisionInfo.WorkflowInfo.Reviewer2Name ?? string.Empty;
            }
        }
        
        public override DateTime SortableReviewer2Deadline
        {
            get 
            {
                if( this.DivisionInfo.WorkflowInfo.Reviewer2Deadline == null )
                {
                    return DateTime.MinValue;
                }
                return this.DivisionInfo.WorkflowInfo.Reviewer2Deadline.Value;
            }
        }
        
        public override bool SortableHasEmbeddedObjects
        {
            get
            {
                return false;
            }
        }
        
        public override bool SortableFullyAssigned
        {
            get
            {
                // True only when no assignment is a NoUserAssignmentInfo; an empty assignment
                // collection also yields true, since All over no items is true.
                return this.DivisionInfo.WorkflowInfo.Assignments.All(a => !(a is NoUserAssignmentInfo));
            }
        }
        
        /// <summary>
        /// A division row never reports itself as embedded, as a whole document, or as sliced.
        /// </summary>
        public override bool IsEmbedded
        {
            get
            {
                return false;
            }
        }
        
        public override bool IsDocument
        {
            get
            {
                return false;
            }
        }
        
        public override bool IsSliced
        {
            get
            {
                return false;
            }
        }
        
        public override bool IsUnassigned
        {
            get
            {
                // True only when none of the three roles has a user id; one assigned role is
                // enough to make it false.
                return
                    !this.DivisionInfo.WorkflowInfo.TranslatorId.HasValue
                    && !this.DivisionInfo.WorkflowInfo.Reviewer1Id.HasValue
                    && !this.DivisionInfo.WorkflowInfo.Reviewer2Id.HasValue;
            }
        }

        /// <summary>
        /// Raw sizes come from segment statistics; the weighted sizes below come from the analyzed
        /// size instead.
        /// </summary>
        public override int SizeInSegments
        {
            get
            {
                return this.DivisionInfo.SegmentStatistics.SegmentsAll;
            }
        }

        public override int SizeInWords
        {
            get
            {
                return this.DivisionInfo.SegmentStatistics.WordsAll;
            }
        }

        public override int SizeInWeightedWords
        {
            get
            {
                // -1 marks weighted counts as unavailable, in place of the "?" used by the display
                // strings.
                if (!this.DivisionInfo.AnalyzedSize.WeightedCounts.CountsAvailable)
                {
                    return -1;
                }

                // Rounds half away from zero before truncating to int, so 12.5 weighted words
                // become 13 and 12.4 become 12.
                return (int)Math.Round(this.DivisionInfo.AnalyzedSize.WeightedCounts.Words, MidpointRounding.AwayFromZero);
            }
        }

        public override int SizeInCharacters
        {
            get
            {
                return this.DivisionInfo.SegmentStatistics.CharsAll;
            }
        }

        public override int SizeInWeightedCharacters
        {
            get
            {
                // Same convention as SizeInWeightedWords: -1 when counts are unavailable,
                // otherwise the weighted character count rounded half away from zero.
                if (!this.DivisionInfo.AnalyzedSize.WeightedCounts.CountsAvailable)
                {
                    return -1;
                }

                return (int)Math.Round(this.DivisionInfo.AnalyzedSize.WeightedCounts.Chars, MidpointRounding.AwayFromZero);
            }
        }
    }
}
