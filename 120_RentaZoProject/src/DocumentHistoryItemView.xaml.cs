/*
 * Turns one document-history entry into formatted text for a WPF view: a user control that only
 * loads its XAML, plus a one-way value converter that builds that text. The converter reads the
 * entry's item type, casts its details object to the matching details class and appends pairs of a
 * plain localized label and a bold value to a Paragraph. Labels come from the
 * RentaZoResourceManager singleton through GetTrickyString, and user or group names come from the
 * view model's GetUserName. The converter returns only the paragraph's inline collection, and
 * converting back is not supported.
 */
using RentaZo.Networking.Common.ServerProject;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace RentaZo.Project
{
    /// <summary>
    /// Interaction logic for DocumentHistoryItemView.xaml
    /// </summary>
    [RentaZo.Utils.Gui.NonLocalized]
    internal partial class DocumentHistoryItemView : UserControl
    {
        /// <summary>
        /// Builds the control; all layout and bindings come from the XAML.
        /// </summary>
        public DocumentHistoryItemView()
        {
            // Loads the markup, so any named elements from the XAML stay null until this call
            // returns.
            this.InitializeComponent();
        }
    }

    /// <summary>
    /// Maps a DocumentHistoryItemViewModel to an inline collection of Run and Bold elements that
    /// describe the entry's details. It is meant for one-way bindings because ConvertBack always
    /// throws.
    /// </summary>
    internal class DocumentHistoryDetailsConverter : IValueConverter
    {
        /// <summary>
        /// Gives each item type its own details class and its own label layout. For every type, the
        /// Details object must be of the class matching ItemType: the 'as' casts give null on a
        /// mismatch, and the first member access then throws. Any ItemType without a case falls
        /// through the switch and returns an empty collection.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // In the designer no real view model or resources are present, so this returns an
            // empty Paragraph and does not touch the resource manager.
            if (DesignerProperties.GetIsInDesignMode(new System.Windows.DependencyObject()))
                return new Paragraph();

            // Null fails the 'is' test too, so both null and values of other types raise
            // ArgumentException instead of producing empty text.
            if (!(value is DocumentHistoryItemViewModel))
                throw new ArgumentException();
            DocumentHistoryItemViewModel viewModel = (value as DocumentHistoryItemViewModel);

            // The Paragraph only serves as a container to collect the inlines. Only its Inlines
            // collection is returned at the end.
            Paragraph ret = new Paragraph();
            // The localized label texts below are all fetched through this one instance, so their
            // wording depends on its current culture.
            RentaZo.Common.RentaZoResourceManager mrm = RentaZo.Common.RentaZoResourceManager.Instance;

            // Each case follows the same layout: a label Run ending in a space, then the value in
            // Bold, with later pairs opening with ", ". For example, a deadline change renders as
            // "<Role label> **role**, <New deadline label> **local time**".
            switch (viewModel.ItemType)
            {
                case DocumentHistoryItemType.AssignmentChange:
                    {
                        AssignmentChangeHistoryDetails details = viewModel.Details as AssignmentChangeHistoryDetails;

                        // RoleToString turns the numeric RoleId into the display name for the
                        // role.
                        ret.Inlines.Add(new Run(mrm.GetTrickyString("DocHistory.Details.Role") + " ")); ret.Inlines.Add(new Bold(new Run(DocumentUserRoles.RoleToString(details.RoleId))));
                        // A null NewUserGuid marks an assignment that was cleared, so fixed "no
                        // user" and "no deadline" texts are shown instead of looking anything up.
                        if (details.NewUserGuid == null)
                        {
                            ret.Inlines.Add(new Run(", " + mrm.GetTrickyString("DocHistory.Details.NewUser") + " ")); ret.Inlines.Add(new Bold(new Run(mrm.GetTrickyString("DocHistory.Details.NoUser"))));
                            ret.Inlines.Add(new Run(", " + mrm.GetTrickyString("DocHistory.Details.Deadline") + " ")); ret.Inlines.Add(new Bold(new Run(mrm.GetTrickyString("DocHistory.Details.NoDeadline"))));
                        }
                        else
                        {
                            // When a user is set, the code expects Deadline to hold a value: the
                            // cast to DateTime on the next line throws if it does not.
                            ret.Inlines.Add(new Run(", " + mrm.GetTrickyString("DocHistory.Details.NewUser") + " ")); ret.Inlines.Add(new Bold(new Run(viewModel.GetUserName(details.NewUserGuid))));
                            // Stored deadlines are turned to local time and then formatted with
                            // DateTime.ToString(), which follows the current culture's format.
                            ret.Inlines.Add(new Run(", " + mrm.GetTrickyString("DocHistory.Details.Deadline") + " ")); ret.Inlines.Add(new Bold(new Run(((DateTime)details.Deadline).ToLocalTime().ToString())));
                        }
                        break;
                    }
                case DocumentHistoryItemType.DeadlineChange:
                    {
                        // Unlike the assignment case, NewDeadline is used directly, with no null
                        // check.
                        DeadlineChangeHistoryDetails details = viewModel.Details as DeadlineChangeHistoryDetails;
                        ret.Inlines.Add(new Run(mrm.GetTrickyString("DocHistory.Details.Role") + " ")); ret.Inlines.Add(new Bold(new Run(DocumentUserRoles.RoleToString(details.RoleId))));
                        ret.Inlines.Add(new Run(", " + mrm.GetTrickyString("DocHistory.Details.NewDeadline") + " ")); ret.Inlines.Add(new Bold(new Run(details.NewDeadline.ToLocalTime().ToString())));
                        break;
                    }
                case DocumentHistoryItemType.DocumentDeliver:
                    {
                        DocumentDeliverHistoryDetails details = viewModel.Details as DocumentDeliverHistoryDetails;
                        // Deliver and return entries show only the new workflow status, made
                        // readable by WorkflowStatusToString.
                        ret.Inlines.Add(new Run(mrm.GetTrickyString("DocHistory.Details.NewWorkflowStatus") + " ")); ret.Inlines.Add(new Bold(new Run(WorkflowStatusHelper.WorkflowStatusToString(details.NewWorkflowStatus))));
                        break;
                    }
                case DocumentHistoryItemType.DocumentReturn:
                    {
                        DocumentReturnHistoryDetails details = viewModel.Details as DocumentReturnHistoryDetails;
                        ret.Inlines.Add(new Run(mrm.GetTrickyString("DocHistory.Details.NewWorkflowStatus") + " ")); ret.Inlines.Add(new Bold(new Run(WorkflowStatusHelper.WorkflowStatusToString(details.NewWorkflowStatus))));
                        break;
                    }
                case DocumentHistoryItemType.WorkflowStatusChange:
                    {
                        WorkflowStatusChangeHistoryDetails details = viewModel.Details as WorkflowStatusChangeHistoryDetails;
                        // Shows both statuses in old-then-new order, separated by a comma.
                        ret.Inlines.Add(new Run(mrm.GetTrickyString("DocHistory.Details.OldWorkflowStatus") + " ")); ret.Inlines.Add(new Bold(new Run(WorkflowStatusHelper.WorkflowStatusToString(details.OldWorkflowStatus))));
                        ret.Inlines.Add(new Run(", " + mrm.GetTrickyString("DocHistory.Details.NewWorkflowStatus") + " ")); ret.Inlines.Add(new Bold(new Run(WorkflowStatusHelper.WorkflowStatusToString(details.NewWorkflowStatus))));
                        break;
                    }
                case DocumentHistoryItemType.FirstAcceptAssign:
                    {
                        FirstAcceptAssignHistoryDetails details = viewModel.Details as FirstAcceptAssignHistoryDetails;
                        // Every user GUID is resolved to a name in list order and joined with ",
                        // ". For example, two GUIDs give "NameA, NameB". An empty list leaves an
                        // empty bold value after the Users label.
                        List<string> userNames = new List<string>();
                        foreach (Guid userGuid in details.UserGuids)
                            userNames.Add(viewModel.GetUserName(userGuid));

                        ret.Inlines.Add(new Run(mrm.GetTrickyString("DocHistory.Details.Role") + " ")); ret.Inlines.Add(new Bold(new Run(DocumentUserRoles.RoleToString(details.RoleId))));
                        ret.Inlines.Add(new Run(", " + mrm.GetTrickyString("DocHistory.Details.Users") + " ")); ret.Inlines.Add(new Bold(new Run(string.Join(", ", userNames.ToArray()))));
                        break;
                    }
                case DocumentHistoryItemType.FirstAcceptDecline:
                    {
                        FirstAcceptDeclineHistoryDetails details = viewModel.Details as FirstAcceptDeclineHistoryDetails;
                        // When FirstAcceptFailed is false, this item type adds nothing and the
                        // result is an empty collection.
                        if (details.FirstAcceptFailed)
                            ret.Inlines.Add(new Run(mrm.GetTrickyString("DocHistory.Details.FirstAcceptFailed")));
                        break;
                    }
                case DocumentHistoryItemType.FirstAcceptFailed:
                    {
                        FirstAcceptFailedHistoryDetails details = viewModel.Details as FirstAcceptFailedHistoryDetails;
                        ret.Inlines.Add(new Run(mrm.GetTrickyString("DocHistory.Details.Role") + " ")); ret.Inlines.Add(new Bold(new Run(DocumentUserRoles.RoleToString(details.RoleId))));
                        // The deadline is labelled as a past value ("DeadlineWas"), made local
                        // like the others.
                        ret.Inlines.Add(new Run(", " + mrm.GetTrickyString("DocHistory.Details.DeadlineWas") + " ")); ret.Inlines.Add(new Bold(new Run(details.Deadline.ToLocalTime().ToString())));
                        break;
                    }
                case DocumentHistoryItemType.GroupSourcingAssign:
                    {
                        GroupSourcingAssignHistoryDetails details = viewModel.Details as GroupSourcingAssignHistoryDetails;
                        // Builds the user list the same way as the first-accept assignment case
                        // above.
                        List<string> userNames = new List<string>();
                        foreach (Guid userGuid in details.UserGuids)
                            userNames.Add(viewModel.GetUserName(userGuid));

                        ret.Inlines.Add(new Run(mrm.GetTrickyString("DocHistory.Details.Role") + " ")); ret.Inlines.Add(new Bold(new Run(DocumentUserRoles.RoleToString(details.RoleId))));
                        ret.Inlines.Add(new Run(", " + mrm.GetTrickyString("DocHistory.Details.Users") + " ")); ret.Inlines.Add(new Bold(new Run(string.Join(", ", userNames.ToArray()))));
                        break;
                    }
                case DocumentHistoryItemType.GroupSourcingDocumentDeliver:
                    {
                        GroupSourcingDocumentDeliverHistoryDetails details = viewModel.Details as GroupSourcingDocumentDeliverHistoryDetails;

                        // The flag picks between a finished and a not-finished label. Either way
                        // the bold role name follows, with no comma between them.
                        if (details.DocumentComplete)
                            ret.Inlines.Add(new Run(mrm.GetTrickyString("DocHistory.Details.GroupSourcingDocumentDeliver.Finished") + " "));
                        else
                            ret.Inlines.Add(new Run(mrm.GetTrickyString("DocHistory.Details.GroupSourcingDocumentDeliver.NotFinished") + " "));

                        ret.Inlines.Add(new Bold(new Run(DocumentUserRoles.RoleToString(details.RoleId))));
                        break;
                    }
                case DocumentHistoryItemType.SubvendorAssign:
                    {
                        SubvendorAssignHistoryDetails details = viewModel.Details as SubvendorAssignHistoryDetails;

                        // When RoleId equals 127 the role pair and its trailing ", " are left out,
                        // so the text starts with the group-name label.
                        if (details.RoleId != 127)
                        {
                            ret.Inlines.Add(new Run(mrm.GetTrickyString("DocHistory.Details.Role") + " ")); ret.Inlines.Add(new Bold(new Run(DocumentUserRoles.RoleToString(details.RoleId)))); ret.Inlines.Add(new Run(", "));
                        }
                        // The subvendor group's GUID is resolved through the same GetUserName
                        // lookup as individual users.
                        ret.Inlines.Add(new Run(mrm.GetTrickyString("DocHistory.Details.SubvendorGroupName") + " ")); ret.Inlines.Add(new Bold(new Run(viewModel.GetUserName(details.SubVendorGroupGuid))));
                        ret.Inlines.Add(new Run(", " + mrm.GetTrickyString("DocHistory.Details.Deadline") + " ")); ret.Inlines.Add(new Bold(new Run(details.Deadline.ToLocalTime().ToString())));
                        break;
                    }
                case DocumentHistoryItemType.SubvendorAssignDeadlineChange:
                    {
                        SubvendorAssignDeadlineChangeHistoryDetails details = viewModel.Details as SubvendorAssignDeadlineChangeHistoryDetails;

                        // Uses the same 127 check as subvendor assignment to decide whether the
                        // role prefix appears.
                        if (details.RoleId != 127)
                        {
                            ret.Inlines.Add(new Run(mrm.GetTrickyString("DocHistory.Details.Role") + " ")); ret.Inlines.Add(new Bold(new Run(DocumentUserRoles.RoleToString(details.RoleId)))); ret.Inlines.Add(new Run(", "));
                        }
                        ret.Inlines.Add(new Run(mrm.GetTrickyString("DocHistory.Details.NewDeadline") + " ")); ret.Inlines.Add(new Bold(new Run(details.Deadline.ToLocalTime().ToString())));
                        break;
                    }
                case DocumentHistoryItemType.DocumentSlicing:
                    {
                        DocumentSlicingHistoryDetails details = viewModel.Details as DocumentSlicingHistoryDetails;
                        // The resource string serves as a composite format pattern, with
                        // NumberOfParts as its only argument, so the count sits wherever the
                        // localized text places it.
                        ret.Inlines.Add(new Run(string.Format(mrm.GetTrickyString("DocHistory.Details.DocumentSlices"), details.NumberOfParts)));
                        break;
                    }
                case DocumentHistoryItemType.DocumentBilingualImport:
                    {
                        DocumentBilingualImportHistoryDetails details = viewModel.Details as DocumentBilingualImportHistoryDetails;
                        // BilingualFormat is shown as stored, without a lookup or localization.
                        ret.Inlines.Add(new Run(mrm.GetTrickyString("DocHistory.Details.BilingualFormat") + " ")); ret.Inlines.Add(new Bold(new Run(details.BilingualFormat)));
                        break;
                    }
                case DocumentHistoryItemType.DocumentXTranslation:
                    {
                        DocumentXTranslationHistoryDetails details = viewModel.Details as DocumentXTranslationHistoryDetails;
                        ret.Inlines.Add(new Run(mrm.GetTrickyString("DocHistory.Details.DocumentXTranslation.Scenario") + " "));
                        // A single flag picks between the two scenario texts, and the scenario
                        // name is bold.
                        if (details.MidProjectUpdate)
                            ret.Inlines.Add(new Bold(new Run(mrm.GetTrickyString("DocHistory.Details.DocumentXTranslation.Scenario.MidProjectUpdate"))));
                        else
                            ret.Inlines.Add(new Bold(new Run(mrm.GetTrickyString("DocHistory.Details.DocumentXTranslation.Scenario.NewRevision"))));
                        break;
                    }
                case DocumentHistoryItemType.DocumentRowsLocked:
                    {
                        DocumentRowsLockedHistoryDetails details = viewModel.Details as DocumentRowsLockedHistoryDetails;
                        ret.Inlines.Add(new Run(mrm.GetTrickyString("DocHistory.Details.DocumentRowsLocked.Action") + " "));
                        // LockSegments picks both the bold verb and the following "segments
                        // locked/unlocked" phrase, so the two always agree.
                        if (details.LockSegments)
                        {
                            ret.Inlines.Add(new Bold(new Run(mrm.GetTrickyString("DocHistory.Details.DocumentRowsLocked.Action.Lock") + " ")));
                            ret.Inlines.Add(new Run(mrm.GetTrickyString("DocHistory.Details.DocumentRowsLocked.SemgentsLocked") + " "));
                        }
                        else
                        {
                            ret.Inlines.Add(new Bold(new Run(mrm.GetTrickyString("DocHistory.Details.DocumentRowsLocked.Action.Unlock") + " ")));
                            ret.Inlines.Add(new Run(mrm.GetTrickyString("DocHistory.Details.DocumentRowsLocked.SemgentsUnlocked") + " "));
                        }
                        
                        // The scope is picked in priority order: LockAllRows wins over
                        // LockRowsInDifferentLang, and the six separate flags are read only when
                        // neither is set.
                        if (details.LockAllRows)
                        {
                            ret.Inlines.Add(new Bold(new Run(mrm.GetTrickyString("DocHistory.Details.DocumentRowsLocked.SemgentsLocekdUnlocked.All"))));
                        }
                        else if (details.LockRowsInDifferentLang)
                        {
                            ret.Inlines.Add(new Bold(new Run(mrm.GetTrickyString("DocHistory.Details.DocumentRowsLocked.SemgentsLocekdUnlocked.RowsInDifferentLang"))));
                        }
                        else
                        {
                            // Every set flag adds its label in a fixed order. For example,
                            // LockConfirmed and LockRepetitions give "Confirmed, Repetitions" in
                            // their localized forms. With no flags set, the bold value is an empty
                            // string.
                            List<string> changes = new List<string>();
                            if (details.LockConfirmed)
                            {
                                changes.Add(mrm.GetTrickyString("DocHistory.Details.DocumentRowsLocked.SemgentsLocekdUnlocked.Confirmed"));
                            }
                            if (details.LockReviewer1Confirmed)
                            {
                                changes.Add(mrm.GetTrickyString("DocHistory.Details.DocumentRowsLocked.SemgentsLocekdUnlocked.Reviewer1Confirmed"));
                            }
                            if (details.LockProofread)
                            {
                                changes.Add(mrm.GetTrickyString("DocHistory.Details.DocumentRowsLocked.SemgentsLocekdUnlocked.Proofread"));
                            }
                            if (details.LockRepetitions)
                            {
                                changes.Add(mrm.GetTrickyString("DocHistory.Details.DocumentRowsLocked.SemgentsLocekdUnlocked.Repetitions"));
                            }
                            if (details.LockNonRepetitions)
                            {
                                changes.Add(mrm.GetTrickyString("DocHistory.Details.DocumentRowsLocked.SemgentsLocekdUnlocked.NonRepetitions"));
                            }
                            if (details.LockPreTranslated)
                            {
                                changes.Add(mrm.GetTrickyString("DocHistory.Details.DocumentRowsLocked.SemgentsLocekdUnlocked.PreTranslated"));
                            }
                            ret.Inlines.Add(new Bold(new Run(string.Join(", ", changes.ToArray()))));
                        }
                        break;
                    }
                case DocumentHistoryItemType.DocumentSnapshotCreated:
                    {
                        DocumentSnapshotCreatedHistoryDetails details = viewModel.Details as DocumentSnapshotCreatedHistoryDetails;
                        ret.Inlines.Add(new Run(mrm.GetTrickyString("DocHistory.Details.DocumentSnapshotCreated.MinorVersion") + " "));
                        // The minor version is converted to text and then put into a localized
                        // format pattern for display.
                        ret.Inlines.Add(new Bold(new Run(string.Format(mrm.GetTrickyString("DocHistory.Details.DocumentSnapshotCreated.MinorVersionValue"), details.MinorVersion.ToString()))));
                        break;
                    }
                case DocumentHistoryItemType.WorkingTMsDeleted:
                    {
                        WorkingTMsDeletedHistoryDetails details = viewModel.Details as WorkingTMsDeletedHistoryDetails;
                        ret.Inlines.Add(new Run(mrm.GetTrickyString("DocHistory.Details.WorkingTMsDeleted") + " "));
                        // The deleted memory names are joined with ", " in their stored order.
                        ret.Inlines.Add(new Bold(new Run(string.Join(", ", details.DeletedTMNames.ToArray()))));
                        break;
                    }
                case DocumentHistoryItemType.ProjectLaunched:
                    {
                        ProjectLaunchedHistoryDetails details = viewModel.Details as ProjectLaunchedHistoryDetails;
                        ret.Inlines.Add(new Run(mrm.GetTrickyString("DocHistory.Details.ProjectLaunched.FileAttached") + " "));
                        // The boolean is shown as a localized yes or no, not as True or False.
                        if (details.DistributionFileAttached)
                            ret.Inlines.Add(new Bold(new Run(mrm.GetTrickyString("DocHistory.Details.ProjectLaunched.FileAttached.Yes"))));
                        else
                            ret.Inlines.Add(new Bold(new Run(mrm.GetTrickyString("DocHistory.Details.ProjectLaunched.FileAttached.No"))));
                        break;
                    }
                case DocumentHistoryItemType.AutomatedActionStarted:
                    {
                        AutomatedActionStartedHistoryDetails details = viewModel.Details as AutomatedActionStartedHistoryDetails;
                        ret.Inlines.Add(new Run(mrm.GetTrickyString("DocHistory.Details.AutomatedActionStarted.ActionType") + " "));
                        // LocalizedName supplies the display text for the action type enum value.
                        ret.Inlines.Add(new Bold(new Run(details.ActionType.LocalizedName())));
                        break;
                    }
            }

            // The inline collection is returned rather than the Paragraph, whereas the design-mode
            // branch above returns a Paragraph.
            return ret.Inlines;
        }

        /// <summary>
        /// Always throws, since the rendered text cannot be turned back into a view model.
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
