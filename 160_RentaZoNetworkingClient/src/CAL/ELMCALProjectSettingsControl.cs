/*
 * Edits the server's project licensing settings and writes each change back without a save button.
 * Initialize binds the control to a server URL and loads the settings asynchronously into the
 * radio buttons, check box and numeric field, with a flag set so those assignments do not count as
 * edits. After that, every edit restarts a short timer. When the timer fires, the settings are
 * read back from the controls and sent to the server. Whether the server uses ELM licensing
 * decides if the subvendor "web plus translator pro" option can be chosen at all.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Controls;
using RentaZo.Controls.Async;
using RentaZo.Networking.Client;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.CAL;
using RentaZo.Networking.Common.ELMAdmin;
using RentaZo.Networking.Common.Model;
using Res = RentaZo.Controls.ControlLocalizer;

namespace RentaZo.Networking.Client.CAL
{
    public class ELMCALProjectSettingsControl : UserControl
    {
        private string serverUrl;
        private bool isELM; // and not PLM, if false
        private IELMServer elmServer;

        /// <summary>
        /// Passed to the load in refreshData and cancelled when the parent form closes, so a load
        /// still running can be abandoned.
        /// </summary>
        private readonly CancellationTokenSource cancellationToken = new CancellationTokenSource();

        private IContainer components;
        private GroupBox gbLicenseValidTill;
        private NumericUpDown numLicenseValidBuffer;
        private CheckBox cbLicenseValidRevokeWhenUserDelivers;
        private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLineLicenseValid;
        private Label lblLicenseValidHours;
        private Label lblLicenseValidBuffer;
        private RadioButton rbLicenseValidUserDeadline;
        private RadioButton rbLicenseValidProjectDeadline;
        private Label lblInfoAtTheTop;
        private GroupBox gbAddingUsersToProjects;
        private RadioButton rbAddingUsersToProjectsNoLicense;
        private RadioButton rbAddingUsersToProjectsGrantLicense;
        private GroupBox gbSubvendors;
        private Label lblSubvendorsExplain;
        private RadioButton rbSubvendorsNoLic;
        private RadioButton rbSubvendorsWeb;
        private RadioButton rbSubvendorsWebTpro;

        // Saving each changed setting at once is too slow, so saving waits until changes stop for a while
        private readonly System.Windows.Forms.Timer timerSave = new System.Windows.Forms.Timer();

        // True while loaded settings are applied to the controls, so their change events do not save
        private bool applyingLoadedSettings;

        public ELMCALProjectSettingsControl()
        {
            InitializeComponent();

            // At design time the control skips localization and the timer hookup, so it never
            // saves.
            if (DesignHelper.IsDesigning())
                return;

            Res.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            // not made visible in designer
            timerSave.Tick += timerSave_Tick;
        }

        /// <summary>
        /// ParentForm is read at once, so this may only be called after the control sits on a form.
        /// The server proxy and the ELM flag are rebuilt only when the URL differs from the last
        /// call, but the settings are reloaded on every call.
        /// </summary>
        public void Initialize(string serverUrl)
        {
            ParentForm.FormClosing += (a, b) => { cancellationToken.Cancel(); };
            if (serverUrl != this.serverUrl)
            {
                this.serverUrl = serverUrl;
                elmServer = RemotingObjectFactory.GetELMServer(serverUrl);
                isELM = RemotingObjectFactory.GetServerMainConfigManager(serverUrl).GetServerConfig()
                            .LicensingType ==
                        RentaZo.Networking.Common.ServerConfig.ServerLicensingTypes.ELM;
            }

            refreshData();
        }

        /// <summary>
        /// The fetch runs off the UI thread and the callback applies it on the UI thread. Reading
        /// t.Result rethrows the error of a failed fetch, and the finally block clears the guard
        /// flag even if updateUI throws.
        /// </summary>
        private void refreshData()
        {
            AsyncHelper.ExecuteAsyncWithUIUpdate(() => elmServer.GetProjectLicensingConfiguration(),
                t =>
                {
                    applyingLoadedSettings = true;
                    try
                    {
                        updateUI(t.Result);
                    }
                    finally
                    {
                        applyingLoadedSettings = false;
                    }
                }, cancellationToken.Token);
        }

        /// <summary>
        /// Subvendor state maps to exactly one radio button. Both grants select WebTpro only
        /// outside ELM, so an ELM server storing both flags shows "Web licenses only".
        /// </summary>
        private void updateUI(ELMCALProjectSettings result)
        {
            if (result.LicenseValidTillProjectDeadline)
            {
                rbLicenseValidProjectDeadline.Checked = true;
            }
            else
            {
                rbLicenseValidUserDeadline.Checked = true;
            }

            numLicenseValidBuffer.Value = result.LicenseValidAfterLastDeadlineBuffer;

            cbLicenseValidRevokeWhenUserDelivers.Checked = result.RevokeLicenseWhenUserDeliversAll;

            if (result.AddingUsersToProjectsGrantDesktopLicense)
            {
                rbAddingUsersToProjectsGrantLicense.Checked = true;
            }
            else
            {
                rbAddingUsersToProjectsNoLicense.Checked = true;
            }

            if (!isELM && result.SubvendorsGrantWebLicense && result.SubvendorsGrantTProLicense)
            {
                rbSubvendorsWebTpro.Checked = true;
            }
            else if (result.SubvendorsGrantWebLicense)
            {
                rbSubvendorsWeb.Checked = true;
            }
            else
            {
                rbSubvendorsNoLic.Checked = true;
            }

            if (isELM)
            {
                rbSubvendorsWebTpro.Checked = false; // should not be communicated
                rbSubvendorsWebTpro.Enabled = false; // cannot enable it
            }
        }

        /// <summary>
        /// This is the inverse of updateUI: the Web grant is true for either web option, and the
        /// TPro grant is never set under ELM. For example, choosing "No licenses" sends both grants
        /// as false. The buffer is cast to int, and the designer limits it to 0 through 1000.
        /// </summary>
        private ELMCALProjectSettings getConfiguration() => new ELMCALProjectSettings
        {
            LicenseValidTillProjectDeadline = rbLicenseValidProjectDeadline.Checked,
            LicenseValidAfterLastDeadlineBuffer = (int) numLicenseValidBuffer.Value,
            RevokeLicenseWhenUserDeliversAll = cbLicenseValidRevokeWhenUserDelivers.Checked,

            AddingUsersToProjectsGrantDesktopLicense = rbAddingUsersToProjectsGrantLicense.Checked,
            SubvendorsGrantTProLicense = !isELM && rbSubvendorsWebTpro.Checked,
            SubvendorsGrantWebLicense = rbSubvendorsWebTpro.Checked || rbSubvendorsWeb.Checked
        };

        /// <summary>
        /// Each change restarts a 750 ms countdown, so a burst of edits saves once. Switching a
        /// radio button raises CheckedChanged twice, once for the old button and once for the new
        /// one, and both fold into one save.
        /// </summary>
        private void settingsChanged(object sender, EventArgs e)
        {
            if (applyingLoadedSettings)
                return;

            timerSave.Stop();
            timerSave.Interval = 750;
            timerSave.Start();
        }

        /// <summary>
        /// The settings are read from the controls when the timer fires, not when the edit
        /// happened. ParentForm owns the progress form that appears if the save takes long.
        /// </summary>
        private void timerSave_Tick(object sender, EventArgs e)
        {
            timerSave.Stop(); // Only once
            AsyncHelper.ExecuteAsyncWithDelayedProgressForm(() => elmServer.SetProjectLicensingConfiguration(getConfiguration()), ParentForm);
        }

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The token source and the timer are created by this class rather than by the
            // designer, so they are disposed here next to components.
            if (disposing)
            {
                components?.Dispose();
                cancellationToken.Dispose();
                timerSave.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Designer code - Component Designer generated code

        /// <summary>
        /// The designer wires every input control's change event to settingsChanged. The labels and
        /// layout-only controls are not wired.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbLicenseValidTill = new System.Windows.Forms.GroupBox();
            this.numLicenseValidBuffer = new System.Windows.Forms.NumericUpDown();
            this.cbLicenseValidRevokeWhenUserDelivers = new System.Windows.Forms.CheckBox();
            this.horizontalLineLicenseValid = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
            this.lblLicenseValidHours = new System.Windows.Forms.Label();
            this.lblLicenseValidBuffer = new System.Windows.Forms.Label();
            this.rbLicenseValidUserDeadline = new System.Windows.Forms.RadioButton();
            this.rbLicenseValidProjectDeadline = new System.Windows.Forms.RadioButton();
            this.lblInfoAtTheTop = new System.Windows.Forms.Label();
            this.gbAddingUsersToProjects = new System.Windows.Forms.GroupBox();
            this.rbAddingUsersToProjectsNoLicense = new System.Windows.Forms.RadioButton();
            this.rbAddingUsersToProjectsGrantLicense = new System.Windows.Forms.RadioButton();
            this.gbSubvendors = new System.Windows.Forms.GroupBox();
            this.lblSubvendorsExplain = new System.Windows.Forms.Label();
            this.rbSubvendorsNoLic = new System.Windows.Forms.RadioButton();
            this.rbSubvendorsWeb = new System.Windows.Forms.RadioButton();
            this.rbSubvendorsWebTpro = new System.Windows.Forms.RadioButton();
            this.gbLicenseValidTill.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numLicenseValidBuffer)).BeginInit();
            this.gbAddingUsersToProjects.SuspendLayout();
            this.gbSubvendors.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbLicenseValidTill
            // 
            this.gbLicenseValidTill.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbLicenseValidTill.Controls.Add(this.numLicenseValidBuffer);
            this.gbLicenseValidTill.Controls.Add(this.cbLicenseValidRevokeWhenUserDelivers);
            this.gbLicenseValidTill.Controls.Add(this.horizontalLineLicenseValid);
            this.gbLicenseValidTill.Controls.Add(this.lblLicenseValidHours);
            this.gbLicenseValidTill.Controls.Add(this.lblLicenseValidBuffer);
            this.gbLicenseValidTill.Controls.Add(this.rbLicenseValidUserDeadline);
            this.gbLicenseValidTill.Controls.Add(this.rbLicenseValidProjectDeadline);
            this.gbLicenseValidTill.Location = new System.Drawing.Point(6, 26);
            this.gbLicenseValidTill.Name = "gbLicenseValidTill";
            this.gbLicenseValidTill.Size = new System.Drawing.Size(431, 131);
            this.gbLicenseValidTill.TabIndex = 0;
            this.gbLicenseValidTill.TabStop = false;
            this.gbLicenseValidTill.Text = "License valid till";
            // 
            // numLicenseValidBuffer
            // 
            this.numLicenseValidBuffer.Location = new System.Drawing.Point(78, 65);
            this.numLicenseValidBuffer.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numLicenseValidBuffer.Name = "numLicenseValidBuffer";
            this.numLicenseValidBuffer.Size = new System.Drawing.Size(77, 20);
            this.numLicenseValidBuffer.TabIndex = 7;
            this.numLicenseValidBuffer.ValueChanged += new System.EventHandler(this.settingsChanged);
            // 
            // cbLicenseValidRevokeWhenUserDelivers
            // 
            this.cbLicenseValidRevokeWhenUserDelivers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbLicenseValidRevokeWhenUserDelivers.Location = new System.Drawing.Point(6, 94);
            this.cbLicenseValidRevokeWhenUserDelivers.Name = "cbLicenseValidRevokeWhenUserDelivers";
            this.cbLicenseValidRevokeWhenUserDelivers.Size = new System.Drawing.Size(419, 33);
            this.cbLicenseValidRevokeWhenUserDelivers.TabIndex = 6;
            this.cbLicenseValidRevokeWhenUserDelivers.Text = "Revoke license when user delivers last document in project, regardless of deadlin" +
    "e and buffer";
            this.cbLicenseValidRevokeWhenUserDelivers.UseVisualStyleBackColor = true;
            this.cbLicenseValidRevokeWhenUserDelivers.CheckedChanged += new System.EventHandler(this.settingsChanged);
            // 
            // horizontalLineLicenseValid
            // 
            this.horizontalLineLicenseValid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.horizontalLineLicenseValid.Location = new System.Drawing.Point(4, 88);
            this.horizontalLineLicenseValid.Name = "horizontalLineLicenseValid";
            this.horizontalLineLicenseValid.Size = new System.Drawing.Size(421, 2);
            this.horizontalLineLicenseValid.TabIndex = 5;
            // 
            // lblLicenseValidHours
            // 
            this.lblLicenseValidHours.Location = new System.Drawing.Point(161, 68);
            this.lblLicenseValidHours.Name = "lblLicenseValidHours";
            this.lblLicenseValidHours.Size = new System.Drawing.Size(50, 17);
            this.lblLicenseValidHours.TabIndex = 4;
            this.lblLicenseValidHours.Text = "hours";
            // 
            // lblLicenseValidBuffer
            // 
            this.lblLicenseValidBuffer.Location = new System.Drawing.Point(6, 68);
            this.lblLicenseValidBuffer.Name = "lblLicenseValidBuffer";
            this.lblLicenseValidBuffer.Size = new System.Drawing.Size(50, 17);
            this.lblLicenseValidBuffer.TabIndex = 3;
            this.lblLicenseValidBuffer.Text = "Buffer:";
            // 
            // rbLicenseValidUserDeadline
            // 
            this.rbLicenseValidUserDeadline.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbLicenseValidUserDeadline.Location = new System.Drawing.Point(6, 42);
            this.rbLicenseValidUserDeadline.Name = "rbLicenseValidUserDeadline";
            this.rbLicenseValidUserDeadline.Size = new System.Drawing.Size(419, 17);
            this.rbLicenseValidUserDeadline.TabIndex = 2;
            this.rbLicenseValidUserDeadline.TabStop = true;
            this.rbLicenseValidUserDeadline.Text = "User\'s own latest deadline in project, plus buffer";
            this.rbLicenseValidUserDeadline.UseVisualStyleBackColor = true;
            this.rbLicenseValidUserDeadline.CheckedChanged += new System.EventHandler(this.settingsChanged);
            // 
            // rbLicenseValidProjectDeadline
            // 
            this.rbLicenseValidProjectDeadline.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbLicenseValidProjectDeadline.Location = new System.Drawing.Point(6, 19);
            this.rbLicenseValidProjectDeadline.Name = "rbLicenseValidProjectDeadline";
            this.rbLicenseValidProjectDeadline.Size = new System.Drawing.Size(419, 17);
            this.rbLicenseValidProjectDeadline.TabIndex = 0;
            this.rbLicenseValidProjectDeadline.TabStop = true;
            this.rbLicenseValidProjectDeadline.Text = "The latest deadline in the project overall, plus buffer";
            this.rbLicenseValidProjectDeadline.UseVisualStyleBackColor = true;
            this.rbLicenseValidProjectDeadline.CheckedChanged += new System.EventHandler(this.settingsChanged);
            // 
            // lblInfoAtTheTop
            // 
            this.lblInfoAtTheTop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInfoAtTheTop.Location = new System.Drawing.Point(3, 5);
            this.lblInfoAtTheTop.Name = "lblInfoAtTheTop";
            this.lblInfoAtTheTop.Size = new System.Drawing.Size(434, 23);
            this.lblInfoAtTheTop.TabIndex = 1;
            this.lblInfoAtTheTop.Text = "These options define how rentaZo grants licenses to participants in online projects" +
    "";
            // 
            // gbAddingUsersToProjects
            // 
            this.gbAddingUsersToProjects.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbAddingUsersToProjects.Controls.Add(this.rbAddingUsersToProjectsNoLicense);
            this.gbAddingUsersToProjects.Controls.Add(this.rbAddingUsersToProjectsGrantLicense);
            this.gbAddingUsersToProjects.Location = new System.Drawing.Point(6, 163);
            this.gbAddingUsersToProjects.Name = "gbAddingUsersToProjects";
            this.gbAddingUsersToProjects.Size = new System.Drawing.Size(431, 86);
            this.gbAddingUsersToProjects.TabIndex = 16;
            this.gbAddingUsersToProjects.TabStop = false;
            this.gbAddingUsersToProjects.Text = "Adding users to projects";
            // 
            // rbAddingUsersToProjectsNoLicense
            // 
            this.rbAddingUsersToProjectsNoLicense.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbAddingUsersToProjectsNoLicense.Location = new System.Drawing.Point(9, 58);
            this.rbAddingUsersToProjectsNoLicense.Name = "rbAddingUsersToProjectsNoLicense";
            this.rbAddingUsersToProjectsNoLicense.Size = new System.Drawing.Size(416, 17);
            this.rbAddingUsersToProjectsNoLicense.TabIndex = 1;
            this.rbAddingUsersToProjectsNoLicense.TabStop = true;
            this.rbAddingUsersToProjectsNoLicense.Text = "Do not grant a license automatically to newly added project users";
            this.rbAddingUsersToProjectsNoLicense.UseVisualStyleBackColor = true;
            this.rbAddingUsersToProjectsNoLicense.CheckedChanged += new System.EventHandler(this.settingsChanged);
            // 
            // rbAddingUsersToProjectsGrantLicense
            // 
            this.rbAddingUsersToProjectsGrantLicense.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbAddingUsersToProjectsGrantLicense.Location = new System.Drawing.Point(9, 19);
            this.rbAddingUsersToProjectsGrantLicense.Name = "rbAddingUsersToProjectsGrantLicense";
            this.rbAddingUsersToProjectsGrantLicense.Size = new System.Drawing.Size(416, 33);
            this.rbAddingUsersToProjectsGrantLicense.TabIndex = 0;
            this.rbAddingUsersToProjectsGrantLicense.TabStop = true;
            this.rbAddingUsersToProjectsGrantLicense.Text = "When adding a new user to a project, automatically check \"Desktop (translator pro" +
    ") license\"";
            this.rbAddingUsersToProjectsGrantLicense.UseVisualStyleBackColor = true;
            this.rbAddingUsersToProjectsGrantLicense.CheckedChanged += new System.EventHandler(this.settingsChanged);
            // 
            // gbSubvendors
            // 
            this.gbSubvendors.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbSubvendors.Controls.Add(this.lblSubvendorsExplain);
            this.gbSubvendors.Controls.Add(this.rbSubvendorsNoLic);
            this.gbSubvendors.Controls.Add(this.rbSubvendorsWeb);
            this.gbSubvendors.Controls.Add(this.rbSubvendorsWebTpro);
            this.gbSubvendors.Location = new System.Drawing.Point(6, 255);
            this.gbSubvendors.Name = "gbSubvendors";
            this.gbSubvendors.Size = new System.Drawing.Size(431, 103);
            this.gbSubvendors.TabIndex = 17;
            this.gbSubvendors.TabStop = false;
            this.gbSubvendors.Text = "Subvendors";
            // 
            // lblSubvendorsExplain
            // 
            this.lblSubvendorsExplain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSubvendorsExplain.Location = new System.Drawing.Point(6, 16);
            this.lblSubvendorsExplain.Name = "lblSubvendorsExplain";
            this.lblSubvendorsExplain.Size = new System.Drawing.Size(419, 17);
            this.lblSubvendorsExplain.TabIndex = 18;
            this.lblSubvendorsExplain.Text = "By default, subvendors in a project are entitled to...";
            // 
            // rbSubvendorsNoLic
            // 
            this.rbSubvendorsNoLic.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbSubvendorsNoLic.Location = new System.Drawing.Point(9, 80);
            this.rbSubvendorsNoLic.Name = "rbSubvendorsNoLic";
            this.rbSubvendorsNoLic.Size = new System.Drawing.Size(416, 17);
            this.rbSubvendorsNoLic.TabIndex = 2;
            this.rbSubvendorsNoLic.TabStop = true;
            this.rbSubvendorsNoLic.Text = "No licenses";
            this.rbSubvendorsNoLic.UseVisualStyleBackColor = true;
            this.rbSubvendorsNoLic.CheckedChanged += new System.EventHandler(this.settingsChanged);
            // 
            // rbSubvendorsWeb
            // 
            this.rbSubvendorsWeb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbSubvendorsWeb.Location = new System.Drawing.Point(9, 58);
            this.rbSubvendorsWeb.Name = "rbSubvendorsWeb";
            this.rbSubvendorsWeb.Size = new System.Drawing.Size(416, 17);
            this.rbSubvendorsWeb.TabIndex = 1;
            this.rbSubvendorsWeb.TabStop = true;
            this.rbSubvendorsWeb.Text = "Web licenses only";
            this.rbSubvendorsWeb.UseVisualStyleBackColor = true;
            this.rbSubvendorsWeb.CheckedChanged += new System.EventHandler(this.settingsChanged);
            // 
            // rbSubvendorsWebTpro
            // 
            this.rbSubvendorsWebTpro.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbSubvendorsWebTpro.Location = new System.Drawing.Point(9, 35);
            this.rbSubvendorsWebTpro.Name = "rbSubvendorsWebTpro";
            this.rbSubvendorsWebTpro.Size = new System.Drawing.Size(416, 17);
            this.rbSubvendorsWebTpro.TabIndex = 0;
            this.rbSubvendorsWebTpro.TabStop = true;
            this.rbSubvendorsWebTpro.Text = "Web licenses as well as translator pro licenses";
            this.rbSubvendorsWebTpro.UseVisualStyleBackColor = true;
            this.rbSubvendorsWebTpro.CheckedChanged += new System.EventHandler(this.settingsChanged);
            // 
            // ELMCALProjectSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbSubvendors);
            this.Controls.Add(this.gbAddingUsersToProjects);
            this.Controls.Add(this.lblInfoAtTheTop);
            this.Controls.Add(this.gbLicenseValidTill);
            this.Name = "ELMCALProjectSettingsControl";
            this.Size = new System.Drawing.Size(440, 362);
            this.gbLicenseValidTill.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numLicenseValidBuffer)).EndInit();
            this.gbAddingUsersToProjects.ResumeLayout(false);
            this.gbSubvendors.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
