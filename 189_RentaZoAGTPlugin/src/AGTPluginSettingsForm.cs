/*
 * Lets the user enter an API key and verify it against the service, then builds a new settings
 * object from that key and from whatever the verification returned. The constructor fills the form
 * from the settings passed in and shows a notice panel if the formality or TB-hit preference
 * fields hold a value. SetState is the one place that derives which controls are enabled and what
 * the status label says from a UiState. Verify clears the earlier results, authenticates on a pool
 * thread and ends in KeyCorrect, KeyRejected or UnexpectedError, while editing the key returns the
 * form to Base. After OK, the caller reads GetSettingsIfChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;
using RentaZo.AGTPlugin.Settings;
using RentaZo.AGTPlugin.Logic;
using RentaZo.AGTPlugin.ApiClient;
using Bridarix.Utils;
using RentaZo.AGTPlugin.ApiEntities;
using Microsoft.Extensions.DependencyInjection;
using System.Net.Http;

namespace RentaZo.AGTPlugin
{
    public class AGTPluginSettingsForm : Form
    {
        /// <summary>
        /// The host supplies this to open a help topic, and the form passes helpFileName to it.
        /// </summary>
        public delegate void ShowHelpDelegate(string topicId);

        private const string helpFileName = "pre-translate-with-agt.html";
        /// <summary>
        /// btnHelp starts disabled and only a non-null assignment to ShowHelp enables it, so
        /// btnHelp_Click can call this without a null check.
        /// </summary>
        private ShowHelpDelegate showHelp = null;

        /// <summary>
        /// This is resolved in the constructor through DependencyContainer, so the container must
        /// already be built or its ServiceProvider getter throws.
        /// </summary>
        private readonly IHttpClientFactory httpClientFactory;

        /// <summary>
        /// The form only reads these settings; GetSettingsIfChanged falls back to their values
        /// wherever no successful verification has supplied new ones.
        /// </summary>
        private readonly AGTPluginSettings origSettings;
        /// <summary>
        /// This is null before any verification and is reset to null when one starts, so a failed
        /// verification leaves GetSettingsIfChanged using the stored language list.
        /// </summary>
        private List<string> retrievedLangs;
        /// <summary>
        /// This follows the same rule as retrievedLangs: it is set only by a successful
        /// authentication and is otherwise null.
        /// </summary>
        private SettingRegion retrievedRegion = null;

        private enum UiState
        {
            Base,
            Verifying,
            KeyCorrect,
            KeyRejected,
            UnexpectedError
        }

        private const string StrStatusVerifying = "Verifying...";
        private const string StrStatusSuccess = "Key is correct";
        private const string StrStatusWrong = "Key rejected";
        private const string StrStatusError = "Unexpected error";

        public AGTPluginSettingsForm(AGTPluginSettings settings)
        {
            InitializeComponent();
            this.httpClientFactory = DependencyContainer.Instance.ServiceProvider.GetRequiredService<IHttpClientFactory>();
            this.origSettings = settings;

            // InitializeComponent has already wired TextChanged, so setting Text here runs
            // SetState(Base) once before the constructor's own call.
            if (this.origSettings.SecureSettings.ApiKey != null)
            {
                txtApiKey.Text = this.origSettings.SecureSettings.ApiKey;
            }

            // Either optional field having a value shows the warning panel, which
            // InitializeComponent hides by default.
            var movedSettingsFromV11_5 = this.origSettings.GeneralSettings.Formality.HasValue || this.origSettings.GeneralSettings.PreferTBHits.HasValue;
            if (movedSettingsFromV11_5)
            {
                this.pnRelocatedSettingsWarningPanel.Visible = true;
                this.pbRelocatedSettingsWarningInfoIcon.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.AGTPlugin.info_icon.png"));
            }
            
            // onLoad is true so that a stored region name can be shown before any verification.
            SetState(UiState.Base, true);
        }

        private void SetState(UiState state, bool onLoad = false)
        {
            this.txtApiKey.Enabled = state != UiState.Verifying;
            // OK needs a language list, either freshly retrieved or stored; with an empty stored
            // list, OK stays disabled until a verification succeeds.
            this.btnOK.Enabled = state != UiState.Verifying && (this.retrievedLangs != null || this.origSettings.GeneralSettings.SupportedLangCodes.Count > 0);
            this.pbVerify.Visible = state == UiState.Verifying;
            this.btnTest.Enabled = state != UiState.Verifying && this.txtApiKey.Text.Trim() != "";

            // A freshly retrieved region name takes precedence over the stored one.
            var displayName = this.retrievedRegion?.DisplayName ?? this.origSettings.GeneralSettings.RegionDisplayName;
            // The region label shows only after a successful verification, or at load if a stored
            // name exists, so typing in the key box hides it.
            this.lblCurrentRegion.Visible = (state == UiState.Base && onLoad && !string.IsNullOrWhiteSpace(displayName)) || state == UiState.KeyCorrect;
            this.lblCurrentRegion.Text = string.IsNullOrWhiteSpace(displayName) ? string.Empty : "Region: " + displayName;

            // Base resets only the colour and leaves the previous text, because the label is
            // hidden at the end of this method.
            if (state == UiState.Base)
            {
                this.lblStatus.ForeColor = SystemColors.ControlText;
            }
            else if (state == UiState.Verifying)
            {
                this.lblStatus.Text = StrStatusVerifying;
                this.lblStatus.ForeColor = Color.Blue;
            }
            else if (state == UiState.KeyCorrect)
            {
                this.lblStatus.Text = StrStatusSuccess;
                this.lblStatus.ForeColor = Color.Green;
            }
            else if (state == UiState.KeyRejected)
            {
                this.lblStatus.Text = StrStatusWrong;
                this.lblStatus.ForeColor = Color.Red;
            }
            else if (state == UiState.UnexpectedError)
            {
                this.lblStatus.Text = StrStatusError;
                this.lblStatus.ForeColor = Color.Red;
                this.btnTest.Enabled = this.txtApiKey.Text.Trim() != "";
            }

            this.lblStatus.Visible = state != UiState.Base;
        }

        public ShowHelpDelegate ShowHelp
        {
            set
            {
                // Assigning null later does not disable btnHelp again once it is enabled.
                showHelp = value;
                if (showHelp != null)
                {
                    this.btnHelp.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Always builds a new object and never compares it with origSettings. Fields not copied
        /// here (PreferTBHits, Formality, TextType) keep the defaults of a new AGTGeneralSettings.
        /// </summary>
        public AGTPluginSettings GetSettingsIfChanged()
        {
            var newApiKey = this.txtApiKey.Text.Trim();

            var newSettings = new AGTPluginSettings();
            newSettings.GeneralSettings.CustomServiceUrl = origSettings.GeneralSettings.CustomServiceUrl;
            newSettings.GeneralSettings.Method = origSettings.GeneralSettings.Method;
            newSettings.SecureSettings.ApiKey = newApiKey;
            
            // A new list means the result shares no list with origSettings or with retrievedLangs.
            newSettings.GeneralSettings.SupportedLangCodes = new List<string>();
            if (this.retrievedLangs != null)
            {
                newSettings.GeneralSettings.SupportedLangCodes.AddRange(this.retrievedLangs);
            }
            else
            {
                newSettings.GeneralSettings.SupportedLangCodes.AddRange(origSettings.GeneralSettings.SupportedLangCodes);
            }

            // All three region fields come from the same source, so the URL, display name and id
            // stay consistent with each other.
            if (this.retrievedRegion != null)
            {
                newSettings.GeneralSettings.RegionServiceUrl = this.retrievedRegion.Url;
                newSettings.GeneralSettings.RegionDisplayName = this.retrievedRegion.DisplayName;
                newSettings.GeneralSettings.RegionId = this.retrievedRegion.Id;
            }
            else
            {
                newSettings.GeneralSettings.RegionServiceUrl = origSettings.GeneralSettings.RegionServiceUrl;
                newSettings.GeneralSettings.RegionDisplayName = this.origSettings.GeneralSettings.RegionDisplayName;
                newSettings.GeneralSettings.RegionId = this.origSettings.GeneralSettings.RegionId;
            }

            return newSettings;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The designer gives btnCancel a DialogResult but not btnOK, so this handler sets it,
            // which closes a modally shown form.
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            showHelp(helpFileName);
        }

        private async void btnTest_Click(object sender, EventArgs e)
        {
            var apiKey = txtApiKey.Text.Trim();
            // The client uses the stored custom and region URLs, not a region retrieved by an
            // earlier verification.
            var apiClient = new AGTApiClient(this.httpClientFactory, origSettings.GeneralSettings.CustomServiceUrl,
                origSettings.GeneralSettings.RegionServiceUrl, apiKey);
            this.retrievedLangs = null;
            this.retrievedRegion = null;
            SetState(UiState.Verifying);
            try
            {
                // Task.Run keeps the call off the UI thread, and the await resumes on the UI
                // thread, so the SetState calls after it touch the controls from the right thread.
                var authResult = await Task.Run(async () => { return await apiClient.Authenticate(); });
                this.retrievedLangs = authResult.Languages;
                this.retrievedRegion = authResult.CurrentRegion;
                // The form may have been closed while awaiting; the results are stored either way,
                // but the disposed controls are left alone.
                if (this.IsDisposed || this.Disposing)
                {
                    return;
                }

                SetState(UiState.KeyCorrect);
            }
            catch (UnauthorizedException ex)
            {
                if (!this.IsDisposed && !this.Disposing)
                {
                    SetState(UiState.KeyRejected);
                }
                // The failure is logged even if the form is already gone.
                Log.WriteError("AGT plugin could not authenticate", ex);
            }
            catch (Exception ex)
            {
                if (!this.IsDisposed && !this.Disposing)
                {
                    SetState(UiState.UnexpectedError);
                }
                Log.WriteError("An error occurred in AGT plugin", ex);
            }
        }

        private void txtApiKey_TextChanged(object sender, EventArgs e)
        {
            // Editing the key resets only the status display; languages and region retrieved
            // earlier are kept, so OK stays enabled.
            SetState(UiState.Base);
        }

        private void llRelocatedSettingsWarningLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the settings documentation page with the system's default handler.
            Process.Start("https://docs.vendor.example/current/en/Workspace/agt-plugin-settings.html");            
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The warning panel and the key group box sit in a top-down flow panel, so the group box
        /// moves down only while the warning is visible.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblApiKey = new System.Windows.Forms.Label();
            this.lblCurrentRegion = new System.Windows.Forms.Label();
            this.txtApiKey = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnTest = new System.Windows.Forms.Button();
            this.gbApiKey = new System.Windows.Forms.GroupBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.pbVerify = new System.Windows.Forms.ProgressBar();
            this.pnRelocatedSettingsWarningPanel = new System.Windows.Forms.Panel();
            this.pbRelocatedSettingsWarningInfoIcon = new System.Windows.Forms.PictureBox();
            this.llRelocatedSettingsWarningLink = new System.Windows.Forms.LinkLabel();
            this.flpRelocatedSettingsWarningLinkPanelLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.flpApiKeyStatuses = new System.Windows.Forms.FlowLayoutPanel();
            this.flpRelocatedSettingsWarningLinkPanelLayout.SuspendLayout();
            this.flpApiKeyStatuses.SuspendLayout();
            this.gbApiKey.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblApiKey
            // 
            this.lblApiKey.Location = new System.Drawing.Point(16, 39);
            this.lblApiKey.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblApiKey.Name = "lblApiKey";
            this.lblApiKey.Size = new System.Drawing.Size(216, 39);
            this.lblApiKey.TabIndex = 0;
            this.lblApiKey.Text = "&API key";
            // 
            // txtApiKey
            // 
            this.txtApiKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtApiKey.Location = new System.Drawing.Point(232, 31);
            this.txtApiKey.Margin = new System.Windows.Forms.Padding(6);
            this.txtApiKey.Name = "txtApiKey";
            this.txtApiKey.PasswordChar = '*';
            this.txtApiKey.Size = new System.Drawing.Size(540, 31);
            this.txtApiKey.TabIndex = 1;
            this.txtApiKey.TextChanged += new System.EventHandler(this.txtApiKey_TextChanged);
            // 
            // lblCurrentRegion
            // 
            this.lblCurrentRegion.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblCurrentRegion.Name = "lblCurrentRegion";
            this.lblCurrentRegion.Size = new System.Drawing.Size(544, 34);
            this.lblCurrentRegion.Text = "Region";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(488, 355);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(150, 44);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Enabled = false;
            this.btnOK.Location = new System.Drawing.Point(326, 355);
            this.btnOK.Margin = new System.Windows.Forms.Padding(6);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(150, 44);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Enabled = false;
            this.btnHelp.Location = new System.Drawing.Point(650, 355);
            this.btnHelp.Margin = new System.Windows.Forms.Padding(6);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(152, 44);
            this.btnHelp.TabIndex = 3;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnTest
            // 
            this.btnTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTest.Location = new System.Drawing.Point(456, 160);
            this.btnTest.Margin = new System.Windows.Forms.Padding(6);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(320, 44);
            this.btnTest.TabIndex = 3;
            this.btnTest.Text = "&Verify API key";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // gbApiKey
            // 
            this.gbApiKey.Controls.Add(this.pbVerify);
            this.gbApiKey.Controls.Add(this.txtApiKey);
            this.gbApiKey.Controls.Add(this.btnTest);
            this.gbApiKey.Controls.Add(this.lblApiKey);
            this.gbApiKey.Controls.Add(this.flpApiKeyStatuses);
            this.gbApiKey.Location = new System.Drawing.Point(16, 16);
            this.gbApiKey.Margin = new System.Windows.Forms.Padding(6);
            this.gbApiKey.Name = "gbApiKey";
            this.gbApiKey.Padding = new System.Windows.Forms.Padding(6);
            this.gbApiKey.Size = new System.Drawing.Size(800, 210);
            this.gbApiKey.TabIndex = 0;
            this.gbApiKey.TabStop = false;
            this.gbApiKey.Text = "Authorization";
            // 
            // lblStatus
            // 
            this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.lblStatus.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(544, 34);
            this.lblStatus.TabIndex = 5;
            this.lblStatus.Text = "Click button to verify key";
            // 
            // flpApiKeyStatuses
            // 
            this.flpApiKeyStatuses.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flpApiKeyStatuses.Name = "flpApiKeyStatuses";
            this.flpApiKeyStatuses.Size = new System.Drawing.Size(550, 70);
            this.flpApiKeyStatuses.Location = new System.Drawing.Point(232, 75);
            this.flpApiKeyStatuses.AutoScroll = false;
            this.flpApiKeyStatuses.WrapContents = false;
            this.flpApiKeyStatuses.Controls.Add(this.lblStatus);
            this.flpApiKeyStatuses.Controls.Add(this.lblCurrentRegion);
            // 
            // pbVerify
            // 
            this.pbVerify.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.pbVerify.Location = new System.Drawing.Point(232, 102);
            this.pbVerify.Margin = new System.Windows.Forms.Padding(6);
            this.pbVerify.MarqueeAnimationSpeed = 300;
            this.pbVerify.Name = "pbVerify";
            this.pbVerify.Size = new System.Drawing.Size(544, 16);
            this.pbVerify.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.pbVerify.TabIndex = 4;
            this.pbVerify.Visible = false;

            this.flpRelocatedSettingsWarningLinkPanelLayout.Name = "flpRelocatedSettingsWarningLinkPanelLayout";
            this.flpRelocatedSettingsWarningLinkPanelLayout.Size = new System.Drawing.Size(822, 350);
            this.flpRelocatedSettingsWarningLinkPanelLayout.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            
            this.flpRelocatedSettingsWarningLinkPanelLayout.Controls.Add(this.pnRelocatedSettingsWarningPanel);
            this.flpRelocatedSettingsWarningLinkPanelLayout.Controls.Add(this.gbApiKey);

            this.llRelocatedSettingsWarningLink.Text = "Starting from rentaZo 11.5, rentaZo AGT settings are moved to a new location. You can find them under 'Translate with AGT'. Make sure they're correctly applied during translation.";
            this.llRelocatedSettingsWarningLink.Name = "llRelocatedSettingsWarningLink";
            this.llRelocatedSettingsWarningLink.LinkArea = new LinkArea(120, 55);
            this.llRelocatedSettingsWarningLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llRelocatedSettingsWarningLink_LinkClicked);
            this.llRelocatedSettingsWarningLink.Location = new System.Drawing.Point(60, 5);
            this.llRelocatedSettingsWarningLink.Size = new System.Drawing.Size(750, 98);
            this.llRelocatedSettingsWarningLink.Font = new System.Drawing.Font("Segoe UI Semibold", 8F, FontStyle.Regular);

            this.pbRelocatedSettingsWarningInfoIcon.Location = new System.Drawing.Point(20, 35);
            this.pbRelocatedSettingsWarningInfoIcon.Size = new System.Drawing.Size(30, 50);

            this.pnRelocatedSettingsWarningPanel.Visible = false;
            this.pnRelocatedSettingsWarningPanel.BackColor = Color.LightGray;
            this.pnRelocatedSettingsWarningPanel.Controls.Add(this.pbRelocatedSettingsWarningInfoIcon);
            this.pnRelocatedSettingsWarningPanel.Controls.Add(this.llRelocatedSettingsWarningLink);
            this.pnRelocatedSettingsWarningPanel.Size = new System.Drawing.Size(822, 90);
            // 
            // AGTPluginSettingsForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(822, 419);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.flpRelocatedSettingsWarningLinkPanelLayout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AGTPluginSettingsForm";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "AGT plugin settings";
            this.flpRelocatedSettingsWarningLinkPanelLayout.ResumeLayout(false);
            this.flpRelocatedSettingsWarningLinkPanelLayout.PerformLayout();
            this.flpApiKeyStatuses.ResumeLayout(false);
            this.flpApiKeyStatuses.PerformLayout();
            this.gbApiKey.ResumeLayout(false);
            this.gbApiKey.PerformLayout();
            this.ResumeLayout(false);

        }

        private Label lblApiKey;
        private TextBox txtApiKey;
        private Label lblCurrentRegion;
        private FlowLayoutPanel flpApiKeyStatuses;
        private Button btnCancel;
        private Button btnOK;
        private Button btnHelp;
        private Button btnTest;
        private System.ComponentModel.IContainer components;
        private GroupBox gbApiKey;
        private ProgressBar pbVerify;
        private Label lblStatus;
        private Panel pnRelocatedSettingsWarningPanel;
        private PictureBox pbRelocatedSettingsWarningInfoIcon;
        private LinkLabel llRelocatedSettingsWarningLink;
        private FlowLayoutPanel flpRelocatedSettingsWarningLinkPanelLayout;

    }
}
