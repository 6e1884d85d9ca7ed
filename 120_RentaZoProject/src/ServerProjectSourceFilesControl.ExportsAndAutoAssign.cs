/*
 * Runs the export, statistics, pretranslate, export-path and auto-assign commands for the
 * documents and divisions selected in the server project's source file list. The export commands
 * share one pattern: pick the selected documents, build a ServerExportController with the
 * project's export options, prepare it in Dialog or StoredPath mode, queue it as a
 * project-specific job, and show an export report if the job finished. Auto-assign gathers the
 * selection into a map from document or division guid to its workflow info, shows
 * AutoAssignDocumentsForm, then writes the returned assignments into that workflow info. It also
 * updates the auto-assign member lists and project users. Most commands end by refreshing the
 * selected rows and calling SetChangedFlag on projectDocument.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Controls;
using RentaZo.MTInterfaces;
using RentaZo.Project;
using RentaZo.Project.ProjectOperations.Assignment;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.ServerProject;
using RentaZo.Translation;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.Security;
using RentaZo.Common.Job;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using RentaZo.Common;
using RentaZo.Project.Dialogs;
using RentaZo.CoreStructures;
using RentaZo.Common.Remoting;
using System.Runtime.InteropServices;
using RentaZo.Common.Telemetry.Events;
using RentaZo.Common.Telemetry;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Controls.Job;
using RentaZo.TranslationMemory.GUI;
using RentaZo.Project.ServerProject.InCountryReview;

namespace RentaZo.Project
{
    /// <summary>
    /// The Server Project version of the Source Files Control.
    /// </summary>
    internal partial class ServerProjectSourceFilesControl : CommandControl, IServerTranslationDocCommandHandler
    {
        #region Export to documents

        /// <summary>
        /// Handles the Export menu to non-idiom and non-SDL documents
        /// </summary>
        private void handleExportDialog()
        {
            // The selection is read once into an array, so the controller and the package filter
            // below work on the same set of documents.
            ServerProjectTranslationDocInfo2[] selDocModels = this.GetSelectedDocuments().ToArray();

            ServerExportController controller = new ServerExportController(projectDocument, selDocModels, projectDocument.CreateExportControllerOptions());

            // If preparation returns false, nothing is queued and no report is shown or path
            // stored; only the version-history refresh below can still run.
            if (controller.PrepareNormalExport(ProjectExportControllerBase.ExportPathModes.Dialog))
            {
                QueuedJobStatus status = ServerProjectJobExecuter.QueueProjectSpecificJob<IGuiContextProgressForm>(controller, ParentForm, projectDocument.ServerProjectGuid, projectDocument.Name);
                // The report needs both a finished job and a non-null result list.
                if (status.IsFinished && controller.ExportResults != null)
                {
                    var reportData = new ExportReportData(controller.ExportResults.ToList());
                    ExportReportHandler.ShowExportReport(reportData);
                }

                // Package documents keep the path the user chose in the dialog, so that later
                // stored-path exports reuse it. This runs only when preparation succeeded, whether
                // or not the job finished. ExportResults then holds only the documents the job
                // reached.
                if (selDocModels.Any(tdi => tdi.IsIdiomWorldserverPackageDocument || tdi.IsSdlWorldserverPackageDocument))
                {
                    this.storeResultingExportPathAsExportPath(
                        selDocModels.Where(tdi => tdi.IsIdiomWorldserverPackageDocument || tdi.IsSdlWorldserverPackageDocument),
                        controller.ExportResults);
                }
            }

            // Runs whether or not the export was prepared or finished, whenever the project
            // records document version history.
            if (projectDocument.RecordDocumentVersionHistory)
            {
                this.ReInitDocumentList(true);
            }
        }

        /// <summary>
        /// Takes export result, and stores the PATH as the ExportLocation of the exported documents.
        /// It is used after using the export dialog with packages.
        /// This ensures the next time exported non-interactively (Dashboard),
        /// the user's selected export path will be used.
        /// </summary>
        private void storeResultingExportPathAsExportPath(IEnumerable<ServerProjectTranslationDocInfo2> documents,
            IEnumerable<ExportResult> exportResults)
        {
            // This is an inner join on DocumentGuid, so a document with no export result is
            // dropped and keeps its old ExportPath. For example, with 3 package documents and
            // results for 2 of them, only 2 paths are written. A document with two results yields
            // two pairs, and the second write wins.
            var joinedData = documents.Join(exportResults, ptdi => ptdi.DocumentGuid,
                er => er.DocumentGuid, (ptdi, er) => new { DocInfo = ptdi, ExportPath = er.ExportedFilePath });

            // Set for every joined pair, even when the new path equals the stored one.
            bool changed = false;
            foreach (var item in joinedData)
            {
                changed = true;
                item.DocInfo.DocumentInfo.ExportPath = item.ExportPath;
            }

            // With no joined pairs, neither the rows nor the project's changed flag are touched.
            if (changed)
            {
                this.translationDocumentsViewModel.RefreshSelectedItems();
                this.projectDocument.SetChangedFlag(this);
            }
        }

        #endregion

        #region Export to stored path

        /// <summary>
        /// Exports the selected documents to their stored paths.
        /// </summary>
        private void handleExportStoredPath()
        {
            // The selection is split by IsSDLPackageDocument, and both halves can be exported by
            // one command.
            var docs = this.GetSelectedDocuments();
            if (docs.Any(d => d.IsSDLPackageDocument))
            {
                // SDL package documents go to their own exporter, which receives only their guids.
                Project.ServerProject.SDLPackage.ServerSDLPackageExportController.ExportPackage(
                    this.projectDocument,
                    docs.Where(d => d.IsSDLPackageDocument).Select(d => d.DocumentGuid).ToArray(),
                    null,
                    this.ParentForm);
            }

            if (docs.Any(d => !d.IsSDLPackageDocument))
            {
                // StoredPath mode takes each document's saved export path instead of asking,
                // including paths saved by storeResultingExportPathAsExportPath after a dialog
                // export.
                ServerExportController controller = new ServerExportController(
                    this.projectDocument,
                    docs.Where(d => !d.IsSDLPackageDocument).ToArray(),
                    projectDocument.CreateExportControllerOptions());

                if (controller.PrepareNormalExport(ProjectExportControllerBase.ExportPathModes.StoredPath))
                {
                    QueuedJobStatus status = ServerProjectJobExecuter.QueueProjectSpecificJob<IGuiContextProgressForm>(controller, ParentForm, projectDocument.ServerProjectGuid, projectDocument.Name);
                    // The report is shown only when the queued job has finished.
                    if (status.IsFinished)
                    {
                        var reportData = new ExportReportData(controller.ExportResults.ToList());
                        ExportReportHandler.ShowExportReport(reportData);
                    }
                }
            }

            // The same refresh as in handleExportDialog, run even if nothing was exported.
            if (projectDocument.RecordDocumentVersionHistory)
            {
                this.ReInitDocumentList(true);
            }
        }

        #endregion

        #region Export leverage

        /// <summary>
        /// Exports the documents as leveraging data on their stored export paths
        /// (as in, <see cref="handleExportStoredPath"/>.
        /// </summary>
        private void handleExportLeverage()
        {
            var docs = this.GetSelectedDocuments();
            // Precondition: every selected document must use the XML converter filter, or this
            // throws. An empty selection passes the check.
            if (docs.Any(d => d.FilterName != "RentaZo.DocConverters.XML.XMLConverter"))
            {
                throw new InvalidOperationException("This function should only be called when only XML documents are selected.");
            }

            RentaZo.DocConverterFramework.Sdk.XmlUtils.LeverageExportOptions options;

            // Any dialog result other than OK returns before a controller is built, so options is
            // read only on the OK path.
            using (var optionsForm = new LeverageExportOptionsForm())
            {
                optionsForm.ShowDialog(this);
                if (optionsForm.DialogResult != DialogResult.OK)
                {
                    return;
                }

                options = optionsForm.ExportOptions;
            }

            // The leverage options go into the controller options as the second argument; the
            // first is null.
            ServerExportController controller = new ServerExportController(
                this.projectDocument,
                docs.ToList().ToArray(),
                projectDocument.CreateExportControllerOptions(null, options));

            // Uses stored paths, as handleExportStoredPath does, so no path dialog appears.
            if (controller.PrepareNormalExport(ProjectExportControllerBase.ExportPathModes.StoredPath))
            {
                QueuedJobStatus status = ServerProjectJobExecuter.QueueProjectSpecificJob<IGuiContextProgressForm>(controller, ParentForm, projectDocument.ServerProjectGuid, projectDocument.Name);
                if (status.IsFinished)
                {
                    var reportData = new ExportReportData(controller.ExportResults.ToList());
                    ExportReportHandler.ShowExportReport(reportData);
                }
            }
        }

        #endregion

        /// <summary>
        /// Run statistics
        /// </summary>
        private void handleStatistics()
        {
            // this command gives a warning anyway. Using own because of the other messageboxes.
            if (!this.validateProjectStatusChanged())
            {
                // A false result from the validation stops the command before statistics start.
                return;
            }
            // Statistics run on the project document as a whole; the current selection is not
            // passed.
            ServerProject.SPStatisticsController.ExecuteStatistics(this.ParentForm, this.projectDocument);
        }
        
        /// <summary>
        /// Run LQA statistics
        /// </summary>
        private void handleLQAStatistics()
        {
            // this command gives a warning anyway. Using own because of the other messageboxes.
            if (!this.validateProjectStatusChanged())
            {
                // Same early exit as in handleStatistics.
                return;
            }
            // As with normal statistics, LQA statistics get the whole project document and no
            // selection.
            ServerProject.ServerLQAStatisticsController.ExecuteLQAStatistics(this.ParentForm, this.projectDocument);
        }

        /// <summary>
        /// Runs pretranslate.
        /// </summary>
        private void handlePreTranslate()
        {
            // Pretranslate needs the same project-status check as the statistics commands.
            if (!this.validateProjectStatusChanged())
            {
                return;
            }
            // Both the selected document infos and the selected document-or-division guids are
            // passed, so divisions reach the controller too, along with the current target
            // language code.
            var result = ServerProject.SPPreTranslateController.ExecutePreTranslate(this.projectDocument,
                this.GetSelectedDocuments(),
                this.translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivisionGuids.ToArray(),
                this.ParentForm,
                currentTargetLangIsoCode);
            // The document list is reloaded only when the controller reports true.
            if (result)
            {
                this.ReInitDocumentList(true);
            }
        }

        #region Manual change of the export path

        /// <summary>
        /// When change export path is clicked:
        /// shows dialog
        /// </summary>
        private void handleChangeExportPath()
        {
            ServerProjectTranslationDocInfoCollection2 selectedDocuments = this.GetSelectedDocuments();

            List<string> targetLanguages = new List<string>();
            foreach (ServerProjectTranslationDocInfo2 doc in selectedDocuments)
            {
                if (!targetLanguages.Contains(doc.Name))
                {
                    targetLanguages.Add(doc.Name);
                }
            }

            // The form receives the DocumentInfo objects of the selection and the server project
            // info.
            using (var form = new ChangeExportPathForm(
                selectedDocuments.Select(d => d.DocumentInfo).ToList(), this.projectDocument.ServerProjectDetailedInfo.ServerProjectInfo))
            {
                // Only an OK result refreshes the rows and marks the project changed.
                if (form.ShowDialog() == DialogResult.OK)
                {
                    this.translationDocumentsViewModel.RefreshSelectedItems();
                    projectDocument.SetChangedFlag(this);
                }
            }
        }

        #endregion

        /// <summary>
        /// Handles autoassign
        /// </summary>
        private void handleAutoAssign()
        {
            // If the user does not accept the pending-changes warning, nothing is assigned.
            if (!this.projectDocument.WarnUserOfPendingChanges())
            {
                return;
            }
            // Collects the target language of each selected division; whole documents add no
            // language here.
            HashSet<string> sliceTargetLangs = new HashSet<string>();
            // Keys are division guids for divisions and document guids for whole documents. The
            // values are the workflow infos that applyAssignmentChanges later edits in place.
            var resultSelectionSelected = new Dictionary<Guid, DocumentWorkflowInfo2>();
            foreach (SelectedServerTranslationItem item in this.translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions)
            {
                if (item.IsDocumentDivision)
                {
                    resultSelectionSelected[item.DivisionInfo.DivisionGuid] = item.DivisionInfo.WorkflowInfo;
                    sliceTargetLangs.Add(item.DocInfo.TargetLangCode);
                }
                else
                {
                    resultSelectionSelected[item.DocInfo.DocumentGuid] = item.DocInfo.WorkflowInfo;
                }
            }
            // The restriction check below applies only when at least one division is selected.
            if(sliceTargetLangs.Any())
            {
                // Blocks auto-assign if any auto-assign entry for a division's language uses
                // FirstAccept, GroupSourcing, or DistributeEvenly with a subvendor-group member.
                // For example, a selected de-DE division with a de-DE FirstAccept entry shows the
                // warning and returns with nothing changed.
                if(this.projectDocument.ServerProjectDetailedInfo.AutoAssignInfo.Where(aa => sliceTargetLangs.Contains(aa.LanguageCode)).Any(aa => aa.AutoAssignMode == ProjectMemberAutoAssignModes.FirstAccept || aa.AutoAssignMode == ProjectMemberAutoAssignModes.GroupSourcing
                    || (aa.AutoAssignMode == ProjectMemberAutoAssignModes.DistributeEvenly && aa.Members.Any(m => m.MemberIsSubvendorGroup))))
                {
                    string caption = RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.AutoAssignSliceWithFirstAcceptOrGroupSourcing.Caption");
                    string autoAssignSliceWithFirstAcceptOrGroupSourcingMessage = RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.AutoAssignSliceWithFirstAcceptOrGroupSourcing.Message");
                    MessageBox.Show(this.ParentForm, autoAssignSliceWithFirstAcceptOrGroupSourcingMessage, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            bool changesApplied = false;
            // Called before the form is built, because its ICR settings are read through
            // ParentTemplate. The null-conditional chain yields null if any link is missing.
            this.projectDocument.EnsureParentTemplateIsSet();
            // The form's parameters come from the keys of the map built above, so the assignments
            // it returns refer to the same guids.
            using (var autoAssignDocumentsForm = new AutoAssignDocumentsForm
            {
                AssignmentParams = AutoAssignExtensions.GetAutoAssignmentParams(this.projectDocument, resultSelectionSelected.Keys, false),
                ServerUrl = this.projectDocument.ServerURLForServerProject,
                ServerProjectGuid = this.projectDocument.ServerProjectGuid,
                IcrWorkflowTemplateSettings = this.projectDocument?.ParentTemplate?.OnlineProjectSettings?.WorkflowSettings?.IcrSettings,
                IcrUserIds = IcrGroupClientHelper.GetIcrUserIdsInProject(this.projectDocument)
            })
            {
                // A cancelled dialog returns before any workflow info is touched.
                if (autoAssignDocumentsForm.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                // The workflow infos in the map are changed in place; the result only says whether
                // any role actually changed.
                changesApplied = applyAssignmentChanges(resultSelectionSelected, autoAssignDocumentsForm.Assignments);
            }

            // Rows and the changed flag are updated only when an assignment changed.
            if (changesApplied)
            {
                this.translationDocumentsViewModel.RefreshSelectedItems();
                projectDocument.SetChangedFlag(this);
            }
        }

        /// <summary>
        /// Applies the changes made in assignment in the Server Project.
        /// </summary>
        /// <param name="docOrDivisonsAndWorkflowInfo">The current documents or divisions and their workflow info.</param>
        /// <param name="assignments">The new assignments.</param>
        /// <param name="serverUsersAndGroupsIfAny">Optional: a list of the server's global users and groups.
        /// If it is specified, it is always used to get the server users and groups;
        /// (we do not want to get them the server in going through a loop).
        /// </param>
        /// <returns>True if user assignments were changed and should be applied.</returns>
        private bool applyAssignmentChanges(
            Dictionary<Guid, DocumentWorkflowInfo2> docOrDivisonsAndWorkflowInfo,
            AutoAssignmentResult assignments,
            UserAndGroupBaseInfoCollection serverUsersAndGroupsIfAny = null)
        {
            // Becomes true as soon as any role's assignment is replaced. That also gates the
            // member-list and project-user updates below.
            bool changesApplied = false;
            
            // Handle the new user assignments
            foreach (var item in docOrDivisonsAndWorkflowInfo)
            {
                // A role with no assignment in the result keeps its current assignment.
                foreach (ushort role in DocumentAssignmentRoles.RolesForAssignment)
                {
                    AssignmentItem assignment = assignments.FindAssignment(item.Key, role);
                    if (assignment != null)
                    {
                        // Re-wrap the result..
                        DocumentAssignmentInfo new_assignment = null;
                        // SimpleAssign, like Subvendor below, uses Single() on MemberGuids and
                        // MemberNames, so it needs exactly one member and throws otherwise.
                        if (assignment.AssignmentType == AutoAssignmentTypes.SimpleAssign)
                        {
                            new_assignment = new SingleUserRoleAssignmentDetailsInfo()
                            {
                                User = new UserHeaderInfo()
                                {
                                    UserGuid = assignment.MemberGuids.Single(), 
                                    UserName = assignment.MemberNames.Single()
                                },
                                Deadline = assignment.Deadline,
                                RoleId = role,
                                IcrConfigId = assignment.IcrConfigId
                            };
                        }
                        else if (assignment.AssignmentType == AutoAssignmentTypes.FirstAccept)
                        {
                            // Keeps the bidding status of an existing bidding assignment for this
                            // role; otherwise it uses the default status. Every listed member
                            // starts as NotDecided.
                            new_assignment = new BiddingDocumentAssignmentDetailsInfo()
                            {
                                BiddingStatus = docOrDivisonsAndWorkflowInfo[item.Key].Assignments[role] != null &&
                                                docOrDivisonsAndWorkflowInfo[item.Key].Assignments[role] is BiddingDocumentAssignmentDetailsInfo ? 
                                                ((BiddingDocumentAssignmentDetailsInfo)docOrDivisonsAndWorkflowInfo[item.Key].Assignments[role]).BiddingStatus : default(BiddingStatus),
                                RoleId = role,
                                Deadline = assignment.Deadline,
                                BiddingUsers = assignment.MemberGuids.Select(u =>
                                    new BiddingUser() { Status = BiddingUserStatus.NotDecided, UserGuid = u }).ToArray(),
                                BiddingDeadline = assignment.BiddingDeadline,
                                IcrConfigId = assignment.IcrConfigId
                            };
                        }
                        else if (assignment.AssignmentType == AutoAssignmentTypes.GroupSourcing)
                        {
                            // Group sourcing takes the member guid array as given, with no names.
                            new_assignment = new ChaotsourcingDocumentAssignmentDetailsInfo()
                            {
                                RoleId = role,
                                Deadline = assignment.Deadline,
                                UserGuids = assignment.MemberGuids,
                                IcrConfigId = assignment.IcrConfigId
                            };
                        }
                        else if (assignment.AssignmentType == AutoAssignmentTypes.Unassign)
                        {
                            // Unassign keeps only the role and the ICR config id.
                            new_assignment = new NoUserAssignmentInfo()
                            {
                                RoleId = role,
                                IcrConfigId = assignment.IcrConfigId
                            };
                        }
                        else if (assignment.AssignmentType == AutoAssignmentTypes.Subvendor)
                        {
                            new_assignment = new SubvendorAssignmentDetailsInfo(role, assignment.Deadline,
                                new GroupHeaderInfo(assignment.MemberGuids.Single(), assignment.MemberNames.Single(), null))
                                {
                                    IcrConfigId = assignment.IcrConfigId
                                };
                        }
                        else
                        {
                            // Any other type throws; roles already replaced before this point stay
                            // replaced.
                            throw new ApplicationException("unexpected assign");
                        }

                        // The new object is stored only when the role had no assignment or
                        // AssignmentEquals says it differs. An equal assignment keeps the old
                        // object and does not count as a change.
                        if (docOrDivisonsAndWorkflowInfo[item.Key].Assignments[role] == null ||
                            !docOrDivisonsAndWorkflowInfo[item.Key].Assignments[role].AssignmentEquals(new_assignment))
                        {
                            changesApplied = true;
                            docOrDivisonsAndWorkflowInfo[item.Key].Assignments[role] = new_assignment;
                        }
                    }
                }
            }

            if (changesApplied)
            {
                // Lazy means the server user list is fetched at most once, and only when an
                // assigned user is missing from the project. A collection passed by the caller
                // skips the server call.
                var serverUsersAndGroups = new Lazy<UserAndGroupBaseInfoCollection>(() =>
                {
                    if (serverUsersAndGroupsIfAny != null)
                    {
                        return serverUsersAndGroupsIfAny;
                    }
                    var security = new LocalizedSecurityManagerWrapper(
                        RemotingObjectFactory.GetSecurityManager(projectDocument.ServerURLForServerProject, RemotingGuiBehavior.Quiet));

                    return security.ListUserAndGlobalGroupBases();
                });
                
                //Handle new user assignment auto-assign info updates
                foreach (AssignmentItem autoAssignedAssignment in
                    assignments.Assigments.Where(x => x.AssignmentType == AutoAssignmentTypes.SimpleAssign))
                {
                    // The entry is looked up by the assignment's language code and role.
                    ProjectMemberAutoAssignInfoForRoleAndLang autoAssignInfo =
                        projectDocument.ServerProjectDetailedInfo.AutoAssignInfo[
                            autoAssignedAssignment.LanguageCode, autoAssignedAssignment.Role];

                    if (autoAssignInfo == null)
                    {
                        // A missing entry is created as DistributeEvenly with no members and
                        // stored through the same indexer, so the branch below always runs for it.
                        autoAssignInfo = (projectDocument.ServerProjectDetailedInfo.AutoAssignInfo[
                            autoAssignedAssignment.LanguageCode, autoAssignedAssignment.Role] =
                            new ProjectUserDistributeEvenlyAutoAssignInfo(
                                autoAssignedAssignment.LanguageCode, autoAssignedAssignment.Role, null));
                    }

                    if (autoAssignInfo.AutoAssignMode == ProjectMemberAutoAssignModes.DistributeEvenly)
                    {
                        //When the assignment mode is a custom users/groups list,
                        //we need to add new users to that list, if there are any.
                        //This is required, because the newly auto-applied assignment
                        //may choose someone, who was not yet in any of the members,
                        //which is wrong.
                        bool listChanged = false;
                        // Works on a copy, so autoAssignInfo.Members is unchanged until SetMembers
                        // is called.
                        var newMemberList = new List<ProjectMemberInfo>(autoAssignInfo.Members);

                        // The index pairs MemberGuids with MemberNames, so the two arrays must be
                        // parallel and of equal length.
                        for (int i = 0; i < autoAssignedAssignment.MemberGuids.Length; ++i)
                        {
                            // Checked against the original Members, not the copy. For example,
                            // with Members {A} and guids [A, B], only B is added and listChanged
                            // becomes true.
                            if (!autoAssignInfo.Members.Any(u => u.MemberGuid == autoAssignedAssignment.MemberGuids[i]))
                            {
                                listChanged = true;
                                newMemberList.Add(new ProjectMemberInfo(
                                    autoAssignedAssignment.MemberGuids[i],
                                    autoAssignedAssignment.MemberNames[i],
                                    false));
                            }
                        }

                        // all project users are members in a project, but add the global users as well if they are missing
                        foreach (Guid userGuid in autoAssignedAssignment.MemberGuids)
                        {
                            // Any assigned user missing from ServerProjectUsers is added with
                            // ServerProjectRoles.None, and that user's groups are added to the
                            // user-group map.
                            if (!projectDocument.ServerProjectDetailedInfo.ServerProjectUsers.Contains(new Sid(userGuid)))
                            {
                                // Single() throws unless the server list has exactly one entry
                                // with this guid.
                                var userInfo = serverUsersAndGroups.Value.Single(u => u.Sid.Guid == userGuid);
                                projectDocument.ServerProjectDetailedInfo.ServerProjectUsers.Add(
                                    new ServerProjectUserInfo(new Sid(userGuid), userInfo.Name, userInfo.Description,
                                                              userInfo.Status, ServerProjectRoles.None,
                                                              projectDocument.GetAddingUserToProjectGrantTProLicense(), userInfo.PackageWorkflowType.Value, userInfo.OriginType));
                                // A security manager is obtained for each missing user to list
                                // that user's groups.
                                var securityManager = RemotingObjectFactory.GetSecurityManager(
                                    this.projectDocument.ServerURLForServerProject, RemotingGuiBehavior.Quiet);
                                GroupInfoCollection groupsOfUser = securityManager.ListGroupsOfUser(new Sid(userGuid));

                                projectDocument.ServerProjectDetailedInfo.ServerProjectUserGroupMap.Add(userGuid, groupsOfUser.ToArray());
                            }
                        }

                        // The changed flags for the auto-assign info and the project users are set
                        // only when the member list grew.
                        if (listChanged)
                        {
                            autoAssignInfo.SetMembers(newMemberList);
                            this.projectDocument.SetChangedFlag(this.projectDocument.ServerProjectDetailedInfo.AutoAssignInfo);
                            this.projectDocument.SetChangedFlag(this.projectDocument.ServerProjectDetailedInfo.ServerProjectUsers);
                        }
                    }
                }

                // Called after any applied change, whether or not a member list changed.
                this.projectDocument.DocumentControl.InvalidatePeopleData(false);
            }
            return changesApplied;
        }

        /// <summary>
        /// Handles assign
        /// </summary>
        private void handleAssign()
        {
            // All the assignment work is done in handleAssignCore; this handler only passes its
            // fixed argument.
            handleAssignCore(127);
        }
    }

}
