/*
 * Builds the control's visual tree and context menu, then exposes each document command as a small
 * execute method. InitializeComponent creates a docked ElementHost and a context menu of items,
 * separators and nested submenus. It wires Click handlers here only for the expand/collapse,
 * reconsolidate, preview, progress-basis and weighted-count items. Every execute method wraps one
 * handler method in an Action delegate and returns the bool from base.executeCommand, so the
 * command behaviour itself lives in the handlers and in the base class.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using RentaZo.ApplicationFramework;
using RentaZo.Controls;

namespace RentaZo.Project
{
	internal partial class ServerProjectSourceFilesControl : CommandControl, IServerTranslationDocCommandHandler
	{
		/// <summary>
		/// SuspendLayout on both the menu and the control is called before any property is set, and
		/// ResumeLayout(false) at the end, so the many size and item changes do not each trigger a
		/// layout pass. Passing false means no layout is forced on resume. The ElementHost starts
		/// with a null Child, so it hosts no WPF content until a child is assigned. The items array
		/// sets the on-screen order, which is why tsmiSendJobsToCG appears after Export As HTML
		/// even though it is created last. AutoScaleMode.Font with 6x13 dimensions rescales the
		/// layout relative to that design-time font size.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.ehDocumentGrid = new ElementHost();
			this.contextMenuStrip = new ContextMenuStripEx(this.components);
			this.tsmiExpandCollapse = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiExpandAll = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiCollapseAll = new System.Windows.Forms.ToolStripMenuItem();
			this.tss1 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiRemove = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiReimportDocument = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiExportBilingual = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiExportDialog = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiExportStoredPath = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiExportAsHTML = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiExportToHTMLWithDefaults = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiExportToHTMLSpecifySettings = new System.Windows.Forms.ToolStripMenuItem();
			this.tss2 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiStatistics = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiPreTranslate = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiXTranslate = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiConfirmAndUpdateRows = new System.Windows.Forms.ToolStripMenuItem();
			this.tss3 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiSlice = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiReconsolidate = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiAssign = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiAutoAssign = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiInCountryReview = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiInCountryReviewOpenReadonlyOnWeb = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiInCountryReviewCopyUrl = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiInCountryReviewEditConfig = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiInCountryReviewEditConfigForRoles = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiInCountryReviewEditConfigForRolesRev1 = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiInCountryReviewEditConfigForRolesRev2 = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiChangeWorkflowStatus = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiHistoryReports = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiCreateSnapshot = new System.Windows.Forms.ToolStripMenuItem();
			this.tss4 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiImport = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiImportWithOptions = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiImages = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiPrepareImageLocalizationPack = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiImportLocalizedImages = new System.Windows.Forms.ToolStripMenuItem();
			this.tss5 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiEnablePreviewForTranslations = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiBaseProgressOn = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiBaseProgressOnSegments = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiBaseProgressOnWords = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiBaseProgressOnCharacters = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiWeightedCounts = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiCopyPath = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiCopyFullPath = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiCopyRelativePath = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiCopyFileName = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiOpenLocation = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiSendJobsToCG = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuStrip.SuspendLayout();
			base.SuspendLayout();
			this.ehDocumentGrid.Dock = DockStyle.Fill;
			this.ehDocumentGrid.Location = new Point(0, 0);
			this.ehDocumentGrid.Name = "ehDocumentGrid";
			this.ehDocumentGrid.Size = new Size(694, 454);
			this.ehDocumentGrid.TabIndex = 2;
			this.ehDocumentGrid.Text = "ehDocumentGrid";
			this.ehDocumentGrid.Child = null;
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
			{
				this.tsmiExpandCollapse,
				this.tsmiExpandAll,
				this.tsmiCollapseAll,
				this.tss1,
				this.tsmiRemove,
				this.tsmiReimportDocument,
				this.tsmiExportBilingual,
				this.tsmiExportDialog,
				this.tsmiExportStoredPath,
				this.tsmiExportAsHTML,
				this.tsmiSendJobsToCG,
				this.tss2,
				this.tsmiStatistics,
				this.tsmiPreTranslate,
				this.tsmiXTranslate,
				this.tsmiConfirmAndUpdateRows,
				this.tss3,
				this.tsmiSlice,
				this.tsmiReconsolidate,
				this.tsmiAssign,
				this.tsmiAutoAssign,
				this.tsmiInCountryReview,
				this.tsmiChangeWorkflowStatus,
				this.tsmiHistoryReports,
				this.tsmiCreateSnapshot,
				this.tss4,
				this.tsmiImport,
				this.tsmiImportWithOptions,
				this.tsmiImages,
				this.tss5,
				this.tsmiEnablePreviewForTranslations,
				this.tsmiBaseProgressOn,
				this.tsmiWeightedCounts,
				this.tsmiCopyPath
			});
			this.contextMenuStrip.Name = "contextMenuStrip";
			this.contextMenuStrip.Size = new Size(241, 672);
			this.tsmiExpandCollapse.Name = "tsmiExpandCollapse";
			this.tsmiExpandCollapse.Size = new Size(240, 22);
			this.tsmiExpandCollapse.Text = "Expand";
			this.tsmiExpandCollapse.Click += new EventHandler(this.tsmiExpandCollapse_Click);
			this.tsmiExpandAll.Name = "tsmiExpandAll";
			this.tsmiExpandAll.Size = new Size(240, 22);
			this.tsmiExpandAll.Text = "Expand All";
			this.tsmiExpandAll.Click += new EventHandler(this.tsmiExpandAll_Click);
			this.tsmiCollapseAll.Name = "tsmiCollapseAll";
			this.tsmiCollapseAll.Size = new Size(240, 22);
			this.tsmiCollapseAll.Text = "Collapse All";
			this.tsmiCollapseAll.Click += new EventHandler(this.tsmiCollapseAll_Click);
			this.tss1.Name = "tss1";
			this.tss1.Size = new Size(237, 6);
			this.tsmiRemove.Name = "tsmiRemove";
			this.tsmiRemove.Size = new Size(240, 22);
			this.tsmiRemove.Text = "Remove";
			this.tsmiReimportDocument.Name = "tsmiReimportDocument";
			this.tsmiReimportDocument.Size = new Size(240, 22);
			this.tsmiReimportDocument.Text = "Reimport Document...";
			this.tsmiExportBilingual.Name = "tsmiExportBilingual";
			this.tsmiExportBilingual.Size = new Size(240, 22);
			this.tsmiExportBilingual.Text = "Export Bilingual";
			this.tsmiExportDialog.Name = "tsmiExportDialog";
			this.tsmiExportDialog.Size = new Size(240, 22);
			this.tsmiExportDialog.Text = "Export (Choose Path)";
			this.tsmiExportStoredPath.Name = "tsmiExportStoredPath";
			this.tsmiExportStoredPath.Size = new Size(240, 22);
			this.tsmiExportStoredPath.Text = "Export (Stored Path)";
			this.tsmiExportAsHTML.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[]
			{
				this.tsmiExportToHTMLWithDefaults,
				this.tsmiExportToHTMLSpecifySettings
			});
			this.tsmiExportAsHTML.Name = "tsmiExportAsHTML";
			this.tsmiExportAsHTML.Size = new Size(240, 22);
			this.tsmiExportAsHTML.Text = "Export As HTML";
			this.tsmiExportToHTMLWithDefaults.Name = "tsmiExportToHTMLWithDefaults";
			this.tsmiExportToHTMLWithDefaults.Size = new Size(181, 22);
			this.tsmiExportToHTMLWithDefaults.Text = "Export With Defaults";
			this.tsmiExportToHTMLSpecifySettings.Name = "tsmiExportToHTMLSpecifySettings";
			this.tsmiExportToHTMLSpecifySettings.Size = new Size(181, 22);
			this.tsmiExportToHTMLSpecifySettings.Text = "Specify Settings";
			this.tss2.Name = "tss2";
			this.tss2.Size = new Size(237, 6);
			this.tsmiStatistics.Name = "tsmiStatistics";
			this.tsmiStatistics.Size = new Size(240, 22);
			this.tsmiStatistics.Text = "Statistics...";
			this.tsmiPreTranslate.Name = "tsmiPreTranslate";
			this.tsmiPreTranslate.Size = new Size(240, 22);
			this.tsmiPreTranslate.Text = "Pre-Translate...";
			this.tsmiXTranslate.Name = "tsmiXTranslate";
			this.tsmiXTranslate.Size = new Size(240, 22);
			this.tsmiXTranslate.Text = "X-Translate...";
			this.tsmiConfirmAndUpdateRows.Name = "tsmiConfirmAndUpdateRows";
			this.tsmiConfirmAndUpdateRows.Size = new Size(240, 22);
			this.tsmiConfirmAndUpdateRows.Text = "Confirm And Update Rows...";
			this.tss3.Name = "tss3";
			this.tss3.Size = new Size(237, 6);
			this.tsmiSlice.Name = "tsmiSlice";
			this.tsmiSlice.Size = new Size(240, 22);
			this.tsmiSlice.Text = "Slice...";
			this.tsmiReconsolidate.Name = "tsmiReconsolidate";
			this.tsmiReconsolidate.Size = new Size(240, 22);
			this.tsmiReconsolidate.Text = "Reconsolidate...";
			this.tsmiReconsolidate.Click += new EventHandler(this.tsmiReconsolidate_Click);
			this.tsmiAssign.Name = "tsmiAssign";
			this.tsmiAssign.Size = new Size(240, 22);
			this.tsmiAssign.Text = "Assign...";
			this.tsmiAutoAssign.Name = "tsmiAutoAssign";
			this.tsmiAutoAssign.Size = new Size(240, 22);
			this.tsmiAutoAssign.Text = "Auto-Assign...";
			this.tsmiInCountryReview.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[]
			{
				this.tsmiInCountryReviewOpenReadonlyOnWeb,
				this.tsmiInCountryReviewCopyUrl,
				this.tsmiInCountryReviewEditConfig,
				this.tsmiInCountryReviewEditConfigForRoles
			});
			this.tsmiInCountryReview.Name = "tsmiInCountryReview";
			this.tsmiInCountryReview.Size = new Size(240, 22);
			this.tsmiInCountryReview.Text = "In-Country Review";
			this.tsmiInCountryReviewOpenReadonlyOnWeb.Name = "tsmiInCountryReviewOpenReadonlyOnWeb";
			this.tsmiInCountryReviewOpenReadonlyOnWeb.Size = new Size(181, 22);
			this.tsmiInCountryReviewOpenReadonlyOnWeb.Text = "Open in read-only mode on the web";
			this.tsmiInCountryReviewCopyUrl.Name = "tsmiInCountryReviewCopyUrl";
			this.tsmiInCountryReviewCopyUrl.Size = new Size(181, 22);
			this.tsmiInCountryReviewCopyUrl.Text = "Copy the document URL to clipboard";
			this.tsmiInCountryReviewEditConfig.Name = "tsmiInCountryReviewEditConfig";
			this.tsmiInCountryReviewEditConfig.Size = new Size(181, 22);
			this.tsmiInCountryReviewEditConfig.Text = "Edit configuration";
			this.tsmiInCountryReviewEditConfigForRoles.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[]
			{
				this.tsmiInCountryReviewEditConfigForRolesRev1,
				this.tsmiInCountryReviewEditConfigForRolesRev2
			});
			this.tsmiInCountryReviewEditConfigForRoles.Name = "tsmiInCountryReviewEditConfigForRoles";
			this.tsmiInCountryReviewEditConfigForRoles.Size = new Size(181, 22);
			this.tsmiInCountryReviewEditConfigForRoles.Text = "Edit configuration for roles";
			this.tsmiInCountryReviewEditConfigForRolesRev1.Name = "tsmiInCountryReviewEditConfigForRolesRev1";
			this.tsmiInCountryReviewEditConfigForRolesRev1.Size = new Size(181, 22);
			this.tsmiInCountryReviewEditConfigForRolesRev1.Text = "Reviewer 1";
			this.tsmiInCountryReviewEditConfigForRolesRev2.Name = "tsmiInCountryReviewEditConfigForRolesRev2";
			this.tsmiInCountryReviewEditConfigForRolesRev2.Size = new Size(181, 22);
			this.tsmiInCountryReviewEditConfigForRolesRev2.Text = "Reviewer 2";
			this.tsmiChangeWorkflowStatus.Name = "tsmiChangeWorkflowStatus";
			this.tsmiChangeWorkflowStatus.Size = new Size(240, 22);
			this.tsmiChangeWorkflowStatus.Text = "Change Workflow Status...";
			this.tsmiHistoryReports.Name = "tsmiHistoryReports";
			this.tsmiHistoryReports.Size = new Size(240, 22);
			this.tsmiHistoryReports.Text = "History/Reports...";
			this.tsmiCreateSnapshot.Name = "tsmiCreateSnapshot";
			this.tsmiCreateSnapshot.Size = new Size(240, 22);
			this.tsmiCreateSnapshot.Text = "Create Snapshot...";
			this.tss4.Name = "tss4";
			this.tss4.Size = new Size(237, 6);
			this.tsmiImport.Name = "tsmiImport";
			this.tsmiImport.Size = new Size(240, 22);
			this.tsmiImport.Text = "Import";
			this.tsmiImportWithOptions.Name = "tsmiImportWithOptions";
			this.tsmiImportWithOptions.Size = new Size(240, 22);
			this.tsmiImportWithOptions.Text = "Import With Options...";
			this.tsmiImages.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[]
			{
				this.tsmiPrepareImageLocalizationPack,
				this.tsmiImportLocalizedImages
			});
			this.tsmiImages.Name = "tsmiImages";
			this.tsmiImages.Size = new Size(240, 22);
			this.tsmiImages.Text = "Images";
			this.tsmiPrepareImageLocalizationPack.Name = "tsmiPrepareImageLocalizationPack";
			this.tsmiPrepareImageLocalizationPack.Size = new Size(244, 22);
			this.tsmiPrepareImageLocalizationPack.Text = "Prepare Image Localization Pack";
			this.tsmiImportLocalizedImages.Name = "tsmiImportLocalizedImages";
			this.tsmiImportLocalizedImages.Size = new Size(244, 22);
			this.tsmiImportLocalizedImages.Text = "Import Localized Images";
			this.tss5.Name = "tss5";
			this.tss5.Size = new Size(237, 6);
			this.tsmiEnablePreviewForTranslations.Name = "tsmiEnablePreviewForTranslations";
			this.tsmiEnablePreviewForTranslations.Size = new Size(240, 22);
			this.tsmiEnablePreviewForTranslations.Text = "Enable Preview For Translations";
			this.tsmiEnablePreviewForTranslations.Click += new EventHandler(this.tsmiEnablePreviewForTranslations_Click);
			this.tsmiBaseProgressOn.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[]
			{
				this.tsmiBaseProgressOnSegments,
				this.tsmiBaseProgressOnWords,
				this.tsmiBaseProgressOnCharacters
			});
			this.tsmiBaseProgressOn.Name = "tsmiBaseProgressOn";
			this.tsmiBaseProgressOn.Size = new Size(240, 22);
			this.tsmiBaseProgressOn.Text = "Base Progress On";
			this.tsmiBaseProgressOnSegments.Name = "tsmiBaseProgressOnSegments";
			this.tsmiBaseProgressOnSegments.Size = new Size(130, 22);
			this.tsmiBaseProgressOnSegments.Text = "Segments";
			this.tsmiBaseProgressOnSegments.Click += new EventHandler(this.tsmiBaseProgressOnSegments_Click);
			this.tsmiBaseProgressOnWords.Name = "tsmiBaseProgressOnWords";
			this.tsmiBaseProgressOnWords.Size = new Size(130, 22);
			this.tsmiBaseProgressOnWords.Text = "Words";
			this.tsmiBaseProgressOnWords.Click += new EventHandler(this.tsmiBaseProgressOnWords_Click);
			this.tsmiBaseProgressOnCharacters.Name = "tsmiBaseProgressOnCharacters";
			this.tsmiBaseProgressOnCharacters.Size = new Size(130, 22);
			this.tsmiBaseProgressOnCharacters.Text = "Characters";
			this.tsmiBaseProgressOnCharacters.Click += new EventHandler(this.tsmiBaseProgressOnCharacters_Click);
			this.tsmiWeightedCounts.Name = "tsmiWeightedCounts";
			this.tsmiWeightedCounts.Size = new Size(240, 22);
			this.tsmiWeightedCounts.Text = "Weighted Counts";
			this.tsmiWeightedCounts.Click += new EventHandler(this.tsmiWeightedCounts_Click);
			this.tsmiCopyPath.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[]
			{
				this.tsmiCopyFullPath,
				this.tsmiCopyRelativePath,
				this.tsmiCopyFileName,
				this.tsmiOpenLocation
			});
			this.tsmiCopyPath.Name = "tsmiCopyPath";
			this.tsmiCopyPath.Size = new Size(240, 22);
			this.tsmiCopyPath.Text = "Copy Path";
			this.tsmiCopyFullPath.Name = "tsmiCopyFullPath";
			this.tsmiCopyFullPath.Size = new Size(173, 22);
			this.tsmiCopyFullPath.Text = "Copy filename with absolute path";
			this.tsmiCopyRelativePath.Name = "tsmiCopyRelativePath";
			this.tsmiCopyRelativePath.Size = new Size(173, 22);
			this.tsmiCopyRelativePath.Text = "Copy filename with relative path";
			this.tsmiCopyFileName.Name = "tsmiCopyFileName";
			this.tsmiCopyFileName.Size = new Size(173, 22);
			this.tsmiCopyFileName.Text = "Copy Filename";
			this.tsmiOpenLocation.Name = "tsmiOpenLocation";
			this.tsmiOpenLocation.Size = new Size(173, 22);
			this.tsmiOpenLocation.Text = "Open Location";
			this.tsmiSendJobsToCG.Name = "tsmiSendJobsToCG";
			this.tsmiSendJobsToCG.Size = new Size(240, 22);
			this.tsmiSendJobsToCG.Text = "Send jobs to CMS Gateway";
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.Transparent;
			base.Controls.Add(this.ehDocumentGrid);
			base.Name = "ServerProjectSourceFilesControl";
			base.Size = new Size(694, 454);
			this.VisibleChanged += new EventHandler(this.projectSourceFilesControl_VisibleChanged);
			this.contextMenuStrip.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Each execute method below follows one pattern: it builds an Action for a parameterless
		/// void handler and returns base.executeCommand's result unchanged. The bool's meaning is
		/// defined by executeCommand, not here. A new command needs both a handler and a wrapper of
		/// this shape.
		/// </summary>
		private bool executeWrapUp()
		{
			return base.executeCommand(new Action(this.handleWrapUp));
		}

		private bool executeImportDocument()
		{
			return base.executeCommand(new Action(this.handleImportDocument));
		}

		private bool executeImportDocumentWithOptions()
		{
			return base.executeCommand(new Action(this.handleImportDocumentWithOptions));
		}

		private bool executeImportDocumentFolderStructure()
		{
			return base.executeCommand(new Action(this.handleImportDocumentFolderStructure));
		}

		private bool executeExportBilingual()
		{
			return base.executeCommand(new Action(this.handleExportBilingual));
		}

		private bool executeExportDialog()
		{
			return base.executeCommand(new Action(this.handleExportDialog));
		}

		private bool executeExportStoredPath()
		{
			return base.executeCommand(new Action(this.handleExportStoredPath));
		}

		private bool executeExportLeverage()
		{
			return base.executeCommand(new Action(this.handleExportLeverage));
		}

		private bool executeExportTransitPackage()
		{
			return base.executeCommand(new Action(this.handleExportTransitPackage));
		}

		private bool executeChangeExportPath()
		{
			return base.executeCommand(new Action(this.handleChangeExportPath));
		}

		/// <summary>
		/// The delegate target here has the on prefix rather than handle, so searches for the
		/// handler must use that name.
		/// </summary>
		private bool executeExportToHtmlWithDefaults()
		{
			return base.executeCommand(new Action(this.onExportToHTMLWithDefaults));
		}

		private bool executeExportToHtmlSpecifySettings()
		{
			return base.executeCommand(new Action(this.handleExportToHtmlSpecifySettings));
		}

		private bool executeGetChangesFromSource()
		{
			return base.executeCommand(new Action(this.handleGetChangesFromSource));
		}

		private bool executeSendTranslationToSource()
		{
			return base.executeCommand(new Action(this.handleSendTranslationToSource));
		}

		private bool executeAddCGJobsToProject()
		{
			return base.executeCommand(new Action(this.handleAddCGJobsToProject));
		}

		private bool executeSendJobsToCG()
		{
			return base.executeCommand(new Action(this.handleSendJobsToCG));
		}

		/// <summary>
		/// The handler name starts with a capital H, unlike its neighbours, and must be referenced
		/// exactly as written.
		/// </summary>
		private bool executeRemoveTranslationDocumentOrPackage()
		{
			return base.executeCommand(new Action(this.HandleRemoveTranslationDocumentOrPackage));
		}

		private bool executeOpenInWebTrans()
		{
			return base.executeCommand(new Action(this.handleOpenInWebTrans));
		}

		private bool executeDeliver()
		{
			return base.executeCommand(new Action(this.handleDeliver));
		}

		private bool executeCopyFullPath()
		{
			return base.executeCommand(new Action(this.handleCopyFullPath));
		}

		private bool executeCopyRelativePath()
		{
			return base.executeCommand(new Action(this.handleCopyRelativePath));
		}

		private bool executeCopyFileName()
		{
			return base.executeCommand(new Action(this.handleCopyFileName));
		}

		private bool executeOpenLocation()
		{
			return base.executeCommand(new Action(this.handleOpenLocation));
		}

		private bool executeReimportDocument()
		{
			return base.executeCommand(new Action(this.handleReimportDocument));
		}

		private bool executeXTranslate()
		{
			return base.executeCommand(new Action(this.handleXTranslate));
		}

		private bool executeStatistics()
		{
			return base.executeCommand(new Action(this.handleStatistics));
		}

		private bool executeLQAStatistics()
		{
			return base.executeCommand(new Action(this.handleLQAStatistics));
		}

		/// <summary>
		/// Slicing uses onSlice as its target, the second wrapper whose handler is not named with
		/// the handle prefix.
		/// </summary>
		private bool executeSlice()
		{
			return base.executeCommand(new Action(this.onSlice));
		}

		private bool executeAssign()
		{
			return base.executeCommand(new Action(this.handleAssign));
		}

		private bool executeAutoAssign()
		{
			return base.executeCommand(new Action(this.handleAutoAssign));
		}

		private bool executeInCountryReviewOpenReadonlyOnWeb()
		{
			return base.executeCommand(new Action(this.handleInCountryReviewOpenReadonlyOnWeb));
		}

		private bool executeInCountryReviewCopyUrl()
		{
			return base.executeCommand(new Action(this.handleInCountryReviewCopyUrl));
		}

		private bool executeInCountryReviewEditConfig()
		{
			return base.executeCommand(new Action(this.handleInCountryReviewEditConfig));
		}

		private bool executeInCountryReviewEditConfigForRolesRev1()
		{
			return base.executeCommand(new Action(this.handleInCountryReviewEditConfigForRolesRev1));
		}

		private bool executeInCountryReviewEditConfigForRolesRev2()
		{
			return base.executeCommand(new Action(this.handleInCountryReviewEditConfigForRolesRev2));
		}

		private bool executeChangeWorkflowStatus()
		{
			return base.executeCommand(new Action(this.handleChangeWorkflowStatus));
		}

		private bool executeCreateDocumentSnapshot()
		{
			return base.executeCommand(new Action(this.handleCreateDocumentSnapshot));
		}

		private bool executeHistoryReports()
		{
			return base.executeCommand(new Action(this.handleHistoryReports));
		}

		private bool executePreTranslate()
		{
			return base.executeCommand(new Action(this.handlePreTranslate));
		}

		private bool executeAsiaOnline()
		{
			return base.executeCommand(new Action(this.handleAsiaOnline));
		}

		private bool executeConfirmAndUpdate()
		{
			return base.executeCommand(new Action(this.handleConfirmAndUpdate));
		}

		private bool executeExportImageLocalizationPack()
		{
			return base.executeCommand(new Action(this.handleExportImageLocalizationPack));
		}

		private bool executeImportImageLocalizationPack()
		{
			return base.executeCommand(new Action(this.handleImportImageLocalizationPack));
		}

		private bool executeScopeLock()
		{
			return base.executeCommand(new Action(this.handleScopeLock));
		}

		private bool executeUpdateFromBilingual()
		{
			return base.executeCommand(new Action(this.handleUpdateFromBilingual));
		}

		private bool executeImportHandoffPackage()
		{
			return base.executeCommand(new Action(this.handleImportHandoffPackage));
		}

		/// <summary>
		/// This is the last wrapper, with the same shape as the others; its result is likewise
		/// returned straight from executeCommand.
		/// </summary>
		private bool executeTestGettingChanges()
		{
			return base.executeCommand(new Action(this.handleTestGettingChanges));
		}
	}
}
