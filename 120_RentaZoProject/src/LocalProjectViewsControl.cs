/*
 * Presents the translation views of a local project in a WPF grid hosted in ehDocumentGrid, and
 * turns context-menu, command and details-panel actions into operations on the selected items,
 * each of which carries a list of member document guids. The constructor runs InitializeComponent
 * first because localizeContextMenuItems and InitCommandTable use the menu items it creates.
 * InitializeTranslationGrid builds the view model, hooks its selection and display-mode events,
 * loads the list and persisted settings, and only then binds it to the view. Each selection change
 * re-evaluates command states, asks the project's document control to refresh its
 * selection-dependent UI and rebuilds the details panel. Opening, removing, assigning, adding to a
 * corpus and exporting all act on the set returned by GetSelectedDocuments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using RentaZo.CoreStructures;
using System.Linq;
using RentaZo.Common;
using RentaZo.ApplicationFramework;
using static RentaZo.ApplicationFramework.CommandBinding;
using Bridarix.Utils;
using System.IO;
using RentaZo.Controls.EditBox;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Project;
using RentaZo.Utils.Gui;
using RentaZo.Common.Model;
using RentaZo.CoreStructures.DocElements;
using RentaZo.Common.Activation;
using RentaZo.Activator.Common;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Translation;
using RentaZo.Translation.MiscTools;
using RentaZo.Project.LogicAndData.Corpus;
using RentaZo.Common.ResFx;
using RentaZo.MonolingualReview;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.TranslationEnvironment.Common;
using GalaSoft.MvvmLight.Command;

namespace RentaZo.Project
{
	/// <summary>
	/// Views-mode variant of the source-files control: it passes false to the base constructor and
	/// replaces the base grid content with a LocalTranslationViewsView.
	/// </summary>
	[NonLocalized]
	class LocalProjectViewsControl : LocalProjectSourceFilesControl
	{
        /// <summary>
        /// Created in InitializeTranslationGrid and null before that, which is why
        /// FocusDocumentGrid uses a null-conditional call.
        /// </summary>
        private LocalTranslationViewsView translationViewsView;

        #region Initialize Components
        /// <summary>
        /// Owns the context menu strip, so Dispose releases the menu together with this control.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Shown at the mouse position by OpenContextMenu; each time it opens, separators left next
        /// to each other by hidden items are tidied.
        /// </summary>
        private ContextMenuStripEx contextMenuStrip;
        private ToolStripMenuItem tsmiOpenForTranslation;
        private ToolStripMenuItem tsmiViewEditDocumentComments;
        /// <summary>
        /// Separator under the three expand/collapse items; it is shown and hidden together with
        /// them.
        /// </summary>
        private ToolStripSeparator tss1;
        private ToolStripMenuItem tsmiRemove;
        private ToolStripMenuItem tsmiExportBilingual;
        private ToolStripMenuItem tsmiExportDialog;
        private ToolStripMenuItem tsmiExportStoredPath;
        private ToolStripMenuItem tsmiAddToLiveDocCorpus;
        private ToolStripMenuItem tsmiCollapseAll;
        private ToolStripMenuItem tsmiExpandAll;
        /// <summary>
        /// Acts only on the physically selected item; its label switches between Expand and
        /// Collapse to match that item's current state.
        /// </summary>
        private ToolStripMenuItem tsmiExpandCollapse;
        private ToolStripSeparator tss2;

        /// <summary>
        /// Four commands get handlers on this control, and the first three are also tied to context
        /// menu items. The three export items are only attached to the window command manager, so
        /// their handling is not in this control. Which of the four are enabled is decided in
        /// setCommandStates.
        /// </summary>
        protected override void InitCommandTable()
		{
            base.addCommandBindingWithContextMenu(AppCommands.RemoveTranslationDocument, delegate() { return this.executeCommand(this.handleRemoveTranslationDocument); }, this.tsmiRemove);
            base.addCommandBindingWithContextMenu(AppCommands.OpenTranslationDocument, delegate() { return this.executeCommand(this.handleOpenTranslationDocument); }, tsmiOpenForTranslation);
            base.addCommandBindingWithContextMenu(AppCommands.AddToCorpus, delegate() { return this.executeCommand(this.handleAddToCorpus); }, tsmiAddToLiveDocCorpus);
            // Assign has no item in this context menu; it is reached through the command or
            // through the details panel's RelayCommand.
            base.addCommandBindingWithHandler(AppCommands.Assign, delegate() { return this.executeCommand(this.handleAssign); }, false);

            WindowCommandManager commandManager = CommandManager.Instance.CurrentWindowCommandManager;
            commandManager.AddCommand(AppCommands.ExportBilingual, tsmiExportBilingual);
            commandManager.AddCommand(AppCommands.ExportDialog, tsmiExportDialog);
            commandManager.AddCommand(AppCommands.ExportStoredPath, tsmiExportStoredPath);
        }

		/// <summary>
		/// Expand and collapse only apply in the hierarchical display; in the flat display the
		/// toggle, Expand All, Collapse All and their separator are all hidden.
		/// </summary>
		protected override void setContextMenuStates()
		{
			if (this.translationDocumentsViewModel.DisplayMode == RentaZo.Controls.WPF.HierarchicalListViewDisplayMode.HierarchicalView)
			{
				// The single-item toggle is offered for exactly one language, folder or package,
				// or for one document when the selection holds parent documents only; any other
				// selection hides the toggle while Expand All and Collapse All stay visible.
				if (this.translationDocumentsViewModel.SelectionManager.SinglePhysicallySelectedLanguage || this.translationDocumentsViewModel.SelectionManager.SinglePhysicallySelectedFolder
					|| this.translationDocumentsViewModel.SelectionManager.SinglePhysicallySelectedPackage || (this.translationDocumentsViewModel.SelectionManager.SinglePhysicallySelectedDocument && this.translationDocumentsViewModel.SelectionManager.SelectionContainsParentDocsOnly))
				{
					this.tsmiExpandCollapse.Visible = true;
				}
				else
				{
					this.tsmiExpandCollapse.Visible = false;
				}
				this.tsmiExpandAll.Visible = this.tsmiCollapseAll.Visible = this.tss1.Visible = true;
			}
			else
			{
				this.tsmiExpandCollapse.Visible = this.tsmiExpandAll.Visible = this.tsmiCollapseAll.Visible = this.tss1.Visible = false;
			}

			// The comments editor works on one item, so the menu entry is enabled only for a
			// single selection; handleViewEditViewComments repeats the same check.
			tsmiViewEditDocumentComments.Enabled = translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount == 1;

            // The label follows IsExpanded: an expanded item offers Collapse, a collapsed one
            // offers Expand. With nothing physically selected, the previous label is kept.
            if (this.translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem != null)
            {
                this.tsmiExpandCollapse.Text = this.translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem.IsExpanded ? RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.Collapse")
                : RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.Expand");
            }
		}

		/// <summary>
		/// Remove, Open and AddToCorpus need at least one selected item. Assign also needs the
		/// strongest edition found to rank above Professional in the EditionTypes order; when no
		/// edition is found, Assign stays disabled.
		/// </summary>
		protected override void setCommandStates()
		{
			Edition strongestlief = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prRentaZo));
			bool haveSelectedDocs = this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0;
			bool professionalOrBetter = strongestlief != null && (int)strongestlief.EditionType > (int)Edition.EditionTypes.Professional;
			
			this.commandBindingTable[AppCommands.RemoveTranslationDocument].IsEnabled = haveSelectedDocs;
			this.commandBindingTable[AppCommands.OpenTranslationDocument].IsEnabled = haveSelectedDocs;
			this.commandBindingTable[AppCommands.AddToCorpus].IsEnabled = haveSelectedDocs;
			this.commandBindingTable[AppCommands.Assign].IsEnabled = haveSelectedDocs && professionalOrBetter;
		}
        #endregion

        /// <summary>
        /// Replaces the designer texts of these two items with resource strings; the
        /// expand/collapse label is set separately in setContextMenuStates and
        /// tsmiExpandCollapse_Click.
        /// </summary>
        private void localizeContextMenuItems()
        {
            this.tsmiOpenForTranslation.Text = RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.OpenForTranslation");
            this.tsmiViewEditDocumentComments.Text = RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.ViewEditDocumentComments");
        }

        #region Logic

        /// <summary>
        /// With no corpus configured, the user is warned and the method returns. Otherwise only
        /// writable corpora are offered: local ones by name alone, the others as the name, one
        /// space and the server URL. If every corpus is read-only, the dialog receives an empty
        /// list.
        /// </summary>
        private void handleAddToCorpus()
        {
            if (projectDocument.RDProjectInfos.CorpusList.Count == 0)
            {
                string caption = RentaZoResourceManager.Instance.GetString("Translations.AddToCorpus.Caption");
                string messageTxt = RentaZoResourceManager.Instance.GetString("Translations.AddToCorpus.Text");
                MessageBox.Show(this.ParentForm, messageTxt, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            List<AddTranslationDocToCorpusForm.CorpusInfoItem> corpusInfoItems = new List<AddTranslationDocToCorpusForm.CorpusInfoItem>();
            foreach (CorpusInfo corpus in projectDocument.RDProjectInfos.CorpusList)
            {
                if (!corpus.ReadOnly)
                {
                    corpusInfoItems.Add(new AddTranslationDocToCorpusForm.CorpusInfoItem(corpus.Guid,
                                                                                          corpus.IsLocal() ? corpus.Name
                                                                                                                : String.Format("{0} {1}", corpus.Name, corpus.ServerURL)));
                }
            }

            using (AddTranslationDocToCorpusForm dialog = new AddTranslationDocToCorpusForm(corpusInfoItems))
            {
                // Deleting the documents after adding them is offered only when
                // areAllDocumentsRemovable allows it for the whole selection.
                if (!areAllDocumentsRemovable())
                {
                    dialog.DisableDeleteDocument();
                }

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // The controller receives the current selection and the options read from the
                    // dialog. The list is reinitialised after Execute only when removal was
                    // requested.
                    new AddTranslationDocToCorpusController(RentaZo.Controls.ParentForm.CreateParentForm(this.ParentForm), dialog.SelectedCorpusGuid, this.projectDocument, this.GetSelectedDocuments())
                    {
                        DefaultUser = dialog.DefaultUserName,
                        KeyWords = dialog.KeyWords,
                        KeepPreviewFiles = dialog.KeepPreviewFiles,
                        RemoveDocAfterAddToCorpus = dialog.RemoveTranslationDocument
                    }.Execute();

                    if (dialog.RemoveTranslationDocument)
                    {
                        this.ReInitDocumentList();
                    }
                }
            }
        }

        /// <summary>
        /// Opens each selected view in three stages: an activation gate, a hard stop when any
        /// member document has a monolingual review session, and a workflow warning that does not
        /// stop the open.
        /// </summary>
        private void handleOpenTranslationView()
        {
            // Returns without opening anything when NeedsActivation reports true for this code.
            if (ActivationChecker.NeedsActivation(108)) return;

            // A view's name is listed once, at its first member that has a session, and the break
            // moves on to the next view. Example: a view whose members M1 and M2 both have
            // sessions adds its name one time.
            List<string> docsInReview = new List<string>();
            foreach(ProjectTranslationDocumentInfo transDocInfo in GetSelectedDocuments())
            {	           
                foreach (Guid memberDocGuid in transDocInfo.ViewInfo.MemberDocuments)
                {
                    if (projectDocument.MonoLingReviewSessionsManager.Sessions.Any(s => s.DocumentGuid.Equals(memberDocGuid)))
                    {
                        docsInReview.Add(transDocInfo.Name);
                        break;
                    }
                }
            }

            // One listed view cancels the whole open, including selected views that have no
            // session.
            if (docsInReview.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.OpenView.DocumentWithOpenReviewSession.Text"));
                foreach (String name in docsInReview)
                {
                    sb.AppendLine(name);
                }

                string caption = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.OpenView.DocumentWithOpenReviewSession.Caption");
                MessageBox.Show(this.ParentForm, sb.ToString(), caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Unlike the review check, this collects member document names, one per member, with
            // no break, by comparing each member's active user with projectDocument.CreatedBy.
            List<string> docsWithDifferentWorkflow = new List<string>();
            foreach (ProjectTranslationDocumentInfo transDocInfo in this.GetSelectedDocuments())
            { 
                foreach (Guid memberDocGuid in transDocInfo.ViewInfo.MemberDocuments)
                {
                    ProjectTranslationDocumentInfo memberDocInfo = projectDocument.TranslationInfos.GetTrDocInfoByGuid(memberDocGuid);
                    if (!memberDocInfo.UserIsActiveUser(projectDocument.CreatedBy))
                    {
                        docsWithDifferentWorkflow.Add(memberDocInfo.Name);
                    }
                }
            }
            // The warning applies only to local-copy projects and is informational: once it is
            // closed, the method goes on and opens the views. The overlapping-workflow line is
            // added when the server connection disallows overlapping workflow.
            if (projectDocument.IsLocalCopyProject && docsWithDifferentWorkflow.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.OpenDocument.DifferentWorkflowStatus.Message"));
                if (!projectDocument.ProjectInfo.ServerProjectConnectInfo.AllowOverlappingWorkflow)
                {
                    sb.AppendLine(RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.OpenDocument.DifferentWorkflowStatus.OverlappingWorkflow.Message"));
                }
                foreach (string name in docsWithDifferentWorkflow)
                {
                    sb.AppendLine(name);
                }

                string caption = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.OpenDocument.DifferentWorkflowStatus.Caption");
                MessageBox.Show(this.ParentForm, sb.ToString(), caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

			// Each selected view is passed to ShowTranslationDocument separately, in selection
			// order.
			if (this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0)
			{
				foreach (ProjectTranslationDocumentInfo transDocInfo in this.GetSelectedDocuments())
				{
					this.projectDocument.ShowTranslationDocument(transDocInfo);
				}
			}
		}

		/// <summary>
		/// Handler bound to the Remove command; the work is done in handleRemoveTranslationView.
		/// </summary>
		private void handleRemoveTranslationDocument()
		{
			this.handleRemoveTranslationView();
		}

		/// <summary>
		/// Asks for confirmation, and on No nothing changes. On Yes the selection goes to
		/// RemoveDocuments as an array with both flags false, and the list is reinitialised even
		/// when nothing was selected.
		/// </summary>
		private void handleRemoveTranslationView()
		{
			string sCaption = RentaZoResourceManager.Instance.GetString("Project.RemoveView.Caption");
			string sMsg = RentaZoResourceManager.Instance.GetString("Project.RemoveView.Text");
			if (MessageBox.Show(this.ParentForm, sMsg, sCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{

				if (this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0)
				{
					this.projectDocument.RemoveDocuments(GetSelectedDocuments().ToArray(), false, false);
				}

				this.ReInitDocumentList();
			}
		}

		// Allows to set the translator, the first and the second reviewer to many documents at once
        private void handleAssign()
        {
			// Prefill rules: a single document shows its own names, with null mapped to empty
			// text; a multiple selection compares the distinct non-null names of each role.
			ProjectTranslationDocumentInfoCollection transDocSelectionCol = GetSelectedDocuments();
            if (transDocSelectionCol.Count == 0)
                return;

            string sTranName, sReviewer1Name, sReviewer2Name;

			if (transDocSelectionCol.Count == 1)
			{
				sTranName = (transDocSelectionCol[0].TranslatorName == null) ? String.Empty : transDocSelectionCol[0].TranslatorName;
				sReviewer1Name = (transDocSelectionCol[0].Reviewer1Name == null) ? String.Empty : transDocSelectionCol[0].Reviewer1Name;
				sReviewer2Name = (transDocSelectionCol[0].Reviewer2Name == null) ? String.Empty : transDocSelectionCol[0].Reviewer2Name;
			}
			else
			{
				List<string> translators = new List<string>();
				List<string> reviewers1 = new List<string>();
				List<string> reviewers2 = new List<string>();

				// Nulls are skipped, so unassigned documents do not break agreement. Example:
				// translators A, A and null give the list [A] with count 1, so A is preselected;
				// translators A and B give count 2 and an empty field.
				foreach (ProjectTranslationDocumentInfo trDocInfo in transDocSelectionCol)
				{
					if (trDocInfo.TranslatorName != null && !translators.Contains(trDocInfo.TranslatorName))
					{
						translators.Add(trDocInfo.TranslatorName);
					}

					if (trDocInfo.Reviewer1Name != null && !reviewers1.Contains(trDocInfo.Reviewer1Name))
					{
						reviewers1.Add(trDocInfo.Reviewer1Name);
					}

					if (trDocInfo.Reviewer2Name != null && !reviewers2.Contains(trDocInfo.Reviewer2Name))
					{
						reviewers2.Add(trDocInfo.Reviewer2Name);
					}
				}


				// Translator: if all the selected documents have the same setting, it is preselected, else it is left empty
				if (translators.Count == 1)
				{
					sTranName = translators[0];
				}
				else
				{
					sTranName = String.Empty;
				}

				// Reviewer 1: if all the selected documents have the same setting, it is preselected, else it is left empty
				if (reviewers1.Count == 1)
				{
					sReviewer1Name = reviewers1[0];
				}
				else
				{
					sReviewer1Name = String.Empty;
				}

				// Reviewer 2: if all the selected documents have the same setting, it is preselected, else it is left empty
				if (reviewers2.Count == 1)
				{
					sReviewer2Name = reviewers2[0];
				}
				else
				{
					sReviewer2Name = String.Empty;
				}
			}

            // Candidate users come from the project users: for the current target language when
            // one is selected, otherwise from the overload without a language code. The lists
            // filled with the codes 1000, 2000 and 3000 are passed as the translator,
            // first-reviewer and second-reviewer choices.
            List<String> translatorList = new List<string>();
            List<String> reviewer1List = new List<string>();
            List<String> reviewer2List = new List<string>();

            if (!projectDocument.NoCurrentTargetLangSelected)
            {
                translatorList.AddRange(projectDocument.ProjectInfo.ProjectUsers.GetUsers(projectDocument.CurrentTargetLangCode, (ushort)1000));
                reviewer1List.AddRange(projectDocument.ProjectInfo.ProjectUsers.GetUsers(projectDocument.CurrentTargetLangCode, (ushort)2000));
                reviewer2List.AddRange(projectDocument.ProjectInfo.ProjectUsers.GetUsers(projectDocument.CurrentTargetLangCode, (ushort)3000));
            }
            else
            {
                translatorList.AddRange(projectDocument.ProjectInfo.ProjectUsers.GetUsers((ushort)1000));
                reviewer1List.AddRange(projectDocument.ProjectInfo.ProjectUsers.GetUsers((ushort)2000));
                reviewer2List.AddRange(projectDocument.ProjectInfo.ProjectUsers.GetUsers((ushort)3000));
            }

            // Deadlines and comments start out null, so the form opens without them;
            // allowNotAssigned, assignOnlyCurrentWorkflowStep and the project's maxAssignmentRole
            // are passed as they are.
            DateTime? translatorDeadline = null;
            DateTime? reviewer1Deadline = null;
            DateTime? reviewer2Deadline = null;

            string translatorComments = null;
            string reviewer1Comments = null;
            string reviewer2Comments = null;

            bool allowNotAssigned = false;
            bool assignOnlyCurrentWorkflowStep = true;

			ushort maxAssignmentRole = projectDocument.GetMaxDocumentAssignmentRole();

            using (AssignUserForm assignUserForm = new AssignUserForm(translatorList, sTranName, translatorDeadline, null, reviewer1List, sReviewer1Name, reviewer1Deadline,
                                                                              null, reviewer2List, sReviewer2Name, reviewer2Deadline, null, allowNotAssigned,
                                                                              maxAssignmentRole, assignOnlyCurrentWorkflowStep, false))
            {
                // Only roles whose checkbox is ticked are changed; if none is ticked, no document
                // is touched or saved.
                if (assignUserForm.ShowDialog() == DialogResult.OK)
                {
                    if (assignUserForm.TranslatorChecked || assignUserForm.Reviewer1Checked || assignUserForm.Reviewer2Checked)
                    {
						foreach (ProjectTranslationDocumentInfo transDocInfo in transDocSelectionCol)
                        {
                            if (assignUserForm.TranslatorChecked)
                            {
                                // A non-empty name sets the hand-off status to 1 and fills the
                                // deadline field. An empty name only clears the deadline and
                                // leaves the hand-off status as it was.
                                transDocInfo.TranslatorName = assignUserForm.TranslatorName;
                                if (transDocInfo.TranslatorName != String.Empty)
                                {
                                    transDocInfo.TranslatorHandoffStatus = 1;
                                    transDocInfo.TranslatorDeadline = TimeStamp.UtcNow;
                                }
                                else
                                {
                                    transDocInfo.TranslatorDeadline = null;
                                }
                            }

                            if (assignUserForm.Reviewer1Checked)
                            {
                                transDocInfo.Reviewer1Name = assignUserForm.Reviewer1Name;
                                if (transDocInfo.Reviewer1Name != String.Empty)
                                {
                                    transDocInfo.Reviewer1HandoffStatus = 1;
                                    transDocInfo.Reviewer1Deadline = TimeStamp.UtcNow;
                                }
                                else
                                {
                                    transDocInfo.Reviewer1Deadline = null;
                                }
                            }

                            if (assignUserForm.Reviewer2Checked)
                            {
                                transDocInfo.Reviewer2Name = assignUserForm.Reviewer2Name;
                                if (transDocInfo.Reviewer2Name != String.Empty)
                                {
                                    transDocInfo.Reviewer2HandoffStatus = 1;
                                    transDocInfo.Reviewer2Deadline = TimeStamp.UtcNow;
                                }
                                else
                                {
                                    transDocInfo.Reviewer2Deadline = null;
                                }
                            }

                            // Saved per document inside the loop, so if a later save fails, the
                            // earlier documents are already stored.
                            projectDocument.StorageService.SaveDocumentWorkflowInfo(transDocInfo.DocumentInfo, transDocInfo.WorkflowInfo);

                        }

						// Refreshed once, after every document is updated, so the grid shows the
						// new names.
						this.translationDocumentsViewModel.RefreshSelectedItems();
                    }
                }
            }
        }

		/// <summary>
		/// Applies the dialog's result in three steps, first additions, then deletions, then edits,
		/// and saves the document properties after each kind of change that occurred.
		/// </summary>
		private void handleViewEditViewComments()
		{
			if (translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount != 1) return;

			// The dialog gets the current user name and whether this user may delete any comment;
			// the comments edited are those of the selected item's DocumentInfo.
			DocumentInfo docInfo = translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivision.DocInfo.DocumentInfo;
			using (CommentsEditForm dlg = new CommentsEditForm(CommentsEditFormInitSettings.None, 
				projectDocument.GetUserNamePovider().UserName, projectDocument.ProjectDiscussionContext.UserCanDeleteAnyComment()))
			{
				dlg.SetCommentList(docInfo.DocumentComments.Comments, null, null, 0, 0, null);
				if (dlg.ShowDialog(this.ParentForm) == DialogResult.OK)
				{
					bool changed = false;
					if (dlg.NewCommentDetails != null)
					{
						// The new comment is stamped with the current user and the current UTC
						// time; its category is narrowed to a byte.
						docInfo.DocumentComments.AddComment(new Comment(dlg.NewCommentDetails.NewCommentText,
							projectDocument.GetUserNamePovider().UserName, TimeStamp.UtcNow,
							(byte)dlg.NewCommentDetails.NewCommentCategory, dlg.NewCommentDetails.NewCommentOrigin, dlg.NewCommentDetails.NewCommentAppliesTo));
						projectDocument.StorageService.SaveDocumentProperties(docInfo);
						changed = true;
					}
					if (dlg.DeletedCmtGuids.Count() > 0)
					{
						foreach (Guid commentGuid in dlg.DeletedCmtGuids)
						{
							// Single throws unless exactly one comment carries the deleted id.
							docInfo.DocumentComments.DeleteComment(docInfo.DocumentComments.Comments.Single(c => c.CommentID.Equals(commentGuid)));
						}
						projectDocument.StorageService.SaveDocumentProperties(docInfo);
						changed = true;
					}
					if (dlg.EditedComments.Count() > 0)
					{
						// Replacements are gathered during the scan and added only after it, so
						// the scan never meets the new versions.
						var newComments = new List<Comment>();
						for (int i = 0; i < docInfo.DocumentComments.Comments.Count; ++i)
						{
							var comment = docInfo.DocumentComments.Comments[i];
							var ec = dlg.EditedComments.SingleOrDefault(c => c.CommentID.Equals(comment.CommentID));
							if (ec != null)
							{
								docInfo.DocumentComments.DeleteComment(comment);
								// Edited comments get a new id so that discussion merging
								// does not bring back the old version of the comment.
								newComments.Add(ec.WithNewId());
							}
						}

						foreach (Comment comment in newComments)
						{
							docInfo.DocumentComments.AddComment(comment);
						}

						projectDocument.StorageService.SaveDocumentProperties(docInfo);
						changed = true;
					}

					// The grid is refreshed only when something changed; Cancel, or OK with no
					// changes, leaves it untouched.
					if (changed)
					{
						this.translationDocumentsViewModel.RefreshSelectedItems();
					}
				}
			}
		}

		/// <summary>
		/// Base-class entry point that takes the same path as the View/Edit Comments menu item.
		/// </summary>
		public override void ViewEditComments() => handleViewEditViewComments();

		private void handleOpenTranslationDocument()
		{
			this.handleOpenTranslationView();
		}
		#endregion

		#region LocalProjectControlBase
		
		/// <summary>
		/// Base-class entry point that takes the same path as the Open command.
		/// </summary>
		public override void OpenForTranslation() => handleOpenTranslationView();

		#endregion LocalProjectControlBase

		/// <summary>
		/// Cursor.Position is in screen coordinates, which is what Show expects here.
		/// </summary>
		public override void OpenContextMenu()
		{
			contextMenuStrip.Show(Cursor.Position);
		}

		/// <summary>
		/// Opened is subscribed only after InitializeComponent has created the strip; separator
		/// tidying then runs on every opening.
		/// </summary>
		public LocalProjectViewsControl() : base(false)
		{
			InitializeComponent();
            localizeContextMenuItems();
			this.InitCommandTable();
			contextMenuStrip.Opened += contextMenuStrip_Opened;
		}

        /// <summary>
        /// Events are subscribed before ReInit, so selection changes raised while loading already
        /// reach the handlers; DataContext is assigned last, after the list and persisted settings
        /// are loaded.
        /// </summary>
        protected override void InitializeTranslationGrid()
        {
            translationViewsView = new LocalTranslationViewsView();

            translationDocumentsViewModel = new LocalTranslationDocumentsViewModel(projectDocument, this, LocalTranslationDocumentsViewModel.ViewMode.Views);
            translationDocumentsViewModel.SelectionChanged += translationViewsViewModel_SelectionChanged;
            translationDocumentsViewModel.DisplayModeChanged += translationDocumentsViewModel_DisplayModeChanged;
            translationDocumentsViewModel.ReInit();
            translationDocumentsViewModel.LoadPersistedSettings();

            // Has to follow the view model's creation, since the commands are set on its
            // DetailsViewModel.
            setDetailsCommands();

            translationViewsView.DataContext = translationDocumentsViewModel;
            ehDocumentGrid.Child = translationViewsView;
        }

        public override void FocusDocumentGrid()
		{
			this.translationViewsView?.FocusDocumentGrid();
		}

        /// <summary>
        /// Always false for a local-copy project. Otherwise each selected item fails if it is part
        /// of a hand-off, if the project is one of the two monolingual retyping types, or if its
        /// Document is open in the main window. The type checks sit inside the loop, so an empty
        /// selection returns true even in a retyping project.
        /// </summary>
        private bool areAllDocumentsRemovable()
        {
            if (projectDocument.IsLocalCopyProject)
            {
                return false;
            }

            foreach(ProjectTranslationDocumentInfo transDocInfo in GetSelectedDocuments())
            {
                if (projectDocument.IsDocumentPartOfHandoff(transDocInfo)) return false;
                if (projectDocument.ProjectInfo.CoreInfo.Type == TranslationEnvironment.ProjectType.MonolingualRetyping) return false;
                if (projectDocument.ProjectInfo.CoreInfo.Type == TranslationEnvironment.ProjectType.AdvancedMonolingualRetyping) return false;
                // Compares object references with every document held by the main window manager,
                // not file names.
                if (MainWindowManager.Instance.Documents.Cast<object>().Any(doc => ReferenceEquals(doc, transDocInfo.Document))) return false;
            }

            return true;

        }

		#region Commands
		/// <summary>
		/// The details panel gets open, assign and image-localization-pack export; the two null
		/// slots receive no command.
		/// </summary>
		private void setDetailsCommands()
		{
			translationDocumentsViewModel.DetailsViewModel.SetCommands(
				new RelayCommand(handleOpenTranslationView),
				new RelayCommand(handleAssign),
				null,
				new RelayCommand(handleExportImageLocalizationPack),
				null);
		}

		#endregion Commands

		/// <summary>
		/// Re-reads the selection and passes it, along with the project's translation infos,
		/// selection manager, source language and directory, to the details view model.
		/// </summary>
		private void updateDetailsPanel()
		{
			ProjectTranslationDocumentInfoCollection selectedInfos = GetSelectedDocuments();
			translationDocumentsViewModel.DetailsViewModel.Apply(selectedInfos, projectDocument.TranslationInfos, translationDocumentsViewModel.SelectionManager, projectDocument.SourceLangCode,
				projectDocument.ProjectDirectory);
		}

        private void contextMenuStrip_Opened(object sender, EventArgs e)
        {
            TranslationsTabContextMenuHelper.HideDuplicatedSeparators(this.contextMenuStrip);
        }

		/// <summary>
		/// Order per change: this control's command UI, then the document control's
		/// selection-dependent UI, then the details panel.
		/// </summary>
		private void translationViewsViewModel_SelectionChanged(object sender, EventArgs e)
		{
			this.UpdateCommandUI();
			this.projectDocument.DocumentControl.UpdateCommandUiRelatedToDocSelection();

			updateDetailsPanel();
		}

		/// <summary>
		/// A display-mode switch refreshes the document control's selection-dependent UI but not
		/// the details panel.
		/// </summary>
		private void translationDocumentsViewModel_DisplayModeChanged(object sender, EventArgs e)
		{
			this.projectDocument.DocumentControl.UpdateCommandUiRelatedToDocSelection();
		}

		/// <summary>
		/// Bilingual export needs a selection and IsBilingualExportEnabled. Otherwise every
		/// selected view must contain all rows of its member documents. The result starts as the
		/// selection flag, so an empty selection gives false, and one incomplete view makes the
		/// whole selection false.
		/// </summary>
		public bool IsViewSelectedForExport(bool bilingualExport)
		{
			bool isSelected = this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0;

			if (bilingualExport)
			{
				return isSelected && this.translationDocumentsViewModel.SelectionManager.IsBilingualExportEnabled;
			}
			else
			{
				var result = isSelected;
				foreach (ProjectTranslationDocumentInfo docInfo in GetSelectedDocuments())
				{
					if (!docInfo.DocumentInfo.StaticInfo.ViewInfo.ContainsAllRowsOfMemberDocuments)
					{
						result = false;
						break;
					}
				}

				return result;
			}
		}

		/// <summary>
		/// Exports member documents rather than the views themselves: each view is expanded into
		/// its members, and the combined array goes to ExportDocument in one call. Example: views
		/// with 2 and 3 members produce an array of 5. The method returns first when
		/// NeedsActivation reports true for its code.
		/// </summary>
		public void ExportSelectedTranslationViews(ProjectExportControllerBase.ExportPathModes exportPathMode)
		{
			if(ActivationChecker.NeedsActivation(34)) return;

			if (this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0)
			{
				List<ProjectTranslationDocumentInfo> docsToExport = new List<ProjectTranslationDocumentInfo>();
				foreach (ProjectTranslationDocumentInfo docInfo in GetSelectedDocuments())
				{

					foreach (Guid memberDocGuid in docInfo.DocumentInfo.ViewInfo.MemberDocuments)
					{
						ProjectTranslationDocumentInfo memberDocInfo = projectDocument.GetTranslationDocumentOrViewInfo(memberDocGuid);
						docsToExport.Add(memberDocInfo);
					}

				}

				projectDocument.ExportDocument(docsToExport.ToArray(), exportPathMode, null);
			}
		}

		#region Context menu on translation document list

		/// <summary>
		/// Flips the physically selected item and relabels the menu entry to match the new state.
		/// </summary>
		private void tsmiExpandCollapse_Click(object sender, EventArgs e)
		{
			this.translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem.IsExpanded = !this.translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem.IsExpanded;
			this.tsmiExpandCollapse.Text = this.translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem.IsExpanded ? RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.Collapse")
				: RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.Expand");
		}

		/// <summary>
		/// Passes true to the view model's SetItemsExpandedState; Collapse All passes false.
		/// </summary>
		private void tsmiExpandAll_Click(object sender, EventArgs e)
		{
			this.translationDocumentsViewModel.SetItemsExpandedState(true);
		}

		private void tsmiCollapseAll_Click(object sender, EventArgs e)
		{
			this.translationDocumentsViewModel.SetItemsExpandedState(false);
		}

		private void tsmiViewEditDocumentComments_Click(object sender, EventArgs e)
		{
			handleViewEditViewComments();
		}

		#endregion

        #region Component Designer generated code
        /// <summary>
        /// The components container, and with it the context menu, is disposed only on explicit
        /// disposal; the base control is disposed in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Items are added to the menu in display order. Open, Remove, Add To Corpus and the export
        /// items get no Click handler here because they are bound to commands in InitCommandTable.
        /// ehDocumentGrid has no child until InitializeTranslationGrid sets one.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip = new RentaZo.Controls.ContextMenuStripEx(this.components);
            this.tsmiExpandCollapse = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiExpandAll = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCollapseAll = new System.Windows.Forms.ToolStripMenuItem();
            this.tss1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiOpenForTranslation = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiViewEditDocumentComments = new System.Windows.Forms.ToolStripMenuItem();
            this.tss2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiExportBilingual = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiExportDialog = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiExportStoredPath = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddToLiveDocCorpus = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // ehDocumentGrid
            // 
            this.ehDocumentGrid.Size = new System.Drawing.Size(673, 399);
            this.ehDocumentGrid.Child = null;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiExpandCollapse,
            this.tsmiExpandAll,
            this.tsmiCollapseAll,
            this.tss1,
            this.tsmiOpenForTranslation,
            this.tsmiViewEditDocumentComments,
            this.tss2,
            this.tsmiRemove,
            this.tsmiExportBilingual,
            this.tsmiExportDialog,
            this.tsmiExportStoredPath,
            this.tsmiAddToLiveDocCorpus});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(200, 258);
            // 
            // tsmiExpandCollapse
            // 
            this.tsmiExpandCollapse.Name = "tsmiExpandCollapse";
            this.tsmiExpandCollapse.Size = new System.Drawing.Size(199, 22);
            this.tsmiExpandCollapse.Text = "Expand";
            this.tsmiExpandCollapse.Click += new System.EventHandler(this.tsmiExpandCollapse_Click);
            // 
            // tsmiExpandAll
            // 
            this.tsmiExpandAll.Name = "tsmiExpandAll";
            this.tsmiExpandAll.Size = new System.Drawing.Size(199, 22);
            this.tsmiExpandAll.Text = "Expand All";
            this.tsmiExpandAll.Click += new System.EventHandler(this.tsmiExpandAll_Click);
            // 
            // tsmiCollapseAll
            // 
            this.tsmiCollapseAll.Name = "tsmiCollapseAll";
            this.tsmiCollapseAll.Size = new System.Drawing.Size(199, 22);
            this.tsmiCollapseAll.Text = "Collapse All";
            this.tsmiCollapseAll.Click += new System.EventHandler(this.tsmiCollapseAll_Click);
            // 
            // tss1
            // 
            this.tss1.Name = "tss1";
            this.tss1.Size = new System.Drawing.Size(196, 6);
            // 
            // tsmiOpenForTranslation
            // 
            this.tsmiOpenForTranslation.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.tsmiOpenForTranslation.Name = "tsmiOpenForTranslation";
            this.tsmiOpenForTranslation.Size = new System.Drawing.Size(199, 22);
            this.tsmiOpenForTranslation.Text = "Open For Translation";
            // 
            // tsmiViewEditDocumentComments
            // 
            this.tsmiViewEditDocumentComments.Name = "tsmiViewEditDocumentComments";
            this.tsmiViewEditDocumentComments.Size = new System.Drawing.Size(199, 22);
            this.tsmiViewEditDocumentComments.Text = "View/Edit Comments";
            this.tsmiViewEditDocumentComments.Click += new System.EventHandler(this.tsmiViewEditDocumentComments_Click);
            // 
            // tss2
            // 
            this.tss2.Name = "tss2";
            this.tss2.Size = new System.Drawing.Size(196, 6);
            // 
            // tsmiRemove
            // 
            this.tsmiRemove.Name = "tsmiRemove";
            this.tsmiRemove.Size = new System.Drawing.Size(199, 22);
            this.tsmiRemove.Text = "Remove";
            // 
            // tsmiExportBilingual
            // 
            this.tsmiExportBilingual.Name = "tsmiExportBilingual";
            this.tsmiExportBilingual.Size = new System.Drawing.Size(199, 22);
            this.tsmiExportBilingual.Text = "Export Bilingual";
            // 
            // tsmiExportDialog
            // 
            this.tsmiExportDialog.Name = "tsmiExportDialog";
            this.tsmiExportDialog.Size = new System.Drawing.Size(199, 22);
            this.tsmiExportDialog.Text = "Export (Choose Path)";
            // 
            // tsmiExportStoredPath
            // 
            this.tsmiExportStoredPath.Name = "tsmiExportStoredPath";
            this.tsmiExportStoredPath.Size = new System.Drawing.Size(199, 22);
            this.tsmiExportStoredPath.Text = "Export (Stored Path)";
            // 
            // tsmiAddToLiveDocCorpus
            // 
            this.tsmiAddToLiveDocCorpus.Name = "tsmiAddToLiveDocCorpus";
            this.tsmiAddToLiveDocCorpus.Size = new System.Drawing.Size(199, 22);
            this.tsmiAddToLiveDocCorpus.Text = "Add To LiveDoc Corpus";
            // 
            // LocalProjectViewsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "LocalProjectViewsControl";
            this.Size = new System.Drawing.Size(673, 405);
            this.Controls.SetChildIndex(this.ehDocumentGrid, 0);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion Component Designer generated code
    }
}
