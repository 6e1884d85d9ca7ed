/*
 * Reacts to events for the document list control: view model selection, display mode and details
 * changes, visibility changes, files dropped onto the grid, and context menu toggles. The progress
 * calculation handlers store the user's choice, re-check the menu items, and fire GUI change
 * events for the list and the project control, which reach OnHandleUpdateGUIEvent to refresh the
 * rows. InitializeComponent builds the context menu tree; only some items get Click handlers here,
 * and the others are driven by command bindings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms.Integration;
using System.Windows;
using System.Windows.Threading;
using DevExpress.XtraBars.Ribbon;
using GalaSoft.MvvmLight.Command;
using Bridarix.Utils;
using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Utils.Gui;
using RentaZo.Controls.WPF;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Project.LogicAndData;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Project
{
	partial class LocalProjectSourceFilesControl
	{
		#region Commands, UI State

        /// <summary>
        /// A selection change recomputes this control's commands, the document control's
        /// selection-related commands, and the details panel.
        /// </summary>
        private void translationDocumentsViewModel_SelectionChanged(object sender, EventArgs e)
        {
            this.UpdateCommandUI();
            this.projectDocument.DocumentControl.UpdateCommandUiRelatedToDocSelection();
            this.updateDetailsPanel();
        }

        /// <summary>
        /// Only the document control is updated. This control's own expand item states are
        /// recomputed on the next command UI update.
        /// </summary>
        private void translationDocumentsViewModel_DisplayModeChanged(object sender, EventArgs e)
        {
            this.projectDocument.DocumentControl.UpdateCommandUiRelatedToDocSelection();
        }

        /// <summary>
        /// Rows are refreshed before the panel is refilled, so the panel reflects the current list.
        /// </summary>
        private void translationDocumentsViewModel_DetailsVisibilityChanged(object sender, EventArgs e)
        {
            this.RefreshAllDocuments();
            this.updateDetailsPanel();
        }

		/// <summary>
		/// Performs a refresh that was postponed while the control was hidden. It needs the control
		/// to be visible, parented and marked as needing an update; RefreshAllDocuments clears the
		/// flag.
		/// </summary>
		private void localProjectSourceFilesControl_VisibleChanged(object sender, EventArgs e)
		{
            if (base.Visible && base.Parent != null && this.updateNeeded)
			{
                if (InvokeRequired)
                {
                    Invoke(new System.Windows.Forms.MethodInvoker(() =>
                    {
                        this.RefreshAllDocuments();
                    }));
                }
                else
                {
                    RefreshAllDocuments();
                }

                this.setProgressCalculationMode();
			}
		}
		#endregion

		#region Context Menu

		/// <summary>
		/// Syncs the two checkboxes with the shared layout settings each time the menu opens, since
		/// those settings can change elsewhere.
		/// </summary>
		private void contextMenuStrip_Opening (object sender, System.ComponentModel.CancelEventArgs e)
		{
			tsmiEnablePreviewForTranslations.Checked = MQLayoutSettings.Instance.HtmlPreviewEnabled;
			tsmiImportEmbeddedObjects.Checked = MQLayoutSettings.Instance.ImportEmbeddedObjects;
		}
        /// <summary>
        /// After the hidden items are in place, separators that would end up doubled are hidden.
        /// </summary>
        private void contextMenuStrip_Opened(object sender, EventArgs e)
        {
            TranslationsTabContextMenuHelper.HideDuplicatedSeparators(contextMenuStrip);
        }
		/// <summary>
		/// Only file drops are accepted. Other data leaves the effect unchanged, so the grid does
		/// not take the drop.
		/// </summary>
		private void onDragEnter (object sender, System.Windows.DragEventArgs e)
		{
            if (e.Data.GetDataPresent(System.Windows.Forms.DataFormats.FileDrop))
            {
                e.Effects = System.Windows.DragDropEffects.All;
            }
		}
		/// <summary>
		/// Dropped file paths are handed to the document control, which imports them.
		/// </summary>
		private void onDrop (object sender, System.Windows.DragEventArgs e)
		{
            if (!e.Data.GetDataPresent(System.Windows.Forms.DataFormats.FileDrop))
			{
				return;
			}

            string[] fileNames = (string[])e.Data.GetData(System.Windows.Forms.DataFormats.FileDrop, false);
            this.projectDocument.DocumentControl.OnDragDropTranslationDocument(fileNames);
		}

		/// <summary>
		/// Toggles the physically selected item and relabels the menu item, so the next click does
		/// the opposite.
		/// </summary>
		void tsmiExpandCollapse_Click(object sender, System.EventArgs e)
		{
			translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem.IsExpanded = !translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem.IsExpanded;
			tsmiExpandCollapse.Text = translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem.IsExpanded ?
				RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.Collapse") :
				RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.Expand");
		}

		void tsmiExpandAll_Click(object sender, System.EventArgs e)
		{
			translationDocumentsViewModel.SetItemsExpandedState(true);
		}

		void tsmiCollapseAll_Click(object sender, System.EventArgs e)
        {
            translationDocumentsViewModel.SetItemsExpandedState(false);
        }

        private void tsmiViewEditDocumentComments_Click(object sender, System.EventArgs e)
        {
            handleViewEditDocumentComments();
        }

        /// <summary>
        /// The preview checkbox is flipped, and the new state goes to the application.
        /// </summary>
        void tsmiEnablePreviewForTranslations_Click(object sender, System.EventArgs e)
		{
			tsmiEnablePreviewForTranslations.Checked = !tsmiEnablePreviewForTranslations.Checked;
			ClientApplication.Instance.EnablePreview(tsmiEnablePreviewForTranslations.Checked);
		}

		void tsmiImportEmbeddedObjects_Click(object sender, System.EventArgs e)
		{
			tsmiImportEmbeddedObjects.Checked = !tsmiImportEmbeddedObjects.Checked;
			MQLayoutSettings.Instance.ImportEmbeddedObjects = tsmiImportEmbeddedObjects.Checked;
		}

		#endregion Context menu


        #region Progress calculation mode handling

        /// <summary>
        /// All three mode items are cleared first, then the one matching the stored setting is
        /// checked; a mode outside the three cases leaves none checked. Weighted counts is an
        /// independent checkbox.
        /// </summary>
        private void setProgressCalculationMode()
        {
            tsmiBaseProgressOnSegments.Checked = tsmiBaseProgressOnWords.Checked = tsmiBaseProgressOnCharacters.Checked = false;
            switch (UserApplicationData.Instance.ProgressCalculationMode)
            {
                case ProgressCalculationMode.Segment:
                    tsmiBaseProgressOnSegments.Checked = true;
                    break;
                case ProgressCalculationMode.Word:
                    tsmiBaseProgressOnWords.Checked = true;
                    break;
                case ProgressCalculationMode.Character:
                    tsmiBaseProgressOnCharacters.Checked = true;
                    break;
            }
            tsmiWeightedCounts.Checked = UserApplicationData.Instance.UseWeightedCounts;
        }

        /// <summary>
        /// Fires refresh events for both the document list and the project control of this project,
        /// so their progress figures recompute under the new mode.
        /// </summary>
        private void progressCalculationModeChanged()
        {
            GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TranslationDocumentList, projectDocument.ProjectGuid, null);
            GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.ProjectControl, projectDocument.ProjectGuid, null);
        }

        /// <summary>
        /// Clicking the mode already in use does nothing, so no refresh is fired.
        /// </summary>
        void tsmiBaseProgressOnSegments_Click(object sender, System.EventArgs e)
        {
            if (UserApplicationData.Instance.ProgressCalculationMode != ProgressCalculationMode.Segment)
            {
                UserApplicationData.Instance.ProgressCalculationMode = ProgressCalculationMode.Segment;
                this.setProgressCalculationMode();
                this.progressCalculationModeChanged();
            }
        }

        void tsmiBaseProgressOnWords_Click(object sender, System.EventArgs e)
        {
            if (UserApplicationData.Instance.ProgressCalculationMode != ProgressCalculationMode.Word)
            {
                UserApplicationData.Instance.ProgressCalculationMode = ProgressCalculationMode.Word;
                this.setProgressCalculationMode();
                this.progressCalculationModeChanged();
            }
        }

        void tsmiBaseProgressOnCharacters_Click(object sender, System.EventArgs e)
        {
            if (UserApplicationData.Instance.ProgressCalculationMode != ProgressCalculationMode.Character)
            {
                UserApplicationData.Instance.ProgressCalculationMode = ProgressCalculationMode.Character;
                this.setProgressCalculationMode();
                this.progressCalculationModeChanged();
            }
        }

        /// <summary>
        /// Unlike the mode items, this always flips the setting and fires the refresh.
        /// </summary>
        void tsmiWeightedCounts_Click(object sender, System.EventArgs e)
        {
            UserApplicationData.Instance.UseWeightedCounts = !UserApplicationData.Instance.UseWeightedCounts;
            this.setProgressCalculationMode();
            this.progressCalculationModeChanged();
        }

        #endregion

        /// <summary>
        /// Disposes the designer components container, which owns the context menu strip, before
        /// the base cleanup.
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
        /// Designer layout: the element host fills the control, and the context menu tree holds
        /// submenus for export, images, tasks, progress mode and copy path.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			this.ehDocumentGrid = new RentaZo.Controls.WPF.ElementHostWithKeyPreview();
			this.contextMenuStrip = new RentaZo.Controls.ContextMenuStripEx(this.components);
			this.tsmiExpandCollapse = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiExpandAll = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiCollapseAll = new System.Windows.Forms.ToolStripMenuItem();
			this.tss1 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiOpenForTranslation = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiViewEditDocumentComments = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiStartDiscussion = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiLockUnlock = new System.Windows.Forms.ToolStripMenuItem();
			this.tss2 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiImport = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiImportWithOptions = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiImportFolderStructure = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiExport = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiExportStoredPath = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiExportLeverage = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiExportDialog = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiExportBilingual = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiChangeExportPath = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiImages = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiTranscribeImages = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiPrepareImageLocalizationPack = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiImportLocalizedImages = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiDeliverProject = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiRemove = new System.Windows.Forms.ToolStripMenuItem();
			this.tss3 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiReimportDocument = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiImportReviewedDocument = new System.Windows.Forms.ToolStripMenuItem();
			this.tss4 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiTasks = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiStatistics = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiPreTranslate = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiTranslateGenerativeAI = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiRunQA = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiFirstAccept = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiHistoryReports = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiCreateSnapshot = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiAddToLiveDocCorpus = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiCreateView = new System.Windows.Forms.ToolStripMenuItem();
			this.tss6 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiEnablePreviewForTranslations = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiImportEmbeddedObjects = new System.Windows.Forms.ToolStripMenuItem();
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
			this.contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// ehDocumentGrid
			// 
			this.ehDocumentGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ehDocumentGrid.Location = new System.Drawing.Point(0, 0);
			this.ehDocumentGrid.Name = "ehDocumentGrid";
			this.ehDocumentGrid.Size = new System.Drawing.Size(693, 467);
			this.ehDocumentGrid.TabIndex = 0;
			this.ehDocumentGrid.Text = "ehDocumentGrid";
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
            this.tsmiStartDiscussion,
            this.tsmiLockUnlock,
            this.tss2,
            this.tsmiImport,
            this.tsmiImportWithOptions,
            this.tsmiImportFolderStructure,
            this.tsmiExport,
            this.tsmiImages,
            this.tsmiDeliverProject,
            this.tsmiRemove,
            this.tss3,
            this.tsmiReimportDocument,
            this.tsmiImportReviewedDocument,
            this.tss4,
            this.tsmiTasks,
            this.tsmiFirstAccept,
            this.tsmiHistoryReports,
            this.tsmiCreateSnapshot,
            this.tsmiAddToLiveDocCorpus,
            this.tsmiCreateView,
            this.tss6,
            this.tsmiEnablePreviewForTranslations,
            this.tsmiImportEmbeddedObjects,
            this.tsmiBaseProgressOn,
            this.tsmiWeightedCounts,
            this.tsmiCopyPath});
			this.contextMenuStrip.Name = "contextMenuStrip";
			this.contextMenuStrip.Size = new System.Drawing.Size(246, 628);
			// 
			// tsmiExpandCollapse
			// 
			this.tsmiExpandCollapse.Name = "tsmiExpandCollapse";
			this.tsmiExpandCollapse.Size = new System.Drawing.Size(245, 22);
			this.tsmiExpandCollapse.Text = "Expand";
			this.tsmiExpandCollapse.Click += new System.EventHandler(this.tsmiExpandCollapse_Click);
			// 
			// tsmiExpandAll
			// 
			this.tsmiExpandAll.Name = "tsmiExpandAll";
			this.tsmiExpandAll.Size = new System.Drawing.Size(245, 22);
			this.tsmiExpandAll.Text = "Expand All";
			this.tsmiExpandAll.Click += new System.EventHandler(this.tsmiExpandAll_Click);
			// 
			// tsmiCollapseAll
			// 
			this.tsmiCollapseAll.Name = "tsmiCollapseAll";
			this.tsmiCollapseAll.Size = new System.Drawing.Size(245, 22);
			this.tsmiCollapseAll.Text = "Collapse All";
			this.tsmiCollapseAll.Click += new System.EventHandler(this.tsmiCollapseAll_Click);
			// 
			// tss1
			// 
			this.tss1.Name = "tss1";
			this.tss1.Size = new System.Drawing.Size(242, 6);
			// 
			// tsmiOpenForTranslation
			// 
			this.tsmiOpenForTranslation.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
			this.tsmiOpenForTranslation.Name = "tsmiOpenForTranslation";
			this.tsmiOpenForTranslation.Size = new System.Drawing.Size(245, 22);
			this.tsmiOpenForTranslation.Text = "Open For Translation";
			// 
			// tsmiViewEditDocumentComments
			// 
			this.tsmiViewEditDocumentComments.Name = "tsmiViewEditDocumentComments";
			this.tsmiViewEditDocumentComments.Size = new System.Drawing.Size(245, 22);
			this.tsmiViewEditDocumentComments.Text = "View/Edit Document Comments";
			this.tsmiViewEditDocumentComments.Click += new System.EventHandler(this.tsmiViewEditDocumentComments_Click);
			// 
            // tsmiStartDiscussion
            // 
            this.tsmiStartDiscussion.Name = "tsmiStartDiscussion";
            this.tsmiStartDiscussion.Size = new System.Drawing.Size(245, 22);
            this.tsmiStartDiscussion.Text = "Start Discussion";
            // 
			// tsmiLockUnlock
			// 
			this.tsmiLockUnlock.Name = "tsmiLockUnlock";
			this.tsmiLockUnlock.Size = new System.Drawing.Size(245, 22);
			this.tsmiLockUnlock.Text = "Lock";
			// 
			// tss2
			// 
			this.tss2.Name = "tss2";
			this.tss2.Size = new System.Drawing.Size(242, 6);
			// 
			// tsmiImport
			// 
			this.tsmiImport.Name = "tsmiImport";
			this.tsmiImport.Size = new System.Drawing.Size(245, 22);
			this.tsmiImport.Text = "Import";
			// 
			// tsmiImportWithOptions
			// 
			this.tsmiImportWithOptions.Name = "tsmiImportWithOptions";
			this.tsmiImportWithOptions.Size = new System.Drawing.Size(245, 22);
			this.tsmiImportWithOptions.Text = "Import With Options...";
			// 
			// tsmiImportFolderStructure
			// 
			this.tsmiImportFolderStructure.Name = "tsmiImportFolderStructure";
			this.tsmiImportFolderStructure.Size = new System.Drawing.Size(245, 22);
			this.tsmiImportFolderStructure.Text = "Import Folder Structure...";
			// 
			// tsmiExport
			// 
			this.tsmiExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiExportStoredPath,
            this.tsmiExportLeverage,
            this.tsmiExportDialog,
            this.tsmiExportBilingual,
            this.tsmiChangeExportPath});
			this.tsmiExport.Name = "tsmiExport";
			this.tsmiExport.Size = new System.Drawing.Size(245, 22);
			this.tsmiExport.Text = "Export";
			// 
			// tsmiExportStoredPath
			// 
			this.tsmiExportStoredPath.Name = "tsmiExportStoredPath";
			this.tsmiExportStoredPath.Size = new System.Drawing.Size(260, 22);
			this.tsmiExportStoredPath.Text = "Export (Stored Path)";
			// 
			// tsmiExportLeverage
			// 
			this.tsmiExportLeverage.Name = "tsmiExportLeverage";
			this.tsmiExportLeverage.Size = new System.Drawing.Size(260, 22);
			this.tsmiExportLeverage.Text = "Export (Stored Path, With Leverage)";
			// 
			// tsmiExportDialog
			// 
			this.tsmiExportDialog.Name = "tsmiExportDialog";
			this.tsmiExportDialog.Size = new System.Drawing.Size(260, 22);
			this.tsmiExportDialog.Text = "Export (Choose Path)...";
			// 
			// tsmiExportBilingual
			// 
			this.tsmiExportBilingual.Name = "tsmiExportBilingual";
			this.tsmiExportBilingual.Size = new System.Drawing.Size(260, 22);
			this.tsmiExportBilingual.Text = "Export (Bilingual)...";
			// 
			// tsmiChangeExportPath
			// 
			this.tsmiChangeExportPath.Name = "tsmiChangeExportPath";
			this.tsmiChangeExportPath.Size = new System.Drawing.Size(260, 22);
			this.tsmiChangeExportPath.Text = "Change Export Path...";
			// 
			// tsmiImages
			// 
			this.tsmiImages.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiTranscribeImages,
            this.tsmiPrepareImageLocalizationPack,
            this.tsmiImportLocalizedImages});
			this.tsmiImages.Name = "tsmiImages";
			this.tsmiImages.Size = new System.Drawing.Size(245, 22);
			this.tsmiImages.Text = "Images";
			// 
			// tsmiTranscribeImages
			// 
			this.tsmiTranscribeImages.Name = "tsmiTranscribeImages";
			this.tsmiTranscribeImages.Size = new System.Drawing.Size(263, 22);
			this.tsmiTranscribeImages.Text = "Transcribe Images";
			// 
			// tsmiPrepareImageLocalizationPack
			// 
			this.tsmiPrepareImageLocalizationPack.Name = "tsmiPrepareImageLocalizationPack";
			this.tsmiPrepareImageLocalizationPack.Size = new System.Drawing.Size(263, 22);
			this.tsmiPrepareImageLocalizationPack.Text = "Prepare Image Localization Package";
			// 
			// tsmiImportLocalizedImages
			// 
			this.tsmiImportLocalizedImages.Name = "tsmiImportLocalizedImages";
			this.tsmiImportLocalizedImages.Size = new System.Drawing.Size(263, 22);
			this.tsmiImportLocalizedImages.Text = "Import Localized Images";
			// 
			// tsmiDeliverProject
			// 
			this.tsmiDeliverProject.Name = "tsmiDeliverProject";
			this.tsmiDeliverProject.Size = new System.Drawing.Size(245, 22);
			this.tsmiDeliverProject.Text = "Deliver/Return";
			// 
			// tsmiRemove
			// 
			this.tsmiRemove.Name = "tsmiRemove";
			this.tsmiRemove.Size = new System.Drawing.Size(245, 22);
			this.tsmiRemove.Text = "Remove";
			// 
			// tss3
			// 
			this.tss3.Name = "tss3";
			this.tss3.Size = new System.Drawing.Size(242, 6);
			// 
			// tsmiReimportDocument
			// 
			this.tsmiReimportDocument.Name = "tsmiReimportDocument";
			this.tsmiReimportDocument.Size = new System.Drawing.Size(245, 22);
			this.tsmiReimportDocument.Text = "Reimport Document...";
			// 
			// tsmiImportReviewedDocument
			// 
			this.tsmiImportReviewedDocument.Name = "tsmiImportReviewedDocument";
			this.tsmiImportReviewedDocument.Size = new System.Drawing.Size(245, 22);
			this.tsmiImportReviewedDocument.Text = "Import Reviewed Document";
			// 
			// tss4
			// 
			this.tss4.Name = "tss4";
			this.tss4.Size = new System.Drawing.Size(242, 6);
			// 
			// tsmiTasks
			// 
			this.tsmiTasks.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiStatistics,
            this.tsmiPreTranslate,
            this.tsmiTranslateGenerativeAI,
            this.tsmiRunQA});
			this.tsmiTasks.Name = "tsmiTasks";
			this.tsmiTasks.Size = new System.Drawing.Size(245, 22);
			this.tsmiTasks.Text = "Tasks";
			// 
			// tsmiStatistics
			// 
			this.tsmiStatistics.Name = "tsmiStatistics";
			this.tsmiStatistics.Size = new System.Drawing.Size(152, 22);
			this.tsmiStatistics.Text = "Statistics...";
			// 
			// tsmiPreTranslate
			// 
			this.tsmiPreTranslate.Name = "tsmiPreTranslate";
			this.tsmiPreTranslate.Size = new System.Drawing.Size(152, 22);
			this.tsmiPreTranslate.Text = "Pre-Translate...";
			// 
			// tsmiTranslateGenerativeAI
			// 
			this.tsmiTranslateGenerativeAI.Name = "tsmiTranslateGenerativeAI";
			this.tsmiTranslateGenerativeAI.Size = new System.Drawing.Size(152, 22);
			this.tsmiTranslateGenerativeAI.Text = "Translate with AGT...";
			// 
			// tsmiRunQA
			// 
			this.tsmiRunQA.Name = "tsmiRunQA";
			this.tsmiRunQA.Size = new System.Drawing.Size(152, 22);
			this.tsmiRunQA.Text = "Run QA...";
			// 
			// tsmiFirstAccept
			// 
			this.tsmiFirstAccept.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.tsmiFirstAccept.Name = "tsmiFirstAccept";
			this.tsmiFirstAccept.Size = new System.Drawing.Size(245, 22);
			this.tsmiFirstAccept.Text = "First Accept...";
			// 
			// tsmiHistoryReports
			// 
			this.tsmiHistoryReports.Name = "tsmiHistoryReports";
			this.tsmiHistoryReports.Size = new System.Drawing.Size(245, 22);
			this.tsmiHistoryReports.Text = "History/Reports...";
			// 
			// tsmiCreateSnapshot
			// 
			this.tsmiCreateSnapshot.Name = "tsmiCreateSnapshot";
			this.tsmiCreateSnapshot.Size = new System.Drawing.Size(245, 22);
			this.tsmiCreateSnapshot.Text = "Create Snapshot...";
			// 
			// tsmiAddToLiveDocCorpus
			// 
			this.tsmiAddToLiveDocCorpus.Name = "tsmiAddToLiveDocCorpus";
			this.tsmiAddToLiveDocCorpus.Size = new System.Drawing.Size(245, 22);
			this.tsmiAddToLiveDocCorpus.Text = "Add To LiveDoc Corpus";
			// 
			// tsmiCreateView
			// 
			this.tsmiCreateView.Name = "tsmiCreateView";
			this.tsmiCreateView.Size = new System.Drawing.Size(245, 22);
			this.tsmiCreateView.Text = "Create View";
			// 
			// tss6
			// 
			this.tss6.Name = "tss6";
			this.tss6.Size = new System.Drawing.Size(242, 6);
			// 
			// tsmiEnablePreviewForTranslations
			// 
			this.tsmiEnablePreviewForTranslations.Name = "tsmiEnablePreviewForTranslations";
			this.tsmiEnablePreviewForTranslations.Size = new System.Drawing.Size(245, 22);
			this.tsmiEnablePreviewForTranslations.Text = "Enable Preview For Translations";
			this.tsmiEnablePreviewForTranslations.Click += new System.EventHandler(this.tsmiEnablePreviewForTranslations_Click);
			// 
			// tsmiImportEmbeddedObjects
			// 
			this.tsmiImportEmbeddedObjects.Name = "tsmiImportEmbeddedObjects";
			this.tsmiImportEmbeddedObjects.Size = new System.Drawing.Size(245, 22);
			this.tsmiImportEmbeddedObjects.Text = "Import Embedded Objects";
			this.tsmiImportEmbeddedObjects.Click += new System.EventHandler(this.tsmiImportEmbeddedObjects_Click);
			// 
			// tsmiBaseProgressOn
			// 
			this.tsmiBaseProgressOn.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiBaseProgressOnSegments,
            this.tsmiBaseProgressOnWords,
            this.tsmiBaseProgressOnCharacters});
			this.tsmiBaseProgressOn.Name = "tsmiBaseProgressOn";
			this.tsmiBaseProgressOn.Size = new System.Drawing.Size(245, 22);
			this.tsmiBaseProgressOn.Text = "Base Progress On";
			// 
			// tsmiBaseProgressOnSegments
			// 
			this.tsmiBaseProgressOnSegments.Name = "tsmiBaseProgressOnSegments";
			this.tsmiBaseProgressOnSegments.Size = new System.Drawing.Size(130, 22);
			this.tsmiBaseProgressOnSegments.Text = "Segments";
			this.tsmiBaseProgressOnSegments.Click += new System.EventHandler(this.tsmiBaseProgressOnSegments_Click);
			// 
			// tsmiBaseProgressOnWords
			// 
			this.tsmiBaseProgressOnWords.Name = "tsmiBaseProgressOnWords";
			this.tsmiBaseProgressOnWords.Size = new System.Drawing.Size(130, 22);
			this.tsmiBaseProgressOnWords.Text = "Words";
			this.tsmiBaseProgressOnWords.Click += new System.EventHandler(this.tsmiBaseProgressOnWords_Click);
			// 
			// tsmiBaseProgressOnCharacters
			// 
			this.tsmiBaseProgressOnCharacters.Name = "tsmiBaseProgressOnCharacters";
			this.tsmiBaseProgressOnCharacters.Size = new System.Drawing.Size(130, 22);
			this.tsmiBaseProgressOnCharacters.Text = "Characters";
			this.tsmiBaseProgressOnCharacters.Click += new System.EventHandler(this.tsmiBaseProgressOnCharacters_Click);
			// 
			// tsmiWeightedCounts
			// 
			this.tsmiWeightedCounts.Name = "tsmiWeightedCounts";
			this.tsmiWeightedCounts.Size = new System.Drawing.Size(245, 22);
			this.tsmiWeightedCounts.Text = "Weighted Counts";
			this.tsmiWeightedCounts.Click += new System.EventHandler(this.tsmiWeightedCounts_Click);
			// 
			// tsmiCopyPath
			// 
			this.tsmiCopyPath.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiCopyFullPath,
            this.tsmiCopyRelativePath,
            this.tsmiCopyFileName,
            this.tsmiOpenLocation});
			this.tsmiCopyPath.Name = "tsmiCopyPath";
			this.tsmiCopyPath.Size = new System.Drawing.Size(245, 22);
			this.tsmiCopyPath.Text = "Copy Path";
			// 
			// tsmiCopyFullPath
			// 
			this.tsmiCopyFullPath.Name = "tsmiCopyFullPath";
			this.tsmiCopyFullPath.ShowShortcutKeys = false;
			this.tsmiCopyFullPath.Size = new System.Drawing.Size(245, 22);
			this.tsmiCopyFullPath.Text = "Copy filename with absolute path";
			// 
			// tsmiCopyRelativePath
			// 
			this.tsmiCopyRelativePath.Name = "tsmiCopyRelativePath";
			this.tsmiCopyRelativePath.ShowShortcutKeys = false;
			this.tsmiCopyRelativePath.Size = new System.Drawing.Size(245, 22);
			this.tsmiCopyRelativePath.Text = "Copy filename with relative path";
			// 
			// tsmiCopyFileName
			// 
			this.tsmiCopyFileName.Name = "tsmiCopyFileName";
			this.tsmiCopyFileName.ShowShortcutKeys = false;
			this.tsmiCopyFileName.Size = new System.Drawing.Size(245, 22);
			this.tsmiCopyFileName.Text = "Copy File Name";
			// 
			// tsmiOpenLocation
			// 
			this.tsmiOpenLocation.Name = "tsmiOpenLocation";
			this.tsmiOpenLocation.ShowShortcutKeys = false;
			this.tsmiOpenLocation.Size = new System.Drawing.Size(245, 22);
			this.tsmiOpenLocation.Text = "Open Location";
			// 
			// LocalProjectSourceFilesControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.ehDocumentGrid);
			this.Name = "LocalProjectSourceFilesControl";
			this.Size = new System.Drawing.Size(693, 467);
			this.VisibleChanged += new System.EventHandler(this.localProjectSourceFilesControl_VisibleChanged);
			this.contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        protected RentaZo.Controls.WPF.ElementHostWithKeyPreview ehDocumentGrid;
        private RentaZo.Controls.ContextMenuStripEx contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem tsmiExpandCollapse;
        private System.Windows.Forms.ToolStripMenuItem tsmiExpandAll;
        private System.Windows.Forms.ToolStripSeparator tss1;
        private System.Windows.Forms.ToolStripMenuItem tsmiOpenForTranslation;
        private System.Windows.Forms.ToolStripMenuItem tsmiViewEditDocumentComments;
        private System.Windows.Forms.ToolStripMenuItem tsmiLockUnlock;
        private System.Windows.Forms.ToolStripSeparator tss2;
        private System.Windows.Forms.ToolStripMenuItem tsmiReimportDocument;
        private System.Windows.Forms.ToolStripMenuItem tsmiHistoryReports;
        private System.Windows.Forms.ToolStripSeparator tss3;
        private System.Windows.Forms.ToolStripMenuItem tsmiImportReviewedDocument;
        private System.Windows.Forms.ToolStripMenuItem tsmiCreateView;
        private System.Windows.Forms.ToolStripSeparator tss4;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddToLiveDocCorpus;
        private System.Windows.Forms.ToolStripMenuItem tsmiEnablePreviewForTranslations;
        private System.Windows.Forms.ToolStripMenuItem tsmiBaseProgressOn;
        private System.Windows.Forms.ToolStripMenuItem tsmiBaseProgressOnSegments;
        private System.Windows.Forms.ToolStripMenuItem tsmiBaseProgressOnWords;
        private System.Windows.Forms.ToolStripMenuItem tsmiBaseProgressOnCharacters;
        private System.Windows.Forms.ToolStripMenuItem tsmiImportEmbeddedObjects;
        private System.Windows.Forms.ToolStripMenuItem tsmiImport;
        private System.Windows.Forms.ToolStripMenuItem tsmiImportWithOptions;
        private System.Windows.Forms.ToolStripMenuItem tsmiCollapseAll;
        private System.Windows.Forms.ToolStripMenuItem tsmiStartDiscussion;
        private System.Windows.Forms.ToolStripMenuItem tsmiExport;
        private System.Windows.Forms.ToolStripMenuItem tsmiExportStoredPath;
        private System.Windows.Forms.ToolStripMenuItem tsmiExportDialog;
        private System.Windows.Forms.ToolStripMenuItem tsmiExportBilingual;
        private System.Windows.Forms.ToolStripMenuItem tsmiChangeExportPath;
        private System.Windows.Forms.ToolStripMenuItem tsmiTasks;
        private System.Windows.Forms.ToolStripMenuItem tsmiStatistics;
        private System.Windows.Forms.ToolStripMenuItem tsmiRunQA;
        private System.Windows.Forms.ToolStripSeparator tss6;
        private System.Windows.Forms.ToolStripMenuItem tsmiPreTranslate;
        private System.Windows.Forms.ToolStripMenuItem tsmiTranslateGenerativeAI;
        private System.Windows.Forms.ToolStripMenuItem tsmiImportFolderStructure;
        private System.Windows.Forms.ToolStripMenuItem tsmiFirstAccept;
        private System.Windows.Forms.ToolStripMenuItem tsmiDeliverProject;
        private System.Windows.Forms.ToolStripMenuItem tsmiRemove;
        private System.Windows.Forms.ToolStripMenuItem tsmiExportLeverage;
        private System.Windows.Forms.ToolStripMenuItem tsmiImages;
        private System.Windows.Forms.ToolStripMenuItem tsmiTranscribeImages;
        private System.Windows.Forms.ToolStripMenuItem tsmiPrepareImageLocalizationPack;
        private System.Windows.Forms.ToolStripMenuItem tsmiImportLocalizedImages;
        private System.Windows.Forms.ToolStripMenuItem tsmiCreateSnapshot;
        private System.Windows.Forms.ToolStripMenuItem tsmiWeightedCounts;
        private System.Windows.Forms.ToolStripMenuItem tsmiCopyPath;
        private System.Windows.Forms.ToolStripMenuItem tsmiCopyFullPath;
        private System.Windows.Forms.ToolStripMenuItem tsmiCopyRelativePath;
        private System.Windows.Forms.ToolStripMenuItem tsmiCopyFileName;
        private System.Windows.Forms.ToolStripMenuItem tsmiOpenLocation;
    }
}
