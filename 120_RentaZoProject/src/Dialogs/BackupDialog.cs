/*
 * Lets the user choose where to back up the selected projects: a local file, online, or both. The
 * constructor loads the saved BackupDialogOptions, builds a default file name from the project
 * name (or a shared label for several projects) plus the current date, and fills the controls. The
 * two check boxes drive enablement through oneOfTheOptionsSelected, and the browse button can
 * replace the path. On OK the choices are written back and saved, then exposed through
 * BackupDialogOptions, SelectedPath and BackupFileNameForEV for the caller to read after
 * ShowDialog returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.Utils.Gui;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project.Dialogs
{
    public partial class BackupDialog : Form
    {
        /// <summary>
        /// Folder the save dialog opens in; it starts as the saved directory or the Personal folder
        /// and follows each accepted browse.
        /// </summary>
        private string initialDirectory;
        /// <summary>
        /// Name proposed to the save dialog; after a browse it holds the full chosen path, not a
        /// bare name.
        /// </summary>
        private string initialFileName;
        private List<ProjectAdminInfoBlock> listOfSelectedRecords;
        private BackupDialogOptions backupDialogOptions;
        
        /// <summary>
        /// Stays null unless OK is accepted while the local path box is enabled.
        /// </summary>
        private string _selectedPath;

        public BackupDialogOptions BackupDialogOptions
        {
            get { return backupDialogOptions; }
        }

        public string SelectedPath
        {
            get { return _selectedPath; }
        }

        /// <summary>
        /// Starts as a generated name stamped with date, hour and minute; on OK with the local path
        /// box enabled it becomes the full typed path.
        /// </summary>
        private string backupFileNameForEV;
        public string BackupFileNameForEV
        {
            get
            {
                return backupFileNameForEV;
            }
        }

        public BackupDialog(List<ProjectAdminInfoBlock> _selectedRecords)
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            // In the designer the saved options and default names are not loaded, so the remaining
            // fields stay null.
            if (DesignHelper.IsDesigning())
            {
                return;
            }
            
            backupDialogOptions = BackupDialogOptions.Load();

            // A null or empty saved directory falls back to the user's Personal folder.
            if ((backupDialogOptions.DirectoryPath != null) && (backupDialogOptions.DirectoryPath != ""))
            {
                initialDirectory = backupDialogOptions.DirectoryPath;
            } 
            else
            {
                initialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            }

            listOfSelectedRecords = _selectedRecords;

            // Exactly one project names the file after that project; zero or several use the
            // localized multiple-projects label, e.g. a project named Alpha gives
            // Alpha_yyyy-MM-dd.mqbkf.
            if (listOfSelectedRecords.Count == 1)
            {
                initialFileName = listOfSelectedRecords[0].CoreInfo.Name + "_" + getCurrentDate() + ".mqbkf";
                backupFileNameForEV = listOfSelectedRecords[0].CoreInfo.Name + "_" + getFileNameForEv() + ".mqbkf";
            }
            else
            {
                initialFileName = RentaZoResourceManager.Instance.GetString("BackupProjectController.MultipleProjects") + "_" + getCurrentDate() + ".mqbkf";
                backupFileNameForEV = RentaZoResourceManager.Instance.GetString("BackupProjectController.MultipleProjects") + "_" + getFileNameForEv() + ".mqbkf";
            }

            txtBLocalBackupPath.Text = Path.Combine(initialDirectory, initialFileName);
            // Checked raises CheckedChanged only when it differs from the designer default of
            // checked, so the path box and browse button are also enabled or disabled directly
            // below.
            cckBBackupLocal.Checked = backupDialogOptions.LocalBackup;
            if (backupDialogOptions.LocalBackup)
            {
                txtBLocalBackupPath.Enabled = true;
                btnBrowseLocalBackupPath.Enabled = true;
            } else
            {
                txtBLocalBackupPath.Enabled = false;
                btnBrowseLocalBackupPath.Enabled = false;
            }

            // If this turns the box on, CheckedChanged reruns oneOfTheOptionsSelected and
            // refreshes all enablement.
            cckBStoreBackupOnline.Checked = backupDialogOptions.OnlineBackup;
            txtRemarksForOnlineBackup.Text = backupDialogOptions.Remark;
        }

        /// <summary>
        /// Builds a yyyy-MM-dd stamp from the local clock by writing each field's digits right to
        /// left into fixed slots, so short values are zero-padded: month 3 puts '3' at index 6,
        /// then 3/10=0 puts '0' at index 5. A year longer than four digits keeps only its lowest
        /// four.
        /// </summary>
        private string getCurrentDate()
        {
            char[] buffer = new char[10];

            for (int i = 0; i < 10; i++)
            {
                buffer[i] = '0';
            }

            buffer[4] = '-';
            buffer[7] = '-';

            DateTime cDate = DateTime.Now;
            int currentYear = cDate.Year;
            for (int n = 3; n >= 0; n--)
            {
                buffer[n] = (currentYear % 10).ToString()[0];
                currentYear /= 10;
            }
            int currentMonth = cDate.Month;
            for (int n = 6; n >= 5; n--)
            {
                buffer[n] = (currentMonth % 10).ToString()[0];
                currentMonth /= 10;
            }
            int currentDay = cDate.Day;
            for (int n = 9; n >= 8; n--)
            {
                buffer[n] = (currentDay % 10).ToString()[0];
                currentDay /= 10;
            }

            string currentDateString = new string(buffer);
            return currentDateString;
        }

        /// <summary>
        /// Same scheme as getCurrentDate over 16 slots, adding '!' at index 10, the hour at 11-12,
        /// '-' at 13 and the minute at 14-15, giving yyyy-MM-dd!HH-mm. Only the first ten slots are
        /// pre-filled with '0', but every later slot is written below.
        /// </summary>
        private string getFileNameForEv()
        {
            char[] buffer = new char[16];
            
            for (int i = 0; i < 10; i++)
            {
                buffer[i] = '0';
            }

            buffer[4] = '-';
            buffer[7] = '-';
            buffer[10] = '!';
            buffer[13] = '-';

            DateTime cDate = DateTime.Now;
            int currentYear = cDate.Year;
            for (int n = 3; n >= 0; n--)
            {
                buffer[n] = (currentYear % 10).ToString()[0];
                currentYear /= 10;
            }
            int currentMonth = cDate.Month;
            for (int n = 6; n >= 5; n--)
            {
                buffer[n] = (currentMonth % 10).ToString()[0];
                currentMonth /= 10;
            }
            int currentDay = cDate.Day;
            for (int n = 9; n >= 8; n--)
            {
                buffer[n] = (currentDay % 10).ToString()[0];
                currentDay /= 10;
            }

            int currentHour = cDate.Hour;
            for (int n = 12; n >= 11; n--)
            {
                buffer[n] = (currentHour % 10).ToString()[0];
                currentHour /= 10;
            }

            int currentMinute = cDate.Minute;
            for (int n = 15; n >= 14; n--)
            {
                buffer[n] = (currentMinute % 10).ToString()[0];
                currentMinute /= 10;
            }

            string currentDateString = new string(buffer);
            return currentDateString;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
        }

        private void button1btnBrowseLocalBackupPath_Click(object sender, EventArgs e)
        {
            // The picked path reaches the text box only when the user confirms; cancelling leaves
            // all fields unchanged, and a confirmed pick makes the next browse reopen at the same
            // place.
            using (SaveFileDialog winfoBrows = new SaveFileDialog())
            {
                winfoBrows.InitialDirectory = initialDirectory;
                winfoBrows.Filter = "rentaZo Backup File (*.mqbkf)|*.mqbkf";
                winfoBrows.FilterIndex = 1;
                winfoBrows.DefaultExt = ".mqbkf";
                winfoBrows.FileName = initialFileName;

                if (winfoBrows.ShowDialog() == DialogResult.OK)
                {
                    initialDirectory = System.IO.Path.GetDirectoryName(winfoBrows.FileName);
                    initialFileName = winfoBrows.FileName;
                    txtBLocalBackupPath.Text = winfoBrows.FileName;
                }
            }
        }

        /// <summary>
        /// The OK button's DialogResult is OK, so the form closes after this handler unless
        /// DialogResult is reset: None keeps it open, Abort closes it with that result.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            backupDialogOptions.LocalBackup = cckBBackupLocal.Checked;
            backupDialogOptions.OnlineBackup = cckBStoreBackupOnline.Checked;
            backupDialogOptions.Remark = txtRemarksForOnlineBackup.Text;

            FileInfo fileInfoForTextPath = null;
            // FileInfo throws on an empty or malformed path; the error is shown only when the path
            // box is in use, otherwise it is ignored and the saved directory stays as it was.
            try
            {
                fileInfoForTextPath = new FileInfo(txtBLocalBackupPath.Text);
            }
            catch (Exception ex)
            {
                if (txtBLocalBackupPath.Enabled)
                {
                    MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    DialogResult = DialogResult.None;
                    return;
                }
            }
            
            if (fileInfoForTextPath != null)
            {
                backupDialogOptions.DirectoryPath = fileInfoForTextPath.DirectoryName;
            }
            // Options are saved before the credential check, so the OnlineBackup reset further
            // down changes only the in-memory copy read through BackupDialogOptions.
            backupDialogOptions.Save();
            
            if (txtBLocalBackupPath.Enabled)
            {
                backupFileNameForEV = txtBLocalBackupPath.Text;
                _selectedPath = txtBLocalBackupPath.Text;
            }

            // Without stored online credentials the online part is dropped: with a local path the
            // dialog still returns OK, and with online as the only choice it returns Abort.
            if (cckBStoreBackupOnline.Checked)
            {
                bool isSet = RentaZo.Controls.LanguageTerminal.Preferences.UserDataStore.Load().IsSet();

                if (isSet == false)
                {
                    string messageString = RentaZoResourceManager.Instance.GetString("BackupDialog.NoStoredLanguageTerminalCredentialsError.Text");
                    string messageCaptionString = RentaZoResourceManager.Instance.GetString("Generic.LanguageTerminal");
                    MessageBox.Show(this, messageString, messageCaptionString, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    backupDialogOptions.OnlineBackup = false;
                    if (txtBLocalBackupPath.Enabled == false)
                    {
                        DialogResult = DialogResult.Abort;
                        return;
                    }
                }
            }

            DialogResult = DialogResult.OK;
        }

        private void cckBBackupLocal_CheckedChanged(object sender, EventArgs e)
        {
            oneOfTheOptionsSelected();
        }

        /// <summary>
        /// OK stays enabled while at least one destination is checked; the path controls follow the
        /// local box and the remarks box follows the online box.
        /// </summary>
        private void oneOfTheOptionsSelected()
        {
            btnOK.Enabled = (this.cckBStoreBackupOnline.Checked || this.cckBBackupLocal.Checked);
            lblBackupFileInfo.Enabled = this.cckBBackupLocal.Checked;
            txtBLocalBackupPath.Enabled = this.cckBBackupLocal.Checked;
            btnBrowseLocalBackupPath.Enabled = this.cckBBackupLocal.Checked;
            txtRemarksForOnlineBackup.Enabled = this.cckBStoreBackupOnline.Checked;
        }

        private void cckBStoreBackupOnline_CheckedChanged(object sender, EventArgs e)
        {
            oneOfTheOptionsSelected();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp(this, "Back-up-selected-projects.html");
        }

        /// <summary>
        /// KeyPreview is on, so F1 pressed in any control reaches here and opens the same help page
        /// as the Help button.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyData == Keys.F1)
            {
                this.btnHelp_Click(this, EventArgs.Empty);
            }
        }
    }
}
