/*
 * Shows a server project's deleted translation documents in a hosted WPF list. It adds a context
 * menu for expanding and collapsing items, opening history reports and downloading one document as
 * an mqxlz file. The constructor builds and localizes the menu. InitializeTranslationGrid creates
 * the view model over the project document and binds the view to it inside ehDocumentGrid. Each
 * selection change in the view model calls UpdateCommandUI, and handleUpdateCommandUI sets which
 * menu items are visible and enables Reports and Download only for a single selected translation
 * item. ReInitDocumentList can fetch the deleted documents from the server again before it reloads
 * the view model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using RentaZo.Activator.Common;
using RentaZo.ApplicationFramework;
using static RentaZo.ApplicationFramework.CommandBinding;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ServerProject;

namespace RentaZo.Project
{
    internal class ServerProjectDeletedSourceFilesControl : ServerProjectSourceFilesControl
    {
        /// <summary>
        /// Container created in InitializeComponent that owns the context menu strip; Dispose
        /// releases it.
        /// </summary>
        private  IContainer components;

        #region Fields

        private RentaZo.Controls.ContextMenuStripEx  contextMenuStrip;

        private ToolStripMenuItem tsmiReports;
        private ToolStripMenuItem tsmiDownload;
        private ToolStripMenuItem tsmiExpandCollapse;
        private ToolStripMenuItem tsmiExpandAll;
        private ToolStripMenuItem tsmiCollapseAll;
        private ToolStripSeparator tss1;

        /// <summary>
        /// Null until InitializeTranslationGrid runs and again after CleanUp, which is why
        /// FocusDocumentGrid checks it.
        /// </summary>
        private ServerDeletedTranslationDocumentsView translationDocumentsView;
        #endregion

        #region Commands
        /// <summary>
        /// The resource key is the fixed prefix plus the command name, for example "Download"
        /// becomes "ProjectSourceFilesControl.Commands.Link.Download".
        /// </summary>
        protected override string getLinkString(string commandName)
        {
            return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Commands.Link." + commandName);
        }

        #endregion

        #region Initialization
        protected override void InitCommandTable()
        {
            // Each handler runs through executeCommand. The literal "Download" key must match the
            // lookup in handleUpdateCommandUI, or that indexer will not find the binding.
            addCommandBindingWithContextMenu(AppCommands.HistoryReports, delegate { return this.executeCommand(handleReports); }, tsmiReports);
            addCommandBindingWithContextMenu("Download", delegate { return this.executeCommand(handleDownload); }, tsmiDownload);
        }

        protected override void handleUpdateCommandUI()
        {
            // Expand and collapse items make sense only in hierarchical view; in flat view all
            // four items, the separator included, are hidden.
            if (translationDocumentsViewModel.DisplayMode == RentaZo.Controls.WPF.HierarchicalListViewDisplayMode.HierarchicalView)
            {
                // The single toggle item appears only when exactly one language, folder or package
                // is physically selected, or one document that is a parent document.
                if (translationDocumentsViewModel.SelectionManager.SinglePhysicallySelectedLanguage ||
                    translationDocumentsViewModel.SelectionManager.SinglePhysicallySelectedFolder ||
                    translationDocumentsViewModel.SelectionManager.SinglePhysicallySelectedPackage ||
                    (translationDocumentsViewModel.SelectionManager.SinglePhysicallySelectedDocument && translationDocumentsViewModel.SelectionManager.SelectionContainsParentDocsOnly))
                {
                    tsmiExpandCollapse.Visible = true;
                }
                else
                {
                    tsmiExpandCollapse.Visible = false;
                }
                tsmiExpandAll.Visible = true;
                tsmiCollapseAll.Visible = true;
                tss1.Visible = true;
            }
            else
            {
                tsmiCollapseAll.Visible = tsmiExpandAll.Visible = tsmiExpandCollapse.Visible = tss1.Visible = false;
            }

            // Both handlers read SelectedDocumentOrDivision, so they are enabled only for exactly
            // one translation item; a count of 0 or 2 disables both.
            CommandBindingTable[AppCommands.HistoryReports].IsEnabled = translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount == 1;
            CommandBindingTable["Download"].IsEnabled = translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount == 1;

            // The label offers the opposite of the current state, so an expanded item shows
            // Collapse.
            if (translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem != null)
            {
                tsmiExpandCollapse.Text = translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem.IsExpanded ? RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.Collapse") : RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.Expand");
            }
        }

        /// <summary>
        /// Returns keyboard focus to the document grid once a command has run.
        /// </summary>
        private void onCommandExectionFinished(object sender, EventArgs e)
        {
            this.FocusDocumentGrid();
        }

        private void localizeContextMenuItems()
        {
            this.tsmiReports.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.Reports");
            this.tsmiDownload.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.Downloads");
        }

        #endregion

        #region Command Handlers

        private void handleReports()
        {
            // The dialog is modal over the parent form, and the using block disposes it after it
            // closes.
            using (HistoryGraphReportsForm f = new HistoryGraphReportsForm(this.projectDocument, translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivision.DocInfo.DocumentInfo, false))
                f.ShowDialog(this.ParentForm);
        }

        private void handleDownload()
        {
            // Takes the document from the current selection, which handleUpdateCommandUI limits to
            // one translation item by disabling this command otherwise.
            ServerProjectTranslationDocInfo2 docinfo = translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivision.DocInfo;

            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.AddExtension = true;
                saveFileDialog.DefaultExt = "mqxlz";
                // For Name "report" and TargetLangCode "de" the suggested name is "report_de".
                // AddExtension then appends mqxlz. GetFileName drops any directory part carried in
                // Name.
                saveFileDialog.FileName = System.IO.Path.GetFileName(docinfo.Name + "_" + docinfo.TargetLangCode);
                saveFileDialog.Filter = RentaZoResourceManager.Instance.GetString("Project.BilingualXLIFFDocuments.FilterText") + "|*.mqxlz";
                saveFileDialog.OverwritePrompt = true;
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // The download job runs inside a remoting context opened with the Long timeout
                    // setting; it is disposed when the job returns.
                    using (var ctx = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Long))
                    {
                        DownloadMqxlzJob job = new DownloadMqxlzJob(
                            this.ParentForm,
                            projectDocument.ServerURLForServerProject,
                            projectDocument.ServerProjectGuid,
                            docinfo.DocumentGuid,
                            docinfo.Name,
                            docinfo.TargetLangCode,
                            saveFileDialog.FileName);
                        // The download runs behind a progress form and only after the user has
                        // confirmed a target path.
                        job.ExecuteWithProgressForm();
                    }
                }
            }
        }

        #endregion

        #region Public functions

        public override void OpenContextMenu()
        {
            // Cursor.Position is in screen coordinates, so the menu opens at the mouse pointer.
            this.contextMenuStrip.Show(System.Windows.Forms.Cursor.Position);
        }

        #endregion

        #region Constructors


        /// <summary>
        /// InitializeComponent must come first, because localizing and subscribing both use the
        /// menu items it creates.
        /// </summary>
        public ServerProjectDeletedSourceFilesControl()
            : base(false)
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();

            // Set captions
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            // Localize menu item labels
            localizeContextMenuItems();

            contextMenuStrip.Opened += new EventHandler(contextMenuStrip_Opened);
        }
        #endregion

        public override void FocusDocumentGrid()
        {
            if (translationDocumentsView != null)
            {
                translationDocumentsView.FocusDocumentGrid();
            }
        }

        /// <summary>
        /// Order matters. The view model is subscribed before ReInit loads it, persisted settings
        /// are applied next, and only then does it become the DataContext, so the view binds to a
        /// fully loaded model.
        /// </summary>
        protected override void InitializeTranslationGrid()
        {
            translationDocumentsView = new ServerDeletedTranslationDocumentsView();
            this.translationDocumentsViewModel = new ServerTranslationDocumentsViewModel(projectDocument, this, true);
            this.translationDocumentsViewModel.SelectionChanged += translationDocumentsViewModel_SelectionChanged;

            translationDocumentsViewModel.ReInit();

            translationDocumentsViewModel.LoadPersistedSettings();

            translationDocumentsView.DataContext = this.translationDocumentsViewModel;
            this.ehDocumentGrid.Child = translationDocumentsView;
        }

        /// <summary>
        /// Clearing updateNeeded marks the list as current. With false, the deleted documents
        /// already held by the project document are reused without a server call.
        /// </summary>
        public override void ReInitDocumentList(bool reInitFromTheServer = true)
        {
            updateNeeded = false;
            if (reInitFromTheServer)
            {
                projectDocument.ReInitDeletedServerProjectTranslationDocs();
            }
            translationDocumentsViewModel.ReInit();
        }

        public override void CleanUp()
        {
            // Dropping the view reference makes later FocusDocumentGrid calls do nothing.
            translationDocumentsView = null;
            base.CleanUp();
        }

        private void contextMenuStrip_Opened(object sender, EventArgs e)
        {
            // Separators can end up next to each other when handleUpdateCommandUI hides the expand
            // and collapse group, for example in flat view.
            TranslationsTabContextMenuHelper.HideDuplicatedSeparators(contextMenuStrip);
        }

        private void translationDocumentsViewModel_SelectionChanged(object sender, EventArgs e)
        {
            this.UpdateCommandUI();
        }

        private void tsmiExpandCollapse_Click(object sender, EventArgs e)
        {
            // Only reachable when the item is visible, which requires a single physically selected
            // item. The label is updated right away so it matches the new state.
            translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem.IsExpanded = !translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem.IsExpanded;
            tsmiExpandCollapse.Text = translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem.IsExpanded ? RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.Collapse") : RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.Expand");
        }

        private void tsmiExpandAll_Click(object sender, EventArgs e)
        {
            // Expands every item in the list.
            this.translationDocumentsViewModel.SetItemsExpandedState(true);
        }

        private void tsmiCollapseAll_Click(object sender, EventArgs e)
        {
            // Collapses every item in the list.
            this.translationDocumentsViewModel.SetItemsExpandedState(false);
        }

        private void tsmiReports_Click(object sender, EventArgs e)
        {
            handleReports();
        }

        private void tsmiDownload_Click(object sender, EventArgs e)
        {
            handleDownload();
        }

        #region other

        /// <summary>
        /// Releases the designer container and with it the context menu strip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Designer code
        /// <summary>
        /// Menu order is the expand and collapse group, the separator, then Reports and Download.
        /// ehDocumentGrid.Child is cleared here and filled later by InitializeTranslationGrid.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip = new RentaZo.Controls.ContextMenuStripEx(this.components);
            this.tsmiReports = new ToolStripMenuItem();
            this.tsmiDownload = new ToolStripMenuItem();
            this.tsmiExpandCollapse = new ToolStripMenuItem();
            this.tsmiExpandAll = new ToolStripMenuItem();
            this.tsmiCollapseAll = new ToolStripMenuItem();
            this.tss1 = new ToolStripSeparator();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();

            this.ehDocumentGrid.Child = null;

            //
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new ToolStripItem[] {
            tsmiExpandCollapse,
            tsmiExpandAll,
            tsmiCollapseAll,
            tss1,
            tsmiReports,
            tsmiDownload});
            this.contextMenuStrip.Name = "contextMenuStripSelectionAvailable";
            this.contextMenuStrip.Size = new System.Drawing.Size(153, 142);

            // tsmiReports
            // 
            this.tsmiReports.Name = "tsmiReports";
            this.tsmiReports.Size = new System.Drawing.Size(152, 22);
            this.tsmiReports.Text = "Reports...";
            this.tsmiReports.Click += new EventHandler(tsmiReports_Click);

            this.tsmiDownload.Name = "tsmiDownload";
            this.tsmiDownload.Size = new System.Drawing.Size(152, 22);
            this.tsmiDownload.Text = "Download";
            this.tsmiDownload.Click += new EventHandler(tsmiDownload_Click);


            this.tsmiExpandCollapse.Name = "tsmiExpandCollapse";
            this.tsmiExpandCollapse.Size = new System.Drawing.Size(152, 22);
            this.tsmiExpandCollapse.Text = "Expand";
            this.tsmiExpandCollapse.Click += new EventHandler(tsmiExpandCollapse_Click);

            this.tsmiExpandAll.Name = "tsmiExpandAll";
            this.tsmiExpandAll.Size = new System.Drawing.Size(152, 22);
            this.tsmiExpandAll.Text = "Expand All";
            this.tsmiExpandAll.Click += new EventHandler(tsmiExpandAll_Click);

            this.tsmiCollapseAll.Name = "tsmiCollapseAll";
            this.tsmiCollapseAll.Size = new System.Drawing.Size(152, 22);
            this.tsmiCollapseAll.Text = "Collapse All";
            this.tsmiCollapseAll.Click += new EventHandler(tsmiCollapseAll_Click);

            this.tss1.Name = "tss1";
            this.tss1.Size = new System.Drawing.Size(149, 6);


            //
            // ServerProjectDeletedSourceFilesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Name = "ServerProjectDeletedSourceFilesControl";
            this.Controls.SetChildIndex(this.ehDocumentGrid, 0);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
