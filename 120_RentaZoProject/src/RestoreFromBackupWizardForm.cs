/*
 * Runs a Windows Forms wizard that restores projects from a backup archive, taken either from a
 * local file or from an online list that is downloaded first. The current page is never stored;
 * the handlers work it out by checking which of the five page controls is Visible, in a fixed
 * order. The onlineBackupFile flag, fixed on the first page, picks which navigation branch Next
 * and Back follow. Either route unzips the archive into a temporary folder owned by an
 * UnzipProjectHelper, fills the project grid from it, checks for name clashes and ends on the
 * warnings page. Temporary files are deleted unless the wizard closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils.Application;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Wizard;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.RestoreFromBackupWizard;
using Bridarix.Utils;

namespace RentaZo.Project
{
	public class RestoreFromBackupWizardForm : Form
	{
        private RestSelectPackageControl pageSelectPackage;
        private RestSelectProjectsControl pageSelectProjects;
        private RestWarningControl pageWarnings;
        private RestSelectOnlineBackupControl pageOnlineBackups;
        private RestDownloadOnlineBackupControl pageDownloadOnlineBackup;
        /// <summary>
        /// Set each time Next is pressed on the first page, then kept for the rest of the run so
        /// Next and Back follow the local or the online route.
        /// </summary>
        private bool onlineBackupFile = false;
        /// <summary>
        /// Owns the temporary extraction folder of the current archive; it is replaced, and the old
        /// folder deleted, whenever a new archive is unpacked.
        /// </summary>
        private UnzipProjectHelper unzipHelper;
        /// <summary>
        /// Holds the first archive path used; a later, different path empties the project grid
        /// before the new archive is unpacked.
        /// </summary>
        private string previousPath;
        /// <summary>
        /// Set to null by Cancel, so a caller sees no selection after cancelling.
        /// </summary>
        private TransferDataFromRestoreWizard transferData;

	    
	    /// <summary>
	    /// Designer container, disposed in Dispose when not null.
	    /// </summary>
	    private System.ComponentModel.IContainer components;

        /// <summary>
        /// Read by the caller after the dialog returns to get the projects chosen for restore.
        /// </summary>
        public TransferDataFromRestoreWizard TransferData
	    {
	        get { return transferData; }
	        set { transferData = value; }
	    }

	    /// <summary>
	    /// Null until an archive has been unpacked; FormClosed and Cancel use it to find the files
	    /// to delete.
	    /// </summary>
	    public string TempPath
	    {
            get { return unzipHelper != null ? unzipHelper.TempPath : null; }
	    }

		/// <summary>
		/// Field initializers run before the constructor body, so every header and button text is
		/// fetched from resources once, when the form is created.
		/// </summary>
		private string txtPageTitle = RentaZoResourceManager.Instance.GetString("RestoreFromBackupForm.PageTitle");
		private string txtPageHeaderA1 = RentaZoResourceManager.Instance.GetString("RestoreFromBackupForm.PageHeaderA1");
		private string txtPageHeaderA2 = RentaZoResourceManager.Instance.GetString("RestoreFromBackupForm.PageHeaderA2");
		private string txtPageHeaderB1 = RentaZoResourceManager.Instance.GetString("RestoreFromBackupForm.PageHeaderB1");
		private string txtPageHeaderB2 = RentaZoResourceManager.Instance.GetString("RestoreFromBackupForm.PageHeaderB2");
		private string txtPageHeaderC1 = RentaZoResourceManager.Instance.GetString("RestoreFromBackupForm.PageHeaderC1");
		private string txtPageHeaderC2 = RentaZoResourceManager.Instance.GetString("RestoreFromBackupForm.PageHeaderC2");
		private string txtPageHeaderD1 = RentaZoResourceManager.Instance.GetString("RestoreFromBackupForm.PageHeaderD1");
		private string txtPageHeaderD2 = RentaZoResourceManager.Instance.GetString("RestoreFromBackupForm.PageHeaderD2");
		private string txtFinish = RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizard.Finish");
		private string txtNext = RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizard.Next");

        /// <summary>
        /// Builds the controls and the five page instances; the pages are only placed in the
        /// content panel later, by OnLoad.
        /// </summary>
        public RestoreFromBackupWizardForm()
		{
			InitializeComponent();
            // In the designer, skip localisation, page creation and event wiring, which rely on
            // runtime services.
            if (Bridarix.Utils.DesignHelper.IsDesigning())
			{
				return;
			}

			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			Text = RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.Caption");
			wizardHeader1.PageTitle = txtPageTitle;
			// The first page has nothing to go back to.
			btnBack.Enabled = false;
			btnNext.Text = txtNext;
			previousPath = "";
            pageSelectPackage = new RestSelectPackageControl();
            pageSelectProjects = new RestSelectProjectsControl();
            pageWarnings = new RestWarningControl();
		    pageOnlineBackups = new RestSelectOnlineBackupControl();
            pageDownloadOnlineBackup = new RestDownloadOnlineBackupControl();
            transferData = new TransferDataFromRestoreWizard();

            // Cancel is the default result, so any close other than Finish on the last page
            // reports Cancel and triggers temp-file cleanup.
            DialogResult = DialogResult.Cancel;
            // Cleanup runs however the form closes, including the title bar button and Esc.
            FormClosed += new FormClosedEventHandler(RestoreFromBackupWizardForm_FormClosed);
            // The download page raises this when its file is ready; the handler then unpacks it
            // just as the local route does.
            pageDownloadOnlineBackup.complete += new RestDownloadOnlineBackupControl.DownloadComplete(pageDownloadOnlineBackup_complete);
		}

	    /// <summary>
	    /// Deletes the extracted files unless the result is OK; on OK they are left in place for
	    /// whoever reads TempPath afterwards.
	    /// </summary>
	    private void RestoreFromBackupWizardForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (DialogResult != DialogResult.OK && TempPath != null)
            {
                UnzipProjectHelper.RemoveTemporaryFiles(TempPath);
            }
	    }

        #region OnLoad
        /// <summary>
        /// All five pages are added to the same panel and docked to fill it; only the package page
        /// starts visible, and visibility alone marks the current page from here on.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            //Page selecting package
            pageSelectPackage.Size = pnlContent.Size;
            pageSelectPackage.Dock = DockStyle.Fill;
            pnlContent.Controls.Add(pageSelectPackage);
            pageSelectPackage.Visible = true;
            //pageSelectProjects
            pageSelectProjects.Visible = false;
            pageSelectProjects.Size = pnlContent.Size;
            pageSelectProjects.Dock = DockStyle.Fill;
            pnlContent.Controls.Add(pageSelectProjects);
            //pageWarnings
            pageWarnings.Visible = false;
            pageWarnings.Size = pnlContent.Size;
            pageWarnings.Dock = DockStyle.Fill;
            pnlContent.Controls.Add(pageWarnings);
            //pageOnlineBackups
            pageOnlineBackups.Visible = false;
            pageOnlineBackups.Size = pnlContent.Size;
            pageOnlineBackups.Dock = DockStyle.Fill;
            pnlContent.Controls.Add(pageOnlineBackups);
            //pageDownloadOnlineBackup
            pageDownloadOnlineBackup.Visible = false;
            pageDownloadOnlineBackup.Size = pnlContent.Size;
            pageDownloadOnlineBackup.Dock = DockStyle.Fill;
            pnlContent.Controls.Add(pageDownloadOnlineBackup);

            // Sets the header to the first page's texts.
            updateHeaderText();
        }
        #endregion

        /// <summary>
        /// Deletes the previous extraction folder before creating a new helper, so repeated Next
        /// clicks or retries do not leave folders behind.
        /// </summary>
        private void resetUnzipHelper(string mqbkqPath)
        {
            if (unzipHelper != null)
            {
                UnzipProjectHelper.RemoveTemporaryFiles(TempPath);
                unzipHelper = null;
            }
            unzipHelper = new UnzipProjectHelper(this, mqbkqPath);
        }

        /// <summary>
        /// Moves forward one page; on the local route it unpacks and checks the archive, on the
        /// online route it starts downloads that later finish in event handlers.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)      
        {
            // The route is only chosen while the first page is showing; later pages keep the value
            // chosen here.
            if (pageSelectPackage.Visible)
            {
                if (pageSelectPackage.LocalBackupSelectedToBeRestored())
                {
                    onlineBackupFile = false;
                }
                else
                {
                    onlineBackupFile = true;
                }
            }

            if (!onlineBackupFile)
            {
                if (pageSelectPackage.Visible)
                {
                    // An empty path does nothing and shows no message; a path to a missing file
                    // shows the invalid-path warning.
                    if (pageSelectPackage.LocalBackupSelectedToBeRestored() && pageSelectPackage.FilePath != "")
                    {
                        System.IO.FileInfo fiFilePath = new System.IO.FileInfo(pageSelectPackage.FilePath);
                        if (fiFilePath.Exists)
                        {
                            // previousPath is only filled when empty, so the grid is emptied
                            // whenever the chosen path differs from the first one used.
                            if (previousPath == "")
                            {
                                previousPath = pageSelectPackage.FilePath;
                            }
                            else if (previousPath != pageSelectPackage.FilePath)
                            {
                                pageSelectProjects.EmptyTheGrid();
                            }

                            resetUnzipHelper(pageSelectPackage.FilePath);
                            // ZipStrings.CodePage is a static SharpZipLib setting, so
                            // this changes how entry names are decoded for every zip operation in
                            // the process, not just this one.
                            ICSharpCode.SharpZipLib.Zip.ZipStrings.CodePage = System.Text.Encoding.UTF8.CodePage;
                            // The helper's result flags and TempPath are read right after this
                            // call returns.
                            unzipHelper.UnzipInBackgroundThread();

                            // A newer-version warning is shown first, but the unzip result below
                            // still decides whether the wizard moves on.
                            if (unzipHelper.NewerClientVersion)
                            {
                                string caption = RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizard.DifferentVersion.Caption");
                                string text = RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizard.DifferentVersion.Text");
                                text = String.Format(text, unzipHelper.NewerClientVersionString);
                                MessageBox.Show(this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }

                            if (unzipHelper.SuccessFulUnzip)
                            {
                                // If the unpacked content fails the sanity check, the wizard stays
                                // on the package page after the warning.
                                if (!pageSelectProjects.CheckSanity(unzipHelper.TempPath))
                                {
                                    MessageBox.Show(
                                        this,
                                        RentaZoResourceManager.Instance.
                                            GetString("RestoreFromBackupWizardForm.CorruptFile.Text"),
                                        RentaZoResourceManager.Instance.
                                            GetString("RestoreFromBackupWizardForm.CorruptFile.Caption"),
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning);
                                    return;
                                }
                                try
                                {
                                    pageSelectProjects.TempPath = unzipHelper.TempPath;
                                    // A false result cancels the whole wizard through the Cancel
                                    // button, which deletes the temp files and closes the form.
                                    if (!pageSelectProjects.FillTheGridFromRestoreFile())
                                    {
                                        CancelButton.PerformClick();
                                    }
                                }
                                catch (NullReferenceException)
                                {
                                    MessageBox.Show(
                                        this,
                                        RentaZoResourceManager.Instance.
                                            GetString("RestoreFromBackupWizardForm.CorruptFile.Text"),
                                        RentaZoResourceManager.Instance.
                                            GetString("RestoreFromBackupWizardForm.CorruptFile.Caption"),
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning);
                                    return;
                                }
                            }
                            else
                            {
                                // On a failed unzip a fresh helper is created for the same file,
                                // deleting whatever the failed attempt extracted.
                                resetUnzipHelper(pageSelectPackage.FilePath);
                            }
                            // Success moves to the project page and enables Back; failure keeps
                            // the package page with Back disabled.
                            pageSelectPackage.Visible = !unzipHelper.SuccessFulUnzip;
                            pageSelectProjects.Visible = unzipHelper.SuccessFulUnzip;
                            btnNext.Enabled = true;
                            btnBack.Enabled = unzipHelper.SuccessFulUnzip;

                        }
                        else
                        {
                            string caption = RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.InvalidPathMessage.Caption");
                            string text = RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.InvalidPathMessage.Text");
                            MessageBox.Show(this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }
                else if (pageSelectProjects.Visible)
                {
                    // Page: choosing projects to restore
                    selectProjectsFromBackup();
                }
                else if (pageWarnings.Visible)	// last page
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
            else
            {
                #region onlineBackupFile
                if (pageSelectPackage.Visible)
                {
                    // Next and Help stay disabled while the list of online backups is fetched;
                    // pageSelectPackage_CommunicationFinished turns them back on.
                    pageSelectPackage.ShowProgressAndStartEVDownload();
                    btnNext.Enabled = false;
                    btnHelp.Enabled = false;
                    // The handler detaches itself when it runs, so a later Next on this page adds
                    // one handler again rather than stacking them.
                    pageSelectPackage.CommunicationFinished += new RestSelectPackageControl.EVCommunicationFinished(pageSelectPackage_CommunicationFinished);
                }
                else if (pageOnlineBackups.Visible)
                {
                    // The grid is emptied because a different backup may be chosen here than the
                    // one last unpacked.
                    pageSelectProjects.EmptyTheGrid();
                    pageOnlineBackups.Visible = false;
                    pageDownloadOnlineBackup.SetSelectedBackupInfo(pageOnlineBackups.GetSelectedDownloadedBackupInfo());
                    pageDownloadOnlineBackup.Visible = true;
                    // Both buttons stay disabled during the download;
                    // pageDownloadOnlineBackup_complete enables them again.
                    pageDownloadOnlineBackup.StartDownload();
                    btnNext.Enabled = false;
                    btnBack.Enabled = false;
                }
                else if (pageDownloadOnlineBackup.Visible)	//The pageDownloadOnlineBackup is visible and the download completed successfully
                {
                    // Reached only once the download handler has enabled Next, which happens after
                    // a successful unzip.
                    pageDownloadOnlineBackup.Visible = false;
                    pageSelectProjects.Visible = true;
                }
                else if (pageSelectProjects.Visible)
                {
                    // Page: choosing projects to restore
                    selectProjectsFromBackup();
                }
                else if (pageWarnings.Visible)	// last page
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
                #endregion
            }
            // Runs after every branch so the header matches whichever page is now visible.
            updateHeaderText();
        }

        /// <summary>
        /// Called when the online download finishes; unpacks the downloaded file like the local
        /// route, but only shows the version message when unzipping fails, and then with a stop
        /// icon.
        /// </summary>
        private void pageDownloadOnlineBackup_complete()
        {
            string path = pageDownloadOnlineBackup.TemporaryFilePath;
            System.IO.FileInfo fiFilePath = new System.IO.FileInfo(path);
            if (fiFilePath.Exists)
            {
                if (previousPath == "")
                {
                    previousPath = path;
                }
                else if (previousPath != path)
                {
                    pageSelectProjects.EmptyTheGrid();
                }

                resetUnzipHelper(path);
                ICSharpCode.SharpZipLib.Zip.ZipStrings.CodePage = System.Text.Encoding.UTF8.CodePage;
                unzipHelper.UnzipInBackgroundThread();
                // Read before resetUnzipHelper replaces the helper, since the replacement would
                // lose the failed attempt's version string.
                string newerVersionString = String.Empty;

                if (unzipHelper.SuccessFulUnzip)
                {
                    if (!pageSelectProjects.CheckSanity(unzipHelper.TempPath))
                    {
                        MessageBox.Show(
                            this,
                            RentaZoResourceManager.Instance.
                                GetString("RestoreFromBackupWizardForm.CorruptFile.Text"),
                            RentaZoResourceManager.Instance.
                                GetString("RestoreFromBackupWizardForm.CorruptFile.Caption"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                        // This return and the one below skip the button updates at the end, so
                        // Back and Next stay disabled as the download start left them.
                        return;
                    }
                    try
                    {
                        pageSelectProjects.TempPath = unzipHelper.TempPath;
                        if (!pageSelectProjects.FillTheGridFromRestoreFile())
                        {
                            CancelButton.PerformClick();
                        }
                    }
                    catch (NullReferenceException)
                    {
                        MessageBox.Show(
                            this,
                            RentaZoResourceManager.Instance.
                                GetString("RestoreFromBackupWizardForm.CorruptFile.Text"),
                            RentaZoResourceManager.Instance.
                                GetString("RestoreFromBackupWizardForm.CorruptFile.Caption"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                        return;
                    }
                } 
                else
                {
                    newerVersionString = unzipHelper.NewerClientVersionString;
                    resetUnzipHelper(path);
                }

                // In the failing branch this reads the freshly created helper, whose flag then
                // drives the message and the page switch.
                if (!unzipHelper.SuccessFulUnzip)
                {
                    MessageBox.Show(
                        this,
                        String.Format(RentaZoResourceManager.Instance.
                            GetString("RestoreFromBackupWizard.DifferentVersion.Text"), newerVersionString),
                        RentaZoResourceManager.Instance.
                            GetString("RestoreFromBackupWizard.DifferentVersion.Caption"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Stop);
                }
                btnNext.Enabled = unzipHelper.SuccessFulUnzip;
                // On failure the download page stays visible so the user can go back and pick
                // another backup.
                pageDownloadOnlineBackup.Visible = !unzipHelper.SuccessFulUnzip;
                pageSelectProjects.Visible = unzipHelper.SuccessFulUnzip;
                btnBack.Enabled = !unzipHelper.SuccessFulUnzip;
                btnNext.Enabled = unzipHelper.SuccessFulUnzip;
            }
            else
            {
                string caption = RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.InvalidPathMessage.Caption");
                string text = RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.InvalidPathMessage.Text");
                MessageBox.Show(this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            // Runs after both the unzip outcome and the missing-file message, leaving Back enabled
            // either way.
            btnBack.Enabled = true;
        }

        /// <summary>
        /// Blocks the move to the last page when a chosen name clashes with an existing local
        /// project or with another row in the grid; in either case the names are reverted and the
        /// project page stays.
        /// </summary>
        private void selectProjectsFromBackup()
        {
            // Clashes with local projects are checked first, so that warning wins when both kinds
            // of clash exist.
            if (pageSelectProjects.existsLocalProjectWithIdenticalName())
            {
                pageSelectProjects.Visible = true;
                pageWarnings.Visible = false;
                MessageBox.Show(
                    this,
                    RentaZoResourceManager.Instance.
                        GetString("RestoreFromBackupWizardForm.ProjectCollision.Text"),
                    RentaZoResourceManager.Instance.
                        GetString("RestoreFromBackupWizardForm.ProjectCollision.Caption"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                pageSelectProjects.restoreOriginalName();
            }
            else if (pageSelectProjects.existProjectsWithTheSameNameInTheGrid())
            {
                pageSelectProjects.Visible = true;
                pageWarnings.Visible = false;
                MessageBox.Show(
                    this,
                    RentaZoResourceManager.Instance.
                        GetString("RestoreFromBackupWizardForm.ProjectsRenamedIdentically.Text"),
                    RentaZoResourceManager.Instance.
                        GetString("RestoreFromBackupWizardForm.ProjectsRenamedIdentically.Caption"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                pageSelectProjects.restoreOriginalName();
            }
            else
            {
                pageSelectProjects.Visible = false;
                pageWarnings.Visible = true;
                // The Next button doubles as Finish on the last page; going Back restores its
                // text.
                btnNext.Text = txtFinish; // last page

                #region TransferDataToTheBackupLogic
                transferData.CurrentlyUsedPath = pageSelectProjects.CurrentyUsedPath;
                // The page's selection becomes the object exposed through TransferData.
                transferData = pageSelectProjects.SelectedProjects;
                #endregion
            }
        }

        /// <summary>
        /// Runs when fetching the online backup list ends; it detaches itself first and re-enables
        /// Help whatever the outcome.
        /// </summary>
        private void pageSelectPackage_CommunicationFinished()
        {
            btnHelp.Enabled = true;
            // A new delegate for the same method and target compares equal, so this removes the
            // handler added in btnNext_Click.
            pageSelectPackage.CommunicationFinished -= new RestSelectPackageControl.EVCommunicationFinished(pageSelectPackage_CommunicationFinished);
            if (pageSelectPackage.SuccessfulDownload)
            {
                List<DownloadedBackupInfo> backups = pageSelectPackage.DownloadedBackupInfos;
                // With no backups found the wizard stays on the first page with Next enabled, so
                // the user can retry or switch to a local file.
                if (backups.Count > 0)
                {
                    btnNext.Enabled = true;
                    pageSelectPackage.Visible = false;
                    pageOnlineBackups.SetGridContent(backups);
                    pageOnlineBackups.Visible = true;
                    updateHeaderText();
                    btnBack.Enabled = true;
                }
                else
                {
                    string caption = RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.NoBackupInLTCloud.Caption");
                    string text = RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.NoBackupInLTCloud.Text");
                    MessageBox.Show(this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    btnNext.Enabled = true;
                }
            }
            else
            {
                // A failed fetch reports the page's captured exception and also leaves the wizard
                // on the first page with Next enabled.
                ExceptionHandler.Instance.ProcessExceptionWithResId(pageSelectPackage.ThrownException, "RestoreFromBackupWizardForm.LTError", true);
                btnNext.Enabled = true;
            }
        }

		/// <summary>
		/// Stops whatever is running, deletes temp files and closes; FormClosed then runs with the
		/// Cancel result.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
            transferData = null;
            // The list fetch can only be running while the first page is visible.
            if (pageSelectPackage.Visible)
            {
                pageSelectPackage.CancelBackgroundDownloading();
            }
            if (unzipHelper != null && TempPath != null)
            {
                UnzipProjectHelper.RemoveTemporaryFiles(TempPath);
            }
            if (pageDownloadOnlineBackup.Visible)
            {
                pageDownloadOnlineBackup.CancelDownload();
            }
            // Detaches the list-fetch handler in case cancel comes before it has run.
            if (onlineBackupFile)
            {
                pageSelectPackage.CommunicationFinished -= new RestSelectPackageControl.EVCommunicationFinished(pageSelectPackage_CommunicationFinished);
            }

			this.Close();
		}

		/// <summary>
		/// On the online route Back from the project page returns to the online backup list, not to
		/// the first page.
		/// </summary>
		private void btnBack_Click(object sender, EventArgs e)
		{
            if (!onlineBackupFile)
            {
                handleVisibilityOfCommonWizardPagesBack();
            }
            else
            {
                #region onlineBackupFile
                if (pageSelectProjects.Visible)
                {
                    pageSelectProjects.Visible = false;
                    pageOnlineBackups.Visible = true;
                }
                else if (pageOnlineBackups.Visible)
                {
                    pageOnlineBackups.Visible = false;
                    pageSelectPackage.Visible = true;
                    btnBack.Enabled = false;
                }
                else if (pageDownloadOnlineBackup.Visible)
                {
                    pageDownloadOnlineBackup.Visible = false;
                    pageOnlineBackups.Visible = true;
                    btnNext.Enabled = true;
                }
                else
                {
                    handleVisibilityOfCommonWizardPagesBack();
                }
                #endregion
            }
            updateHeaderText();
		}

        /// <summary>
        /// Shared Back steps: leaving the project page empties the grid and returns to the first
        /// page.
        /// </summary>
        private void handleVisibilityOfCommonWizardPagesBack()
        {
            if (pageSelectProjects.Visible)
            {
                pageSelectProjects.EmptyTheGrid();
                pageSelectProjects.Visible = false;
                pageSelectPackage.Visible = true;
                btnBack.Enabled = false;
            }
            else if (pageWarnings.Visible)
            {
                pageWarnings.Visible = false;
                pageSelectProjects.Visible = true;
                // Leaving the last page turns Finish back into Next.
                btnNext.Text = txtNext;
            }
        }

	    /// <summary>
	    /// Picks header texts by the first visible page in a fixed order; the online list and
	    /// download pages both fall to the last pair.
	    /// </summary>
	    private void updateHeaderText()
        {
            if (pageSelectPackage.Visible)
            {
                wizardHeader1.PageMessage1 = txtPageHeaderA1;
                wizardHeader1.PageMessage2 = txtPageHeaderA2;
            }
            else if (pageSelectProjects.Visible)
            {
                wizardHeader1.PageMessage1 = txtPageHeaderB1;
                wizardHeader1.PageMessage2 = txtPageHeaderB2;
            }
            else if (pageWarnings.Visible)
            {
                wizardHeader1.PageMessage1 = txtPageHeaderC1;
                wizardHeader1.PageMessage2 = txtPageHeaderC2;
            }
            else
            {
                wizardHeader1.PageMessage1 = txtPageHeaderD1;
                wizardHeader1.PageMessage2 = txtPageHeaderD2;
            }
        }

		/// <summary>
		/// Opens the help topic for restoring projects from backup.
		/// </summary>
		private void btnHelp_Click(object sender, EventArgs e)
		{
			HelpHelper.ShowHelp("Restore-projects-from-backup.html");
				}

        /// <summary>
        /// KeyPreview is set in InitializeComponent, so F1 reaches the form even while a child
        /// control has focus.
        /// </summary>
        private void RestoreFromBackupWizardForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.F1)
            {
                btnHelp_Click(null, null);
            }
                }

        /// <summary>
        /// Pre-fills the package page's file path so the wizard can open with a file already
        /// chosen.
        /// </summary>
        internal void SetPath(String path)
        {
            pageSelectPackage.FilePath = path;
        }

        /// <summary>
        /// Disposes designer components, then the form and its child controls, which include the
        /// five pages added in OnLoad.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vizuális elemek

        private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine;
        private RentaZo.Controls.CommonControls.RentaZoWizardHeader wizardHeader1;
        /// <summary>
        /// The buttons are public, so code outside the form can reach them.
        /// </summary>
        public Button btnCancel;
        public Button btnBack;
        public Button btnNext;
	    public Button btnHelp;
        private System.Windows.Forms.Panel pnlContent;

        /// <summary>
        /// Designer layout: a header on top, the page panel in the middle, a line and four buttons
        /// below; Enter triggers Next through AcceptButton and Esc triggers Cancel through
        /// CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.horizontalLine = new Utils.Gui.CommonControls.HorizontalLine();
            this.wizardHeader1 = new Controls.CommonControls.RentaZoWizardHeader();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.pnlContent = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // horizontalLine
            // 
            this.horizontalLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.horizontalLine.Location = new System.Drawing.Point(0, 299);
            this.horizontalLine.Name = "horizontalLine";
            this.horizontalLine.Size = new System.Drawing.Size(614, 8);
            this.horizontalLine.TabIndex = 2;
            // 
            // wizardHeader1
            // 
            this.wizardHeader1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(254)))), ((int)(((byte)(240)))));
            this.wizardHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            this.wizardHeader1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.wizardHeader1.Location = new System.Drawing.Point(0, 0);
            this.wizardHeader1.Name = "wizardHeader1";
            this.wizardHeader1.Size = new System.Drawing.Size(614, 60);
            this.wizardHeader1.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(428, 307);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBack.Location = new System.Drawing.Point(244, 307);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(88, 23);
            this.btnBack.TabIndex = 3;
            this.btnBack.Text = "< &Back";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.Location = new System.Drawing.Point(336, 307);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(88, 23);
            this.btnNext.TabIndex = 4;
            this.btnNext.Text = "&Next >";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnHelp.Location = new System.Drawing.Point(520, 307);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(88, 23);
            this.btnHelp.TabIndex = 6;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // pnlContent
            // 
            this.pnlContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlContent.Location = new System.Drawing.Point(4, 64);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new System.Drawing.Size(608, 231);
            this.pnlContent.TabIndex = 1;
            // 
            // RestoreFromBackupWizardForm
            //
            this.AcceptButton = this.btnNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(614, 335);
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.wizardHeader1);
            this.Controls.Add(this.horizontalLine);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RestoreFromBackupWizardForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.RestoreFromBackupWizardForm_KeyDown);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
