/*
 * A wizard page that chooses where projects and resource folders live: either the default OS
 * locations or a custom root picked in a folder dialog. Three fields carry the page state between
 * calls: customRootDir, hasChanged and wasDefault. init seeds them from the stored custom path,
 * and the browse handler and the radio handler then update them. OnNext and OnBack warn about
 * network drives before leaving the page. FinalSave either creates the standard subfolders under
 * the custom root and stores their paths in UserApplicationData and AppPreferences, or, when the
 * page started on a custom location, calls setBackDefaults to restore the default folders.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Activator.Common;
using RentaZo.Common;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.Utils.Gui.CommonControls;
using RentaZo.Controls.Application.GlobalSettings;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls;
using Bridarix.Utils;
using RentaZo.Controls.ResFx;

namespace RentaZo.Project.Dialogs
{
    public class StWizLocationsControl : StWizBaseControl
    {
        /// <summary>
        /// The user's Documents folder joined with the stored ProjectsFolder; it is used only in
        /// the default option's label.
        /// </summary>
        string defaultProjectDir;
        /// <summary>
        /// The application-data folder for this deployment mode; it serves as the label text, the
        /// browse start folder and the base path in setBackDefaults.
        /// </summary>
        string defaultResourceDir;
        /// <summary>
        /// An empty string means no custom root has been chosen; the radio handler and the browse
        /// handler both test for "".
        /// </summary>
        string customRootDir = "";
        /// <summary>
        /// True once a custom root has been chosen or re-selected; FinalSave, OnNext and OnBack
        /// validate and write the custom path only when it is set.
        /// </summary>
        bool hasChanged;
        /// <summary>
        /// Radio state captured at the end of init; Undo and FinalSave compare the current
        /// selection against it.
        /// </summary>
        bool wasDefault;

        private IContainer components;
        private RadioButton rbCustom;
        private RadioButton rbDefault;
        private Button btnBrowse;
        private TextBox txtPath;

        public StWizLocationsControl()
        {
            this.InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            if (DesignHelper.IsDesigning())
                return;

            // These are attached before init, so a stored custom path checks rbCustom and fires
            // the handler. init clears hasChanged again afterwards.
            btnBrowse.Click += new EventHandler(btnBrowse_Click);
            rbCustom.CheckedChanged += new EventHandler(rbCustom_CheckedChanged);

            init();
        }
        void init()
        {
            defaultProjectDir = getOSProjectsFolderName();
            // FinalSave stores root + "My RentaZo Projects", so the root is the parent. For
            // example, "D:\Work\X\My RentaZo Projects" gives "D:\Work\X".
            customRootDir = string.IsNullOrEmpty(UserApplicationData.Instance.ProjectsCustomPath)
                ? ""
                : Directory.GetParent(UserApplicationData.Instance.ProjectsCustomPath).FullName;
            defaultResourceDir = getOSResourceFolderName();

            if (string.IsNullOrEmpty(customRootDir))
                rbDefault.Checked = true;
            else
                rbCustom.Checked = true;
            // Once hasChanged is false again, a stored custom path is not rewritten by FinalSave
            // unless the user browses or toggles the radio buttons.
            hasChanged = false;

            lblTopText.Text = RentaZoResourceManager.Instance.GetString("StartupWizard.Locations.Text");
            // The single placeholder in the localized text receives both default folders joined by
            // " and ", with a leading space.
            rbDefault.Text = string.Format(RentaZoResourceManager.Instance.GetString("StartupWizard.Locations.DefaultText"),
                " " + defaultProjectDir + " and " + defaultResourceDir);
            rbCustom.Text = RentaZoResourceManager.Instance.GetString("StartupWizard.Locations.CustomText");

            if (!string.IsNullOrEmpty(customRootDir))
            {
                txtPath.Text = customRootDir;
            }

            SetHtmlPage("x_st_wiz_locations");
            // Captured last, after the radio state above is settled.
            wasDefault = rbDefault.Checked;
        }

        /// <summary>
        /// There are three cases. Custom with no root yet calls disableMove, so the user must
        /// browse first. Custom with a known root calls enableMove and marks the page changed.
        /// Leaving custom, which means default was chosen, calls enableMove.
        /// </summary>
        void rbCustom_CheckedChanged(object sender, EventArgs e)
        {
            if (rbCustom.Checked && customRootDir == "")
            {
                disableMove();
            }
            else if (rbCustom.Checked)
            {
                enableMove();
                hasChanged = true;
            }
            else
            {
                enableMove();
            }
        }
        void btnBrowse_Click(object sender, EventArgs e)
        {
            using (var folderBrowseDlg = new OpenFolderDialog())
            {
                // The dialog starts in the current custom root if there is one, otherwise in the
                // default resource folder.
                folderBrowseDlg.InitialFolder = customRootDir != "" ? customRootDir : defaultResourceDir;
                if (folderBrowseDlg.ShowDialog(this, RentaZoResourceManager.Instance.GetString("Project.LocationControl.Browse.Project.Description"))
                    == DialogResult.OK)
                {
                    // The application name is appended to the chosen folder; for example,
                    // selecting "E:\Data" gives the root "E:\Data\" plus AppName.
                    customRootDir = Path.Combine(folderBrowseDlg.SelectedPath, AppDefines.AppName);
                    hasChanged = true;
                    // Set after the root so the CheckedChanged handler sees the new non-empty root.
                    rbCustom.Checked = true;
                    // Only the selected folder is checked here, not the appended root; that root
                    // is created later by FinalSave's checkPath. On failure the text box keeps its
                    // previous value.
                    if (checkPath(folderBrowseDlg.SelectedPath))
                    {
                        enableMove();
                        txtPath.Text = customRootDir;
                    }
                    else
                        disableMove();
                }
            }
        }

        /// <summary>
        /// Flips the selection back only when it differs from the one captured in init. Setting
        /// Checked fires rbCustom_CheckedChanged, and hasChanged makes FinalSave act on the
        /// restored choice.
        /// </summary>
        public override void Undo()
        {
            if (wasDefault && rbCustom.Checked)
            {
                hasChanged = true;
                rbDefault.Checked = true;
            }
            else if (!wasDefault && rbDefault.Checked)
            {
                hasChanged = true;
                rbCustom.Checked = true;
            }
        }

        public override bool FinalSave()
        {
            // A false return keeps the wizard from finishing when the user declines the
            // network-drive warning.
            if (rbCustom.Checked && hasChanged && !checkNetworkDrive(txtPath))
            {
                return false;
            }
            if (rbCustom.Checked && hasChanged)
            {
                bool newPathSet;
                // newPathSet holds the result of checkPath, which creates the custom root if it is
                // missing; nothing is stored if it cannot be created.
                if (newPathSet = checkPath(customRootDir))
                {
                    // For example, the root "E:\Data\X" is stored as "E:\Data\X\My RentaZo
                    // Projects", which init later trims back to the root with GetParent.
                    // ProjectsFolder is cleared so that only the custom path applies.
                    UserApplicationData.Instance.ProjectsCustomPath = Path.Combine(customRootDir, "My RentaZo Projects");
                    UserApplicationData.Instance.ProjectsFolder = "";
                    UserApplicationData.Instance.saveUserAppData();

                    // Each subfolder is created by checkPath and assigned only if that succeeds; a
                    // failure shows a warning but the remaining folders are still processed.
                    string path = Path.Combine(customRootDir, "Muses");
                    if (checkPath(path))
                    {
                        AppPreferences.Instance.MusePath = path;
                    }

                    path = Path.Combine(customRootDir, "Term Bases");
                    if (checkPath(path))
                    {
                        AppPreferences.Instance.TBPath = path;
                    }

                    path = Path.Combine(customRootDir, "Translation Memories");
                    if (checkPath(path))
                    {
                        AppPreferences.Instance.TMPath = path;
                    }

                    path = Path.Combine(customRootDir, "Corpora");
                    if (checkPath(path))
                    {
                        AppPreferences.Instance.CorpusPath = path;
                    }

                    path = Path.Combine(customRootDir, "Temp");
                    if (checkPath(path))
                    {
                        // The custom temp flag, the live base temp path and the stored temp folder
                        // are all set together from one checked path.
                        AppPreferences.Instance.UseCustomTempFolder = true;
                        TempPathHelper.SetBaseTempPath(path);
                        AppPreferences.Instance.CustomTempFolder = path;
                    }

                    path = Path.Combine(customRootDir, "Resources\\Local");
                    if (checkPath(path))
                    {
                        // The local resources folder goes through lightResourceFolderSet, which
                        // stages it as a pending path instead of assigning it directly.
                        lightResourceFolderSet(path);
                    }

                    // All AppPreferences changes above are persisted with a single save.
                    AppPreferences.Save();
                }
            }
            else if (rbDefault.Checked && !wasDefault)
            {
                setBackDefaults();
            }

            return true;
        }


        public override bool OnNext()
        {
            // Leaving the page is allowed at once unless a changed custom path is pending; in that
            // case checkNetworkDrive may ask the user.
            return !rbCustom.Checked || !hasChanged || checkNetworkDrive(txtPath);
        }

        public override bool OnBack()
        {
            return !rbCustom.Checked || !hasChanged || checkNetworkDrive(txtPath);
        }

        string getOSResourceFolderName()
        {
            string osResourceFolder;

            // Multi-user deployments use the per-user roaming ApplicationData folder; others use
            // the machine-wide CommonApplicationData folder.
            if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.MultiUser)
            {
                osResourceFolder = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    AppDefines.ClientAppDirName);
            }
            else
            {
                osResourceFolder = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    AppDefines.ClientAppDirName);
            }

            return osResourceFolder;
        }
        string getOSProjectsFolderName()
        {
            // Personal is the user's Documents folder; the folder name comes from ProjectsFolder,
            // which setBackDefaults sets and FinalSave clears.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                                UserApplicationData.Instance.ProjectsFolder);
        }

        void lightResourceFolderSet(string newFolder)
        {
            string newLightResourcePath = IOHelper.RemoveEndPathSeparator(newFolder);
            // Trailing separators are stripped first, so "X\" and "x" compare as equal under the
            // case-insensitive comparison.
            bool pathChanged = string.Compare(
                newLightResourcePath,
                LightResourcePath.Instance.GetLocalResourcePathOrDefault(),
                StringComparison.OrdinalIgnoreCase) != 0;
            if (pathChanged)
            {
                try
                {
                    if (!Directory.Exists(newLightResourcePath))
                    {
                        Directory.CreateDirectory(newLightResourcePath);
                    }
                    else
                    {
                        // An existing folder that already holds files or subfolders needs
                        // confirmation; answering No falls back to the current path, which then
                        // yields a null pending value below.
                        if (Directory.GetFiles(newLightResourcePath).Length > 0 ||
                            Directory.GetDirectories(newLightResourcePath).Length > 0)
                        {
                            string caption = RentaZoResourceManager.Instance.GetString(
                                "Project.LocationControl.LightResourceFolderNotEmpty.Caption");
                            string text = RentaZoResourceManager.Instance.GetString(
                                "Project.LocationControl.LightResourceFolderNotEmpty.Text");
                            DialogResult res = MessageBox.Show(this.ParentForm, text, caption,
                                                               MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                            if (res != DialogResult.Yes)
                            {
                                newLightResourcePath = LightResourcePath.Instance.GetLocalResourcePathOrDefault();
                            }
                        }
                    }

                    // The pending path stays null when the result equals the current local path,
                    // so that only a real change is staged and saved.
                    LightResourcePath.Instance.PendingLocalResourcePath =
                        string.Compare(
                            newLightResourcePath,
                            LightResourcePath.Instance.GetLocalResourcePathOrDefault(),
                            StringComparison.OrdinalIgnoreCase) == 0
                            ? null
                            : newLightResourcePath;
                    LightResourcePath.Save();
                }
                catch
                {
                    string caption = RentaZoResourceManager.Instance.GetString(
                        "Project.LocationControl.LightResourceFolderCreateFailed.Caption");
                    string text = RentaZoResourceManager.Instance.GetString(
                        "Project.LocationControl.LightResourceFolderCreateFailed.Text");
                    MessageBox.Show(this.ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
        void setLightResourceToDefault(string defPath)
        {
            string newLightResourcePath = IOHelper.RemoveEndPathSeparator(defPath);
            // Unlike lightResourceFolderSet, this version also acts when the path differs from the
            // pending path, and it asks nothing about non-empty folders.
            bool pathChanged = string.Compare(
                newLightResourcePath,
                LightResourcePath.Instance.GetLocalResourcePathOrDefault(),
                StringComparison.OrdinalIgnoreCase) != 0 ||
                string.Compare(newLightResourcePath, LightResourcePath.Instance.PendingLocalResourcePath, StringComparison.OrdinalIgnoreCase) != 0;
            if (pathChanged)
            {
                try
                {
                    if (!Directory.Exists(newLightResourcePath))
                    {
                        Directory.CreateDirectory(newLightResourcePath);
                    }

                    LightResourcePath.Instance.PendingLocalResourcePath =
                        string.Compare(
                            newLightResourcePath,
                            LightResourcePath.Instance.GetLocalResourcePathOrDefault(),
                            StringComparison.OrdinalIgnoreCase) == 0
                            ? null
                            : newLightResourcePath;
                    LightResourcePath.Save();
                }
                catch
                {
                    string caption = RentaZoResourceManager.Instance.GetString(
                        "Project.LocationControl.LightResourceFolderCreateFailed.Caption");
                    string text = RentaZoResourceManager.Instance.GetString(
                        "Project.LocationControl.LightResourceFolderCreateFailed.Text");
                    MessageBox.Show(this.ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
        /// <summary>
        /// Clears the custom projects path and restores the standard projects folder name. It then
        /// points the resource paths back under defaultResourceDir. These folders are not created
        /// here, except the local resources folder; each is assigned only if isPathValid accepts
        /// it. The custom temp folder is switched off.
        /// </summary>
        void setBackDefaults()
        {
            UserApplicationData.Instance.ProjectsCustomPath = "";
            UserApplicationData.Instance.ProjectsFolder = "My RentaZo Projects";
            UserApplicationData.Instance.saveUserAppData();
            setLightResourceToDefault(Path.Combine(defaultResourceDir, "Resources\\Local"));
            string path = Path.Combine(defaultResourceDir, "Translation Memories");
            if (isPathValid(path))
            {
                AppPreferences.Instance.TMPath = path;
            }
            path = Path.Combine(defaultResourceDir, "Term Bases");
            if (isPathValid(path))
            {
                AppPreferences.Instance.TBPath = path;
            }
            path = Path.Combine(defaultResourceDir, "Corpora");
            if (isPathValid(path))
            {
                AppPreferences.Instance.CorpusPath = path;
            }
            path = Path.Combine(defaultResourceDir, "Muses");
            if (isPathValid(path))
            {
                AppPreferences.Instance.MusePath = path;
            }

            AppPreferences.Instance.UseCustomTempFolder = false;
            TempPathHelper.SetDefaultTempPath();
            AppPreferences.Save();
        }
        /// <summary>
        /// Empty paths are rejected. In multi-user mode, paths under CommonApplicationData are also
        /// rejected, using a lowercase prefix comparison. In other modes any non-empty path passes.
        /// </summary>
        static bool isPathValid(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;
            if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.MultiUser)
            {
                string forbidden = Environment.GetFolderPath(
                    Environment.SpecialFolder.CommonApplicationData).ToLower();
                // The length check keeps Substring from running past the end of a path shorter
                // than the forbidden prefix.
                if (forbidden.Length <= path.Length && path.Substring(
                    0, forbidden.Length).ToLower() == forbidden)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Returns true for an existing folder and creates a missing one. An empty path or a failed
        /// create shows a warning and returns false.
        /// </summary>
        bool checkPath(string path)
        {
            // The first message fills its placeholder with an empty string, because there is no
            // path to show.
            string text = string.Format(RentaZoResourceManager.Instance.GetString("Project.InvalidDirectory.Text"), "");
            string caption = RentaZoResourceManager.Instance.GetString("Project.InvalidDirectory.Caption");
            if (string.IsNullOrEmpty(path))
            {
                MessageBox.Show(this.ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (!Directory.Exists(path))
            {
                try
                {
                    // A relative path is resolved against the current directory before it is
                    // created, and the failure message shows the resolved form. Invalid path
                    // characters throw here and are caught below.
                    path = Path.GetFullPath(path);
                    Directory.CreateDirectory(path);
                }
                catch
                {
                    text = string.Format(RentaZoResourceManager.Instance.GetString("Project.InvalidDirectory.Text"), path);
                    MessageBox.Show(this.ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Reads the first two characters of the text box. It writes the full path back into the
        /// box, then warns with a Yes/No prompt, defaulting to No, for network drives or
        /// unrecognised paths. Yes accepts the path; No focuses the box and returns false.
        /// </summary>
        bool checkNetworkDrive(TextBox txt)
        {
            bool driveIsValid = true;
            DriveInfo drv = null;

            // The path counts as invalid only when all three tests fail: the first character is
            // not a letter, the second is not ':', and IsFromThisMachinesRoot is false.
            if (!Char.IsLetter(txt.Text[0]) && txt.Text[1] != ':' && !RentaZo.Application.LocationControl.IsFromThisMachinesRoot(txt.Text))
                driveIsValid = false;

            if (driveIsValid)
            {
                try
                {
                    txt.Text = Path.GetFullPath(txt.Text);
                }
                catch
                {
                    // When the path cannot be resolved, the page is allowed to proceed without a
                    // warning.
                    return true;
                }
            }

            if (driveIsValid)
                drv = new DriveInfo(txt.Text);

            // drv is set only when driveIsValid is true, so short-circuit evaluation keeps
            // DriveType from being read on null.
            if (!driveIsValid || drv.DriveType == DriveType.Network)
            {
                string caption = RentaZoResourceManager.Instance.GetString("Project.LocationControl.NoNetworkDrive.Caption");
                string message = RentaZoResourceManager.Instance.GetString("Project.LocationControl.NoNetworkDrive.Message");

                DialogResult res = MessageBox.Show(this.ParentForm, message, caption,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2, 0, "http://vendor.example");
                if (res == DialogResult.Yes)
                {
                    return true;
                }
                txt.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components is not assigned in InitializeComponent, so this null check is what
                // keeps Dispose from failing.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.rbCustom = new System.Windows.Forms.RadioButton();
            this.rbDefault = new System.Windows.Forms.RadioButton();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.txtPath = new System.Windows.Forms.TextBox();
            this.leftPanel.SuspendLayout();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // leftPanel
            // 
            this.leftPanel.Controls.Add(this.btnBrowse);
            this.leftPanel.Controls.Add(this.txtPath);
            this.leftPanel.Controls.Add(this.rbCustom);
            this.leftPanel.Controls.Add(this.rbDefault);
            this.leftPanel.Controls.SetChildIndex(this.rbDefault, 0);
            this.leftPanel.Controls.SetChildIndex(this.rbCustom, 0);
            this.leftPanel.Controls.SetChildIndex(this.lblTopText, 0);
            this.leftPanel.Controls.SetChildIndex(this.txtPath, 0);
            this.leftPanel.Controls.SetChildIndex(this.btnBrowse, 0);
            this.leftPanel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            // 
            // lblTopText
            // 
            this.lblTopText.Location = new System.Drawing.Point(7, 20);
            this.lblTopText.Size = new System.Drawing.Size(426, 89);
            // 
            // splitContainer
            // 
            this.splitContainer.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            // 
            // rbCustom
            // 
            this.rbCustom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbCustom.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.rbCustom.Location = new System.Drawing.Point(12, 176);
            this.rbCustom.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.rbCustom.Name = "rbCustom";
            this.rbCustom.Size = new System.Drawing.Size(424, 56);
            this.rbCustom.TabIndex = 2;
            this.rbCustom.TabStop = true;
            this.rbCustom.UseVisualStyleBackColor = true;
            // 
            // rbDefault
            // 
            this.rbDefault.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbDefault.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.rbDefault.Location = new System.Drawing.Point(12, 116);
            this.rbDefault.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.rbDefault.Name = "rbDefault";
            this.rbDefault.Size = new System.Drawing.Size(424, 56);
            this.rbDefault.TabIndex = 1;
            this.rbDefault.TabStop = true;
            this.rbDefault.UseVisualStyleBackColor = true;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.BackColor = System.Drawing.SystemColors.Control;
            this.btnBrowse.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.btnBrowse.Location = new System.Drawing.Point(404, 237);
            this.btnBrowse.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(31, 29);
            this.btnBrowse.TabIndex = 4;
            this.btnBrowse.Text = "...";
            this.btnBrowse.UseVisualStyleBackColor = false;
            // 
            // txtPath
            // 
            this.txtPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPath.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.txtPath.Location = new System.Drawing.Point(28, 237);
            this.txtPath.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.txtPath.Name = "txtPath";
            this.txtPath.ReadOnly = true;
            this.txtPath.Size = new System.Drawing.Size(372, 29);
            this.txtPath.TabIndex = 3;
            // 
            // StWizLocationsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "StWizLocationsControl";
            this.leftPanel.ResumeLayout(false);
            this.leftPanel.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
