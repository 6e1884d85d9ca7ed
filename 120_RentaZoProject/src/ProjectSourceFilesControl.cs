/*
 * Lists a server project's translation documents in a grid and offers commands on them through a
 * link bar along the bottom and a right-click menu. Every grid selection change runs
 * SetLinkCommandStates, which enables or hides commands based on the kinds of rows selected
 * (groups, children, divisions, package documents, documents without a skeleton) and on project
 * settings. Each command handler gathers the selected documents or divisions and usually passes a
 * pending-changes warning first. It then runs a dialog, a controller or a server job, and
 * afterwards reloads or redraws the list and restores the selection. Assignment dialogs only edit
 * the in-memory documents and mark the project document changed, while removal, workflow status,
 * slicing, reconsolidation and snapshots go to the server at once. Init must run before any
 * selection change, language switch or command, because those read the project fields it sets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.GUI;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Common.GUI;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using RentaZo.DocConverterFramework;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Project.Dialogs;
using RentaZo.Project.Dialogs.Versioning;
using RentaZo.Project.ServerProject;
// RentaZo.Project.ServerProject.ExportDocAsHtml: a namespace in no part (dropped)
using RentaZo.Project.ServerProject.SDLPackage;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.Security;
using RentaZo.Networking.Common.Security;
using RentaZo.Project.ProjectOperations.Assignment;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.ServerProject.InCountryReview;
using RentaZoLocalized = RentaZo.Common.RentaZoLocalizedAttribute;
// the current server document model (062): the older ServerProjectTranslationDocInfo and its assignment records are these
using ServerProjectTranslationDocInfo = RentaZo.Networking.Common.ServerProject.ServerProjectTranslationDocInfo2;
using DocumentAssignmentInfoCollection = RentaZo.Networking.Common.ServerProject.DocumentAssignmentInfoCollection2;
using ServerProjectTranslationDocInfoCollection = RentaZo.Networking.Common.ServerProject.ServerProjectTranslationDocInfoCollection2;
using DocumentWorkflowInfo = RentaZo.Networking.Common.ServerProject.DocumentWorkflowInfo2;
using DelayedProgressForm = RentaZo.Controls.DelayedProgressForm;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Project
{
	/// <summary>
	/// Hosts the document grid above the link command bar and owns the right-click menu; almost all
	/// behavior hangs off grid and menu events wired in the constructor and in InitializeComponent.
	/// Derived controls can override AddCommands, SetLinkCommandStates, InitializeTranslationGrid,
	/// ReInitDocumentList and GetSelectedDocs, and can call the protected constructor with false to
	/// skip localizing the texts.
	/// </summary>
	[RentaZoLocalized]
	public class ProjectSourceFilesControl : RentaZo.ApplicationFramework.CommandControl // older base UpdatableOnEvent: its link bar takes this control as ICommandHandler, as the built ServerProjectSourceFilesControl (a CommandControl) does
	{
        public delegate void DocumentListChangedDelegate();
        /// <summary>
        /// Raised without arguments after changes are pulled from the content source, and whenever
        /// a derived control calls FireDocumentListChangedEvent; the other commands reload the list
        /// themselves instead of raising it.
        /// </summary>
        public event DocumentListChangedDelegate DocumentListChanged;

		/// <summary>
		/// Owns the context menu strip created with it and is disposed in Dispose.
		/// </summary>
		private IContainer components = null;
		protected TranslationDocDataGridView translationDocDataGridView;
		protected RentaZo.Controls.LinkCommandControl linkCommandControl;

		/// <summary>
		/// Set after the first successful Init, so grid initialization and the event subscription
		/// happen only once, while later Init calls still replace the three stored references.
		/// </summary>
		private bool alreadyInitialized = false;

		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;

        /// <summary>
        /// Kept from Init and used for the snapshot relisting, row statistics, slicing and
        /// reconsolidation; removal and workflow status changes instead get a fresh manager for the
        /// project's server URL.
        /// </summary>
        protected IServerProjectManager serverProjectManager = null;
        /// <summary>
        /// The project's detailed info: its document list backs the grid's data source, and
        /// SetLinkCommandStates reads its content source connection info and server URL, so it must
        /// be set before any selection change.
        /// </summary>
        protected ClientServerProjectDetailedInfo projectDetailedInfo = null;
        /// <summary>
        /// The client-side project; it supplies server URL and guid, the pending-changes warning,
        /// the changed flag, the version controller and subvendor mode to nearly every handler.
        /// </summary>
        protected ServerProjectDocument projectDocument = null;

		/// <summary>
		/// AllLang when CurrentTargetLangIsoCode was set to null, otherwise SelectedLang; history
		/// reports, slicing, grouping commands and the one-language warning depend on it.
		/// </summary>
		protected LanguageMode languageMode;
		/// <summary>
		/// Passed to the pre-translate and confirm controllers; null goes with AllLang mode.
		/// </summary>
		protected string currentTargetLangIsoCode;
        /// <summary>
        /// While true, grid selection events do not recompute command states;
        /// selectDocsInTranslationList raises it around its bulk reselection and then recomputes
        /// once itself.
        /// </summary>
        protected bool blockSelectionChangedEvent;

        private ToolStripMenuItem exportRentaZoBilingualToolStripMenuItem;
        private ToolStripMenuItem exportdialogToolStripMenuItem;
        private ToolStripMenuItem exportToolStripMenuItem;
        private ToolStripSeparator line2_toolStripMenuItem;
        private ToolStripMenuItem statisticsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem m_EnablePreview;
        private ToolStripMenuItem preTranslateToolStripMenuItem;
        private ToolStripMenuItem assignToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem baseProgressOnToolStripMenuItem;
        private ToolStripMenuItem segmentsToolStripMenuItem;
        private ToolStripMenuItem wordsToolStripMenuItem;
        private ToolStripMenuItem charactersToolStripMenuItem;
        private ToolStripMenuItem xtranslateToolStripMenuItem;
        private ToolStripMenuItem autoAssignToolStripMenuItem;
        private ToolStripMenuItem changeWorkflowStatusToolStripMenuItem;
        private ToolStripMenuItem historyReportsToolStripMenuItem;
        private ToolStripMenuItem createSnapshotToolStripMenuItem;
        private ToolStripMenuItem confirmAndUpdateRowsToolStripMenuItem;
        private ToolStripMenuItem removeToolStripMenuItem;
        private ToolStripMenuItem reimportDocumentToolStripMenuItem;
        private ToolStripMenuItem divideToolStripMenuItem;
        private ToolStripMenuItem collapseExpandToolStripMenuItem;
		private ToolStripMenuItem reconsolidateToolStripMenuItem;
        private ToolStripMenuItem exportAsHTMLToolStripMenuItem;
        private ToolStripMenuItem exportAsHtmlWithDefaultsToolStripMenuItem;
        private ToolStripMenuItem exportAsHtmlSpecifySettingsToolStripMenuItem;
		
		/// <summary>
		/// Reads the link-bar label under the link prefix, so "Assign" reads the key ending in
		/// "Commands.Link.Assign".
		/// </summary>
		private string getLinkString(string commandName)
		{
			return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Commands.Link." + commandName);
		}

		/// <summary>
		/// Same lookup under the menu prefix, giving the text the link bar's own menu shows for the
		/// command.
		/// </summary>
		private string getMenuString(string commandName)
		{
			return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Commands.Menu." + commandName);			
		}

		/// <summary>
		/// Builds the link bar's commands in three columns: imports, removal, reimport, history and
		/// content source sync on the left, exports, confirm and one more command in the middle,
		/// statistics, translation and assignment commands on the right. The command names are the
		/// keys SetLinkCommandStates looks up, so a renamed or removed command needs the same
		/// change there. The trailing bool is passed per command: the three imports, confirm and
		/// both statistics commands get false, all others true.
		/// </summary>
		protected virtual void AddCommands()
		{

			// The link bar gets its own context menu strip, separate from the grid's
			// contextMenuStrip, and takes the shared renderer only when one exists.
			this.linkCommandControl.ContextMenu = new System.Windows.Forms.ContextMenuStrip();

			if (RentaZoMenuStripRenderer.TheRenderer != null)
			{
				this.linkCommandControl.ContextMenu.Renderer = RentaZoMenuStripRenderer.TheRenderer;
			}


			this.linkCommandControl.Commands.AddCommand("ImportDocument", getLinkString("ImportDocument"), getMenuString("ImportDocument"), RentaZo.Controls.LinkCommandControl.CommandColumn.Left, false);
			this.linkCommandControl.Commands.AddCommand("ImportDocumentWithOptions", getLinkString("ImportDocumentWithOptions"), getMenuString("ImportDocumentWithOptions"), RentaZo.Controls.LinkCommandControl.CommandColumn.Left, false);
            this.linkCommandControl.Commands.AddCommand("ImportDocumentFolderStructure", getLinkString("ImportDocumentFolderStructure"), getMenuString("ImportDocumentFolderStructure"), RentaZo.Controls.LinkCommandControl.CommandColumn.Left, false);
			this.linkCommandControl.Commands.AddCommand("RemoveTranslationDocument", getLinkString("RemoveTranslationDocument"), getMenuString("RemoveTranslationDocument"), RentaZo.Controls.LinkCommandControl.CommandColumn.Left, true);
			this.linkCommandControl.Commands.AddCommand("ReimportDocument", getLinkString("ReimportDocument"), getMenuString("ReimportDocument"), RentaZo.Controls.LinkCommandControl.CommandColumn.Left, true);
			this.linkCommandControl.Commands.AddCommand("HistoryReports", getLinkString("HistoryReports"), getMenuString("HistoryReports"), RentaZo.Controls.LinkCommandControl.CommandColumn.Left, true);
            this.linkCommandControl.Commands.AddCommand("GetChangesFromSource", getLinkString("GetChangesFromSource"), getMenuString("GetChangesFromSource"), RentaZo.Controls.LinkCommandControl.CommandColumn.Left, true);
            this.linkCommandControl.Commands.AddCommand("SendTranslationToSource", getLinkString("SendTranslationToSource"), getMenuString("SendTranslationToSource"), RentaZo.Controls.LinkCommandControl.CommandColumn.Left, true);

			// Separators split the link bar's menu into the same three groups as the columns.
			this.linkCommandControl.Commands.AddMenuSeparator();

			this.linkCommandControl.Commands.AddCommand("ExportBilingual", getLinkString("ExportBilingual"), getMenuString("ExportBilingual"), RentaZo.Controls.LinkCommandControl.CommandColumn.Middle, true);
			this.linkCommandControl.Commands.AddCommand("ExportDialog", getLinkString("ExportDialog"), getMenuString("ExportDialog"), RentaZo.Controls.LinkCommandControl.CommandColumn.Middle, true);
			this.linkCommandControl.Commands.AddCommand("ExportStoredPath", getLinkString("ExportStoredPath"), getMenuString("ExportStoredPath"), RentaZo.Controls.LinkCommandControl.CommandColumn.Middle, true);
			this.linkCommandControl.Commands.AddCommand("ConfirmAndUpdate", getLinkString("ConfirmAndUpdate"), getMenuString("ConfirmAndUpdate"), RentaZo.Controls.LinkCommandControl.CommandColumn.Middle, false);
			this.linkCommandControl.Commands.AddCommand("AsiaOnline", getLinkString("AsiaOnline"), getMenuString("AsiaOnline"), RentaZo.Controls.LinkCommandControl.CommandColumn.Middle, true);

			this.linkCommandControl.Commands.AddMenuSeparator();

			this.linkCommandControl.Commands.AddCommand("Statistics", getLinkString("Statistics"), getMenuString("Statistics"), RentaZo.Controls.LinkCommandControl.CommandColumn.Right, false);
			this.linkCommandControl.Commands.AddCommand("LQAStatistics", getLinkString("LQAStatistics"), getMenuString("LQAStatistics"), RentaZo.Controls.LinkCommandControl.CommandColumn.Right, false);

			this.linkCommandControl.Commands.AddCommand("PreTranslate", getLinkString("PreTranslate"), getMenuString("PreTranslate"), RentaZo.Controls.LinkCommandControl.CommandColumn.Right, true);
			this.linkCommandControl.Commands.AddCommand("XTranslate", getLinkString("XTranslate"), getMenuString("XTranslate"), RentaZo.Controls.LinkCommandControl.CommandColumn.Right, true);
			this.linkCommandControl.Commands.AddCommand("ChangeExportPath", getLinkString("ChangeExportPath"), getMenuString("ChangeExportPath"), RentaZo.Controls.LinkCommandControl.CommandColumn.Right, true);
			// Assign and AutoAssign both get their access key on the letter 's' through
			// AddCommandKey.
			this.linkCommandControl.Commands.AddCommand("Assign", AddCommandKey(getLinkString("Assign"), 's'), getMenuString("Assign"), RentaZo.Controls.LinkCommandControl.CommandColumn.Right, true);
            this.linkCommandControl.Commands.AddCommand("AutoAssign", AddCommandKey(getLinkString("AutoAssign"), 's'), getMenuString("AutoAssign"), RentaZo.Controls.LinkCommandControl.CommandColumn.Right, true);
			this.linkCommandControl.Commands.AddCommand("ChangeWorkflowStatus", getLinkString("ChangeWorkflowStatus"), getMenuString("ChangeWorkflowStatus"), RentaZo.Controls.LinkCommandControl.CommandColumn.Right, true);

		}

		/// <summary>
		/// Inserts a mnemonic ampersand before the first occurrence of the key, searched
		/// case-insensitively: "Assign" with 's' gives "A&amp;ssign". When the label lacks the
		/// letter the key is appended in brackets instead, so "Auto" gives "Auto (&amp;s)", and an
		/// empty label gives " (&amp;s)".
		/// </summary>
		private static string AddCommandKey(string linkLabelText, char commandKey)
		{
			int keyIndex = linkLabelText.ToLowerInvariant().IndexOf(commandKey);
			if (keyIndex != -1)
			{
				return string.Format("{0}&{1}", linkLabelText.Substring(0, keyIndex), linkLabelText.Substring(keyIndex));
			}
			else
			{
				return string.Format("{0} (&{1})", linkLabelText, commandKey);
			}
		}

		/// <summary>
		/// Recomputes enabled and visible states of the link commands and the matching menu items
		/// from one pass over the selected rows and from project settings. Each flag is OR-ed over
		/// all selected records, so a single child, group or package document in a mixed selection
		/// disables every command that excludes that kind. Runs on each grid selection change and
		/// when the target language changes; it dereferences projectDetailedInfo and
		/// projectDocument, so Init must have run.
		/// </summary>
		protected virtual void SetLinkCommandStates()
		{
			// With nothing selected every flag below stays false, so the selection-bound commands
			// end up disabled.
			bool isAnySelected = (this.translationDocDataGridView.SelectedRows.Count > 0);

			bool isAnyAbstractDocSelected = false;
			bool isAnyGroupSelected = false;
			bool isAnyChildSelected = false;
			bool isAnyNormalDocSelected = false;

			bool anyGroupHasAssignment = false;
			bool childOfParentSelected = false;
			bool parentWithGroupSelected = false;

            bool isAnySdlPackageDocSelected = false;
            bool isAnyTipppDocSelected = false;

			if (isAnySelected)
			{
				// Group names are collected during the loop, so parentWithGroupSelected is set
				// only for a child that comes after its group in the selected records' order.
				List<string> selectedGroupNames = new List<string>();
				foreach(ServerTranslationDocDisplayedRecord displayedRecord in this.translationDocDataGridView.GetSelectedRowsDisplayedRecords())
				{
					if (!displayedRecord.DataBoundItem.HasSkeleton) // an abstract document (older IsAbstractDoc) is one without a skeleton: it cannot be exported in its original format
					{
						isAnyAbstractDocSelected = true;
					}

                    // These two package flags limit removal, reimport, stored-path export and
                    // export-path changes below; the first package kind is the one checked on this
                    // line, the second kind on the next.
                    isAnySdlPackageDocSelected |= displayedRecord.DataBoundItem.IsSDLPackageDocument;
                    isAnyTipppDocSelected |= displayedRecord.DataBoundItem.IsTIPPPackageDocument;

					if (displayedRecord.IsGroup)
					{
						isAnyGroupSelected = true;
						selectedGroupNames.Add(displayedRecord.Name);
					}

					// A normal document is a row that is neither a group nor a child of one.
					if (!displayedRecord.IsGroup && !displayedRecord.IsChild)
					{
						isAnyNormalDocSelected = true;
					}

					if (displayedRecord.IsChild)
					{
						isAnyChildSelected = true;
						// A child counts as having its group selected when its bound document's
						// name equals the displayed name of a group already seen.
						if (selectedGroupNames.Contains(displayedRecord.DataBoundItem.Name))
						{
							parentWithGroupSelected = true;
						}
					}

					// Any selected row whose bound document has a group assignment blocks
					// ChangeWorkflowStatus further down.
					if (displayedRecord.DataBoundItem.GroupAssignment != null)
					{
						anyGroupHasAssignment = true;
					}
				}
			}

			// In AllLang mode only HistoryReports is set; Statistics, PreTranslate and the last
			// command set in the else branch keep whatever state they had before.
			if (this.languageMode == LanguageMode.AllLang)
			{
				//Not useful, because it usually shows statistics where part of the data - actually the data travelling between different target languages - is not counted.
				this.linkCommandControl.Commands["HistoryReports"].Enabled = false;
			}
			else
			{
                // Chained assignments give the link command and its menu item the same value;
                // Statistics and PreTranslate stay off when a child row is selected together with
                // its group row.
                this.linkCommandControl.Commands["Statistics"].Enabled = this.statisticsToolStripMenuItem.Enabled = (isAnySelected && !parentWithGroupSelected);

                this.linkCommandControl.Commands["PreTranslate"].Enabled = this.preTranslateToolStripMenuItem.Enabled = (isAnySelected && !parentWithGroupSelected);

                this.linkCommandControl.Commands["HistoryReports"].Enabled = this.historyReportsToolStripMenuItem.Enabled = (isAnySelected && !isAnyChildSelected);

                this.linkCommandControl.Commands["AsiaOnline"].Enabled = (!isAnyChildSelected);
			}
            
			// Any selected child row disables the bilingual and dialog exports; the dialog and
			// stored-path exports are also off when a document without a skeleton is selected, and
			// stored-path export also for the second package kind.
			this.linkCommandControl.Commands["ExportBilingual"].Enabled = this.exportRentaZoBilingualToolStripMenuItem.Enabled = (isAnySelected && !isAnyChildSelected);

            this.linkCommandControl.Commands["ExportDialog"].Enabled = this.exportdialogToolStripMenuItem.Enabled = (isAnySelected && !isAnyAbstractDocSelected && !isAnyChildSelected);

            this.linkCommandControl.Commands["ExportStoredPath"].Enabled = (isAnySelected && !isAnyAbstractDocSelected && !isAnyChildSelected && !isAnyTipppDocSelected);

            // Removal is off for the first package kind; changing the export path is off for both
            // package kinds and for child rows.
            this.linkCommandControl.Commands["RemoveTranslationDocument"].Enabled = this.removeToolStripMenuItem.Enabled = (isAnySelected && !isAnyChildSelected && !isAnySdlPackageDocSelected);

            this.linkCommandControl.Commands["ChangeExportPath"].Enabled = (isAnySelected && !isAnyChildSelected && !isAnySdlPackageDocSelected && !isAnyTipppDocSelected);

			// Assign never allows groups and allows normal documents or child rows but not a mix:
			// normal plus child gives false, children alone or normal documents alone give true.
			this.linkCommandControl.Commands["Assign"].Enabled = this.assignToolStripMenuItem.Enabled = (isAnySelected && !isAnyGroupSelected  && (!isAnyNormalDocSelected || !isAnyChildSelected));

			this.linkCommandControl.Commands["AutoAssign"].Enabled = this.autoAssignToolStripMenuItem.Enabled = (isAnySelected && !isAnyGroupSelected);

			// ChangeWorkflowStatus keeps the Assign rule and is also off when any selected
			// document carries a group assignment.
			this.linkCommandControl.Commands["ChangeWorkflowStatus"].Enabled = this.changeWorkflowStatusToolStripMenuItem.Enabled = (isAnySelected && !isAnyGroupSelected && (!isAnyNormalDocSelected || !isAnyChildSelected) && !anyGroupHasAssignment);

            this.linkCommandControl.Commands["XTranslate"].Enabled = this.xtranslateToolStripMenuItem.Enabled = (isAnySelected && !isAnyChildSelected);

			// ConfirmAndUpdate ignores the selection size and is off only for a child selected
			// together with its group.
			this.linkCommandControl.Commands["ConfirmAndUpdate"].Enabled = (!parentWithGroupSelected);

            //Hiding commands where appropriate.
            this.linkCommandControl.Commands["ImportDocument"].Visible = this.linkCommandControl.Commands["ImportDocumentWithOptions"].Visible = 
                this.linkCommandControl.Commands["ImportDocumentFolderStructure"].Visible = 
                this.linkCommandControl.Commands["RemoveTranslationDocument"].Visible = this.removeToolStripMenuItem.Visible =
                this.linkCommandControl.Commands["ExportStoredPath"].Visible = exportToolStripMenuItem.Visible = 
                this.linkCommandControl.Commands["ReimportDocument"].Visible = reimportDocumentToolStripMenuItem.Visible =
                this.linkCommandControl.Commands["ChangeExportPath"].Visible = !projectDetailedInfo.ContentSourceConnectionInfo.ProjectIsContentConnected;

            // Content-connected projects swap local import, removal, reimport, stored-path export
            // and path changes for the two content source sync commands, so exactly one of the two
            // sets is visible.
            this.linkCommandControl.Commands["GetChangesFromSource"].Visible = this.linkCommandControl.Commands["SendTranslationToSource"].Visible = 
                projectDetailedInfo.ContentSourceConnectionInfo.ProjectIsContentConnected;

            // Visible only when the server auth code lookup for this code number and the project's
            // server URL returns a non-zero value.
            this.linkCommandControl.Commands["AsiaOnline"].Visible = RentaZo.Common.Application.AuthCodeHandler.GetServerAuthCode(1150, projectDetailedInfo.ServerUrl) != 0;

            // Reimport needs exactly one selected row, the same check handleReimportDocument
            // repeats, and no document of the first package kind.
            this.linkCommandControl.Commands["ReimportDocument"].Enabled = this.reimportDocumentToolStripMenuItem.Enabled = (this.translationDocDataGridView.SelectedRows.Count == 1 && !isAnySdlPackageDocSelected);

            // The group and slice menu items need a single selected row in SelectedLang mode;
            // every other case hides all three.
            if (this.languageMode == LanguageMode.SelectedLang && this.translationDocDataGridView.SelectedRows.Count == 1)
            {
                ServerTranslationDocDisplayedRecord selectedDisplayedRecord = this.translationDocDataGridView.GetSelectedRowsDisplayedRecords()[0] as ServerTranslationDocDisplayedRecord;

                // A group row offers collapse/expand and reconsolidate; any other row offers Slice
                // only when it is not a child and its document has more than one segment, so a
                // one-segment document never shows it.
                if (selectedDisplayedRecord.IsGroup)
                {
                    this.collapseExpandToolStripMenuItem.Visible = true;
					this.reconsolidateToolStripMenuItem.Visible = true;
                    this.divideToolStripMenuItem.Visible = false;
                }
                else
                {
                    this.collapseExpandToolStripMenuItem.Visible = false;
					this.reconsolidateToolStripMenuItem.Visible = false;
                    this.divideToolStripMenuItem.Visible = (!selectedDisplayedRecord.IsChild && GetFirstSelectedDoc().ProgressInfo.SegmentsAll > 1 && this.languageMode == LanguageMode.SelectedLang);
                }
            }
            else
            {
                this.divideToolStripMenuItem.Visible = false;
				this.reconsolidateToolStripMenuItem.Visible = false;
                this.collapseExpandToolStripMenuItem.Visible = false;
            }

            // Subvendor mode disables the import, removal and reimport commands last, overriding
            // the states set above.
            if (this.projectDocument.IsSubvendorMode)
            {
                this.linkCommandControl.Commands["ImportDocument"].Enabled = false;
                this.linkCommandControl.Commands["ImportDocumentWithOptions"].Enabled = false;
                this.linkCommandControl.Commands["ImportDocumentFolderStructure"].Enabled = false;
                this.linkCommandControl.Commands["RemoveTranslationDocument"].Enabled = false;
                this.linkCommandControl.Commands["ReimportDocument"].Enabled = false;
            }
		}

		/// <summary>
		/// Runs a server import whose controller decides in Prepare, with ParentForm as owner,
		/// whether to go ahead; false cancels quietly. After the job the list is reloaded without
		/// restoring the selection, and the import report form opens only when the report data asks
		/// for it.
		/// </summary>
		private void handleImportDocument()
		{
            ServerImportController importController = new ServerImportController(this.projectDocument);
			if (importController.Prepare(this.ParentForm))
			{
                ClientJobExecuter.ExecuteWithProgressForm(importController, this.ParentForm, false);
                this.ReInitDocumentList(false);

				// No reports means there is nothing to show; the list has already been reloaded by
				// then.
				if (importController.Reports == null)
				{
					return;
				}

                ImportReportData irp = new ImportReportData(importController.Reports);
                if (irp.Show)
                {
                    using (ImportReportForm irf = new ImportReportForm(irp))
                    {
                        irf.ShowDialog(this.ParentForm);
                    }
                }
			}
		}

		/// <summary>
		/// Same flow as handleImportDocument, with the controller's import configuration form
		/// turned on.
		/// </summary>
		private void handleImportDocumentWithOptions()
		{
            ServerImportController importController = new ServerImportController(this.projectDocument);
            importController.ShowImportConfigForm = true;
            
			if (importController.Prepare(this.ParentForm))
			{
				ClientJobExecuter.ExecuteWithProgressForm(importController, this.ParentForm, false);
                this.ReInitDocumentList(false);

				ImportReportData irp = new ImportReportData(importController.Reports);
                if (irp.Show)
                {
                    using(ImportReportForm irf = new ImportReportForm(irp))
                    {
                        irf.ShowDialog(this.ParentForm);
                    }
                }
			}
		}
        
        /// <summary>
        /// Lets the user pick a folder and an export path rule first; the controller then imports
        /// exactly the files the form lists as importable, with the chosen folder as base path and
        /// the configuration form shown.
        /// </summary>
        private void handleImportDocumentFolderStructure()
        {
            // The form starts from the project's folder export path rule and an empty list;
            // anything but OK ends the command.
            using (ImportFolderStructureForm form = new ImportFolderStructureForm(projectDocument.ProjectFolderExportPathRule, new List<string>()))
            {
                if (form.ShowDialog(this.ParentForm) != DialogResult.OK)
                {
                    return;
                }

                ServerImportController importController = new ServerImportController(this.projectDocument);
                importController.ExportPathRule = form.SelectedExportPathRule;
                importController.BasePath = form.SelectedFolder;
                importController.SourceFiles = form.ImportableFiles.ToArray();
                importController.ShowImportConfigForm = true;

                if (importController.Prepare(this.ParentForm))
                {
                    ClientJobExecuter.ExecuteWithProgressForm(importController, this.ParentForm, false);
                    this.ReInitDocumentList(false);

                    ImportReportData irp = new ImportReportData(importController.Reports);
                    if (irp.Show)
                    {
                        using (ImportReportForm irf = new ImportReportForm(irp))
                        {
                            irf.ShowDialog(this.ParentForm);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces one document with a new file. If the stored source path still exists the user
        /// chooses: Yes reuses it, No opens a file dialog, Cancel aborts; if it is gone the dialog
        /// opens directly. A cancelled dialog, or a choice of anything other than exactly one file,
        /// also aborts.
        /// </summary>
        private void handleReimportDocument()
        {
			if (this.translationDocDataGridView.SelectedRows.Count != 1)
			{
				return;
			}

            // GetSelectedDocs dedupes the bound documents; with one selected row this takes that
            // row's first document.
            DocumentInfo docInfo = this.GetSelectedDocs()[0].DocumentInfo;
            string fileNameToImport = null;
            if (File.Exists(docInfo.SourceFilePath))
            {
                switch (MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("Project.ReimportTranslation.SameFile.Text"), RentaZoResourceManager.Instance.GetString("Project.ReimportTranslation.SameFile.Caption"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                {
                    case DialogResult.Yes:
                        fileNameToImport = docInfo.SourceFilePath;
                        break;
                    case DialogResult.No:
                        {
                            string[] files = GetImportableFileNames.ShowOpenFileDialogAndGetFileNames(this.ParentForm, false);
                            if (files == null || files.Length != 1)
                            {
                                return;
                            }
                            fileNameToImport = files[0];
                            break;
                        }
                    case DialogResult.Cancel:
                        return;
                } 
            }
            else
            {
                string[] files = GetImportableFileNames.ShowOpenFileDialogAndGetFileNames(this.ParentForm, false);
                if (files == null || files.Length != 1)
                {
                    return;
                }
                fileNameToImport = files[0];
            }
            ServerImportController ric = new ServerImportController(projectDocument);
            ric.ShowImportConfigForm = true;
            ric.SourceFiles = new string[] { fileNameToImport };
            // The base path is the chosen file's own folder.
            ric.BasePath = Path.GetDirectoryName(fileNameToImport);
            // The match hint ties the chosen file to the selected document's name,
            // language-independent group and target language. This makes the import replace that
            // document instead of adding a new one.
            // (the older hint, DocumentMatchForReimport(name, group id, target langs, false), is now ReimportMatchHint: the
            // document(s) to replace, here those of the selected document's language-independent group in its target language)
            ric.ReimportMatchHints.Add(fileNameToImport, new ProjectImportControllerBase.ReimportMatchHint(
                projectDetailedInfo.Documents.Where(d => d.DocumentInfo.StaticInfo.LangIndependentGroupId == docInfo.StaticInfo.LangIndependentGroupId
                    && d.TargetLangCode == docInfo.StaticInfo.TargetLangCode).Select(d => d.DocumentGuid), new string[] { docInfo.StaticInfo.TargetLangCode }));
            // Unlike the fresh imports, the reload after a reimport restores the previous
            // selection.
            if (ric.Prepare(this.ParentForm))
            {
                ClientJobExecuter.ExecuteWithProgressForm(ric, this.ParentForm, false);
                ReInitDocumentList();
                ImportReportData irp = new ImportReportData(ric.Reports);
                if (irp.Show)
                {
                    using (ImportReportForm irf = new ImportReportForm(irp))
                    {
                        irf.ShowDialog(this.ParentForm);
                    }
                }
                
            }
        }

		/// <summary>
		/// Opens the version history and reports form for exactly one document in SelectedLang mode
		/// and reloads the list only when the form reports a reverted version. Every path returns
		/// true, including the silent exits for several rows, AllLang mode, one row bound to
		/// several documents, or a declined pending-changes warning.
		/// </summary>
		private bool handleHistoryReports()
		{
			if (this.translationDocDataGridView.SelectedRows.Count != 1)
			{
				return true;
			}

			if (this.languageMode == LanguageMode.AllLang)
			{
				return true;
			}

			ServerProjectTranslationDocInfoCollection docs = this.GetSelectedDocs();

			if (docs.Count != 1)
			{
				return true;
			}

			if (!this.validateProjectStatusChanged())
			{
                return true;
			}

            using (HistoryGraphReportsForm dialog = new HistoryGraphReportsForm(projectDocument, docs[0].DocumentInfo))
            {
                dialog.ShowDialog(this.ParentForm);

                //if a version was reverted reinit
                if (dialog.VersionReverted)
                {
                    ReInitDocumentList();
                }
            }

			return true;
		}

		/// <summary>
		/// Runs X-Translate over the selected documents after the pending-changes warning. It
		/// returns false when nothing is selected, or when any selected document has major version
		/// 1 or lower, in which case a warning is shown and nothing runs; otherwise it returns
		/// true, even when the dialog is cancelled.
		/// </summary>
		private bool handleXTranslate()
		{
			if (!this.validateProjectStatusChanged())
			{
                return true;
			}

			ServerProjectTranslationDocInfoCollection selectedDocs = this.GetSelectedDocs();
			if (selectedDocs.Count == 0)
			{
				return false;
			}

			foreach (ServerProjectTranslationDocInfo selectedDoc in selectedDocs)
			{
				if (selectedDoc.MajorVersion <= 1)
				{
					MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("Project.VersionInfoNotFound"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
			}

			DocumentInfo[] selectedDocInfos = selectedDocs.Select(x => x.DocumentInfo).ToArray();

			using (XTranslateForm form = new XTranslateForm())
			{
				// The form starts from the saved user preferences, which are saved back only after
				// OK.
				form.MyParams = XTranslateOptionsHelper.LoadUserPreferences();

				form.InitForm(projectDocument, selectedDocInfos);

				if (form.ShowDialog(this.ParentForm) != DialogResult.OK)
				{
					return true;
				}

				//Store
				XTranslateOptionsHelper.SaveUserPreferences(form.MyParams);

				//Comparing versions

				ServerProjectXTranslateController controller = new ServerProjectXTranslateController(
					this.ParentForm, this.projectDocument.ServerProjectGuid,
					this.projectDocument.ServerURLForServerProject,
					selectedDocs, form.MyParams);

				controller.ExecuteWithProgressForm();
			}

			//refreshing list
			if (this.projectDocument.RecordDocumentVersionHistory)
			{
                // Runs only when the project records document version history; the exports below
                // follow the same rule.
                this.ReInitDocumentList();
			}

			return true;
		}

		/// <summary>
		/// After a confirmation that defaults to No, removes the selected documents from the local
		/// list and redraws the grid, then sends one modification request with a Remove change per
		/// document and waits for the server job behind a delayed progress form. The local list
		/// therefore changes before the server job has run.
		/// </summary>
		private void handleRemoveTranslationDocument()
		{
			string confirmationText = RentaZoResourceManager.Instance.GetString("Server.ServerAdministratorForm.RemoveTranslationDoc.Text");
			string confirmationCaption = RentaZoResourceManager.Instance.GetString("Server.ServerAdministratorForm.RemoveTranslationDoc.Caption");

			if (DialogResult.Yes == MessageBox.Show(this.ParentForm, confirmationText, confirmationCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
			{
				// GetSelectedDocs returns its own collection, so removing from the project list
				// below changes neither what is enumerated nor what the request is built from.
				IEnumerable<ServerProjectTranslationDocInfo> docs = this.GetSelectedDocs();
				foreach (ServerProjectTranslationDocInfo doc in docs)
				{
					this.projectDetailedInfo.Documents.Remove(doc);
				}

				this.refreshDocumentList();

				ServerProjectModificationRequest request = new ServerProjectModificationRequest()
				{
					DocumentChanges = docs.Select(doc => new DocumentChange()
					{
						DocumentGuid = doc.DocumentGuid,
						Task = DocumentChange.ChangeOperations.Remove
					}).ToList()
				};

				IServerProjectManager spm = RemotingObjectFactory.GetServerProjectManager(this.projectDocument.ServerURLForServerProject, RemotingGuiBehavior.Interactive);
				Guid jobId = spm.BeginModifyServerProject(this.projectDocument.ServerProjectGuid, request);

				// The Begin call returns the job id at once; the delayed progress form covers only
				// the synchronous wait for that job.
				new DelayedProgressForm(this.ParentForm, "").Do(delegate
				{
					ServerJobExecuter.ExecuteSync(jobId, this.projectDocument.ServerURLForServerProject, true);
				});
			}
		}

        /// <summary>
        /// Exports every selected document as a bilingual file; the job runs only when
        /// PrepareBilingualExport agrees, but the version-history reload happens either way.
        /// </summary>
        private void handleExportBilingual()
        {
            ServerProjectTranslationDocInfoCollection selectedDocs = GetSelectedDocs();
            ServerExportController exportCtrl = new ServerExportController(projectDocument, selectedDocs.ToArray(), projectDocument.CreateExportControllerOptions());
            
            if (exportCtrl.PrepareBilingualExport())
            {
                ClientJobExecuter.ExecuteWithProgressForm(exportCtrl, this.ParentForm, false);
            }

            if (this.projectDocument.RecordDocumentVersionHistory)
            {
                this.ReInitDocumentList();
            }
        }

		/// <summary>
		/// Exports the selected documents in their original format with paths chosen in a dialog;
		/// the new collection holds the same document objects GetSelectedDocs returned.
		/// </summary>
		private void handleExportDialog()
		{
            ServerProjectTranslationDocInfoCollection normalDocs = new ServerProjectTranslationDocInfoCollection();

            foreach (ServerProjectTranslationDocInfo selectedDoc in GetSelectedDocs())
            {
                normalDocs.Add(selectedDoc);
            }

            ServerExportController exportCtrl = new ServerExportController(projectDocument, normalDocs.ToArray(), projectDocument.CreateExportControllerOptions());
            if (exportCtrl.PrepareNormalExport(TranslationDocImportExport.ProjectExportControllerBase.ExportPathModes.Dialog))
            {
                ClientJobExecuter.ExecuteWithProgressForm(exportCtrl, this.ParentForm, false);
            }

			if (this.projectDocument.RecordDocumentVersionHistory)
			{
                this.ReInitDocumentList();
			}
		}

		/// <summary>
		/// Splits the selection: documents of the first package kind go to the package export
		/// controller as guids, all other documents to a normal export using their stored paths. A
		/// mixed selection runs both exports, package documents first, and the second one still
		/// depends on PrepareNormalExport.
		/// </summary>
		private void handleExportStoredPath()
		{
            ServerProjectTranslationDocInfoCollection normalDocs = new ServerProjectTranslationDocInfoCollection();

            foreach (ServerProjectTranslationDocInfo selectedDoc in GetSelectedDocs())
            {
                normalDocs.Add(selectedDoc);
            }

            if (normalDocs.Any(tdi => tdi.IsSDLPackageDocument ))
            {
                ServerSDLPackageExportController spce = new ServerSDLPackageExportController(projectDocument,
                    normalDocs.Where(tdi => tdi.IsSDLPackageDocument).Select(tdi => tdi.DocumentGuid).ToArray(), null);
                ClientJobExecuter.ExecuteWithProgressForm(spce, this.ParentForm, false);
            }

            if (normalDocs.Any(tdi => !tdi.IsSDLPackageDocument))
            {
                ServerExportController exportCtrl = new ServerExportController(projectDocument,
                    normalDocs.Where(tdi => !tdi.IsSDLPackageDocument).ToArray(), projectDocument.CreateExportControllerOptions());

                if (exportCtrl.PrepareNormalExport(TranslationDocImportExport.ProjectExportControllerBase.ExportPathModes.StoredPath))
                {
                    ClientJobExecuter.ExecuteWithProgressForm(exportCtrl, this.ParentForm, false);
                }
            }

            if (this.projectDocument.RecordDocumentVersionHistory)
			{
                this.ReInitDocumentList();
			}
		}

		/// <summary>
		/// Stops on a declined pending-changes warning and then hands the whole project document to
		/// the statistics controller; no selection is passed from here, and the LQA command below
		/// works the same way.
		/// </summary>
		private void handleStatistics()
		{
			if (!this.validateProjectStatusChanged())
			{
                return;
			}

            ServerProjectStatisticsController.ExecuteStatistics(this.ParentForm, projectDocument);
		}

        private void handleLQAStatistics()
        {
            if (!validateProjectStatusChanged())
            {
                return;
            }
            
            ServerLQAStatisticsController.ExecuteLQAStatistics(this.ParentForm, this.projectDocument);
        }

        /// <summary>
        /// Maps each selected division to its division guid and each document bound to any other
        /// selected row to its document guid, each with that row's displayed name; returns null
        /// rather than an empty dictionary when nothing is selected. Dictionary.Add throws if two
        /// selected rows yield the same guid.
        /// </summary>
        public Dictionary<Guid, string> GetSelectedDocOrDivisionNames()
        {
            Dictionary<Guid, string> docNames = new Dictionary<Guid, string>();

            foreach (ServerTranslationDocDisplayedRecord selectedDisplayedRecord in this.translationDocDataGridView.GetSelectedRowsDisplayedRecords())
            {
                if (selectedDisplayedRecord is ServerTranslationDocDivisionDisplayedRecord)
                {
                    docNames.Add(selectedDisplayedRecord.DataBoundItem.Divisions[(selectedDisplayedRecord as ServerTranslationDocDivisionDisplayedRecord).DivisionIndex].DivisionGuid, selectedDisplayedRecord.Name);
                    continue;
                }

                foreach (ServerProjectTranslationDocInfo doc in selectedDisplayedRecord.DataBoundItems)
                {
                    docNames.Add(doc.DocumentGuid, selectedDisplayedRecord.Name);
                }
            }

            return (docNames.Count > 0) ? docNames : null;
        }

		/// <summary>
		/// Gathers division guids for division rows and document guids for all other rows, passes
		/// them with the current target language to the pre-translate controller, then reloads with
		/// the selection restored.
		/// </summary>
		private void handlePreTranslate()
		{
			if (!this.validateProjectStatusChanged())
			{
                return;
			}

            List<Guid> selectedSegmentationRelationGuids = new List<Guid>();
            foreach (ServerTranslationDocDisplayedRecord selectedDisplayedRecord in this.translationDocDataGridView.GetSelectedRowsDisplayedRecords())
            {
                if (selectedDisplayedRecord is ServerTranslationDocDivisionDisplayedRecord)
                {
                    selectedSegmentationRelationGuids.Add(selectedDisplayedRecord.DataBoundItem.Divisions[(selectedDisplayedRecord as ServerTranslationDocDivisionDisplayedRecord).DivisionIndex].DivisionGuid);
                    continue;
                }

                selectedSegmentationRelationGuids.AddRange(from x in selectedDisplayedRecord.DataBoundItems select x.DocumentGuid);
            }
            SPPretranslateController.ExecuteSAPreTranslate(this.projectDocument, selectedSegmentationRelationGuids.ToArray(), this.ParentForm, this.currentTargetLangIsoCode);

            ReInitDocumentList();
		}

		/// <summary>
		/// Opens the export path form on every selected document's info without an owner window; on
		/// OK it redraws, reselects by name and marks the project changed. Names are deduped
		/// because reselection matches rows by displayed name.
		/// </summary>
		private void handleChangeExportPath()
		{
			List<DocumentInfo> selectedDocInfos = new List<DocumentInfo>();
            List<string> selectedDocNames = new List<string>();
            foreach (ServerProjectTranslationDocInfo doc in GetSelectedDocs())
			{
				selectedDocInfos.Add(doc.DocumentInfo);
                if (!selectedDocNames.Contains(doc.Name))
                {
                    selectedDocNames.Add(doc.Name);
                }
			}

			using (ChangeExportPathForm form = new ChangeExportPathForm(selectedDocInfos, this.projectDetailedInfo.ServerProjectInfo))
			{
                if (form.ShowDialog() == DialogResult.OK)
                {
                    this.refreshDocumentList();
                    this.selectDocsInTranslationList(selectedDocNames);
                    this.changed = true;
                }
            }
		}

		/// <summary>
		/// Builds one workflow info per selected item, keyed by division guid for division rows and
		/// by document guid otherwise, and offers auto-assignment for exactly those keys. On OK
		/// only simple translator assignments are copied back, under role id 1000, with user guid,
		/// name and deadline; other assignment types and other roles stay as they were. The result
		/// is local: the project is marked changed, redrawn and reselected by name.
		/// </summary>
		private void handleAutoAssign()
		{
            Dictionary<Guid, List<Guid>> itemGuidToAssignedUserGuids = new Dictionary<Guid, List<Guid>>();
            Dictionary<Guid, DocumentWorkflowInfo> itemGuidToWorkFlowInfo = new Dictionary<Guid, DocumentWorkflowInfo>();

			List<string> selectedNames = new List<string>();

            foreach (ServerTranslationDocDisplayedRecord record in this.translationDocDataGridView.GetSelectedRowsDisplayedRecords())
			{
                // Reviewer ids are gathered per row without duplicates; for a division row they
                // come from every division of the parent document, and all documents of a
                // multi-document row share one list.
                List<Guid> assignedValiatorsGuids = new List<Guid>();

				if (record is ServerTranslationDocDivisionDisplayedRecord)
                {
                    ServerProjectTranslationDocInfo parentDocInfo = record.DataBoundItem;
                    ServerTranslationDocDivisionDisplayedRecord divisionRecord = record as ServerTranslationDocDivisionDisplayedRecord;
                    DocDivisionInfo2 divisionInfo = parentDocInfo.Divisions[divisionRecord.DivisionIndex];

                    foreach (DocDivisionInfo2 div in divisionRecord.DataBoundItem.Divisions)
				    {
						if (div.WorkflowInfo.Reviewer1Id != null)
						{
							if (!assignedValiatorsGuids.Contains(div.WorkflowInfo.Reviewer1Id.Value))
							{
								assignedValiatorsGuids.Add(div.WorkflowInfo.Reviewer1Id.Value);
							}
						}

						if (div.WorkflowInfo.Reviewer2Id != null)
						{
							if (!assignedValiatorsGuids.Contains(div.WorkflowInfo.Reviewer2Id.Value))
							{
								assignedValiatorsGuids.Add(div.WorkflowInfo.Reviewer2Id.Value);
							}
						}
				    }
                    // Dictionary.Add throws if the same division or document guid is reached from
                    // two selected rows.
                    itemGuidToAssignedUserGuids.Add(divisionInfo.DivisionGuid, assignedValiatorsGuids);
                    itemGuidToWorkFlowInfo.Add(divisionInfo.DivisionGuid, divisionInfo.WorkflowInfo);
                    selectedNames.Add(divisionRecord.Name);
                    continue;
				}


                foreach (ServerProjectTranslationDocInfo doc in record.DataBoundItems)
				{
					if (doc.Reviewer1Id != null)
					{
						if (!assignedValiatorsGuids.Contains(doc.Reviewer1Id.Value))
						{
							assignedValiatorsGuids.Add(doc.Reviewer1Id.Value);
						}
					}

					if (doc.Reviewer2Id != null)
					{
						if (!assignedValiatorsGuids.Contains(doc.Reviewer2Id.Value))
						{
							assignedValiatorsGuids.Add(doc.Reviewer2Id.Value);
						}
					}
					itemGuidToAssignedUserGuids.Add(doc.DocumentGuid, assignedValiatorsGuids);
                    itemGuidToWorkFlowInfo.Add(doc.DocumentGuid, doc.WorkflowInfo);
				}
                
                selectedNames.Add(record.Name);
			}

            // The current form takes the auto-assignment parameters of the selected items (documents or divisions, by guid),
            // as the built ServerProjectSourceFilesControl gives them, and returns its assignments per item and role.
            this.projectDocument.EnsureParentTemplateIsSet();
			// The ICR settings are read through null-conditional access, so a missing template or
			// settings level yields null rather than an exception.
			using (AutoAssignDocumentsForm form = new AutoAssignDocumentsForm
            {
                AssignmentParams = AutoAssignExtensions.GetAutoAssignmentParams(this.projectDocument, itemGuidToWorkFlowInfo.Keys, false),
                ServerUrl = this.projectDocument.ServerURLForServerProject,
                ServerProjectGuid = this.projectDocument.ServerProjectGuid,
                IcrWorkflowTemplateSettings = this.projectDocument?.ParentTemplate?.OnlineProjectSettings?.WorkflowSettings?.IcrSettings,
                IcrUserIds = IcrGroupClientHelper.GetIcrUserIdsInProject(this.projectDocument)
            })
			{
                if (form.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                foreach (var itemData in itemGuidToWorkFlowInfo)
                {
                    AssignmentItem translatorAssignment = form.Assignments.FindAssignment(itemData.Key, DocumentAssignmentRoles.Translator);
                    // Items with no translator assignment, or one of any type other than a simple
                    // assignment, are skipped.
                    if (translatorAssignment == null || translatorAssignment.AssignmentType != AutoAssignmentTypes.SimpleAssign)
                    {
                        continue;
                    }
                    // Single throws unless the simple assignment names exactly one member, and the
                    // user lookup below throws unless that member is among the project's users.
                    Guid translatorId = translatorAssignment.MemberGuids.Single();

                    String assignedUserName = this.projectDetailedInfo.ServerProjectUsers.Single(u => u.UserSid.Guid == translatorId).UserName;

                    DocumentAssignmentInfoCollection docAssignments = itemData.Value.Assignments;

                    ushort roleId = 1000;

                    docAssignments[roleId] = new SingleUserRoleAssignmentDetailsInfo()
                                                 {
                                                         User = new UserHeaderInfo() { UserGuid = translatorId, UserName = assignedUserName },
                                                         Deadline = translatorAssignment.Deadline,
                                                         RoleId = roleId
                                                 };
               }

				this.changed = true;

				this.refreshDocumentList();
                this.selectDocsInTranslationList(selectedNames);
			}
		}

        /// <summary>
        /// Opens the multi-user assignment form either for whole documents or for divisions, chosen
        /// by whether the first selected document has divisions; it needs a selection, and in
        /// division mode every selected record must be a division record because the foreach casts
        /// each one. On OK the group assignments and per-role assignments are merged into the
        /// in-memory objects, marking the project changed only where something differs.
        /// </summary>
        private void handleAssign()
        {
            Dictionary<Guid, DocumentAssignmentInfoCollection> guidToAssignments = new Dictionary<Guid, DocumentAssignmentInfoCollection>();
            Dictionary<Guid, DocumentGroupAssignmentDetailsInfo> guidToGroupAssignment = new Dictionary<Guid, DocumentGroupAssignmentDetailsInfo>();
            List<ServerProjectTranslationDocInfo> docs = null;
            List<DocDivisionInfo2> divisions = null;

            List<string> selectedNames = new List<string>();

            AssignMultiUserForm form = null;
            if (this.GetFirstSelectedDoc().Divisions == null)
            {
                docs = new List<ServerProjectTranslationDocInfo>();
                foreach (ServerProjectTranslationDocInfo doc in this.GetSelectedDocs())
                {
                    // The form gets this role-keyed copy under the document's guid; the result is
                    // later applied to the document's own collection.
                    DocumentAssignmentInfoCollection docAssignments = new DocumentAssignmentInfoCollection();
                    foreach (DocumentAssignmentInfo docAssignment in doc.Assignments)
                    {
                        docAssignments[docAssignment.RoleId] = docAssignment;
                    }

                    guidToAssignments.Add(doc.DocumentGuid, docAssignments);

                    DocumentGroupAssignmentDetailsInfo docGroup = doc.GroupAssignment;
                    guidToGroupAssignment.Add(doc.DocumentGuid, docGroup);

                    docs.Add(doc);
                    selectedNames.Add(doc.Name);
                }

                // The current form (as the built ServerProjectSourceFilesControl opens it) takes the server's users and groups,
                // the roles open in every selected document and the auto-assignment parameters; the document's group
                // assignment is chosen there as a subvendor assignment (see groupAssignmentOf).
                this.projectDocument.EnsureParentTemplateIsSet();
                // Offered roles are those open for assignment in every selected document, the
                // per-role date sets start empty, and every assignable role goes in as the role
                // set.
                form = new AssignMultiUserForm(this.projectDocument.ServerURLForServerProject, this.projectDetailedInfo.ServerProjectInfo.Guid, this.listUsersAndGroups(), this.projectDetailedInfo.ServerProjectUsers.Select(u => u.UserSid.Guid).ToList(), guidToAssignments, docs, this.projectDocument.IsSubvendorMode,
                    this.projectDetailedInfo.ServerProjectInfo.AllowPackageCreation, this.projectDetailedInfo.ServerProjectInfo.CreatedFromHandoffPackage,
                    DocumentAssignmentRoles.RolesForAssignment.Where(r => docs.All(d => d.IsRoleAvailableForAssignment(r))).ToList(), DocumentAssignmentRoles.Translator,
                    this.projectDocument.GetAutoAssignmentParams(docs.Select(d => d.DocumentGuid), true),
                    DocumentAssignmentRoles.RolesForAssignment.ToDictionary(r => r, r => new HashSet<DateTime>()), new HashSet<ushort>(DocumentAssignmentRoles.RolesForAssignment),
                    this.projectDocument.SourceLang.LangCode, this.projectDocument?.ParentTemplate?.OnlineProjectSettings?.WorkflowSettings?.IcrSettings);
            }
            else
            {
                divisions = new List<DocDivisionInfo2>();
                docs = new List<ServerProjectTranslationDocInfo>();

                foreach (ServerTranslationDocDivisionDisplayedRecord divisionRecord in this.translationDocDataGridView.GetSelectedRowsDisplayedRecords())
                {
                    ServerProjectTranslationDocInfo doc = divisionRecord.DataBoundItem;
                    DocDivisionInfo2 division = doc.Divisions[divisionRecord.DivisionIndex];

                    // A document with several selected divisions is listed once.
                    if (!docs.Contains(doc))
                    {
                        docs.Add(doc);
                    }

                    DocumentAssignmentInfoCollection docAssignments = new DocumentAssignmentInfoCollection();
                    foreach (DocumentAssignmentInfo docAssignment in division.WorkflowInfo.Assignments)
                    {
                        docAssignments[docAssignment.RoleId] = docAssignment;
                    }

                    guidToAssignments.Add(division.DivisionGuid, docAssignments);

                    divisions.Add(division);
                    selectedNames.Add(divisionRecord.Name);
                }

                this.projectDocument.EnsureParentTemplateIsSet();
                // The division form takes fewer arguments: no role restriction, package flags or
                // source language are passed.
                form = new AssignMultiUserForm(this.projectDocument.ServerURLForServerProject, this.projectDetailedInfo.ServerProjectInfo.Guid, this.listUsersAndGroups(), this.projectDetailedInfo.ServerProjectUsers.Select(u => u.UserSid.Guid).ToList(), guidToAssignments, docs, this.projectDocument.IsSubvendorMode,
                    this.projectDocument.GetAutoAssignmentParams(divisions.Select(d => d.DivisionGuid), true), this.projectDocument?.ParentTemplate?.OnlineProjectSettings?.WorkflowSettings?.IcrSettings);
            }

            using (form)
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // the older form's DocumentGroupAssignment/DocumentAssignmentChanges, read from the current form's result
                    AutoAssignmentResult formChanges = form.GetDocumentAssignmentChanges();
                    foreach (ServerProjectTranslationDocInfo doc in docs)
                    {
                        // In division mode the document's group assignment is passed through
                        // unchanged, so only whole-document assignment can alter it.
                        DocumentGroupAssignmentDetailsInfo formGroupAssignment = divisions == null ? groupAssignmentOf(formChanges, doc.DocumentGuid, doc.GroupAssignment) : doc.GroupAssignment;
                        DocumentGroupAssignmentDetailsInfo oldDocGroupAssignment = doc.GroupAssignment;
                        // Replaced when exactly one side is null, or both exist and
                        // AssignmentEquals finds them different; equal assignments leave the
                        // changed flag alone.
                        if ((formGroupAssignment == null && oldDocGroupAssignment != null) 
                                || 
                            (oldDocGroupAssignment == null && formGroupAssignment != null)
                                ||
                            (formGroupAssignment != null && oldDocGroupAssignment != null && !formGroupAssignment.AssignmentEquals(oldDocGroupAssignment)))
                        
                        {
                            doc.GroupAssignment = formGroupAssignment;
                            this.changed = true;
                        }
                    }

                    // docs is set in both branches by now, so divisions being null is what picks
                    // the document path.
                    if (docs != null && divisions == null)
                    {
                        foreach (ServerProjectTranslationDocInfo tDoc in docs)
                        {
                            this.applyDocumentOrDivisionAssignmentChanges(tDoc.Assignments, assignmentChangesOf(formChanges, tDoc.DocumentGuid, tDoc.Assignments));
                        }
                    }

                    if (divisions != null)
                    {
                        foreach (DocDivisionInfo2 division in divisions)
                        {
                            this.applyDocumentOrDivisionAssignmentChanges(division.WorkflowInfo.Assignments, assignmentChangesOf(formChanges, division.DivisionGuid, division.WorkflowInfo.Assignments));
                        }
                    }
                }
            }

            // Runs on Cancel too, so the grid is redrawn and reselected by name either way.
            this.refreshDocumentList();
            this.selectDocsInTranslationList(selectedNames);
        }

        /// <summary>
        /// After the pending-changes warning, gathers documents or divisions as handleAssign does,
        /// lets the form pick one new workflow status for all of them and sends it in one
        /// modification request, waiting for the job synchronously without a progress form. Only
        /// when a request was built does it reload and reselect by name; Cancel leaves everything
        /// as it was.
        /// </summary>
        private void handleChangeWorkflowStatus()
        {
            if(!this.projectDocument.WarnUserOfPendingChanges())
                return;

            List<string> changeTargetNames = new List<string>();
            ServerProjectModificationRequest request = null;

            if (this.GetFirstSelectedDoc().Divisions == null)
            {
                List<ServerProjectTranslationDocInfo> docInfos = new List<ServerProjectTranslationDocInfo>();
                foreach (ServerProjectTranslationDocInfo doc in this.GetSelectedDocs())
                {
                    docInfos.Add(doc);
                    if (!changeTargetNames.Contains(doc.Name))
                    {
                        changeTargetNames.Add(doc.Name);
                    }
                }

                using (ChangeWorkflowStatusForm form = new ChangeWorkflowStatusForm(docInfos.Select(d => d.WorkflowInfo).ToList(), projectDocument.IsSubvendorMode))
                {
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        request = new ServerProjectModificationRequest()
                        {
                            DocumentChanges = docInfos.Select(doc => new DocumentChange()
                            {
                                DocumentGuid = doc.DocumentGuid,
                                Task = DocumentChange.ChangeOperations.WorkflowStep,
                                WorkflowStatus = form.NewWorkflowStatus
                            }).ToList()
                        };
                    }
                }
            }
            else
            {
                List<DocDivisionInfo2> docDivisions = new List<DocDivisionInfo2>();
                // Maps each division back to its document, since every division change names both
                // guids.
                Dictionary<Guid, Guid> divisionDocumentGuids = new Dictionary<Guid, Guid>(); 
                foreach (ServerTranslationDocDivisionDisplayedRecord divisionRecord in this.translationDocDataGridView.GetSelectedRowsDisplayedRecords())
                {
                    ServerProjectTranslationDocInfo docInfo = divisionRecord.DataBoundItem;
                    DocDivisionInfo2 infoToAdd = docInfo.Divisions[divisionRecord.DivisionIndex];
                    docDivisions.Add(infoToAdd);
                    divisionDocumentGuids.Add(infoToAdd.DivisionGuid, divisionRecord.DataBoundItem.DocumentGuid);
                    if (!changeTargetNames.Contains(divisionRecord.Name))
                    {
                        changeTargetNames.Add(divisionRecord.Name);
                    }
                }

                using (ChangeWorkflowStatusForm form = new ChangeWorkflowStatusForm(docDivisions.Select(d => d.WorkflowInfo).ToList(), projectDocument.IsSubvendorMode))
                {
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        request = new ServerProjectModificationRequest() 
                        { 
                            DivisionChanges = docDivisions.Select(div => 
                                new DivisionChange() 
                                { 
                                    DocumentGuid = divisionDocumentGuids[div.DivisionGuid], 
                                    DivisionGuid = div.DivisionGuid, 
                                    WorkflowStatus = form.NewWorkflowStatus

                                }).ToList()
                        };
                    }
                }
            }

            // request stays null after Cancel in either branch.
            if (request != null)
            {
                IServerProjectManager serverProjectManager = RemotingObjectFactory.GetServerProjectManager(this.projectDocument.ServerURLForServerProject, RemotingGuiBehavior.Interactive);
                Guid jobId = serverProjectManager.BeginModifyServerProject(this.projectDocument.ServerProjectGuid, request);
                ServerJobExecuter.ExecuteSync(jobId, this.projectDocument.ServerURLForServerProject, true);

                this.ReInitDocumentList();
                this.selectDocsInTranslationList(changeTargetNames);
            }
        }

        /// <summary>
        /// Creates a minor version of kind Snapshot, with the active login name and the form's
        /// comment, for every selected document. If a document lacks version history the user is
        /// asked once: Yes leaves the check loop and snapshots all of them, No returns. Returns
        /// false only when nothing is selected.
        /// </summary>
        private bool handleCreateDocumentSnapshot()
		{
			if(!this.validateProjectStatusChanged())
			{
                return true;
			}

			ServerProjectTranslationDocInfoCollection documents = this.GetSelectedDocs();

			if(documents.Count == 0)
			{
				return false;
			}

			foreach(ServerProjectTranslationDocInfo document in documents)
			{
				if(!projectDocument.VersionController.HasVersionHistory(document.DocumentInfo))
				{
					// The break exits the foreach, so the remaining documents are not checked and
					// the question appears at most once.
					if(MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("Versioning.CreateSnapshot.NotAllDocsHaveVersion.Text"), RentaZoResourceManager.Instance.GetString("Versioning.CreateSnapshot.NotAllDocsHaveVersion.Caption"), MessageBoxButtons.YesNo, MessageBoxIcon.Question)
						== DialogResult.Yes)
						break;
                    return true;
				}
			}

		    using (CreateDocumentSnapshotForm form = new CreateDocumentSnapshotForm())
            {
                if (form.ShowDialog(this.ParentForm) != DialogResult.OK)
                {
                    return true;
                }

                new DelayedProgressForm(this.ParentForm, RentaZoResourceManager.Instance.GetString("Versioning.CreateSnapshot.ProgressAction")).Do(delegate
                {
                    // Document list refresh events are suspended while the snapshots are created;
                    // afterwards the document list is fetched anew from the server and one refresh
                    // event is fired for the project.
                    GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.TranslationDocumentList);
                    foreach (ServerProjectTranslationDocInfo document in documents)
                    {
                        projectDocument.VersionController.CreateMinor(document.DocumentInfo, new MinorVersionCreateParams(MinorCreationReason.Snapshot, ClientSessionManager.Instance.GetActiveLoginName(projectDocument.ServerURLForServerProject), null, form.Comment));
                    }
                    GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.TranslationDocumentList);

                    this.projectDocument.ServerProjectDetailedInfo.Documents = this.serverProjectManager.ListServerProjectTranslationDocs2(this.projectDocument.ServerProjectGuid);
                    GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TranslationDocumentList, this.projectDocument.ServerProjectGuid);
                });
            }
			return true;
		}

		/// <summary>
		/// Pulls changes from the connected content source for the whole project, waiting until the
		/// progress form has closed, then invalidates the report registry and raises
		/// DocumentListChanged instead of reloading the list itself.
		/// </summary>
		private void handleGetChangesFromSource()
		{
			ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(new ServerProjectImportFromCCController(this.projectDocument.ServerURLForServerProject, this.projectDocument.ServerProjectGuid, false) /* older ServerProjectImportFromContentSourceController: the built page's controller, not simulating */, this.ParentForm);
            this.projectDocument.ReportController.InvalidateReportsRegistry();

			if (this.DocumentListChanged != null)
			{
				this.DocumentListChanged();
			}
		}

		/// <summary>
		/// Sends translations back to the content source. In SelectedLang mode with several target
		/// languages the user first confirms that only the current language goes. Unless every row
		/// is selected, a second question sets the scope: Yes sends all documents in the grid, No
		/// only the selected ones, Cancel nothing. With no selection it does nothing.
		/// </summary>
		private void handleSendTranslationToSource()
		{
			if (this.translationDocDataGridView.SelectedRows.Count > 0)
			{
                if (this.languageMode == LanguageMode.SelectedLang && this.projectDocument.TargetLangCodes.Count > 1)
                {
                    //Ask the user whether it is right to send the current target language, if there are more.
                    string oneLangToSourceCaption = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.SendingTranslationToSource.Caption");
                    string oneLangToSourceText = string.Format(RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.SendingOneLangToSource.Text"), this.projectDocument.CurrentTargetLang.DisplayName);
                    DialogResult langResult = MessageBox.Show(this.ParentForm, oneLangToSourceText,
                        oneLangToSourceCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    if (langResult != DialogResult.OK)
                    {
                        return;
                    }
                }
                List<Guid> docGuids = new List<Guid>();

				// If someone selected the complete project on the Translations screen, we should not 
				// warn him/her, but send everything without further questions.
				if (this.translationDocDataGridView.SelectedRows.Count != this.translationDocDataGridView.RowCount)
				{
					string oneDocToSourceCaption = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.SendingTranslationToSource.Caption");
                    string oneDocToSourceText = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.SendingOneDocToSource.Text");

					DialogResult result = MessageBox.Show(this.ParentForm, oneDocToSourceText, oneDocToSourceCaption,
						MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
					if (result == DialogResult.Yes)
					{
						foreach (ServerTranslationDocDisplayedRecord displayedRecord in this.translationDocDataGridView.GetAllRowsDisplayedRecords())
						{
							foreach (ServerProjectTranslationDocInfo doc in displayedRecord.DataBoundItems)
							{
								docGuids.Add(doc.DocumentGuid);
							}
						}
					}
					else if (result == DialogResult.No)
					{
						foreach (ServerProjectTranslationDocInfo selectedDoc in this.GetSelectedDocs())
						{
							docGuids.Add(selectedDoc.DocumentGuid);
						}
					}
					else
					{
						// Cancel pressed - do nothing, just leave
						return;
					}
				}
				else
				{
					foreach (ServerProjectTranslationDocInfo selectedDoc in this.GetSelectedDocs())
					{
						docGuids.Add(selectedDoc.DocumentGuid);
					}
				}

				ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(new ServerProjectExportToCCController( /* older ServerProjectExportToContentSourceController, as the built page sends */ this.projectDocument.ServerURLForServerProject, this.projectDocument.ServerProjectGuid, docGuids.ToArray()), this.ParentForm);
                this.projectDocument.ReportController.InvalidateReportsRegistry();
			}
		}

		/// <summary>
		/// Walks every grid row, adding its bound documents to the list of all guids and, for
		/// selected rows, to the selected list too, then opens the options form with both lists,
		/// the server and the source and current target language pair. Index i is read both from
		/// Rows and from GetDisplayedRecord, so rows and displayed records must line up one to one.
		/// </summary>
		private void handleAsiaOnline()
		{
			if(!this.projectDocument.WarnUserOfPendingChanges())
			{
                return;
			}

			List<Guid> selectedDocGuids = new List<Guid>();
			List<Guid> allDocGuids = new List<Guid>();

			for(int rowIndex = 0; rowIndex < this.translationDocDataGridView.Rows.Count; rowIndex++)
			{
				DataGridViewRow viewRow = this.translationDocDataGridView.Rows[rowIndex];

				foreach(ServerProjectTranslationDocInfo doc in
					((ServerTranslationDocDisplayedRecord)this.translationDocDataGridView.GetDisplayedRecord(rowIndex)).DataBoundItems)
				{
					if(viewRow.Selected)
					{
						selectedDocGuids.Add(doc.DocumentGuid);
					}
					allDocGuids.Add(doc.DocumentGuid);
				}
			}

			using(AOOptionsForm aof = new AOOptionsForm(this.projectDetailedInfo.ServerUrl, this.projectDetailedInfo.ServerProjectInfo.Guid, selectedDocGuids.ToArray(), allDocGuids.ToArray(), new RentaZo.Common.LanguagePair(this.projectDetailedInfo.SourceLangCode, this.projectDocument.CurrentTargetLangCode)))
			{
				aof.Owner = this.ParentForm;
				aof.ShowDialog();
			}
		}

		/// <summary>
		/// Passes the controller both the deduped selected documents and the division-or-document
		/// guid list built as in handlePreTranslate, then reloads with the selection restored.
		/// </summary>
		private void handleConfirmAndUpdate()
		{
			if (!this.projectDocument.WarnUserOfPendingChanges())
			{
                return;
			}

            List<Guid> docOrDivisionGuids = new List<Guid>();
            foreach (ServerTranslationDocDisplayedRecord selectedDisplayedRecord in this.translationDocDataGridView.GetSelectedRowsDisplayedRecords())
            {
                if (selectedDisplayedRecord is ServerTranslationDocDivisionDisplayedRecord)
                {
                    docOrDivisionGuids.Add(selectedDisplayedRecord.DataBoundItem.Divisions[(selectedDisplayedRecord as ServerTranslationDocDivisionDisplayedRecord).DivisionIndex].DivisionGuid);
                    continue;
                }

                foreach (ServerProjectTranslationDocInfo doc in selectedDisplayedRecord.DataBoundItems)
                {
                    docOrDivisionGuids.Add(doc.DocumentGuid);
                }
            }

			SPConfirmAllController.Execute(this.projectDocument, this.GetSelectedDocs(), docOrDivisionGuids.ToArray(), this.ParentForm, this.currentTargetLangIsoCode);

			this.ReInitDocumentList();
		}
        
        /// <summary>
        /// True when the pending-changes warning lets the command go on, false when the user stops
        /// it.
        /// </summary>
        private bool validateProjectStatusChanged()
        {
            if (projectDocument.WarnUserOfPendingChanges())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Asks the server's security manager for users and global groups, including special users,
        /// with no target object, in the scope of this project.
        /// </summary>
        private UserAndGroupBaseInfoContainer listUsersAndGroups()
        {
            LocalizedSecurityManagerWrapper securityManager = new LocalizedSecurityManagerWrapper(
                RemotingObjectFactory.GetSecurityManager(this.projectDocument.ServerURLForServerProject, RemotingGuiBehavior.LocalizedExceptions));
            return securityManager.ListUserAndGlobalGroupBasesEx(
                new ListUsersAndGroupsParams(true /*include special users*/, (ListUsersAndGroupsTargetObject)null /*any*/, false, this.projectDocument.ServerProjectGuid));
        }

        /// <summary>
        /// The whole document's group assignment the form chose: its translator role given to a subvendor group (null: none;
        /// the current one when the form left the translator role alone).
        /// </summary>
        private static DocumentGroupAssignmentDetailsInfo groupAssignmentOf(AutoAssignmentResult changes, Guid documentGuid, DocumentGroupAssignmentDetailsInfo current)
        {
            AssignmentItem a = changes.FindAssignment(documentGuid, DocumentAssignmentRoles.Translator);
            if (a == null)
            {
                return current;
            }
            // Example: a subvendor translator assignment to one group gives a new group assignment
            // with that group's guid, name and deadline; any other assignment type gives null,
            // clearing the group assignment.
            if (a.AssignmentType != AutoAssignmentTypes.Subvendor)
            {
                return null;
            }
            // Single throws unless the subvendor assignment names exactly one group.
            return new DocumentGroupAssignmentDetailsInfo(new GroupHeaderInfo(a.MemberGuids.Single(), a.MemberNames.Single(), null), a.Deadline);
        }

        /// <summary>
        /// The form's per-role assignments of one document or division as assignment infos (re-wrapped as the built
        /// ServerProjectSourceFilesControl does); a role the form left alone gives null.
        /// </summary>
        private static DocumentAssignmentInfo[] assignmentChangesOf(AutoAssignmentResult changes, Guid itemGuid, DocumentAssignmentInfoCollection current)
        {
            // Produces one entry per assignable role, in RolesForAssignment order, with null for
            // roles the result does not mention, so the array length always equals the role count.
            return DocumentAssignmentRoles.RolesForAssignment.Select(role =>
            {
                AssignmentItem a = changes.FindAssignment(itemGuid, role);
                if (a == null) return null;
                switch (a.AssignmentType)
                {
                    case AutoAssignmentTypes.SimpleAssign:
                        return (DocumentAssignmentInfo)new SingleUserRoleAssignmentDetailsInfo() { User = new UserHeaderInfo() { UserGuid = a.MemberGuids.Single(), UserName = a.MemberNames.Single() }, Deadline = a.Deadline, RoleId = role, IcrConfigId = a.IcrConfigId };
                    case AutoAssignmentTypes.FirstAccept:
                        // A first-accept assignment keeps the bidding status of a current bidding
                        // assignment for that role, otherwise the default status, and every bidder
                        // starts as NotDecided.
                        return new BiddingDocumentAssignmentDetailsInfo()
                        {
                            BiddingStatus = current[role] is BiddingDocumentAssignmentDetailsInfo b ? b.BiddingStatus : default(BiddingStatus),
                            RoleId = role, Deadline = a.Deadline, BiddingDeadline = a.BiddingDeadline, IcrConfigId = a.IcrConfigId,
                            BiddingUsers = a.MemberGuids.Select(u => new BiddingUser() { Status = BiddingUserStatus.NotDecided, UserGuid = u }).ToArray()
                        };
                    case AutoAssignmentTypes.GroupSourcing:
                        return new ChaotsourcingDocumentAssignmentDetailsInfo() { RoleId = role, Deadline = a.Deadline, UserGuids = a.MemberGuids, IcrConfigId = a.IcrConfigId };
                    case AutoAssignmentTypes.Unassign:
                        return new NoUserAssignmentInfo() { RoleId = role, IcrConfigId = a.IcrConfigId };
                    case AutoAssignmentTypes.Subvendor:
                        return new SubvendorAssignmentDetailsInfo(role, a.Deadline, new GroupHeaderInfo(a.MemberGuids.Single(), a.MemberNames.Single(), null)) { IcrConfigId = a.IcrConfigId };
                    default:
                        // Any other assignment type aborts the whole conversion with an exception.
                        throw new ApplicationException("unexpected assign");
                }
            }).ToArray();
        }

        /// <summary>
        /// Writes each non-null change into its role slot only when AssignmentEquals finds it
        /// different from the current one; roles the form left alone come in as null and are
        /// skipped, and each real replacement marks the project changed.
        /// </summary>
        private void applyDocumentOrDivisionAssignmentChanges(DocumentAssignmentInfoCollection documentAssignments, DocumentAssignmentInfo[] changeInfos)
        {
            foreach (DocumentAssignmentInfo changeInfo in changeInfos.Where(x => (x != null)))
            {
                DocumentAssignmentInfo docAssignment = documentAssignments[changeInfo.RoleId];

                if (!changeInfo.AssignmentEquals(docAssignment))
                {
                    documentAssignments[changeInfo.RoleId] = changeInfo;
                    this.changed = true;
                }
            }
        }

		/// <summary>
		/// Builds the components, then returns early in the designer before any renderer, event or
		/// command setup. Grid and link bar events are wired before AddCommands, the progress mode
		/// checkmarks are taken from user settings, and initTexts false skips localizing the texts.
		/// </summary>
		protected ProjectSourceFilesControl(bool initTexts)
		{
            this.InitializeComponent();

            if (Bridarix.Utils.DesignHelper.IsDesigning())
            {
                return;
            }

            if (RentaZoMenuStripRenderer.TheRenderer != null)
            {
                this.contextMenuStrip.Renderer = RentaZoMenuStripRenderer.TheRenderer;
            }

            this.contextMenuStrip.Opening += new CancelEventHandler(this.contextMenuStripSelectionAvailable_Opening);

            this.translationDocDataGridView.SelectionChanged += new EventHandler(this.translationDocDataGridView_SelectionChanged);
            this.translationDocDataGridView.CellMouseDoubleClick += new DataGridViewCellMouseEventHandler(this.translationDocDataGridView_CellMouseDoubleClick);
            this.translationDocDataGridView.AssignmentOrDeadlineChange += new AssignmentOrDeadlineChangeEventHandler(translationDocDataGridView_AssignmentOrDeadlineChange);
            this.translationDocDataGridView.AssignmentDetailsButtonClick += new AssignmentDetailsButtonClickEventHandler(translationDocDataGridView_AssignmentDetailsButtonClick);
            this.linkCommandControl.SizeChanged += new EventHandler(this.linkCommandControl_SizeChanged);

            this.AddCommands();
            this.setProgressCalculationMode();

            if (initTexts)
            {
                RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            }
        }

		/// <summary>
		/// The public constructor always localizes the texts.
		/// </summary>
		public ProjectSourceFilesControl() : this(true)
		{
		}

		/// <summary>
		/// The assigned value is not read: every assignment, true or false, calls SetChangedFlag
		/// with this control, and there is no getter.
		/// </summary>
		private bool changed
		{
			set
			{
				this.projectDocument.SetChangedFlag(this);
			}
		}

        /// <summary>
        /// null switches both control and grid to AllLang; any other code sets the grid's current
        /// target language before switching it to SelectedLang. Command states are recomputed at
        /// the end, so Init must have been called first.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string CurrentTargetLangIsoCode
		{
			set
			{
				this.currentTargetLangIsoCode = value;

				if (this.currentTargetLangIsoCode == null)
				{
					this.languageMode = LanguageMode.AllLang;
					this.translationDocDataGridView.LanguageMode = LanguageMode.AllLang;
				}
				else
				{
					this.languageMode = LanguageMode.SelectedLang;
					this.translationDocDataGridView.CurrentTargetLang = this.currentTargetLangIsoCode;
					this.translationDocDataGridView.LanguageMode = LanguageMode.SelectedLang;
				}
                this.SetLinkCommandStates();
			}
		}

        /// <summary>
        /// Stores the manager, project and detailed info on every call, but initializes the grid
        /// and subscribes to document list refresh events for this project's guid only on the
        /// first; the grid's data source stays built on the detailed info of that first call.
        /// </summary>
        public void Init(IServerProjectManager serverProjectManager, ServerProjectDocument projectDocument, ClientServerProjectDetailedInfo projectDetailedInfo)
        {
            this.serverProjectManager = serverProjectManager;
            this.projectDocument = projectDocument;
            this.projectDetailedInfo = projectDetailedInfo;
            if (this.alreadyInitialized)
            {
                return;
            }
            // The flag is set only after grid initialization, so an exception there leaves it
            // false and a later Init tries again.
            this.InitializeTranslationGrid();
            this.alreadyInitialized = true;
            
            StartListening(GUIRefreshCategories.TranslationDocumentList, this.projectDetailedInfo.ServerProjectInfo.Guid);
        }

        /// <summary>
        /// Hands the grid the current language mode and target code, a data source over the
        /// project's document list and the formatter.
        /// </summary>
        protected virtual void InitializeTranslationGrid()
        {
            this.translationDocDataGridView.Initialize(languageMode, currentTargetLangIsoCode, new ServerTranslationDocDataSourceManager(projectDetailedInfo), new ServerTranslationDocDataGridViewFormatter());
        }

        /// <summary>
        /// Reloads the project's documents and redraws the grid, optionally reselecting the same
        /// items. The selection is saved as division guids for division rows and document guids for
        /// all others; afterwards a row is selected again when its division guid, or any of its
        /// bound documents' guids, is in that list. rowIndex moves once per displayed record, so
        /// records and grid rows must line up one to one.
        /// </summary>
        public virtual void ReInitDocumentList(bool restoreSelection = true)
        {
            List<Guid> docOrDivisionGuidsToReselect = new List<Guid>();

            if (restoreSelection)
            {
                foreach (ServerTranslationDocDisplayedRecord selectedDisplayedRecord in this.translationDocDataGridView.GetSelectedRowsDisplayedRecords())
                {
                    if (selectedDisplayedRecord is ServerTranslationDocDivisionDisplayedRecord)
                    {
                        docOrDivisionGuidsToReselect.Add(selectedDisplayedRecord.DataBoundItem.Divisions[(selectedDisplayedRecord as ServerTranslationDocDivisionDisplayedRecord).DivisionIndex].DivisionGuid);
                        continue;
                    }

                    foreach(ServerProjectTranslationDocInfo docInfo in selectedDisplayedRecord.DataBoundItems)
                    {
                        docOrDivisionGuidsToReselect.Add(docInfo.DocumentGuid);
                    }
                }
            }

            // The project document rebuilds its document list before RefreshRows redraws from it.
            this.projectDocument.ReInitServerProjectTranslationDocs();
            this.translationDocDataGridView.RefreshRows();
            if (restoreSelection)
            {
                this.translationDocDataGridView.ClearSelection();

                int rowIndex = 0;
                foreach (ServerTranslationDocDisplayedRecord displayedRecord in this.translationDocDataGridView.GetAllRowsDisplayedRecords())
                {
                    if (displayedRecord is ServerTranslationDocDivisionDisplayedRecord)
                    {
                        ServerTranslationDocDivisionDisplayedRecord divRecord = displayedRecord as ServerTranslationDocDivisionDisplayedRecord;
                        if (docOrDivisionGuidsToReselect.Contains(divRecord.DataBoundItem.Divisions[divRecord.DivisionIndex].DivisionGuid))
                        {
                            this.translationDocDataGridView.Rows[rowIndex].Selected = true;
                        }

                        rowIndex++;
                        continue;
                    }

                    foreach (ServerProjectTranslationDocInfo docInfo in displayedRecord.DataBoundItems)
                    {
                        if (docOrDivisionGuidsToReselect.Contains(docInfo.DocumentGuid))
                        {
                            this.translationDocDataGridView.Rows[rowIndex].Selected = true;
                            break;
                        }
                    }

                    rowIndex++;
                }
            }
        }

        /// <summary>
        /// Selects every row whose bound document has this name and target language and deselects
        /// all the others; several matches stay selected together, and no match clears the
        /// selection.
        /// </summary>
        public void GoToDocument(string documentName, string langIsoCode)
        {
            foreach (DataGridViewRow row in this.translationDocDataGridView.Rows)
            {
                ServerTranslationDocDisplayedRecord record = (ServerTranslationDocDisplayedRecord)(this.translationDocDataGridView.GetDisplayedRecord(row.Index));
                if (record.DataBoundItem.Name == documentName && record.DataBoundItem.TargetLangCode == langIsoCode)
                {
                    row.Selected = true;
                }
                else
                {
                    row.Selected = false;
                }
            }
        }

		public void ResetChanged()
		{
            this.projectDocument.ResetChangedFlag();
		}

		/// <summary>
		/// Handles document list refresh events: when visible, reloads with the selection restored
		/// and refreshes the progress checkmarks, marshalling both onto the UI thread when called
		/// from another one; when hidden, it only sets updateNeeded for the VisibleChanged handler.
		/// </summary>
		public override void OnHandleUpdateGUIEvent(GUIRefreshCategories cat, object eventArg)
		{
			if (this.Visible)
            {
                if (this.InvokeRequired)
                {
                    MethodInvoker invoker = delegate
                    {
                        this.ReInitDocumentList();
                    };
                    this.Invoke(invoker);
                }
                else
                {
                    this.ReInitDocumentList();
                }

				if (this.InvokeRequired)
					this.Invoke(new MethodInvoker(this.setProgressCalculationMode));
				else
					this.setProgressCalculationMode();
			}
			else
			{
				this.updateNeeded = true;
			}
		}

		/// <summary>
		/// Flattens the bound documents of all selected rows into a new collection, skipping
		/// duplicates by Contains, so a document reached from two rows is listed once, in
		/// first-seen order.
		/// </summary>
		protected virtual ServerProjectTranslationDocInfoCollection GetSelectedDocs()
		{
			ServerProjectTranslationDocInfoCollection docs = new ServerProjectTranslationDocInfoCollection();

			foreach (ServerTranslationDocDisplayedRecord displayedRecord in this.translationDocDataGridView.GetSelectedRowsDisplayedRecords())
			{
				foreach (ServerProjectTranslationDocInfo doc in displayedRecord.DataBoundItems)
				{
					if (!docs.Contains(doc))
						docs.Add(doc);
				}
			}

			return docs;
		}

        /// <summary>
        /// Returns the bound document of SelectedRows[0], or null with no selection; handleAssign,
        /// handleChangeWorkflowStatus and the slice and reconsolidate handlers dereference the
        /// result, so they need a selection.
        /// </summary>
        protected ServerProjectTranslationDocInfo GetFirstSelectedDoc()
        {
            if (this.translationDocDataGridView.SelectedRows.Count == 0)
            {
                return null;
            }
            return (this.translationDocDataGridView.GetDisplayedRecord(this.translationDocDataGridView.SelectedRows[0].Index) as ServerTranslationDocDisplayedRecord).DataBoundItem;
        }

        protected void FireDocumentListChangedEvent()
        {
            if (this.DocumentListChanged != null)
            {
                this.DocumentListChanged();
            }
        }

		/// <summary>
		/// Lays the children out again after each resize of the control.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			this.positionControls();
		}

		/// <summary>
		/// Redraws from the in-memory list without reloading it from the project, as after local
		/// edits such as removal or assignment.
		/// </summary>
		private void refreshDocumentList()
		{
			this.translationDocDataGridView.RefreshRows();
		}
        
        /// <summary>
        /// Selects every row whose displayed name is in the list while selection events are
        /// blocked, then recomputes command states once by calling the selection handler directly.
        /// Matching is by name only, so all rows sharing a listed name end up selected.
        /// </summary>
        private void selectDocsInTranslationList(List<string> docNames)
        {
            this.translationDocDataGridView.ClearSelection();
            this.blockSelectionChangedEvent = true;
            foreach (DataGridViewRow row in this.translationDocDataGridView.Rows)
            {
                if (docNames.Contains((this.translationDocDataGridView.GetDisplayedRecord(row.Index) as ServerTranslationDocDisplayedRecord).Name))
                {
                    row.Selected = true;
                }
            }
            this.blockSelectionChangedEvent = false;
            this.translationDocDataGridView_SelectionChanged(this, EventArgs.Empty);
        }

		/// <summary>
		/// Clears all three progress checkmarks, then checks the one matching the user setting; an
		/// unknown mode leaves none checked.
		/// </summary>
		private void setProgressCalculationMode()
		{
			segmentsToolStripMenuItem.Checked = wordsToolStripMenuItem.Checked = charactersToolStripMenuItem.Checked = false;
			switch (UserApplicationData.Instance.ProgressCalculationMode)
			{
				case ProgressCalculationMode.Segments:
					segmentsToolStripMenuItem.Checked = true;
					break;
				case ProgressCalculationMode.Words:
					wordsToolStripMenuItem.Checked = true;
					break;
				case ProgressCalculationMode.Characters:
					charactersToolStripMenuItem.Checked = true;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Fires refresh events so the views recompute progress: this project's document list, the
		/// dashboard with an empty guid and, when a project is open in the application, its
		/// statistics and document list.
		/// </summary>
		private void progressCalculationModeChanged()
		{
            GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TranslationDocumentList, this.projectDetailedInfo.ServerProjectInfo.Guid);
            GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.Dashboard, Guid.Empty);
			if (GlobalServiceManager.Instance.BaseServices.Application.CurrentProject != null)
			{
                GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.ProjectStatistics, GlobalServiceManager.Instance.BaseServices.Application.CurrentProject.ProjectGuid);
                GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TranslationDocumentList, GlobalServiceManager.Instance.BaseServices.Application.CurrentProject.ProjectGuid);
                GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.ProjectStatistics, GlobalServiceManager.Instance.BaseServices.Application.CurrentProject.ProjectGuid);
			}
		}

		/// <summary>
		/// Docks the link bar full width at the bottom and fills the rest with the grid, minus a
		/// 6-pixel gap: at height 454 with a 40-pixel link bar the grid gets height 408.
		/// </summary>
		private void positionControls()
		{
			this.linkCommandControl.Width = this.Width;
			this.linkCommandControl.Location = new Point(0, this.Height - this.linkCommandControl.Height);

			this.translationDocDataGridView.Location = new Point(0, 0);
			this.translationDocDataGridView.Size = new Size(this.Width, this.Height - this.linkCommandControl.Height - 6);
		}

		private void linkCommandControl_SizeChanged(object sender, EventArgs e)
		{
			this.positionControls();
		}

		/// <summary>
		/// Catches up on a refresh that came while the control was hidden: when shown with
		/// updateNeeded set, it reloads the list and the progress checkmarks.
		/// </summary>
		private void projectSourceFilesControl_VisibleChanged(object sender, EventArgs e)
		{
			if (this.Visible && this.updateNeeded)
            {
                if (this.InvokeRequired)
                {
                    MethodInvoker invoker = delegate
                    {
                        this.ReInitDocumentList();
                    };

                    this.Invoke(invoker);
                }
                else
                {
                    this.ReInitDocumentList();
                }

				this.setProgressCalculationMode();
			}
		}

		private void statisticsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.handleStatistics();
		}

		private void removeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.handleRemoveTranslationDocument();
		}

		private void exportRentaZoBilingualToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.handleExportBilingual();
		}

		private void exportdialogToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.handleExportDialog();
		}

		private void exportToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.handleExportStoredPath();
		}

		private void staisticsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.handleStatistics();
		}

		private void preTranslateToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.handlePreTranslate();
		}

		private void assignToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.handleAssign();
		}

        private void getChangesFromSourceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.handleGetChangesFromSource();
        }

        private void sendTranslationToSourceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.handleSendTranslationToSource();
        }
        
        private void xtranslateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.handleXTranslate();
        }
        
        private void confirmAndUpdateRowsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.handleConfirmAndUpdate();
        }

        private void autoAssignToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.handleAutoAssign();
        }

        private void changeWorkflowStatusToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.handleChangeWorkflowStatus();
        }

        private void historyReportsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.handleHistoryReports();
        }

        private void createSnapshotToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.handleCreateDocumentSnapshot();
        }

        private void reimportDocumentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.handleReimportDocument();
        }

        /// <summary>
        /// Each progress mode item changes the user setting only when it differs, then updates the
        /// checkmarks and fires the refresh events; clicking the mode already checked does nothing.
        /// </summary>
        private void segmentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (UserApplicationData.Instance.ProgressCalculationMode != ProgressCalculationMode.Segments)
			{
				UserApplicationData.Instance.ProgressCalculationMode = ProgressCalculationMode.Segments;
				this.setProgressCalculationMode();
				this.progressCalculationModeChanged();
			}
        }

        private void wordsToolStripMenuItem_Click(object sender, EventArgs e)
        {
			if (UserApplicationData.Instance.ProgressCalculationMode != ProgressCalculationMode.Words)
			{
				UserApplicationData.Instance.ProgressCalculationMode = ProgressCalculationMode.Words;
				this.setProgressCalculationMode();
				this.progressCalculationModeChanged();
			}
        }

        private void charactersToolStripMenuItem_Click(object sender, EventArgs e)
        {
			if (UserApplicationData.Instance.ProgressCalculationMode != ProgressCalculationMode.Characters)
			{
				UserApplicationData.Instance.ProgressCalculationMode = ProgressCalculationMode.Characters;
				this.setProgressCalculationMode();
				this.progressCalculationModeChanged();
			}
        }

		/// <summary>
		/// Toggles the checkmark first and applies the new state application-wide; the Opening
		/// handler below resyncs the checkmark from the layout settings each time the menu opens.
		/// </summary>
		private void m_EnablePreview_Click(object sender, EventArgs e)
		{
			this.m_EnablePreview.Checked = !this.m_EnablePreview.Checked;			
			RentaZo.Application.RentaZoApp.Instance.EnablePreview(this.m_EnablePreview.Checked);
		}

        /// <summary>
        /// Skipped while selectDocsInTranslationList reselects rows, which then calls this handler
        /// itself once.
        /// </summary>
        private void translationDocDataGridView_SelectionChanged(object sender, EventArgs e)
        {
            if(blockSelectionChangedEvent)
                return;
            this.SetLinkCommandStates();
        }

		/// <summary>
		/// A double-click on a data cell shows the cannot-open message with a help button; header
		/// clicks (row -1) and combo box columns are ignored. The ad hoc help topic is set only
		/// while the message box is open.
		/// </summary>
		private void translationDocDataGridView_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.RowIndex == -1 || this.translationDocDataGridView.Columns[e.ColumnIndex] is DataGridViewComboBoxColumn)
			{
				return;
			}

			string text = RentaZoResourceManager.Instance.GetString("ServerProject.ProjectSourceFiles.CannotOpen.Message");
			string caption = RentaZoResourceManager.Instance.GetString("ServerProject.ProjectSourceFiles.CannotOpen.Caption");

            RentaZo.Controls.HelpHelper.AdHocHelpTopic = "Cannot_edit_documents_in_onlin.html";

			MessageBox.Show(this.ParentForm, text, caption, MessageBoxButtons.OK,
				MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, (MessageBoxOptions)0, RentaZo.Controls.HelpHelper.HelpFileName,	"cannot_edit_documents_in_onlin.html");

            RentaZo.Controls.HelpHelper.AdHocHelpTopic = null;
		}

		private void contextMenuStripSelectionAvailable_Opening(object sender, CancelEventArgs e)
		{
            this.m_EnablePreview.Checked = RentaZo.Controls.Application.UserSettings.MQLayoutSettings.Instance.HtmlPreviewEnabled;			
		}

        /// <summary>
        /// Edits made directly in the grid's assignment or deadline cells only mark the project
        /// changed.
        /// </summary>
        private void translationDocDataGridView_AssignmentOrDeadlineChange()
        {
            this.changed = true;
        }

        /// <summary>
        /// The grid's assignment details button opens the same dialog as the Assign command, on the
        /// current selection.
        /// </summary>
        private void translationDocDataGridView_AssignmentDetailsButtonClick()
        {
            this.handleAssign();
        }

        /// <summary>
        /// Slices the single selected document into user-chosen ranges. If any of the role slots
        /// 1000, 2000 or 3000 holds something other than a no-user assignment, the user must
        /// confirm first. Row statistics come from a server job behind a delayed progress form, the
        /// divide form turns them into ranges, and on OK the server divides at once, followed by a
        /// reload and reselection by name.
        /// </summary>
        private void divideToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!this.projectDocument.WarnUserOfPendingChanges())
                return;

            ServerProjectTranslationDocInfo selectedDoc = this.GetFirstSelectedDoc();

            if (!(selectedDoc.Assignments[1000] is NoUserAssignmentInfo) ||
                !(selectedDoc.Assignments[2000] is NoUserAssignmentInfo) ||
                !(selectedDoc.Assignments[3000] is NoUserAssignmentInfo))
            {
                string caption = RentaZoResourceManager.Instance.GetString("ServerProject.ProjectSourceFiles.Divide.Caption");
                string text = RentaZoResourceManager.Instance.GetString("ServerProject.ProjectSourceFiles.Divide.Message");
                if (MessageBox.Show(this.ParentForm, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }
            }

            RowStatistics[] docRowByRow = null;

            new DelayedProgressForm().Do(delegate
            {
                Guid jobId = this.serverProjectManager.BeginGetDocumentStatisticsByRow(this.projectDetailedInfo.ServerProjectInfo.Guid, selectedDoc.DocumentGuid);
                docRowByRow = (RowStatistics[])ServerJobExecuter.ExecuteSync(jobId, this.projectDetailedInfo.ServerUrl, false);
            });

            using (DivideDocumentForm divideDocumentForm = new DivideDocumentForm(selectedDoc.Name, docRowByRow))
            {
                if (divideDocumentForm.ShowDialog() == DialogResult.OK)
                {
                    this.serverProjectManager.DivideDocument(this.projectDetailedInfo.ServerProjectInfo.Guid, selectedDoc.DocumentGuid, divideDocumentForm.Ranges.ToArray());
                    this.ReInitDocumentList();
                    this.selectDocsInTranslationList(new List<string> { selectedDoc.Name });
                }
            }
        }
        
		/// <summary>
		/// After the pending-changes warning and a confirmation, asks the server to merge the
		/// selected group's document ranges back together, then reloads and reselects it by name.
		/// </summary>
		private void reconsolidateToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (!this.projectDocument.WarnUserOfPendingChanges())
			{
				return;
			}

			string caption = RentaZoResourceManager.Instance.GetString("ServerProject.ProjectSourceFiles.Reconsolidate.Caption");
			string text = RentaZoResourceManager.Instance.GetString("ServerProject.ProjectSourceFiles.Reconsolidate.Message");

			if (MessageBox.Show(this.ParentForm, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				ServerProjectTranslationDocInfo selectedDoc = this.GetFirstSelectedDoc();
				this.serverProjectManager.ReconsolidateDocumentRanges(this.projectDetailedInfo.ServerProjectInfo.Guid, selectedDoc.DocumentGuid);
				this.ReInitDocumentList();
				this.selectDocsInTranslationList(new List<string> { selectedDoc.Name });
			}
		}

        /// <summary>
        /// Only offered when a single group row is selected, so SelectedRows[0] is that group.
        /// </summary>
        private void collapseExpandToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.translationDocDataGridView.ChangeChildRowsVisibility(this.translationDocDataGridView.SelectedRows[0].Index);
        }

        /// <summary>
        /// Exports every selected document for all of its distinct target languages, sorted by
        /// display name, into the user's document folder without asking.
        /// </summary>
        private void exportAsHtmlWithDefaultsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ServerProjectTranslationDocInfoCollection selectedDocs = GetSelectedDocs();
            IOrderedEnumerable<Language> targets = selectedDocs.Select(d => d.TargetLangCode).Distinct().Select(l => new Language(l)).OrderBy(l => l.DisplayName);
            exportAsHTMLJobCalling(selectedDocs, targets, UserApplicationData.Instance.DocumentPath);
        }

        /// <summary>
        /// Asks for target languages only when the selection spans more than one; with one it goes
        /// straight to the folder dialog, which starts at the user's document folder. Cancelling
        /// either dialog ends the command.
        /// </summary>
        private void exportAsHTMLSpecifySettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ServerProjectTranslationDocInfoCollection selectedDocs = GetSelectedDocs();

            string sourceLanguage = projectDocument.SourceLang.LangCode;
            IOrderedEnumerable<Language> targets = selectedDocs.Select(d => d.TargetLangCode).Distinct().Select(l => new Language(l)).OrderBy(l => l.DisplayName);

            IEnumerable<Language> exportTargetLanguages = null;
            if (targets.Count() > 1)
            {
                using ( ExportAsHtmlTargetLanguageSelection targetLangSelectionForm = new ExportAsHtmlTargetLanguageSelection(
                    sourceLanguage, targets))
                {
                    targetLangSelectionForm.ShowDialog(this.ParentForm);
                    if (targetLangSelectionForm.DialogResult != DialogResult.OK)
                    {
                        return;
                    }
                    exportTargetLanguages = targetLangSelectionForm.ExportTargetLangs;
                }
            }
            else
            {
                exportTargetLanguages = targets;
            }

            string targetDirectory = string.Empty;
            using (FolderBrowserDialog folderDialog = new FolderBrowserDialog())
            {
                folderDialog.Description = string.Format("{0}:", RentaZoResourceManager.Instance.GetString("ServerProject.ProjectSourceFilesControl.ExportAsHtml.FolderBrowserDescription"));
                folderDialog.SelectedPath = UserApplicationData.Instance.DocumentPath;
                if (folderDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                targetDirectory = folderDialog.SelectedPath;
            }

            exportAsHTMLJobCalling(selectedDocs, exportTargetLanguages, targetDirectory);
        }

        /// <summary>
        /// Keeps only documents in the chosen target languages and gives each a base name
        /// "name_lang", made unique among themselves: two documents "Guide" in "de" give "Guide_de"
        /// and "Guide_de (1)". If any such .htm file already exists in the folder, Yes overwrites,
        /// No renames each clashing file and Cancel stops; the job then gets the guid-to-file-name
        /// map.
        /// </summary>
        private void exportAsHTMLJobCalling(ServerProjectTranslationDocInfoCollection selectedDocs, 
            IEnumerable<Language> targetLangs, string targetDirectory)
        {
            IEnumerable<ServerProjectTranslationDocInfo> docsToExport = selectedDocs.Where(
                x => targetLangs.Select(l => l.LangCode).Contains(x.TargetLangCode));

            Dictionary<Guid, string> docNames = new Dictionary<Guid, string>();
            foreach (ServerProjectTranslationDocInfo doc in docsToExport)
            {
                string pattern = string.Format("{0}_{1}", doc.Name, doc.TargetLangCode);
                int counter = 0;
                string name = pattern;
                // The counter restarts for each document and grows until the name is unused among
                // the documents named so far.
                while (docNames.ContainsValue(name))
                {
                    counter++;
                    name = string.Format("{0}{1}", pattern, string.Format(" ({0})", counter));
                }
                docNames.Add(doc.DocumentInfo.DocumentGuid, name);
            }

            bool anyExistingFileName = false;
            foreach (string name in docNames.Values)
            {
                string path = string.Format("{0}\\{1}.htm", targetDirectory, name);
                if (File.Exists(path))
                {
                    anyExistingFileName = true;
                    break;
                }
            }

            if (anyExistingFileName)
            {
                DialogResult result = MessageBox.Show(ParentForm, string.Format("{0}", RentaZoResourceManager.Instance.GetString("ServerProject.ProjectSourceFilesControl.FileAlreadyExistsText")),
                    string.Format("{0}", RentaZoResourceManager.Instance.GetString("ServerProject.ProjectSourceFilesControl.FileAlreadyExistsCaption")), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);

                if (result == DialogResult.Cancel)
                {
                    return;
                }
                if (result == DialogResult.No)
                {
                    //Modifying names

                    Dictionary<Guid, string> modifiedDocNames = new Dictionary<Guid, string>();
                    foreach (KeyValuePair<Guid, string> docPair in docNames)
                    {
                        string path = string.Format("{0}\\{1}.htm", targetDirectory, docPair.Value);
                        if (File.Exists(path))
                        {
                            int index = 1;
                            string modifiedName = docPair.Value;
                            do
                            {
                                // index++ yields 1 first, so "Guide_de" becomes "Guide_de (1)",
                                // then "(2)" while that file also exists on disk.
                                modifiedName = string.Format("{0}{1}", docPair.Value, string.Format(" ({0})", index++));
                            }
                            while (File.Exists(string.Format("{0}\\{1}.htm", targetDirectory, modifiedName)));
                            modifiedDocNames.Add(docPair.Key, modifiedName);
                        }
                    }

                    // Renames are applied after the loop because the dictionary cannot change
                    // while it is being enumerated.
                    foreach (KeyValuePair<Guid, string> modifiedDocPair in modifiedDocNames)
                    {
                        docNames.Remove(modifiedDocPair.Key);
                        docNames.Add(modifiedDocPair.Key, modifiedDocPair.Value);
                    }
                }
            }

            // The job takes file names with the .htm extension, keyed by document guid.
            Dictionary<Guid, string> fileNames = new Dictionary<Guid,string>();
            foreach (KeyValuePair<Guid, string> docPair in docNames)
            {
                fileNames.Add(docPair.Key, string.Format("{0}.htm", docPair.Value));
            }

            ExportDocumentAsHtmlJob exportDocAsHtmlJob = new ExportDocumentAsHtmlJob(
                projectDetailedInfo.ServerUrl,
                projectDetailedInfo.ServerProjectInfo, docsToExport, fileNames, targetLangs, targetDirectory);

            ClientJobExecuter.ExecuteWithProgressForm(exportDocAsHtmlJob, this.ParentForm, false);
            // The success form appears only when the job finished successfully and reported at
            // least one file.
            if (exportDocAsHtmlJob.JobInfo.IsFinishedsuccessfully && exportDocAsHtmlJob.FileNames.Count() > 0)
            {
                using (ExportSuccessForm form = new ExportSuccessForm(targetDirectory, exportDocAsHtmlJob.FileNames))
                {
                    form.ShowDialog(this.ParentForm);       
                }
            }
        }

		/// <summary>
		/// Disposes the component container, which owns the context menu strip, then lets the base
		/// class dispose the rest.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the grid, the link bar and the context menu with its items in display order,
		/// wires each item's click handler and the VisibleChanged handler, and makes this control
		/// the link bar's command handler so link clicks reach it. The grid uses full-row selection
		/// without row headers or user-added rows, matching the row-based selection used
		/// throughout, and positionControls replaces the fixed sizes set here on the first resize.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.linkCommandControl = new RentaZo.Controls.LinkCommandControl();
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.reimportDocumentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportRentaZoBilingualToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportdialogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportAsHTMLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportAsHtmlWithDefaultsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportAsHtmlSpecifySettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.line2_toolStripMenuItem = new System.Windows.Forms.ToolStripSeparator();
			this.statisticsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.preTranslateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.xtranslateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.confirmAndUpdateRowsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.divideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.reconsolidateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.assignToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.autoAssignToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.changeWorkflowStatusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.historyReportsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.createSnapshotToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.collapseExpandToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_EnablePreview = new System.Windows.Forms.ToolStripMenuItem();
			this.baseProgressOnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.segmentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.wordsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.charactersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.translationDocDataGridView = new TranslationDocDataGridView();
			this.contextMenuStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.translationDocDataGridView)).BeginInit();
			this.SuspendLayout();
			// 
			// linkCommandControl
			// 
			this.linkCommandControl.CommandHandler = this;
			this.linkCommandControl.Location = new System.Drawing.Point(230, 396);
			this.linkCommandControl.Name = "linkCommandControl";
			this.linkCommandControl.Size = new System.Drawing.Size(75, 0);
			this.linkCommandControl.TabIndex = 1;
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.removeToolStripMenuItem,
				this.reimportDocumentToolStripMenuItem,
				this.exportRentaZoBilingualToolStripMenuItem,
				this.exportdialogToolStripMenuItem,
				this.exportToolStripMenuItem,
				this.exportAsHTMLToolStripMenuItem,
				this.line2_toolStripMenuItem,
				this.statisticsToolStripMenuItem,
				this.preTranslateToolStripMenuItem,
				this.xtranslateToolStripMenuItem,
				this.confirmAndUpdateRowsToolStripMenuItem,
				this.toolStripSeparator1,
				this.divideToolStripMenuItem,
				this.reconsolidateToolStripMenuItem,
				this.assignToolStripMenuItem,
				this.autoAssignToolStripMenuItem,
				this.changeWorkflowStatusToolStripMenuItem,
				this.historyReportsToolStripMenuItem,
				this.createSnapshotToolStripMenuItem,
				this.toolStripSeparator4,
				this.collapseExpandToolStripMenuItem,
				this.m_EnablePreview,
				this.baseProgressOnToolStripMenuItem});
			this.contextMenuStrip.Name = "contextMenuStrip";
			this.contextMenuStrip.Size = new System.Drawing.Size(241, 484);
			// 
			// removeToolStripMenuItem
			// 
			this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
			this.removeToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
			this.removeToolStripMenuItem.Text = "Remove";
			this.removeToolStripMenuItem.Click += new System.EventHandler(this.removeToolStripMenuItem_Click);
			// 
			// reimportDocumentToolStripMenuItem
			// 
			this.reimportDocumentToolStripMenuItem.Name = "reimportDocumentToolStripMenuItem";
			this.reimportDocumentToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
			this.reimportDocumentToolStripMenuItem.Text = "Reimport Document...";
			this.reimportDocumentToolStripMenuItem.Click += new System.EventHandler(this.reimportDocumentToolStripMenuItem_Click);
			// 
			// exportRentaZoBilingualToolStripMenuItem
			// 
			this.exportRentaZoBilingualToolStripMenuItem.Name = "exportRentaZoBilingualToolStripMenuItem";
			this.exportRentaZoBilingualToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
			this.exportRentaZoBilingualToolStripMenuItem.Text = "Export Bilingual";
			this.exportRentaZoBilingualToolStripMenuItem.Click += new System.EventHandler(this.exportRentaZoBilingualToolStripMenuItem_Click);
			// 
			// exportdialogToolStripMenuItem
			// 
			this.exportdialogToolStripMenuItem.Name = "exportdialogToolStripMenuItem";
			this.exportdialogToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
			this.exportdialogToolStripMenuItem.Text = "Export (Dialog)";
			this.exportdialogToolStripMenuItem.Click += new System.EventHandler(this.exportdialogToolStripMenuItem_Click);
			// 
			// exportToolStripMenuItem
			// 
			this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
			this.exportToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
			this.exportToolStripMenuItem.Text = "Export (Stored Path)";
			this.exportToolStripMenuItem.Click += new System.EventHandler(this.exportToolStripMenuItem_Click);
			// 
			// exportAsHTMLToolStripMenuItem
			// 
			this.exportAsHTMLToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.exportAsHtmlWithDefaultsToolStripMenuItem,
				this.exportAsHtmlSpecifySettingsToolStripMenuItem});
			this.exportAsHTMLToolStripMenuItem.Name = "exportAsHTMLToolStripMenuItem";
			this.exportAsHTMLToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
			this.exportAsHTMLToolStripMenuItem.Text = "Export as HTML";
			// 
			// exportAsHtmlWithDefaultsToolStripMenuItem
			// 
			this.exportAsHtmlWithDefaultsToolStripMenuItem.Name = "exportAsHtmlWithDefaultsToolStripMenuItem";
			this.exportAsHtmlWithDefaultsToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
			this.exportAsHtmlWithDefaultsToolStripMenuItem.Text = "Export With Defaults";
			this.exportAsHtmlWithDefaultsToolStripMenuItem.Click += new System.EventHandler(this.exportAsHtmlWithDefaultsToolStripMenuItem_Click);
			// 
			// exportAsHtmlSpecifySettingsToolStripMenuItem
			// 
			this.exportAsHtmlSpecifySettingsToolStripMenuItem.Name = "exportAsHtmlSpecifySettingsToolStripMenuItem";
			this.exportAsHtmlSpecifySettingsToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
			this.exportAsHtmlSpecifySettingsToolStripMenuItem.Text = "Specify Settings";
			this.exportAsHtmlSpecifySettingsToolStripMenuItem.Click += new System.EventHandler(this.exportAsHTMLSpecifySettingsToolStripMenuItem_Click);
			// 
			// line2_toolStripMenuItem
			// 
			this.line2_toolStripMenuItem.Name = "line2_toolStripMenuItem";
			this.line2_toolStripMenuItem.Size = new System.Drawing.Size(237, 6);
			// 
			// statisticsToolStripMenuItem
			// 
			this.statisticsToolStripMenuItem.Name = "statisticsToolStripMenuItem";
			this.statisticsToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
			this.statisticsToolStripMenuItem.Text = "Statistics...";
			this.statisticsToolStripMenuItem.Click += new System.EventHandler(this.staisticsToolStripMenuItem_Click);
			// 
			// preTranslateToolStripMenuItem
			// 
			this.preTranslateToolStripMenuItem.Name = "preTranslateToolStripMenuItem";
			this.preTranslateToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
			this.preTranslateToolStripMenuItem.Text = "Pre-Translate...";
			this.preTranslateToolStripMenuItem.Click += new System.EventHandler(this.preTranslateToolStripMenuItem_Click);
			// 
			// xtranslateToolStripMenuItem
			// 
			this.xtranslateToolStripMenuItem.Name = "xtranslateToolStripMenuItem";
			this.xtranslateToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
			this.xtranslateToolStripMenuItem.Text = "X-Translate...";
			this.xtranslateToolStripMenuItem.Click += new System.EventHandler(this.xtranslateToolStripMenuItem_Click);
			// 
			// confirmAndUpdateRowsToolStripMenuItem
			// 
			this.confirmAndUpdateRowsToolStripMenuItem.Name = "confirmAndUpdateRowsToolStripMenuItem";
			this.confirmAndUpdateRowsToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
			this.confirmAndUpdateRowsToolStripMenuItem.Text = "Confirm And Update Rows...";
			this.confirmAndUpdateRowsToolStripMenuItem.Click += new System.EventHandler(this.confirmAndUpdateRowsToolStripMenuItem_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(237, 6);
			// 
			// divideToolStripMenuItem
			// 
			this.divideToolStripMenuItem.Name = "divideToolStripMenuItem";
			this.divideToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
			this.divideToolStripMenuItem.Text = "Slice...";
			this.divideToolStripMenuItem.Click += new System.EventHandler(this.divideToolStripMenuItem_Click);
			// 
			// reconsolidateToolStripMenuItem
			// 
			this.reconsolidateToolStripMenuItem.Name = "reconsolidateToolStripMenuItem";
			this.reconsolidateToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
			this.reconsolidateToolStripMenuItem.Text = "Reconsolidate...";
			this.reconsolidateToolStripMenuItem.Click += new System.EventHandler(this.reconsolidateToolStripMenuItem_Click);
			// 
			// assignToolStripMenuItem
			// 
			this.assignToolStripMenuItem.Name = "assignToolStripMenuItem";
			this.assignToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
			this.assignToolStripMenuItem.Text = "Assign...";
			this.assignToolStripMenuItem.Click += new System.EventHandler(this.assignToolStripMenuItem_Click);
			// 
			// autoAssignToolStripMenuItem
			// 
			this.autoAssignToolStripMenuItem.Name = "autoAssignToolStripMenuItem";
			this.autoAssignToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
			this.autoAssignToolStripMenuItem.Text = "Auto-Assign...";
			this.autoAssignToolStripMenuItem.Click += new System.EventHandler(this.autoAssignToolStripMenuItem_Click);
			// 
			// changeWorkflowStatusToolStripMenuItem
			// 
			this.changeWorkflowStatusToolStripMenuItem.Name = "changeWorkflowStatusToolStripMenuItem";
			this.changeWorkflowStatusToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
			this.changeWorkflowStatusToolStripMenuItem.Text = "Change Workflow Status...";
			this.changeWorkflowStatusToolStripMenuItem.Click += new System.EventHandler(this.changeWorkflowStatusToolStripMenuItem_Click);
			// 
			// historyReportsToolStripMenuItem
			// 
			this.historyReportsToolStripMenuItem.Name = "historyReportsToolStripMenuItem";
			this.historyReportsToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
			this.historyReportsToolStripMenuItem.Text = "History/Reports...";
			this.historyReportsToolStripMenuItem.Click += new System.EventHandler(this.historyReportsToolStripMenuItem_Click);
			// 
			// createSnapshotToolStripMenuItem
			// 
			this.createSnapshotToolStripMenuItem.Name = "createSnapshotToolStripMenuItem";
			this.createSnapshotToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
			this.createSnapshotToolStripMenuItem.Text = "Create Snapshot...";
			this.createSnapshotToolStripMenuItem.Click += new System.EventHandler(this.createSnapshotToolStripMenuItem_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(237, 6);
			// 
			// collapseExpandToolStripMenuItem
			// 
			this.collapseExpandToolStripMenuItem.Name = "collapseExpandToolStripMenuItem";
			this.collapseExpandToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
			this.collapseExpandToolStripMenuItem.Text = "Collapse/Expand";
			this.collapseExpandToolStripMenuItem.Click += new System.EventHandler(this.collapseExpandToolStripMenuItem_Click);
			// 
			// m_EnablePreview
			// 
			this.m_EnablePreview.Name = "m_EnablePreview";
			this.m_EnablePreview.Size = new System.Drawing.Size(240, 22);
			this.m_EnablePreview.Text = "Enable Preview For Translations";
			this.m_EnablePreview.Click += new System.EventHandler(this.m_EnablePreview_Click);
			// 
			// baseProgressOnToolStripMenuItem
			// 
			this.baseProgressOnToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.segmentsToolStripMenuItem,
				this.wordsToolStripMenuItem,
				this.charactersToolStripMenuItem});
			this.baseProgressOnToolStripMenuItem.Name = "baseProgressOnToolStripMenuItem";
			this.baseProgressOnToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
			this.baseProgressOnToolStripMenuItem.Text = "Base Progress On";
			// 
			// segmentsToolStripMenuItem
			// 
			this.segmentsToolStripMenuItem.Name = "segmentsToolStripMenuItem";
			this.segmentsToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
			this.segmentsToolStripMenuItem.Text = "Segments";
			this.segmentsToolStripMenuItem.Click += new System.EventHandler(this.segmentsToolStripMenuItem_Click);
			// 
			// wordsToolStripMenuItem
			// 
			this.wordsToolStripMenuItem.Name = "wordsToolStripMenuItem";
			this.wordsToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
			this.wordsToolStripMenuItem.Text = "Words";
			this.wordsToolStripMenuItem.Click += new System.EventHandler(this.wordsToolStripMenuItem_Click);
			// 
			// charactersToolStripMenuItem
			// 
			this.charactersToolStripMenuItem.Name = "charactersToolStripMenuItem";
			this.charactersToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
			this.charactersToolStripMenuItem.Text = "Characters";
			this.charactersToolStripMenuItem.Click += new System.EventHandler(this.charactersToolStripMenuItem_Click);
			// 
			// translationDocDataGridView
			// 
			this.translationDocDataGridView.AllowUserToAddRows = false;
			this.translationDocDataGridView.AllowUserToDeleteRows = false;
			this.translationDocDataGridView.AllowUserToResizeRows = false;
			this.translationDocDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
			this.translationDocDataGridView.ColumnHeadersHeight = 22;
			this.translationDocDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.translationDocDataGridView.GridColor = System.Drawing.Color.Lavender;
			this.translationDocDataGridView.Location = new System.Drawing.Point(0, 0);
			this.translationDocDataGridView.Name = "translationDocDataGridView";
			this.translationDocDataGridView.RowHeadersVisible = false;
			this.translationDocDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.translationDocDataGridView.Size = new System.Drawing.Size(694, 296);
			this.translationDocDataGridView.TabIndex = 2;
			// 
			// ProjectSourceFilesControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.ContextMenuStrip = this.contextMenuStrip;
			this.Controls.Add(this.linkCommandControl);
			this.Controls.Add(this.translationDocDataGridView);
			this.Name = "ProjectSourceFilesControl";
			this.Size = new System.Drawing.Size(694, 454);
			this.VisibleChanged += new System.EventHandler(this.projectSourceFilesControl_VisibleChanged);
			this.contextMenuStrip.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.translationDocDataGridView)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
