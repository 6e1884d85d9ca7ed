/*
 * Runs the assign command for the selected server-project documents or document divisions. It
 * snapshots their current assignments, works out which roles and subvendor roles can be offered,
 * and opens AssignMultiUserForm. After the user confirms, the changes pass two checks before they
 * are applied. The first asks for confirmation when a changed assignment touches a package
 * assignment already in progress. The second, when package creation is allowed, offers to drop
 * some users from first-accept or group-sourcing assignments. Only when applyAssignmentChanges
 * reports success are project users refreshed and the document marked changed, and the form is
 * disposed on every path after it is built, including the early return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.ApplicationFramework;
using RentaZo.Networking.Common.Security;
using RentaZo.Controls.WPF;
using RentaZo.Common;
using RentaZo.CoreStructures;
using System.ServiceModel;
using RentaZo.Common.Remoting;
using RentaZo.Project.ProjectOperations.Assignment;
using RentaZo.Networking.Common.ServerProject.UserAssignment;
using RentaZo.Common.Model;
using RentaZo.Project.LogicAndData;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Project
{
    internal partial class ServerProjectSourceFilesControl 
        : CommandControl, IServerTranslationDocCommandHandler
    {

        /// <summary>
        /// Handles the assign command.
        /// </summary>
        private void handleAssignCore(ushort role)
        {
            // Snapshot of each selected item's assignments before the dialog, keyed by document
            // guid or, for divisions, by division guid; Dictionary.Add throws if the same guid is
            // selected twice.
            Dictionary<Guid, DocumentAssignmentInfoCollection2> infosOnEntry = new Dictionary<Guid, DocumentAssignmentInfoCollection2>();
            List<ServerProjectTranslationDocInfo2> translationDocs = null;
            List<DocDivisionInfo2> translationDocDivisions = null;
            List<string> docNames = new List<string>();
            AssignMultiUserForm form = null;
            // Users and groups are fetched once here, including special users and scoped to this
            // server project, and the same container is reused by the form, the first-accept
            // validation and the apply step.
            LocalizedSecurityManagerWrapper securityManager = new LocalizedSecurityManagerWrapper(
                RemotingObjectFactory.GetSecurityManager(projectDocument.ServerURLForServerProject, RemotingGuiBehavior.LocalizedExceptions));
            UserAndGroupBaseInfoContainer usersAndGroupsBases = securityManager.ListUserAndGlobalGroupBasesEx(
                new ListUsersAndGroupsParams(true /*include special users*/, (ListUsersAndGroupsTargetObject)null /*any*/, false, projectDocument.ServerProjectGuid));

            // The whole-document path is taken when the focused selected item is not a division;
            // otherwise every selected item is handled through its division info.
            if (!translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivision.IsDocumentDivision)
            {
                translationDocs = new List<ServerProjectTranslationDocInfo2>();

                // Starts with every assignable role and is narrowed to the roles available on
                // every selected document, so the form only offers roles that apply to all of
                // them. Example: with roles A and B assignable, if one document reports B
                // unavailable, only A remains.
                List<ushort> availableRoles =
                    new List<ushort>(DocumentAssignmentRoles.RolesForAssignment);
                // A role is removed when some selected document has a subvendor task for that role
                // but none for the following role (Translator then Reviewer1, Reviewer1 then
                // Reviewer2). Reviewer2 has no following role and is removed whenever a task for
                // it exists.
                var availableSubvendorRoles =
                    new HashSet<ushort>(DocumentAssignmentRoles.RolesForAssignment);
                // Gathers the distinct deadlines of existing subvendor tasks per role across the
                // selection; the sets drop repeated values, so a single entry means every document
                // with that task shares one deadline.
                var subvendorDeadlines =
                    new Dictionary<ushort, HashSet<DateTime>>()
                    {
                        // taskDeadlines.Key -> subvendorTaskRole, Value -> deadlines
                        { DocumentAssignmentRoles.Translator, new HashSet<DateTime>()},
                        { DocumentAssignmentRoles.Reviewer1, new HashSet<DateTime>()},
                        { DocumentAssignmentRoles.Reviewer2, new HashSet<DateTime>()},
                    };

                foreach (ServerProjectTranslationDocInfo2 projectDoc
                    in translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions.Select(d => d.DocInfo))
                {
                    infosOnEntry.Add(projectDoc.DocumentGuid, projectDoc.Assignments.Clone());
                    translationDocs.Add(projectDoc);

                    docNames.Add(projectDoc.Name);

                    // Iterates over a copy because the loop body removes items from
                    // availableRoles.
                    foreach (var availableRole in availableRoles.ToList())
                    {
                        if (!projectDoc.IsRoleAvailableForAssignment(availableRole))
                        {
                            availableRoles.Remove(availableRole);
                        }
                    }

                    // Subvendor roles and deadlines are only computed in subvendor mode; otherwise
                    // the set keeps every assignable role and the deadline sets stay empty.
                    if (projectDocument.IsSubvendorMode)
                    {
                        if (projectDoc.WorkflowInfo.SubvendorTasks[DocumentAssignmentRoles.Translator] != null)
                        {
                            if (projectDoc.WorkflowInfo.SubvendorTasks[DocumentAssignmentRoles.Reviewer1] == null)
                            {
                                availableSubvendorRoles.Remove(DocumentAssignmentRoles.Translator);
                            }
                            // Each deadline is converted to UTC and given Kind Utc before it is
                            // stored, so every value in the sets carries the same kind.
                            subvendorDeadlines[DocumentAssignmentRoles.Translator].Add(
                                DateTime.SpecifyKind(
                                    projectDoc.WorkflowInfo.SubvendorTasks[DocumentAssignmentRoles.Translator].Deadline.AsUtcDateTime(),
                                    DateTimeKind.Utc)
                            );
                        }

                        if (projectDoc.WorkflowInfo.SubvendorTasks[DocumentAssignmentRoles.Reviewer1] != null)
                        {
                            if (projectDoc.WorkflowInfo.SubvendorTasks[DocumentAssignmentRoles.Reviewer2] == null)
                            {
                                availableSubvendorRoles.Remove(DocumentAssignmentRoles.Reviewer1);
                            }
                            subvendorDeadlines[DocumentAssignmentRoles.Reviewer1].Add(
                                DateTime.SpecifyKind(
                                    projectDoc.WorkflowInfo.SubvendorTasks[DocumentAssignmentRoles.Reviewer1].Deadline.AsUtcDateTime(),
                                    DateTimeKind.Utc)
                            );
                        }

                        if (projectDoc.WorkflowInfo.SubvendorTasks[DocumentAssignmentRoles.Reviewer2] != null)
                        {
                            availableSubvendorRoles.Remove(DocumentAssignmentRoles.Reviewer2);
                            subvendorDeadlines[DocumentAssignmentRoles.Reviewer2].Add(
                                DateTime.SpecifyKind(
                                    projectDoc.WorkflowInfo.SubvendorTasks[DocumentAssignmentRoles.Reviewer2].Deadline.AsUtcDateTime(),
                                    DateTimeKind.Utc)
                            );
                        }
                    }
                }

                // Loads the parent template so the ICR settings read at the end of the call are
                // available; the null-conditional chain still yields null if any level is missing.
                projectDocument.EnsureParentTemplateIsSet();
                // The auto-assignment parameters are built for the selected document guids, and
                // the requested role is passed so the form can start with it.
                form = new AssignMultiUserForm(
                    projectDocument.ServerURLForServerProject,
                    projectDocument.ServerProjectDetailedInfo.ServerProjectInfo.Guid,
                    usersAndGroupsBases,
                    projectDocument.ServerProjectDetailedInfo.ServerProjectUsers.Select(u => u.UserSid.Guid).ToList(),
                    infosOnEntry,
                    translationDocs,
                    projectDocument.IsSubvendorMode,
                    projectDocument.ServerProjectDetailedInfo.ServerProjectInfo.AllowPackageCreation,
                    projectDocument.ServerProjectDetailedInfo.ServerProjectInfo.CreatedFromHandoffPackage,
                    availableRoles,
                    role,
                    projectDocument.GetAutoAssignmentParams(translationDocs.Select(d => d.DocumentGuid), true /*autoAssign flag*/),
                    subvendorDeadlines,
                    availableSubvendorRoles,
                    projectDocument.SourceLang.LangCode,
                    projectDocument?.ParentTemplate?.OnlineProjectSettings?.WorkflowSettings?.IcrSettings);
            }
            else
            {
                // Divisions are tracked separately from their documents so that both kinds of
                // workflow can be handed to the apply step.
                translationDocDivisions = new List<DocDivisionInfo2>();
                translationDocs = new List<ServerProjectTranslationDocInfo2>();

                foreach (SelectedServerTranslationItem item in translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions)
                {
                    // Several selected divisions can belong to one document, so each document is
                    // added only once.
                    if (!translationDocs.Contains(item.DocInfo))
                    {
                        translationDocs.Add(item.DocInfo);
                    }

                    // Keyed by division guid, so the snapshot and the form's changes refer to
                    // divisions rather than whole documents.
                    infosOnEntry.Add(item.DivisionInfo.DivisionGuid, item.DivisionInfo.WorkflowInfo.Assignments.Clone());
                    translationDocDivisions.Add(item.DivisionInfo);
                    docNames.Add(item.Name);
                }

                projectDocument.EnsureParentTemplateIsSet();
                // Unlike the document path, this form receives auto-assignment parameters for
                // division guids and none of the role or subvendor narrowing.
                form = new AssignMultiUserForm(
                    projectDocument.ServerURLForServerProject,
                    projectDocument.ServerProjectDetailedInfo.ServerProjectInfo.Guid,
                    usersAndGroupsBases,
                    projectDocument.ServerProjectDetailedInfo.ServerProjectUsers.Select(u => u.UserSid.Guid).ToList(),
                    infosOnEntry,
                    translationDocs,
                    projectDocument.IsSubvendorMode,
                    projectDocument.GetAutoAssignmentParams(translationDocDivisions.Select(d => d.DivisionGuid), true /*autoAssign flag*/),
                    projectDocument?.ParentTemplate?.OnlineProjectSettings?.WorkflowSettings?.IcrSettings);
            }

            try
            {
                // Any result other than OK discards the dialog's changes without touching the
                // workflows.
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // Maps every guid the changes may refer to onto the workflow object that will
                    // be updated; in the division path it holds both document and division guids.
                    Dictionary<Guid, DocumentWorkflowInfo2> docWorkflows = new Dictionary<Guid, DocumentWorkflowInfo2>();

                    if (translationDocs != null)
                    {
                        foreach (ServerProjectTranslationDocInfo2 projectDoc in translationDocs)
                        {
                            docWorkflows[projectDoc.DocumentGuid] = projectDoc.WorkflowInfo;
                        }
                    }

                    if (translationDocDivisions != null)
                    {
                        foreach (DocDivisionInfo2 projectDocDivision in translationDocDivisions)
                        {
                            docWorkflows[projectDocDivision.DivisionGuid] = projectDocDivision.WorkflowInfo;
                        }
                    }

                    var assignmentChanges = form.GetDocumentAssignmentChanges();

                    // Optimistic check
                    if (assignmentChanges.Assigments.Any())
                    {
                        // Returns null when the project reports nothing in progress, or a list
                        // that may be empty once unchanged assignments are filtered out; both
                        // cases skip the prompt.
                        var packageAssignmentsInProgress = getPackageAssignmentInProgress(assignmentChanges);

                        var showConfirmation = packageAssignmentsInProgress != null
                                               && packageAssignmentsInProgress.Any();

                        if (showConfirmation)
                        {
                            if (!askForAssignConfirmationForDocsInProgress(projectDocument.ServerProjectDetailedInfo.OriginalDocuments.Select(d => d.Value).ToList(), packageAssignmentsInProgress, projectDocument.DocumentControl.ParentForm))
                            {
                                // Declining abandons all changes, including the first-accept
                                // validation; the finally block still disposes the form.
                                return;
                            }
                        }
                    }

                    // Runs before applying because it may return a changes object with some users
                    // removed from first-accept and group-sourcing assignments.
                    assignmentChanges = validateFirstAcceptAndGSChanges(assignmentChanges, usersAndGroupsBases.UsersAndGroups);
                    bool assignmentApplied = applyAssignmentChanges(docWorkflows, assignmentChanges, usersAndGroupsBases.UsersAndGroups);

                    if (assignmentApplied)
                    {
                        // Listeners are told about user changes and the document is flagged as
                        // modified only after the apply step reports success.
                        OnProjectUsersChanged();
                        this.projectDocument.SetChangedFlag(this);
                    }
                }
            }
            finally
            {
                form.Dispose();
            }
        }

        /// <summary>
        /// Asks the project which changed document-role pairs belong to a package assignment in
        /// progress, then keeps only those whose assignment really changes. Returns null when the
        /// project reports none, otherwise a list that may be empty.
        /// </summary>
        private List<DocumentRoleId> getPackageAssignmentInProgress(AutoAssignmentResult assignmentChanges)
        {
            var assignments = assignmentChanges.Assigments.Select(a => new DocumentRoleId(a.DocumentGuid, a.Role));

            var assignmentsInProgress = projectDocument.GetPackageAssignmentsInProgress(assignments.ToArray());

            if (assignmentsInProgress == null
                || !assignmentsInProgress.Any())
            {
                return null;
            }

            var assignmentList = new List<DocumentRoleId>();

            foreach (var assignmentInProgress in assignmentsInProgress)
            {
                // The indexer lookups expect each in-progress document to be among the original
                // documents and the change set to hold an assignment for its role.
                ServerProjectTranslationDocInfo2 doc =
                    projectDocument.ServerProjectDetailedInfo.OriginalDocuments[assignmentInProgress.DocumentId];
                DocumentAssignmentInfo oldAssignment = doc.Assignments[assignmentInProgress.RoleId];
                AssignmentItem newAssignment = assignmentChanges.FindAssignment(
                    assignmentInProgress.DocumentId,
                    assignmentInProgress.RoleId);

                // A simple assignment to the same single user as before changes nothing and needs
                // no warning. Single is only evaluated for simple assignments and throws unless
                // there is exactly one member guid.
                if (newAssignment.AssignmentType == AutoAssignmentTypes.SimpleAssign &&
                    oldAssignment.AssignedUserGuid == newAssignment.MemberGuids.Single())
                {
                    continue;
                }

                assignmentList.Add(assignmentInProgress);
            }

            return assignmentList;
        }

        /// <summary>
        /// Lists the display names of the affected documents, one per line, and returns the dialog
        /// result: true to continue, false to revert. First throws if an id has no matching
        /// document in docs.
        /// </summary>
        private static bool askForAssignConfirmationForDocsInProgress(IList<ServerProjectTranslationDocInfo2> docs, IList<DocumentRoleId> assignmentsInProgress, Form ownerForm)
        {
            var messageBuilder = new StringBuilder();

            foreach (var assignment in assignmentsInProgress)
            {
                var packageDoc = docs.First(d => d.DocumentGuid == assignment.DocumentId);

                messageBuilder.AppendLine(packageDoc.DisplayName);
            }

            var vm = new DetailedMessageDialogViewModel()
            {
                ButtonCancelText = RentaZoResourceManager.Instance.GetString("ServerProjectDocument.CheckPackageAssignmentInProgress.RevertChanges"),
                ButtonOkText = RentaZoResourceManager.Instance.GetString("ServerProjectDocument.CheckPackageAssignmentInProgress.Continue"),
                Caption = "rentaZo",
                Message = RentaZoResourceManager.Instance.GetString("ServerProjectDocument.CheckPackageAssignmentInProgress.ChangeWorkflowStatus"),
                Details = messageBuilder.ToString(),
            };
            var dialog = new DetailedMessageDialog(vm);
            // Centres the WPF dialog over the owning Windows Forms window passed to ShowDialog.
            dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            return dialog.ShowDialog(ownerForm);
        }

        private AutoAssignmentResult validateFirstAcceptAndGSChanges(AutoAssignmentResult changes, UserAndGroupBaseInfoCollection usersAndGroups)
        {
            // The first-accept and group-sourcing check only applies when the project allows
            // package creation; otherwise the changes pass through unchanged.
            if (!projectDocument.ServerProjectInfo.AllowPackageCreation)
            {
                return changes;
            }

            // Only first-accept and group-sourcing assignments are examined; other assignment
            // types never trigger this prompt.
            List<AssignmentItem> firstAcceptAndGSChanges = changes.Assigments.Where(a => a.AssignmentType == AutoAssignmentTypes.FirstAccept
                    || a.AssignmentType == AutoAssignmentTypes.GroupSourcing)
                .ToList();

            if (!firstAcceptAndGSChanges.Any())
            {
                return changes;
            }

            List<UserAndGroupBaseInfo> FAusers, GSusers;
            // Fills the two lists used below, one for first-accept and one for group-sourcing,
            // from the filtered changes and the known users and groups.
            getPackageUsers(firstAcceptAndGSChanges, usersAndGroups, out FAusers, out GSusers);

            if (!FAusers.Any() && !GSusers.Any())
            {
                return changes;
            }

            // OK removes the listed users from the changes, while Cancel, labelled Continue, keeps
            // the changes as they are.
            if (askForConfirmationFirstAcceptInPackage(FAusers, GSusers))
            {
                return removePackageUserFromFirstAcceptList(changes, usersAndGroups, FAusers, GSusers);
            }

            return changes;
        }

        /// <summary>
        /// Picks the resource prefix FA, GS or Both, depending on which lists are non-empty, and
        /// returns the dialog's result. The Cancel text is always Continue, while the caption,
        /// message and OK text come from the chosen prefix.
        /// </summary>
        private bool askForConfirmationFirstAcceptInPackage(List<UserAndGroupBaseInfo> packageEnabledFAUsers, List<UserAndGroupBaseInfo> packageEnabledGSUsers)
        {
            DetailedMessageDialogViewModel vm = new DetailedMessageDialogViewModel()
            {
                ButtonCancelText = RentaZoResourceManager.Instance.GetString("ServerProjectDocument.NoFirstAcceptInPackages.Continue"),
            };

            // show confirm window
            if (packageEnabledFAUsers.Any() && !packageEnabledGSUsers.Any())
            {
                setConfirmationTextsForFirstAcceptAssignments(packageEnabledFAUsers, "FA", vm);
            }
            else if (!packageEnabledFAUsers.Any() && packageEnabledGSUsers.Any())
            {
                setConfirmationTextsForFirstAcceptAssignments(packageEnabledGSUsers, "GS", vm);
            }
            else
            {
                // combine users
                var users = packageEnabledFAUsers.Union(packageEnabledGSUsers).Distinct().ToList();

                setConfirmationTextsForFirstAcceptAssignments(users, "Both", vm);
            }

            DetailedMessageDialog dialog = new DetailedMessageDialog(vm);
            dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            return dialog.ShowDialog(projectDocument.DocumentControl.ParentForm);
        }

        private void setConfirmationTextsForFirstAcceptAssignments(List<UserAndGroupBaseInfo> users, string assignmentTypeResId, DetailedMessageDialogViewModel vm)
        {
            // Resource keys are built from the prefix; for example, prefix FA gives
            // ServerProjectDocument.NoFirstAcceptInPackages.FA.Caption.
            vm.Caption = RentaZoResourceManager.Instance.GetString($"ServerProjectDocument.NoFirstAcceptInPackages.{assignmentTypeResId}.Caption");

            // With exactly one user, the name is formatted into the message's {0} placeholder; any
            // other count uses the multiple-user texts.
            if (users.Count == 1)
            {
                string message = RentaZoResourceManager.Instance.GetString($"ServerProjectDocument.NoFirstAcceptInPackages.{assignmentTypeResId}.SingleUser.Message");
                vm.Message = string.Format(message, users.First().Name);
                vm.ButtonOkText = RentaZoResourceManager.Instance.GetString($"ServerProjectDocument.NoFirstAcceptInPackages.{assignmentTypeResId}.SingleUser.Remove");

            }
            else
            {
                // Builds a heading line followed by the comma-joined names, for example "A, B" for
                // two users.
                var builder = new StringBuilder();
                builder.AppendLine(RentaZoResourceManager.Instance.GetString($"ServerProjectDocument.NoFirstAcceptInPackages.{assignmentTypeResId}.MultipleUser.Message"));
                builder.Append(string.Join(", ", users.Select(u => u.Name)));
                vm.ButtonOkText = RentaZoResourceManager.Instance.GetString($"ServerProjectDocument.NoFirstAcceptInPackages.{assignmentTypeResId}.MultipleUser.Remove");
                vm.Message = builder.ToString();
            }
        }
    }
}
