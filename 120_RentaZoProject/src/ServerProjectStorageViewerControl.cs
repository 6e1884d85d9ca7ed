/*
 * Shows a server project's online files in a WPF storage viewer hosted inside a Windows Forms
 * command control, and routes application commands to a shared StorageViewerViewModel. The
 * constructor builds the command table and subscribes to the view model's selection and context
 * menu events. The ServerProjectDocument setter accepts only the first document, gives it to the
 * view model and creates the WPF view in the element host. Which commands are enabled is
 * recomputed from the view model's selection whenever the selection changes, a document is set or
 * files are deleted. CleanUp removes the subscriptions and disposes the host.
 */
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
namespace RentaZo.Project
{
    /// <summary>
    /// A storage viewer that works with rentaZo server projects.
    /// </summary>
    [RentaZo.Utils.Gui.NonLocalized]
    public class ServerProjectStorageViewerControl : CommandControl
    {
        /// <summary>
        /// Set once, by the first assignment to ServerProjectDocument, and never replaced.
        /// </summary>
        private ServerProjectDocument document;

        /// <summary>
        /// Created together with the control and shared by the WPF view, the command handlers and
        /// handleUpdateCommandUI.
        /// </summary>
        private StorageViewerViewModel viewModel = new StorageViewerViewModel();

        /// <summary>
        /// Windows Forms host for the WPF StorageViewerView. It is set to null once CleanUp has
        /// disposed it.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost ehStorageViewer;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ServerProjectStorageViewerControl()
        {
            InitializeComponent();

            // Builds the command bindings before any event can call UpdateCommandUI, which relies
            // on commandBindingHelper.
            InitCommandTable();

            this.viewModel.SelectionChanged += onSelectionChanged;
            this.viewModel.OpenContextMenu += onOpenContextMenu;
        }

        /// <summary>
        /// Reverses the constructor's event subscriptions and releases the WPF host. This must run
        /// before the view model outlives the control, or its events keep calling into the control.
        /// </summary>
        public void CleanUp()
        {
            this.viewModel.SelectionChanged -= onSelectionChanged;
            this.viewModel.OpenContextMenu -= onOpenContextMenu;

            // Detaches the view model from the view before the host that contains the view is
            // disposed.
            if (this.ehStorageViewer.Child is StorageViewerView storageViewer)
            {
                storageViewer.ClearViewModel();
            }

            // Any exception while disposing the host is swallowed. In that case ehStorageViewer is
            // not set to null.
            try
            {
                ElementHostHelper.DisposeElementHost(this.ehStorageViewer);
                this.ehStorageViewer = null;
                this.PerformLayout();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets the server project document that will provide the context for the storage view.
        /// </summary>
        public ServerProjectDocument ServerProjectDocument
        {
            set
            {
                // Later assignments are ignored, so the view and view model stay bound to the
                // first document.
                if (this.document != null)
                {
                    return;
                }
                

                this.document = value;

                // The view model gets the document before the view is bound to it.
                viewModel.Document = value;

                var view = new StorageViewerView();
                view.SetViewModel(viewModel);
                this.ehStorageViewer.Child = view;


                // Enables the commands now that the view model has a document.
                this.UpdateCommandUI();
            }
        }
        /// <summary>
        /// Tagging when selected as tab for Server Projects
        /// </summary>
        public void OnSelected()
        {
            // Refreshes the view model each time the server project tab is selected.
            this.viewModel.Refresh();
        }


        /// <summary>
        /// Attempt to refresh the file list, and then 
        /// if it refreshes successfully, update the tree control.
        /// </summary>
        public void UpdateData()
        {
            // Passes false and true to the view model's UpdateFileList, which performs the refresh
            // and the tree update.
            viewModel.UpdateFileList(false, true);
        }

        public void InvalidateData()
        {
            viewModel.InvalidateData();
        }

        protected override void InitCommandTable()
        {
            
            // Each handler is wrapped in executeCommand from CommandControl rather than bound
            // directly.
            this.commandBindingHelper = new CommandBindingHelper(CommandBindingTable);
            this.commandBindingHelper.AddCommand(AppCommands.OpenFile, () => this.executeCommand(this.handleDownloadAndOpen));
            this.commandBindingHelper.AddCommand(AppCommands.DownloadFile, () => this.executeCommand(this.handleDownload));
            this.commandBindingHelper.AddCommand(AppCommands.DownloadFileAsZip, () => this.executeCommand(this.handleDownloadAsZip));
            this.commandBindingHelper.AddCommand(AppCommands.DownloadAllAsZip, () => this.executeCommand(this.handleDownloadAllAsZip));
            this.commandBindingHelper.AddCommand(AppCommands.DeleteFile, () => this.executeCommand(this.handleDelete));
        }
        protected override void handleUpdateCommandUI()
        {
            // Opening needs exactly one selected file id. Download, zip download and delete need
            // at least one selected item id, and download-all needs only a non-empty list. For
            // example, two item ids with one file id enable download and delete but not open.
            bool hasAnyItems = this.viewModel.HasAnyItems();
            var logicallySelectedFileIds = this.viewModel.GetLogicallySelectedFileIds();
            var allItemIds = this.viewModel.GetLogicallySelectedItemIds();

            this.commandBindingHelper.SetEnabled(AppCommands.OpenFile, logicallySelectedFileIds.Length == 1);
            this.commandBindingHelper.SetEnabled(AppCommands.DownloadFile, allItemIds.Length > 0);
            this.commandBindingHelper.SetEnabled(AppCommands.DownloadFileAsZip, allItemIds.Length > 0);
            this.commandBindingHelper.SetEnabled(AppCommands.DownloadAllAsZip, hasAnyItems);
            this.commandBindingHelper.SetEnabled(AppCommands.DeleteFile, allItemIds.Length > 0);
        }
        protected override string getLinkString(string commandName)
        {
            // The link text key is the command name appended to the prefix
            // "StorageViewerControl.Commands.Link.".
            return RentaZoResourceManager.Instance.GetString("StorageViewerControl.Commands.Link." + commandName);
        }

        #region Command handlers

        private void handleDelete()
        {
            string caption = RentaZoResourceManager.Instance.GetString("OnlineProjectFilesystem.ConfirmDeleteFiles.Caption");
            string msg = RentaZoResourceManager.Instance.GetString("OnlineProjectFilesystem.ConfirmDeleteFiles.Message");
            // The YesNo confirmation is modal over the parent form. Nothing is deleted unless Yes
            // is chosen.
            DialogResult dr = System.Windows.Forms.MessageBox.Show(this.ParentForm, msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr == DialogResult.Yes)
            {
                this.viewModel.DeleteSelectedFiles();
                // The selection changes after a delete, so command enabling is recomputed.
                this.UpdateCommandUI();
            }
        }
        private void handleDownload()
        {
            // Exactly one file and one item together take the single-file download path. Any other
            // selection downloads as many files.
            if (this.viewModel.GetLogicallySelectedFileIds().Length == 1 && this.viewModel.GetLogicallySelectedItemIds().Length == 1)
            {
                this.viewModel.DownloadSelectedFile(false);
            }
            else
            {
                this.viewModel.DownloadSelectedFiles();
            }
        }

        private void handleDownloadAndOpen()
        {            
            // The true argument asks the view model to open the file after downloading it. This is
            // the same call as the single-file download, which passes false.
            this.viewModel.DownloadSelectedFile(true);
        }
        private void handleDownloadAllAsZip()
        {
            this.viewModel.DownloadAllAsZip();
        }
        private void handleDownloadAsZip()
        {
            this.viewModel.DownloadSelectedAsZip();
        }
        #endregion

        #region Notification handlers called from taskpane
        private void onSelectionChanged(object sender, EventArgs e)
        {
            // Every selection change in the view recomputes which commands are enabled.
            this.UpdateCommandUI();
        }
        private void onOpenContextMenu()
        {
            // The command context menu is shown at the mouse pointer's screen position.
            this.commandBindingHelper.ContextMenu.Show(Cursor.Position);
        }
        #endregion // Notification handlers called from taskpane


        #region Code that should have been generated, but isn't

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's components container only when called from Dispose. The
            // element host is released by CleanUp.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.ehStorageViewer = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // ehStorageViewer
            // 
            this.ehStorageViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ehStorageViewer.Location = new System.Drawing.Point(0, 0);
            this.ehStorageViewer.Name = "ehStorageViewer";
            this.ehStorageViewer.Size = new System.Drawing.Size(735, 476);
            this.ehStorageViewer.TabIndex = 1;
            this.ehStorageViewer.Text = "ehStorageViewer";
            this.ehStorageViewer.Child = null;
            // 
            // ServerProjectStorageViewerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ehStorageViewer);
            this.Name = "ServerProjectStorageViewerControl";
            this.Size = new System.Drawing.Size(735, 476);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
