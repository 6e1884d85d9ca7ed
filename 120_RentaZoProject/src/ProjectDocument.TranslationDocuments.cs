/*
 * Keeps the project window's status bar and its open translation documents in step. Opening goes
 * through ShowTranslationDocument: it refreshes language resources, refuses documents whose single
 * or view form is already open or being listed, builds the document lazily through
 * OpenTranslationDocument, and hooks the document control's progress event to
 * UpdateDocumentProgressStatusBar. Per-document progress kept in the doc* fields is drawn later by
 * UpdateStatusBarText, while UpdateStatusBarSelectedDocs draws the selection summary directly.
 * Other members decide whether the user counts as proofreader, whether split/join is allowed, and
 * when repetitions are loaded from storage or closed tabs must go.
 */
using RentaZo.ApplicationFramework;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Controls;
using Bridarix.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Project
{
    public partial class ProjectDocument : ProjectDocumentBase, RentaZo.Common.IRentaZoProject, RentaZo.Common.Interfaces.IProject, RentaZo.Common.Interfaces.IProjectDiscussionContext, IAddTermSource, RentaZo.Common.IProjectDocument, RentaZo.Common.ProjectInfoWithInternalID, RentaZo.Common.IProjectInfo, RentaZo.Project.LogicAndData.HandoffDelivery.IHandoffImportProjectContext
    {
        /// <summary>
        /// Shows the selection summary of the document list. Every item is hidden while a
        /// translation document is active, and all text updates are skipped then, so the old text
        /// stays until the list is active again.
        /// </summary>
        public void UpdateStatusBarSelectedDocs(int folders, int documents, float? size, int progressT, int progressR1, int progressR2, bool isFlatView, bool visible)
        {
            StatusbarHelper.UpdateStatusStripItemVisible((ToolStripItem)statusStripItemSelected, !translationDocActive && visible);
            StatusbarHelper.UpdateStatusStripItemVisible((ToolStripItem)statusStripItemSelectedFoldersSize, !translationDocActive && visible);
            StatusbarHelper.UpdateStatusStripItemVisible((ToolStripItem)statusStripItemSelectedDocumentsSize, !translationDocActive && visible);
            StatusbarHelper.UpdateStatusStripItemVisible((ToolStripItem)statusStripItemSelectedSize, !translationDocActive && visible);
            StatusbarHelper.UpdateStatusStripItemVisible((ToolStripItem)statusStripItemSelectedProgressT, !translationDocActive && visible);
            StatusbarHelper.UpdateStatusStripItemVisible((ToolStripItem)statusStripItemSelectedProgressR1, !translationDocActive && visible);
            StatusbarHelper.UpdateStatusStripItemVisible((ToolStripItem)statusStripItemSelectedProgressR2, !translationDocActive && visible);
            if (!translationDocActive)
            {
                string text = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Selected", null);
                StatusbarHelper.UpdateStatusStripItemText((ToolStripItem)statusStripItemSelected, text);

                // Overrides the visibility set above for the folder count, which has no meaning in
                // flat view; with visible true and isFlatView true it stays hidden.
                StatusbarHelper.UpdateStatusStripItemVisible((ToolStripItem)statusStripItemSelectedFoldersSize, visible && !isFlatView);
                if (!isFlatView)
                {
                    text = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("StatusBar.SelectedFoldersSize", null);
                    StatusbarHelper.UpdateStatusStripItemText((ToolStripItem)statusStripItemSelectedFoldersSize, string.Format(text, folders));
                }

                text = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("StatusBar.SelectedDocumentsSize", null);
                StatusbarHelper.UpdateStatusStripItemText((ToolStripItem)statusStripItemSelectedDocumentsSize, string.Format(text, documents));

                // Picks the size label format by progress unit; the weighted or plain wording is
                // chosen only for words and characters, segments have a single format.
                switch (UserApplicationData.Instance.ProgressCalculationMode)
                {
                    case ProgressCalculationMode.Segments:
                        text = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("StatusBar.SelectedSize.Segments", null);
                        break;
                    case ProgressCalculationMode.Words:
                        text = UserApplicationData.Instance.UseWeightedCounts
                            ? RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("StatusBar.SelectedSize.WeightedWords", null)
                            : RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("StatusBar.SelectedSize.Words", null);
                        break;
                    case ProgressCalculationMode.Characters:
                        text = UserApplicationData.Instance.UseWeightedCounts
                            ? RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("StatusBar.SelectedSize.WeightedChars", null)
                            : RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("StatusBar.SelectedSize.Chars", null);
                        break;
                }

                // A null size is shown as "?" with a tooltip explaining that weighted counts are
                // missing; otherwise the value is rounded to a whole number by the "0" format, so
                // 12.6 is shown as "13".
                if (size != null)
                {
                    StatusbarHelper.UpdateStatusStripItemText((ToolStripItem)statusStripItemSelectedSize, string.Format(text, size.Value.ToString("0")));
                    statusStripItemSelectedSize.ToolTipText = UserApplicationData.Instance.UseWeightedCounts ?
                        RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("StatusBar.SizeCalculationMode.Weighted", null) :
                        RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("StatusBar.SizeCalculationMode.Total", null);
                }
                else
                {
                    StatusbarHelper.UpdateStatusStripItemText((ToolStripItem)statusStripItemSelectedSize, string.Format(text, "?"));
                    statusStripItemSelectedSize.ToolTipText = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("StatusBar.SelectedSize.NoWeightedCounts.Tooltip", null);
                }

                text = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("StatusBar.SelectedProgress.Translator", null);
                StatusbarHelper.UpdateStatusStripItemText((ToolStripItem)statusStripItemSelectedProgressT, string.Format(text, progressT));
                text = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("StatusBar.SelectedProgress.Reviewer1", null);
                StatusbarHelper.UpdateStatusStripItemText((ToolStripItem)statusStripItemSelectedProgressR1, string.Format(text, progressR1));
                text = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("StatusBar.SelectedProgress.Reviewer2", null);
                StatusbarHelper.UpdateStatusStripItemText((ToolStripItem)statusStripItemSelectedProgressR2, string.Format(text, progressR2));
            }
        }

        /// <summary>
        /// Handler for the translation control's progress event, subscribed in
        /// ShowTranslationDocument. It only stores the numbers in fields; the status bar is redrawn
        /// from them by UpdateStatusBarText.
        /// </summary>
        private void UpdateDocumentProgressStatusBar(int progress, int completed, int all, RentaZo.Translation.Progress.DocumentProgressCounts roleProgressCount, bool setEmptyDocumentProgress)
        {
            // When an empty progress is requested only the flag is set; the previous role progress
            // objects are left as they are, and UpdateStatusBarText is still called.
            if (setEmptyDocumentProgress)
            {
                this.docProgressEmpty = true;
            }
            else
            {
                this.docProgressEmpty = false;
                this.docOverallProgress = new RoleProgressInfo(completed, all, progress);

                // Each role's percentage is computed against the same total segment count, so with
                // all = 200 and 50 translator-completed rows the translator share is taken as 50
                // of 200.
                int transProgress = this.progressCalculator.GetProgressPercentage(roleProgressCount.TranslatorCompleted, all);
                int rev1Progress = this.progressCalculator.GetProgressPercentage(roleProgressCount.Reviewer1Completed, all);
                int rev2Progress = this.progressCalculator.GetProgressPercentage(roleProgressCount.Reviewer2Completed, all);

                this.docTranslatorProgress = new RoleProgressInfo(roleProgressCount.TranslatorCompleted, all, transProgress);
                this.docReviewer1Progress = new RoleProgressInfo(roleProgressCount.Reviewer1Completed, all, rev1Progress);
                this.docReviewer2Progress = new RoleProgressInfo(roleProgressCount.Reviewer2Completed, all, rev2Progress);

                // Marks that the role fields now hold real values, so the status bar can tell a
                // first update apart from a reset.
                this.docProgressInitialized = true;
            }

            this.UpdateStatusBarText();
        }

        /// <summary>
        /// Asks the window manager to open the file for the document's type and name under the
        /// project directory, passing an environment with corpus, TM, TB and match-patch lookups
        /// built for the document's target language. Returns null when the window manager opens
        /// nothing; otherwise the language's translation environment and the MT handler are
        /// attached before returning.
        /// </summary>
        public RentaZo.Translation.TranslationDocument OpenTranslationDocument(ProjectTranslationDocumentInfo di, bool skipSetupMT = false)
        {
            string documentPath = DocTypeManager.GetDocumentPath(di.GetDocType(), di.Name, this.ProjectDirectory);
            // For a view, the member GUIDs are turned into their project DocumentInfos so the
            // opened document knows its members; single documents get no container.
            RentaZo.Translation.TranslationDocument doc = (RentaZo.Translation.TranslationDocument)((IAppModel)RentaZo.Application.ClientApplication.Instance).WindowManager.OnOpenDocument(new RentaZo.Translation.TranslationDocumentOpenParam(documentPath, new RentaZo.Translation.TranslationDocumentEnvironment(di.DocumentInfo, this.GetTranslationDocumentProjectContext(), new CorpusLookupProvider(),
                new TMLookupProvider(), new TBLookupProvider(), new MatchPatchLookupProvider(this.TranslationEnvironments[di.TargetLangCode].VeldeViklationManager, this.TranslationEnvironments[di.TargetLangCode].NonTranslatableManager), this.MuseProjectManager, this.ProjectDirectory, di.IsView ? new RentaZo.Translation.ViewMemberDocumentContainer(di.ViewInfo.MemberDocuments.Select(g => this.TranslationInfos[g].DocumentInfo).ToArray()) : null)));
            if (doc == null)
                return null;
            doc.TranslationEnv = this.TranslationEnvironments[di.TargetLangCode];
            // skipSetupMT is passed on unchanged, so callers can open a document without setting
            // up machine translation.
            doc.SetMTHandler(this.MTHandler, skipSetupMT);

            // initialize web search for local copy when opening docs
            if (this.IsLocalCopyProject && RentaZo.TranslationEnvironment.WebSearch.WebSearchManager.IsInitializationRequired())
            {
                this.InitializeWebSearch();
            }
            return doc;
        }

        /// <summary>
        /// Each call creates a new context object wrapping this project, so no context instance is
        /// shared between documents.
        /// </summary>
        public RentaZo.Translation.IProjectContext GetTranslationDocumentProjectContext()
        {
            return new ProjectDocument.TranslationDocumentProjectContext(this);
        }

        /// <summary>
        /// Expands a view into its member GUIDs, or uses the single document's GUID, and makes sure
        /// repetition data is loaded for each of them.
        /// </summary>
        private void AssureRepetitionsLoadedForDocumentInfo(RentaZo.CoreStructures.DocumentInfo docInfo)
        {
            // No need to load repetitions from the server for server-backed local-copy projects since we compute
            // them locally anyway. (The modifying routines wouldn't work for a local-copy project anyway.)
            if (IsLocalCopyProject || ProjectInfo.CoreInfo.Type == TranslationEnvironment.ProjectType.LocalCopy)
                return;

            List<Guid> affectedDocGuids = new List<Guid>();
            if (docInfo.IsView)
            {
                foreach (Guid memberGuid in docInfo.ViewInfo.MemberDocuments)
                {
                    affectedDocGuids.Add(memberGuid);
                }
            }
            else
            {
                affectedDocGuids.Add(docInfo.DocumentGuid);
            }

            foreach (Guid docGuid in affectedDocGuids)
            {
                AssureRepetitionsLoadedForDocument(docGuid);
            }
        }

        /// <summary>
        /// Loads the repetition data of one document from storage at most once: the document's
        /// target language and the loaded data are kept in TranslationDocRepetitionInfo, and later
        /// calls find the document known and do nothing.
        /// </summary>
        internal void AssureRepetitionsLoadedForDocument(Guid documentGuid)
        {
            // No need to load repetitions from the server for server-backed local-copy projects since we compute
            // them locally anyway. (The modifying routines wouldn't work for a local-copy project anyway.)
            if (IsLocalCopyProject || ProjectInfo.CoreInfo.Type == TranslationEnvironment.ProjectType.LocalCopy)
                return;

            if (!TranslationDocRepetitionInfo.KnowsDocument(documentGuid))
            {
                string langCode = TranslationInfos[documentGuid].TargetLangCode;
                RepetitionForDocument repForDoc = new RepetitionForDocument(langCode, documentGuid, StorageService.LoadRepetitionForDocument(documentGuid));
                TranslationDocRepetitionInfo.Store(documentGuid, repForDoc);
            }
        }

        /// <summary>
        /// Applies the repetition table to the in-memory data for the given languages first, then
        /// saves the resulting entries for those same languages, so the storage write reflects the
        /// update just made.
        /// </summary>
        internal void UpdateRepetitions(IEnumerable<string> updatedLanguages, RentaZo.Project.RepetitionTable repTable)
        {
            TranslationDocRepetitionInfo.UpdateForLanguages(updatedLanguages, repTable);
            StorageService.SaveRepetitions(updatedLanguages, TranslationDocRepetitionInfo.ListForLanguages(updatedLanguages).Cast<RentaZo.Translation.IRepetitionDataSource>());
        }

        /// <summary>
        /// True only when the handoff role stored in the project's core info is Reviewer_2.
        /// </summary>
        public bool IsUserProofreaderForHandoffProject()
        {
            return ProjectInfo.CoreInfo.HandoffRole == (ushort)RentaZo.Networking.Common.ServerProject.DocumentUserRole.Reviewer_2;
        }

        /// <summary>
        /// Delegates to the master-project check without a row index, so views with mixed member
        /// roles fall back to the PM or translator role there.
        /// </summary>
        public bool IsUserProofreaderForServerHandoffProject(Guid documentGuid)
        {
            return IsUserProofreaderForMasterProject(documentGuid, null);
        }

        /// <summary>
        /// Works out the user's assignment role for a document or view and asks isUserProofreader
        /// whether that role confirms as proofreader. The role starts as None and stays None for
        /// single documents with TranslationDocumentType 0, and for views in project types other
        /// than OnlineLSP and LocalCopy.
        /// </summary>
        public bool IsUserProofreaderForMasterProject(Guid documentGuid, int? rowindex=null)
        {

            ushort documentAssignmentRole = (ushort)RentaZo.Networking.Common.ServerProject.DocumentUserRole.None;
            ProjectTranslationDocumentInfo tdi = GetTranslationDocumentOrViewInfo(documentGuid);
            if (!tdi.IsView)
            {
                if (tdi.TranslationDocumentType != 0)
                    documentAssignmentRole = GetDocumentAssignmentRole(tdi.DocumentGuid, true);
            }
            else
            {
                if (ProjectInfo.CoreInfo.Type == TranslationEnvironment.ProjectType.OnlineLSP || ProjectInfo.CoreInfo.Type == RentaZo.TranslationEnvironment.ProjectType.LocalCopy)
                {
                    // check for view assignment roles
                    ushort assignmentRole = byte.MaxValue;
                    bool sameRoleForAll = true;

                    foreach (Guid doc in tdi.ViewInfo.MemberDocuments)
                    {
                        ushort memberRole = GetDocumentAssignmentRole(doc, false);
                        if (assignmentRole == byte.MaxValue)
                        {
                            assignmentRole = memberRole;
                        }
                        else
                        {
                            sameRoleForAll &= assignmentRole == memberRole;
                        }

                        // Stops at the first member whose role differs, since one mismatch already
                        // decides the outcome. With no members the marker value itself is kept as
                        // the role.
                        if (!sameRoleForAll)
                            break;
                    }
                    if (sameRoleForAll)
                        documentAssignmentRole = assignmentRole;
                    else
                    {
                        // Mixed roles in a view: a PM gets the Manager role, a given row index
                        // asks for the role of that specific row, and otherwise the Translator
                        // role is used.
                        if (UserIsPMInOnlineProject)
                            documentAssignmentRole = ((ushort)RentaZo.Networking.Common.ServerProject.DocumentUserRole.Manager);
                        else if (rowindex != null)
                        {
                            documentAssignmentRole = GetDocumentAssignmentRole(tdi.DocumentGuid, true, rowindex);
                        }
                        else
                            documentAssignmentRole = ((ushort)RentaZo.Networking.Common.ServerProject.DocumentUserRole.Translator);
                    }
                }
            }

            return isUserProofreader(documentAssignmentRole);
        }

        /// <summary>
        /// Division-based check: a PM working in a local copy is treated as Manager; otherwise the
        /// user's role comes from comparing CreatedBy, ignoring case, with the translator and
        /// reviewer names of the division's workflow. Single throws when the document has no
        /// division with this GUID or more than one.
        /// </summary>
        public bool IsUserProofreaderForMasterProject(Guid documentGuid, Guid divisionGuid)
        {
            ProjectTranslationDocumentInfo tdi = GetTranslationDocumentOrViewInfo(documentGuid);
            if (IsLocalCopyProject && UserIsPMInOnlineProject)
            {
                return isUserProofreader((ushort)RentaZo.Networking.Common.ServerProject.DocumentUserRole.Manager);
            }

            var division = tdi.AssignedDivisions.Single(ad => ad.DivisionGuid.Equals(divisionGuid));
            BasicWorkflowInfo workflow = division.BasicWorkflowInfo;

            var userIsTranslator = this.CreatedBy.Equals(workflow.TranslatorName, StringComparison.InvariantCultureIgnoreCase);
            var userIsReviewer1 = this.CreatedBy.Equals(workflow.Reviewer1Name, StringComparison.InvariantCultureIgnoreCase);
            var userIsReviewer2 = this.CreatedBy.Equals(workflow.Reviewer2Name, StringComparison.InvariantCultureIgnoreCase);

            return isUserProofreader(RentaZo.Networking.Common.ServerProject.DocumentUserRoles.GetUserAssignmentRoleOrPM(userIsTranslator, userIsReviewer1, userIsReviewer2, workflow.WorkFlowStatus));
        }

        /// <summary>
        /// For Standalone, OnlineFreelance and LocalCopy projects the role argument is ignored and
        /// the answer depends only on StatusForConfirm being Proofread; only OnlineLSP uses the
        /// role. Any other project type throws NotSupportedException.
        /// </summary>
        private bool isUserProofreader(ushort documentAssignmentRole)
        {
            if (this.ProjectInfo.CoreInfo.Type == TranslationEnvironment.ProjectType.Standalone)
            {
                return StatusForConfirm == (ushort)RentaZo.CoreStructures.ProofreadingStatus.Proofread;
            }
            if (ProjectInfo.CoreInfo.Type == TranslationEnvironment.ProjectType.OnlineFreelance
                || ProjectInfo.CoreInfo.Type == TranslationEnvironment.ProjectType.LocalCopy
                )
            {
                return StatusForConfirm == (ushort)RentaZo.CoreStructures.ProofreadingStatus.Proofread;
            }
            if (ProjectInfo.CoreInfo.Type == TranslationEnvironment.ProjectType.OnlineLSP)
            {
                return RentaZo.Networking.Common.ServerProject.ServerProjectRoleHelper.IsProofreaderForConfirmation(documentAssignmentRole, true);
            }

            throw new System.NotSupportedException("Unsupported project type.");
        }

        /// <summary>
        /// Opens and activates the document with all language resources refreshed first.
        /// </summary>
        public bool ShowTranslationDocument(ProjectTranslationDocumentInfo tdi)
        {
            return ShowTranslationDocument(tdi, true, true);
        }

        /// <summary>
        /// Refreshes the target language's resources if asked, checks that the document may be
        /// opened, shows it (creating it lazily when it is not loaded yet) and wires the open
        /// document to this project. Returns false when opening is refused or the window manager
        /// fails to show it.
        /// </summary>
        public bool ShowTranslationDocument(ProjectTranslationDocumentInfo tdi, bool activate, bool refreshResources)
        {
            if (refreshResources)
            {
                this.RefreshVeldeViklationRules(tdi.TargetLangCode, false);
                this.RefreshNonTranslatables(false);
                this.RefreshAutoCorrect(tdi.TargetLangCode, false);
                this.RefreshQAConfigs(tdi.TargetLangCode, false);
                this.RefreshMTSettings(tdi.TargetLangCode, false);
            }

            bool isAlreadyOpen = (this.IsTranslationDocumentOpen(tdi.DocumentGuid));
            // The consistency check is skipped for a document that is already open, so showing it
            // again just brings the existing window forward.
            if (!isAlreadyOpen && !this.AssertDocumentInfoOnOpen(tdi))
            {
                // Picks the message: one when the document or any view member is currently being
                // listed, another when it is already open in a different single or view form.
                if (this.docsBeingListed.Contains(tdi.DocumentGuid) || (tdi.IsView && tdi.ViewInfo.MemberDocuments.Any(d => this.docsBeingListed.Contains(d))))
                {
                    RentaZo.Controls.MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(
                base.parentForm,
                RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.ShowMonoReview.IncludedInREW"),
                RentaZo.Common.AppDefines.AppName);

                }
                else
                {
                    RentaZo.Controls.MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(
                base.parentForm,
                RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.ShowDocument.IncludedInOtherDoc"),
                RentaZo.Common.AppDefines.AppName);
                }

                return false;
            }
            // A view in a local copy can only be opened when the user's roles on its members allow
            // it; see CanOpenViewInLocalCopy.
            if (this.IsLocalCopyProject && tdi.IsView && !CanOpenViewInLocalCopy(tdi))
            {
                RentaZo.Controls.MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(
                    base.parentForm,
                    RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.LocalCopy.ViewOpen.MismatchingRoles"),
                    RentaZo.Common.AppDefines.AppName);

                return false;
            }

            LazyDocumentLoader loader = null;

            // Only a document that is not loaded yet gets a loader; the loader opens it and,
            // outside local copies, makes sure repetition data is loaded for it or its view
            // members.
            if (tdi.Document == null)
            {
                loader = new LazyDocumentLoader(() => 
                {
                    RentaZo.Translation.TranslationDocument d = OpenTranslationDocument(tdi, false);
                    if (!this.IsLocalCopyProject)
                    {
                        AssureRepetitionsLoadedForDocumentInfo(tdi.DocumentInfo);
                    }
                    return d;
                });
            }

            bool showSuccess;
            if (loader == null)
            {
                showSuccess = ((IAppModel)RentaZo.Application.ClientApplication.Instance).WindowManager.OnShowDocument(tdi.Document, activate);
            }
            else
            {
                showSuccess = ((IAppModel)RentaZo.Application.ClientApplication.Instance).WindowManager.OnShowDocument(loader, typeof(RentaZo.Translation.TranslationDocument), activate);
                // The document built by the loader is stored on the info after the show call, so
                // later calls reuse it instead of opening it again.
                tdi.Document = loader.Document as RentaZo.Translation.TranslationDocument;
            }

            // On failure the document is closed and detached from the info, so the next attempt
            // starts from a fresh load.
            if (!showSuccess)
            {
                CloseDocument(tdi.Document);
                tdi.Document = null;
                return false;
            }
            else
            {
                tdi.Document.ProjectIgnoreLists = this.IgnoreListsResources;
                tdi.Document.AutoCorrectResources = this.AutoCorrectResources;

                RentaZo.Translation.TranslationControl transControl = ((Document)tdi.Document).DocumentControl as RentaZo.Translation.TranslationControl;
                // Removing the handler before adding it keeps exactly one subscription when the
                // same document is shown again, so progress updates are not handled twice.
                transControl.UpdateDocumentProgressStatusBar -= this.UpdateDocumentProgressStatusBar;
                transControl.UpdateDocumentProgressStatusBar += this.UpdateDocumentProgressStatusBar;
                ((RentaZo.ApplicationFramework.DocumentControl)transControl).UpdateStatusBars();

                transControl.SetActiveSpellingEnabled(UserApplicationData.Instance.CheckSpellingAsYouType);

                tdi.Document.Environment.MuseLookupProvider = this.MuseProjectManager;

                // The good-match threshold is reset from the TM defaults every time the document
                // is shown.
                tdi.Document.TranslationEnv.CommonData.GoodMatchThreshold = TMDefaultSettings.GoodMatchThreshold;
            }

            return true;
        }

        /// <summary>
        /// Looks only at the project's view definitions, not at which views are open.
        /// </summary>
        public bool IsDocumentPartOfAnyView(Guid docID)
        {
            return (GetViewsOfTranslationDocument(docID).Count > 0);
        }

        /// <summary>
        /// Scans the window manager's open documents for a translation document with this GUID;
        /// documents of other kinds are ignored.
        /// </summary>
        public bool IsTranslationDocumentOpen(Guid docID)
        {
            foreach (Document doc in ((IAppModel)RentaZo.Application.ClientApplication.Instance).WindowManager.OpennedDocuments)
            {
                RentaZo.Translation.TranslationDocument translationDoc = doc as RentaZo.Translation.TranslationDocument;
                if (translationDoc != null && translationDoc.DocumentGuid == docID)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Asserts that if a document given by its info is opened as a single translation doc or as part of a view then it is
        /// the exact same object instance. In other words, asserts that the two kinds of references point to the same object
        /// instance. If there are open documents that violate this condition then returns false.
        /// Otherwise (the documents can be opened) returns true.
        /// </summary>
        /// <param name="info">Info of the document we want to check the opening for.</param>
        public bool AssertDocumentInfoOnOpen(ProjectTranslationDocumentInfo info)
        {
            // to ensure single document/view document consistency

            if (info.IsView) // document info is for a view
            {
                // A view is refused if any member is open on its own, or is a member of another
                // open view; the name test keeps an already open copy of this same view from
                // counting against itself.
                foreach (Guid memberGuid in info.ViewInfo.MemberDocuments)
                {

                    // is member document already open on its own?
                    foreach (Document doc in ((IAppModel)RentaZo.Application.ClientApplication.Instance).WindowManager.OpennedDocuments)
                    {
                        if (doc is RentaZo.Translation.TranslationDocument)
                        {
                            if ((doc as RentaZo.Translation.TranslationDocument).DocumentGuid == memberGuid)
                                return false;

                            // is member document open as part of a different view?
                            if ((doc as RentaZo.Translation.TranslationDocument).IsView && doc.Name != info.Name)
                            {
                                if ((doc as RentaZo.Translation.TranslationDocument).ViewInfo.MemberDocuments.Contains(memberGuid))
                                    return false;
                            }
                        }
                    }
                }
                // A view is also refused while any member, or the view itself, is being listed.
                foreach (Guid memberGuid in info.ViewInfo.MemberDocuments)
                {
                    if (docsBeingListed.Contains(memberGuid))
                        return false;
                }
                if (docsBeingListed.Contains(info.DocumentGuid))
                    return false;
            }
            else // document info is for a single doc
            {
                // is this doc part of an open view?
                foreach (Document doc in ((IAppModel)RentaZo.Application.ClientApplication.Instance).WindowManager.OpennedDocuments)
                {
                    if (doc is RentaZo.Translation.TranslationDocument && (doc as RentaZo.Translation.TranslationDocument).IsView &&
                        (doc as RentaZo.Translation.TranslationDocument).DocumentInfo.ViewInfo.MemberDocuments.Contains(info.DocumentGuid))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// In OnlineLSP and LocalCopy projects a non-PM may open a view only when the user has the
        /// same assignment role on every member, found by the same first-role comparison as in
        /// IsUserProofreaderForMasterProject; a view with no members passes. Every other project
        /// type is allowed.
        /// </summary>
        private bool CanOpenViewInLocalCopy(ProjectTranslationDocumentInfo info)
        {
            if (this.ProjectInfo.CoreInfo.Type == TranslationEnvironment.ProjectType.OnlineLSP || this.ProjectInfo.CoreInfo.Type == TranslationEnvironment.ProjectType.LocalCopy)
            {
                if (this.UserIsPMInOnlineProject)
                    return true;

                // check for view assignment roles
                ushort assignmentRole = byte.MaxValue;
                bool sameRoleForAll = true;

                foreach (Guid doc in info.ViewInfo.MemberDocuments)
                {
                    ushort memberRole = GetDocumentAssignmentRole(doc, false);
                    if (assignmentRole == byte.MaxValue)
                    {
                        assignmentRole = memberRole;
                    }
                    else
                    {
                        sameRoleForAll &= assignmentRole == memberRole;
                    }

                    if (!sameRoleForAll)
                        break;

                }
                if (sameRoleForAll)
                    return true;

                return false;

            }
            return true;
        }

        /// <summary>
        /// True when the handoff info holds an entry for the document's GUID.
        /// </summary>
        public bool IsDocumentPartOfHandoff(ProjectTranslationDocumentInfo docInfo)
        {
            return HandoffInfo.GetDocumentInfoByDocGuid(docInfo.DocumentGuid) != null;
        }

        /// <summary>
        /// First checks the views present in the window manager's document list, then the project's
        /// view definitions, so a view that is known to the project but not open still counts.
        /// </summary>
        public bool IsTranslationDocumentIncludedInView(Guid docGuid)
        {
            foreach (Document doc in ((IAppModel)RentaZo.Application.ClientApplication.Instance).WindowManager.Documents)
            {
                if (doc is RentaZo.Translation.TranslationDocument && (doc as RentaZo.Translation.TranslationDocument).IsView)
                {
                    if ((doc as RentaZo.Translation.TranslationDocument).DocumentInfo.ViewInfo.MemberDocuments.Contains(docGuid))
                        return true;
                }
            }

            if (GetViewsOfTranslationDocument(docGuid).Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Closes the read-only old-version tabs of the given document. They are collected first so
        /// the enumeration is finished before any close call, and the closes run on the UI thread
        /// of the document control through SyncInvoke.
        /// </summary>
        public void CloseAllVersionDifViewsForDocument(ProjectTranslationDocumentInfo tdi)
        {
            List<Document> toRemove = new List<Document>();

            foreach (RentaZo.ApplicationFramework.Document d in ((RentaZo.ApplicationFramework.IAppModel)RentaZo.Application.ClientApplication.Instance).WindowManager.Documents)
            {
                if (d is RentaZo.Translation.TranslationDocument)
                {
                    RentaZo.Translation.TranslationDocument transdoc2 = d as RentaZo.Translation.TranslationDocument;
                    if (transdoc2.DocumentGuid == tdi.DocumentGuid && transdoc2.Accessor.IsReadOnlyOldVersion)
                    {
                        toRemove.Add(d);
                    }
                }

            }
            if (toRemove.Count == 0)
                return;
            InvokeHelper.SyncInvoke(base.documentControl, () =>
            {
                foreach (Document d in toRemove)
                {
                    ((IAppModel)RentaZo.Application.ClientApplication.Instance).WindowManager.OnCloseDocument(d, false);
                }
            });
        }
        /// <summary>
        /// Closes every segment info listing tab that has an entry for the given document, using
        /// the same collect-then-close-on-UI-thread order as above; SyncInvoke is called even when
        /// nothing was collected.
        /// </summary>
        public void CloseResolveErrorsTabIfDocumentHasContentInIt(ProjectTranslationDocumentInfo tdi)
        {
            List<Document> toRemove = new List<Document>();

            foreach (RentaZo.ApplicationFramework.Document d in ((RentaZo.ApplicationFramework.IAppModel)RentaZo.Application.ClientApplication.Instance).WindowManager.Documents)
            {
                if (d is RentaZo.Project.TabDocuments.SegmentInfoListing.SegmentInfoListDocument)
                {
                    RentaZo.Project.TabDocuments.SegmentInfoListing.SegmentInfoListDocument segmentInfoListDoc = d as RentaZo.Project.TabDocuments.SegmentInfoListing.SegmentInfoListDocument;
                    if (segmentInfoListDoc.SegmentCheckDiplayInfos.Any(qq => qq.DocumentId == tdi.DocumentGuid))
                    {
                        toRemove.Add(d);
                    }
                }

            }
            InvokeHelper.SyncInvoke(base.documentControl, () =>
            {
                foreach (Document d in toRemove)
                {
                    ((IAppModel)RentaZo.Application.ClientApplication.Instance).WindowManager.OnCloseDocument(d, false);
                }
            });
        }

        /// <summary>
        /// Matches by membership in each view's member list, so a document in several views yields
        /// several entries and one in none yields an empty list.
        /// </summary>
        public List<ProjectTranslationDocumentInfo> GetViewsOfTranslationDocument(Guid docGuid)
        {
            return ViewInfos.Where(vinfo => vinfo.ViewInfo.MemberDocuments.Contains(docGuid)).ToList();
        }

        /// <summary>
        /// Decides split/join in order: document type 1 never allows it, type 2 only when the
        /// server connection allows it, the per-document NoSplitJoin flag forbids it, and then view
        /// and handoff rules apply.
        /// </summary>
        internal bool IsSplitJoinAllowedInDocument(Guid documentGuid, bool checkViewMembership = true)
        {
            ProjectTranslationDocumentInfo info = GetTranslationDocumentOrViewInfo(documentGuid);
            if (info.DocumentInfo.StaticInfo.DocumentType == 1)
                return false;

            if (info.DocumentInfo.StaticInfo.DocumentType == 2
                && !this.ProjectInfo.ServerProjectConnectInfo.AllowSplitJoin)
            {
                return false;
            }
            if (info.DocumentInfo.DynamicInfo.NoSplitJoin)
            {
                return false;
            }
            if (!info.IsView)
            {
                // A single document that belongs to any view is blocked, because its segments
                // would also change inside that view; callers checking view members pass false to
                // skip this.
                if (checkViewMembership && IsDocumentPartOfAnyView(info.DocumentInfo.DocumentGuid))
                {
                    return false;
                }
            }
            else
            {
                // A view is allowed only if none of its members belongs to a second view and each
                // member passes the checks on its own; the member's membership in this view is not
                // held against it thanks to the false argument.
                foreach (Guid g in info.ViewInfo.MemberDocuments)
                {
                    if (GetViewsOfTranslationDocument(g).Count > 1)
                        return false;
                    ProjectTranslationDocumentInfo docInfo = GetTranslationDocumentOrViewInfo(g);
                    if (!IsSplitJoinAllowedInDocument(docInfo.DocumentGuid, false))
                        return false;
                }
            }
            // After all document checks pass, handoff settings can still forbid split/join.
            return IsSplitJoinEnabledByHandoff(info);
        }

        /// <summary>
        /// Only applies to documents in the handoff. For each role that is assigned on the
        /// document, the general handoff configuration of that role must allow join/split; a role
        /// with no general configuration does not block.
        /// </summary>
        private bool IsSplitJoinEnabledByHandoff(ProjectTranslationDocumentInfo tdi)
        {
            if (this.HandoffInfo.GetDocumentInfoByDocGuid(tdi.DocumentGuid) != null)
            {
                if (tdi.IsTranslatorAssigned)
                {
                    HandoffConfiguration generalTranslator = this.HandoffInfo.GetGeneralHandoffConfigForRole((ushort)RentaZo.Networking.Common.ServerProject.DocumentUserRole.Translator);
                    if (generalTranslator != null)
                    {
                        if (!generalTranslator.AllowJoinSplitIfPossible)
                            return false;
                    }
                }
                if (tdi.IsReviewer1Assigned)
                {
                    HandoffConfiguration generalReviewer1 = this.HandoffInfo.GetGeneralHandoffConfigForRole((ushort)RentaZo.Networking.Common.ServerProject.DocumentUserRole.Reviewer_1);
                    if (generalReviewer1 != null)
                    {
                        if (!generalReviewer1.AllowJoinSplitIfPossible)
                            return false;
                    }
                }
                if (tdi.IsReviewer2Assigned)
                {
                    HandoffConfiguration generalReviewer2 = this.HandoffInfo.GetGeneralHandoffConfigForRole((ushort)RentaZo.Networking.Common.ServerProject.DocumentUserRole.Reviewer_2);
                    if (generalReviewer2 != null)
                    {
                        if (!generalReviewer2.AllowJoinSplitIfPossible)
                            return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Redraws the status bar after a translation status change unless
        /// blockTranslationDocInfoUpdate is set, in which case the change is ignored here.
        /// </summary>
        public void OnTranslationStatusChanged()
        {
            if (this.blockTranslationDocInfoUpdate) return;

            this.UpdateStatusBarText();
        }
    }
}
