/*
 * Handles server-project actions on the selected documents and divisions: removing package-enabled
 * users from automatic first-accept and group-sourcing assignments, opening or copying review
 * URLs, picking review configurations for review assignments, and changing workflow status.
 * getPackageUsers collects the members of FirstAccept and GroupSourcing items and keeps only users
 * whose PackageWorkflowType is set; removePackageUserFromFirstAcceptList then rebuilds an
 * AutoAssignmentResult without those users. Both URL handlers go through TryGetIcrDocOrDivUrl,
 * which fills the miroNexAddress field from the server configuration the first time it is needed.
 * Config editing and workflow-status changes read the current selection of
 * translationDocumentsViewModel; the first edits assignments in place and flags the project
 * changed, the second sends a modification job and reloads the list.
 */
using Bridarix.Utils.Utils;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.InCountryReview;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Networking.Common.ServerProject.UserAssignment;
using RentaZo.Project.InCountryReview;
using RentaZo.Project.ProjectOperations.Assignment;
using RentaZo.Project.ServerProject.InCountryReview;
using RentaZo.Project.ServerProject.InCountryReview.IcrSelectWindow;
using RentaZo.Security;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace RentaZo.Project {
    internal partial class ServerProjectSourceFilesControl : CommandControl, IServerTranslationDocCommandHandler
    {
        #region Invalid user groups for package enabled users
        /// <summary>
        /// Builds a new result rather than editing the input: warnings and non-package assignment
        /// types are copied as they are, and each FirstAccept or GroupSourcing item is replaced
        /// according to how many non-package members remain. For example, members {A, P} with P
        /// package-enabled become a SimpleAssign to A, {P} alone becomes an Unassign, and {A, B, P}
        /// keep their type with members A and B.
        /// </summary>
        private AutoAssignmentResult removePackageUserFromFirstAcceptList(AutoAssignmentResult changes, UserAndGroupBaseInfoCollection allUsersAndGroups,
                List<UserAndGroupBaseInfo> packageEnabledFAUsers, List<UserAndGroupBaseInfo> packageEnabledGSUsers)
        {

            // Union compares whole UserAndGroupBaseInfo objects, so the guids are made distinct
            // afterwards to count a user listed in both lists once.
            List<Guid> packageEnabledUsers = packageEnabledFAUsers.Union(packageEnabledGSUsers).Select(u => u.Sid.Guid).Distinct().ToList();

            AutoAssignmentResult newChanges = new AutoAssignmentResult();
            foreach (AssignmentWarning w in changes.Warnings)
            {
                newChanges.Add(w);
            }

            foreach (AssignmentItem ai in changes.Assigments)
            {
                List<Guid> assignmentMembers;

                // Only the two auto types that pick from several members are filtered; every other
                // type passes through untouched.
                if (ai.AssignmentType != AutoAssignmentTypes.FirstAccept && ai.AssignmentType != AutoAssignmentTypes.GroupSourcing)
                {
                    newChanges.Add(ai);
                }
                else
                {
                    // Get all package user.
                    List<Guid> assignedPackageUsers = ai.MemberGuids.Intersect(packageEnabledUsers).ToList();

                    // Get other users.
                    assignmentMembers = ai.MemberGuids.Except(assignedPackageUsers).ToList();

                    // The three branches below cover every non-empty case: none of the members
                    // left, exactly one left, or more than one left.
                    if (!assignedPackageUsers.Any())
                    {
                        // if there is no package user, then nothing will be removed.
                        newChanges.Add(ai);
                    }
                    else if (assignmentMembers.Count == 0)
                    {
                        // The list assigned package users only. Remove it.
                        AssignmentItem ai2 = new AssignmentItem(ai.DocumentGuid, ai.DocumentName, ai.LanguageCode, ai.Role, null, null, AutoAssignmentTypes.Unassign, DateTime.MinValue);
                        // The replacement has no member guids or names and a DateTime.MinValue
                        // deadline, so the item carries only the document, language and role that
                        // it clears.
                        newChanges.Add(ai2);
                    }
                    else if (assignmentMembers.Count == 1)
                    {
                        // There is only one non-package user, then update the assignment membership, the assignment type should be changed to traditional assignment.
                        UserAndGroupBaseInfo assignmentMember = allUsersAndGroups.FirstOrDefault(u => u.Sid.Guid == assignmentMembers[0]);
                        // With one member left the item becomes a SimpleAssign; the deadline is
                        // kept, but the bidding deadline is not passed on.
                        AssignmentItem ai2 = new AssignmentItem(ai.DocumentGuid, ai.DocumentName, ai.LanguageCode, ai.Role, new Guid[] { assignmentMember.Sid.Guid }
                            , new string[] { assignmentMember.Name }, AutoAssignmentTypes.SimpleAssign, ai.Deadline);
                        newChanges.Add(ai2);
                    }
                    else if (assignmentMembers.Count > 1)
                    {
                        List<Guid> memberGuidsList = new List<Guid>();
                        List<String> memberNamesList = new List<string>();
                        // Guids and names are filled in the same order, so index i of both arrays
                        // refers to the same member.
                        foreach (Guid member in assignmentMembers)
                        {
                            UserAndGroupBaseInfo assignmentMember = allUsersAndGroups.FirstOrDefault(u => u.Sid.Guid == member);
                            memberGuidsList.Add(assignmentMember.Sid.Guid);
                            memberNamesList.Add(assignmentMember.Name);
                        }

                        // The original assignment type, deadline and bidding deadline are kept;
                        // only the member list shrinks.
                        AssignmentItem ai2 = new AssignmentItem(ai.DocumentGuid, ai.DocumentName, ai.LanguageCode, ai.Role, memberGuidsList.ToArray()
                                                               , memberNamesList.ToArray(), ai.AssignmentType, ai.Deadline, ai.BiddingDeadline);
                        newChanges.Add(ai2);
                    }
                }
            }
            return newChanges;
        }

        /// <summary>
        /// Splits the members of the given assignments into FirstAccept and GroupSourcing sets and
        /// returns, for each set, only the users that are package-enabled.
        /// </summary>
        private void getPackageUsers(List<AssignmentItem> changes, UserAndGroupBaseInfoCollection usersAndGroups,
            out List<UserAndGroupBaseInfo> firstAcceptUsers, out List<UserAndGroupBaseInfo> groupSourceUsers)
        {
            // HashSets collapse a user who is a member of several assignments into one entry per
            // list.
            HashSet<Guid> firstAcceptUsersGuids = new HashSet<Guid>();
            HashSet<Guid> groupSourceUsersGuids = new HashSet<Guid>();

            // collect user and group source users.
            foreach (AssignmentItem ai in changes)
            {
                // Changes from not assigned to package is not important for us.
                if (ai.AssignmentType == AutoAssignmentTypes.FirstAccept)
                {
                    firstAcceptUsersGuids.AddRange(ai.MemberGuids);
                }
                else if (ai.AssignmentType == AutoAssignmentTypes.GroupSourcing)
                {
                    groupSourceUsersGuids.AddRange(ai.MemberGuids);
                }
            }

            // Get Users and groups from the server based on ID
            firstAcceptUsers = getUserInfoForPackageUser(firstAcceptUsersGuids, usersAndGroups);
            // A user in both a FirstAccept and a GroupSourcing item appears in both output lists;
            // the caller merges them by guid.
            groupSourceUsers = getUserInfoForPackageUser(groupSourceUsersGuids, usersAndGroups);
        }


        /// <summary>
        /// Check the users and group are eligible for package workflow.
        /// </summary>
        private List<UserAndGroupBaseInfo> getUserInfoForPackageUser(HashSet<Guid> users, UserAndGroupBaseInfoCollection allUsersAndGroups)
        {
            // Each guid is resolved against allUsersAndGroups with a linear search, so the cost
            // grows with the number of guids times the number of known users.
            List<UserAndGroupBaseInfo> packageEnabledUsers = new List<UserAndGroupBaseInfo>();

            foreach (Guid userGuid in users)
            {
                UserAndGroupBaseInfo assignedUser = allUsersAndGroups.FirstOrDefault(u => u.Sid.Guid == userGuid);

                // If the person does not have package setting enabled, then it is not needed.
                if (assignedUser.PackageWorkflowType != null)
                {
                    // Only entries with a non-null PackageWorkflowType are returned; an empty
                    // input set gives an empty list.
                    packageEnabledUsers.Add(assignedUser);
                }
            }

            return packageEnabledUsers;
        }

        #endregion

        /// <summary>
        /// Opens the URL that carries an auth token through the shell, which hands it to the
        /// default handler for the address.
        /// </summary>
        private void handleInCountryReviewOpenReadonlyOnWeb()
        {
            if (TryGetIcrDocOrDivUrl(out var url, true))
            {
                Process.Start(url);
            }
        }

        /// <summary>
        /// The clipboard copy is built without an auth token, so the copied link holds only the
        /// project, document and optional division ids.
        /// </summary>
        private void handleInCountryReviewCopyUrl()
        {
            if (TryGetIcrDocOrDivUrl(out var url, false))
            {
                Clipboard.SetText(url);
            }
        }

        /// <summary>
        /// Returns false with an empty string when the stored web address is not valid, after
        /// showing a message box; otherwise builds the URL for the first selected document or
        /// division.
        /// </summary>
        private bool TryGetIcrDocOrDivUrl(out string icrDocOrDivUrl, bool withAuthToken)
        {
            // The address is fetched from the server configuration only while the field is null,
            // so later calls reuse the value stored on this control.
            if (miroNexAddress == null)
            {
                IServerMainConfigManager configManager = RemotingObjectFactory.GetServerMainConfigManager(projectDocument.ServerURLForServerProject);
                miroNexAddress = configManager.GetServerInfo().QTermWebAddress;
            }

            if (AuthTokenHelper.MiroNexAddressIsValid(miroNexAddress))
            {
                // in this condition we know, that only one doc/div is selected
                // because the button is enabled only in that case
                SelectedServerTranslationItem firsSelectedItem = translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions.First();

                Guid projectGuid = projectDocument.ServerProjectGuid;
                Guid docGuid = firsSelectedItem.DocInfo.DocumentGuid;
                // DivisionInfo is null for a whole-document selection, which makes divGuid null
                // and the URL point at the document.
                Guid? divGuid = firsSelectedItem.DivisionInfo?.DivisionGuid;

                IcrUrlBuilder urlBuilder = new IcrUrlBuilder(miroNexAddress);
                icrDocOrDivUrl = withAuthToken
                    ? urlBuilder.BuildDocOrDivUrlWithAuthToken(projectDocument.ServerURLForServerProject, projectGuid, docGuid, divGuid)
                    : urlBuilder.BuildDocOrDivUrl(projectGuid, docGuid, divGuid);

                return true;
            }
            else
            {
                ShowInvalidMiroNexAddressMessageBox();
                icrDocOrDivUrl = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// Collects, from every selected document or division, the review assignments matching the
        /// requested role, lets the user pick a configuration in a dialog, and writes the chosen
        /// config id back onto those assignments.
        /// </summary>
        private void handleInCountryReviewEditConfigCore(ushort? role)
        {
            // Without a user-group map for the project, no assignment is examined and no dialog is
            // shown.
            if (projectDocument.ServerProjectDetailedInfo.ServerProjectUserGroupMap == null)
            {
                return;
            }

            List<DocumentAssignmentInfo> newAssignments = new List<DocumentAssignmentInfo>();

            HashSet<Guid> icrUserGuidsInProject = IcrGroupClientHelper.GetIcrUserIdsInProject(projectDocument);
            // The selection size is kept so that the dialog can be told how many selected items
            // have no matching review assignment.
            int selectedItemCount = translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions.Count;
            foreach (SelectedServerTranslationItem item in translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions)
            {
                // Divisions keep their assignments in their own workflow info, so a division item
                // is never read through its parent document.
                DocumentAssignmentInfoCollection2 docOrDivAssignments = item.IsDocumentDivision ? item.DivisionInfo.WorkflowInfo.Assignments : item.DocInfo.Assignments;

                // The query is lazy and is run again by each Any, Count and FirstOrDefault below;
                // a null assignment collection leaves it null.
                var icrAssignmentsOnSelectedDocOrDiv = docOrDivAssignments?.Where(ai => IcrUserAssignmentClientAssistant.IsIcrAssignment(ai, icrUserGuidsInProject));

                if (icrAssignmentsOnSelectedDocOrDiv != null && icrAssignmentsOnSelectedDocOrDiv.Any())
                {
                    if (role == null)
                    {
                        // if not specified we use it only, if there is only one ICR assigned -> ICR User assignment
                        // in case two rows are selected, which contains role Reviewer (2000) and role Reviewer before translation (3000)
                        // should throw exception
                        if (icrAssignmentsOnSelectedDocOrDiv.Count() != 1)
                        {
                            // This makes the role-less entry point usable only when every selected
                            // item has exactly one review assignment.
                            throw new InvalidOperationException("More than one ICR is assigned to the selected item so argument role is must.");
                        }

                        newAssignments.Add(icrAssignmentsOnSelectedDocOrDiv.FirstOrDefault());
                    }
                    else
                    {
                        // The ushort role is widened to int? to compare with RoleId; items that
                        // have no assignment with that role are skipped silently.
                        var icrAssignment = icrAssignmentsOnSelectedDocOrDiv.FirstOrDefault(ai => ai.RoleId == (int?)role);
                        if (icrAssignment != null)
                        {
                            newAssignments.Add(icrAssignment);
                        }
                    }
                }
            }

            if (role == null && newAssignments.Any())
            {
                // in this case only one can be selected
                role = newAssignments.First().RoleId;
            }

            // If no selected item had a matching assignment, the method ends without showing a
            // dialog.
            if (newAssignments.Any())
            {
                IIcrConfigProvider icrConfigProvider = RemotingObjectFactory.GetIcrConfigProvider(projectDocument.ServerURLForServerProject);

                // The parent template must be set before its workflow review settings are read for
                // the view model.
                projectDocument.EnsureParentTemplateIsSet();
                // Only the role of the first collected assignment is offered, and the last
                // argument is the number of skipped items, e.g. 5 selected with 3 matches gives 2.
                IcrConfigSelectViewModel viewModel = new IcrConfigSelectViewModel(icrConfigProvider,
                    new[] { newAssignments.First().RoleId }, projectDocument.ServerURLForServerProject, projectDocument?.ParentTemplate?.OnlineProjectSettings?.WorkflowSettings?.IcrSettings,
                    selectedItemCount - newAssignments.Count);
                // An existing config is preselected only for a single assignment, since several
                // assignments may hold different configs.
                if (newAssignments.Count == 1)
                {
                    viewModel.SetSelectedConfigByRole(newAssignments.First().RoleId, newAssignments.First().IcrConfigId);
                }

                IcrConfigSelectWindow selectIcrConfigDialog = new IcrConfigSelectWindow(viewModel);
                // Closing the dialog without confirming leaves every assignment and the changed
                // flag as they were.
                if (selectIcrConfigDialog.ShowDialog() == true)
                {
                    // The assignments are the same objects held by the documents and divisions, so
                    // setting IcrConfigId here updates the project data in place.
                    foreach (DocumentAssignmentInfo docAssignment in newAssignments)
                    {
                        // set to ICR Configuration assigned to the role of assignment
                        docAssignment.IcrConfigId = viewModel.GetSelectedConfigByRole(docAssignment.RoleId).Id;
                    }

                    // Marks the project document as changed, with this control as the source of
                    // the change.
                    projectDocument.SetChangedFlag(this);
                }
            }
        }

        /// <summary>
        /// Passes no role, so the core method takes the role from the single review assignment and
        /// throws if an item has more than one.
        /// </summary>
        private void handleInCountryReviewEditConfig()
        {
            handleInCountryReviewEditConfigCore(null);
        }

        /// <summary>
        /// Restricts editing to assignments whose RoleId is 2000.
        /// </summary>
        private void handleInCountryReviewEditConfigForRolesRev1()
        {
            handleInCountryReviewEditConfigCore((ushort)2000);
        }

        /// <summary>
        /// Restricts editing to assignments whose RoleId is 3000.
        /// </summary>
        private void handleInCountryReviewEditConfigForRolesRev2()
        {
            handleInCountryReviewEditConfigCore((ushort)3000);
        }

        #region IServerTranslationDocCommandHandler implementation
        /// <summary>
        /// Shows the status dialog for the selected documents or divisions, asks again when a
        /// changed status touches a document with a package assignment in progress, then sends one
        /// modification job and waits for it.
        /// </summary>
        private void handleChangeWorkflowStatus()
        {
            // If the user does not accept the warning about pending changes, nothing is shown or
            // sent.
            if (!projectDocument.WarnUserOfPendingChanges())
            {
                return;
            }

            ServerProjectModificationRequest modReq = null;
            // Only the focused item decides whether the whole selection is handled as documents or
            // as divisions.
            if (!translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivision.IsDocumentDivision)
            {
                List<ServerProjectTranslationDocInfo2> docs = translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions.Select(d => d.DocInfo)
                                                             .ToList();

                if (docs.Count == 0)
                {
                    return;
                }

                using (ChangeWorkflowStatusForm form = new ChangeWorkflowStatusForm(docs.Select(d => d.WorkflowInfo).ToList(), projectDocument.IsSubvendorMode))
                {
                    if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // The list of in-progress package assignments may be null, which the
                        // checks below treat as none in progress.
                        DocumentRoleId[] packageAssignmentsInProgress = projectDocument.GetAllPackageAssignmentsInProgress();
                        List<ServerProjectTranslationDocInfo2> docsToBeRestarted = new List<ServerProjectTranslationDocInfo2>();
                        foreach (ServerProjectTranslationDocInfo2 doc in docs) // affected docs
                        {
                            // A document is listed only if its status really changes and one of
                            // its package assignments is in progress; picking the same status
                            // never asks.
                            if (doc.WorkflowStatus != form.NewWorkflowStatus && packageAssignmentsInProgress != null
                                && packageAssignmentsInProgress.Any(pa => pa.DocumentId == doc.DocumentGuid)) // we restart the assignment if workflow status changed
                            {
                                docsToBeRestarted.Add(doc);
                            }
                        }

                        // Declining the confirmation returns before any request is built, so
                        // nothing is sent.
                        if (docsToBeRestarted.Any() && !askChangeWorkflowStatusForConfirmationForDocsInProgress(docsToBeRestarted, this.ParentForm))
                        {
                            return;
                        }

                        // The request includes every selected document, also those whose status is
                        // already the new one.
                        modReq = new ServerProjectModificationRequest() { DocumentChanges = docs.Select(doc => new DocumentChange() { DocumentGuid = doc.DocumentGuid, Task = DocumentChange.ChangeOperations.WorkflowStatusUpd, WorkflowStatus = form.NewWorkflowStatus }).ToList() };
                    }
                }
            }
            else
            {
                // in case of divisons
                List<DocDivisionInfo2> divisions = new List<DocDivisionInfo2>();
                // Maps each division to its parent document; Dictionary.Add throws if the same
                // division guid appears twice in the selection.
                var divisionDocumentGuids = new Dictionary<Guid, Guid>();
                foreach (var item in translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions)
                {
                    divisions.Add(item.DivisionInfo);
                    divisionDocumentGuids.Add(item.DivisionInfo.DivisionGuid, item.DocInfo.DocumentGuid);
                }

                if (divisions.Count == 0)
                {
                    return;
                }

                using (ChangeWorkflowStatusForm form = new ChangeWorkflowStatusForm(
                    divisions.Select(d => d.WorkflowInfo).ToList(),
                    projectDocument.IsSubvendorMode))
                {
                    if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        DocumentRoleId[] packageAssignmentsInProgress = projectDocument.GetAllPackageAssignmentsInProgress();
                        // A set is used so a parent document with several changed divisions is
                        // listed only once in the confirmation.
                        HashSet<Guid> parentDocsToBeRestarted = new HashSet<Guid>();
                        foreach (var div in divisions) // affected divs
                        {
                            if (div.WorkflowInfo.WorkflowStatus != form.NewWorkflowStatus)
                            {
                                // In-progress package assignments are keyed by document, so a
                                // division is checked through its parent document guid.
                                Guid docGuid = divisionDocumentGuids[div.DivisionGuid];
                                if (packageAssignmentsInProgress != null && packageAssignmentsInProgress.Any(pa => pa.DocumentId == docGuid)) // we restart the assignment if workflow status changed in the division
                                {
                                    parentDocsToBeRestarted.Add(docGuid);
                                }
                            }
                        }

                        if (parentDocsToBeRestarted.Any() && !askChangeWorkflowStatusForConfirmationForDocsInProgress(parentDocsToBeRestarted.ToList(), this.ParentForm))
                        {
                            return;
                        }

                        // Each division change carries its parent document guid, taken from the
                        // map built while collecting the selection.
                        modReq = new ServerProjectModificationRequest() { DivisionChanges =
                                                  divisions.Select(div => new DivisionChange() { DocumentGuid = divisionDocumentGuids[div.DivisionGuid], DivisionGuid = div.DivisionGuid, WorkflowStatus = form.NewWorkflowStatus }).ToList() };
                    }
                }

            }

            // modReq stays null when the dialog was cancelled or the confirmation declined, so no
            // job is started then.
            if (modReq != null)
            {
                IServerProjectManager manager = RemotingObjectFactory.GetServerProjectManager(projectDocument.ServerURLForServerProject, RemotingGuiBehavior.Interactive);
                Guid jobId = manager.BeginModifyServerProject(projectDocument.ServerProjectGuid, modReq, ProjectCreationType.ServerProject);

                // The job is run synchronously, so the list is reloaded only after the server has
                // applied the status change.
                ServerJobExecuter.ExecuteSync(jobId, projectDocument.ServerURLForServerProject, true);

                // Reloading the document list and invalidating the overview make the view show the
                // statuses now on the server.
                this.ReInitDocumentList(true);
                this.projectDocument.DocumentControl.InvalidateOverviewData();
            }
        }

        /// <summary>
        /// Lists the display names of the given documents, one per line, as the details of a dialog
        /// whose OK button continues and whose cancel button reverts; returns the dialog result.
        /// </summary>
        private static bool askChangeWorkflowStatusForConfirmationForDocsInProgress(IList<ServerProjectTranslationDocInfo2> docs, Form ownerForm)
        {
            StringBuilder sb = new StringBuilder();
            foreach (ServerProjectTranslationDocInfo2 doc in docs)
            {
                sb.AppendLine(doc.DisplayName);
            }
            DetailedMessageDialogViewModel detailedMessageDialogViewModel =
                new DetailedMessageDialogViewModel()
                {
                    ButtonCancelText = RentaZoResourceManager.Instance.GetString("ServerProjectDocument.CheckPackageAssignmentInProgress.RevertChanges"),
                    ButtonOkText = RentaZoResourceManager.Instance.GetString("ServerProjectDocument.CheckPackageAssignmentInProgress.Continue"),
                    Caption = "rentaZo",
                    Message = RentaZoResourceManager.Instance.GetString("ServerProjectDocument.CheckPackageAssignmentInProgress.ChangeWorkflowStatus"),
                    Details = sb.ToString()
                };
            var dialog = new DetailedMessageDialog(detailedMessageDialogViewModel);

            return dialog.ShowDialog(ownerForm);
        }

        /// <summary>
        /// Resolves the guids against the project's documents and delegates to the list overload;
        /// guids with no matching document are left out of the message.
        /// </summary>
        private bool askChangeWorkflowStatusForConfirmationForDocsInProgress(IList<Guid> docGuids, Form ownerForm)
        {
            List<ServerProjectTranslationDocInfo2> docs =
                projectDocument.ServerProjectDetailedInfo.Documents.Where(d => docGuids.Contains(d.DocumentGuid)).ToList();

            return askChangeWorkflowStatusForConfirmationForDocsInProgress(docs, ownerForm);
        }
        #endregion
    }
}
