namespace RentaZo.SymeTia
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    partial class MiteRenSettingsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private Panel panelFooter;
        private Panel panelFooterDivider;
        private Panel panelFooterActions;
        private Panel panelContent;

        private Label lblAuthenticationSection;
        private Label lblCredential;
        private Label lblCredentialRequired;
        private ValidatedInputPanel pnlCredential;
        private Label label_username;
        private ValidatedInputPanel pnlUsername;
        private Label lblAuthStatus;
        private RoundedButton btnCheckApiKey;
        private ProgressBar progressBar;
        private Panel panelAuthSeparator;

        private Label lblResourcesSection;
        private Label lblProjectId;
        private BorderedInputPanel pnlProjectId;
        private TextBox txtProjectId;
        private LinkLabel lnkWorkspaceHelp;
        private Label lblTagsFormatting;
        private BorderedInputPanel pnlFormatting;
        private ComboBox cbFormattingTags;
        private Label lblSupportedLanguages;
        private BorderedInputPanel pnlLanguages;
        private TextBox txtSupportedLanguages;
        private RoundedButton btnOK;
        private RoundedButton btnCancel;
        private RoundedButton btnHelp;
        private ToolTip toolTip1;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelFooter = new System.Windows.Forms.Panel();
            this.panelFooterActions = new System.Windows.Forms.Panel();
            this.btnHelp = new RentaZo.SymeTia.RoundedButton();
            this.btnCancel = new RentaZo.SymeTia.RoundedButton();
            this.btnOK = new RentaZo.SymeTia.RoundedButton();
            this.panelFooterDivider = new System.Windows.Forms.Panel();
            this.panelContent = new System.Windows.Forms.Panel();
            this.lblAuthenticationSection = new System.Windows.Forms.Label();
            this.lblCredential = new System.Windows.Forms.Label();
            this.lblCredentialRequired = new System.Windows.Forms.Label();
            this.pnlCredential = new RentaZo.SymeTia.ValidatedInputPanel();
            this.label_username = new System.Windows.Forms.Label();
            this.pnlUsername = new RentaZo.SymeTia.ValidatedInputPanel();
            this.lblAuthStatus = new System.Windows.Forms.Label();
            this.btnCheckApiKey = new RentaZo.SymeTia.RoundedButton();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.panelAuthSeparator = new System.Windows.Forms.Panel();
            this.lblResourcesSection = new System.Windows.Forms.Label();
            this.lblProjectId = new System.Windows.Forms.Label();
            this.pnlProjectId = new RentaZo.SymeTia.BorderedInputPanel();
            this.txtProjectId = new System.Windows.Forms.TextBox();
            this.lnkWorkspaceHelp = new System.Windows.Forms.LinkLabel();
            this.lblTagsFormatting = new System.Windows.Forms.Label();
            this.pnlFormatting = new RentaZo.SymeTia.BorderedInputPanel();
            this.cbFormattingTags = new System.Windows.Forms.ComboBox();
            this.lblSupportedLanguages = new System.Windows.Forms.Label();
            this.pnlLanguages = new RentaZo.SymeTia.BorderedInputPanel();
            this.txtSupportedLanguages = new System.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panelFooter.SuspendLayout();
            this.panelFooterActions.SuspendLayout();
            this.panelContent.SuspendLayout();
            this.pnlProjectId.SuspendLayout();
            this.pnlFormatting.SuspendLayout();
            this.pnlLanguages.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelFooter
            // 
            this.panelFooter.BackColor = System.Drawing.Color.FromArgb(247, 248, 252);
            this.panelFooter.Controls.Add(this.panelFooterActions);
            this.panelFooter.Controls.Add(this.panelFooterDivider);
            this.panelFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelFooter.Location = new System.Drawing.Point(0, 774);
            this.panelFooter.Margin = new System.Windows.Forms.Padding(4);
            this.panelFooter.Name = "panelFooter";
            this.panelFooter.Size = new System.Drawing.Size(728, 90);
            this.panelFooter.TabIndex = 1;
            // 
            // panelFooterActions
            // 
            this.panelFooterActions.Controls.Add(this.btnHelp);
            this.panelFooterActions.Controls.Add(this.btnCancel);
            this.panelFooterActions.Controls.Add(this.btnOK);
            this.panelFooterActions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFooterActions.Location = new System.Drawing.Point(0, 1);
            this.panelFooterActions.Margin = new System.Windows.Forms.Padding(4);
            this.panelFooterActions.Name = "panelFooterActions";
            this.panelFooterActions.Size = new System.Drawing.Size(728, 89);
            this.panelFooterActions.TabIndex = 1;
            this.panelFooterActions.Resize += new System.EventHandler(this.panelFooterActions_Resize);
            // 
            // btnHelp
            // 
            this.btnHelp.Appearance = RentaZo.SymeTia.RoundedButtonAppearance.Secondary;
            this.btnHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnHelp.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.btnHelp.Location = new System.Drawing.Point(634, 25);
            this.btnHelp.Margin = new System.Windows.Forms.Padding(0);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(95, 40);
            this.btnHelp.TabIndex = 2;
            this.btnHelp.Text = "Help";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            this.btnHelp.MouseMove += new System.Windows.Forms.MouseEventHandler(this.btnHelp_MouseMove);
            // 
            // btnCancel
            // 
            this.btnCancel.Appearance = RentaZo.SymeTia.RoundedButtonAppearance.Secondary;
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.btnCancel.Location = new System.Drawing.Point(529, 25);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(95, 40);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Appearance = RentaZo.SymeTia.RoundedButtonAppearance.Primary;
            this.btnOK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.btnOK.Location = new System.Drawing.Point(424, 25);
            this.btnOK.Margin = new System.Windows.Forms.Padding(0);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(95, 40);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "Okay";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnOK.MouseMove += new System.Windows.Forms.MouseEventHandler(this.btnOK_MouseMove);
            // 
            // panelFooterDivider
            // 
            this.panelFooterDivider.BackColor = System.Drawing.Color.FromArgb(200, 201, 206);
            this.panelFooterDivider.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelFooterDivider.Location = new System.Drawing.Point(0, 0);
            this.panelFooterDivider.Margin = new System.Windows.Forms.Padding(4);
            this.panelFooterDivider.Name = "panelFooterDivider";
            this.panelFooterDivider.Size = new System.Drawing.Size(728, 1);
            this.panelFooterDivider.TabIndex = 0;
            // 
            // panelContent
            // 
            this.panelContent.AutoScroll = true;
            this.panelContent.AutoScrollMargin = new System.Drawing.Size(0, 40);
            this.panelContent.BackColor = System.Drawing.Color.FromArgb(247, 248, 252);
            this.panelContent.Controls.Add(this.lblAuthenticationSection);
            this.panelContent.Controls.Add(this.lblCredential);
            this.panelContent.Controls.Add(this.lblCredentialRequired);
            this.panelContent.Controls.Add(this.pnlCredential);
            this.panelContent.Controls.Add(this.label_username);
            this.panelContent.Controls.Add(this.pnlUsername);
            this.panelContent.Controls.Add(this.lblAuthStatus);
            this.panelContent.Controls.Add(this.btnCheckApiKey);
            this.panelContent.Controls.Add(this.progressBar);
            this.panelContent.Controls.Add(this.panelAuthSeparator);
            this.panelContent.Controls.Add(this.lblResourcesSection);
            this.panelContent.Controls.Add(this.lblProjectId);
            this.panelContent.Controls.Add(this.pnlProjectId);
            this.panelContent.Controls.Add(this.lnkWorkspaceHelp);
            this.panelContent.Controls.Add(this.lblTagsFormatting);
            this.panelContent.Controls.Add(this.pnlFormatting);
            this.panelContent.Controls.Add(this.lblSupportedLanguages);
            this.panelContent.Controls.Add(this.pnlLanguages);
            this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContent.Location = new System.Drawing.Point(0, 0);
            this.panelContent.Margin = new System.Windows.Forms.Padding(4);
            this.panelContent.Name = "panelContent";
            this.panelContent.Padding = new System.Windows.Forms.Padding(30);
            this.panelContent.Size = new System.Drawing.Size(728, 774);
            this.panelContent.TabIndex = 2;
            // 
            // lblAuthenticationSection
            // 
            this.lblAuthenticationSection.AutoSize = true;
            this.lblAuthenticationSection.Location = new System.Drawing.Point(30, 30);
            this.lblAuthenticationSection.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAuthenticationSection.Name = "lblAuthenticationSection";
            this.lblAuthenticationSection.Size = new System.Drawing.Size(106, 20);
            this.lblAuthenticationSection.TabIndex = 0;
            this.lblAuthenticationSection.Text = "Authentication";
            // 
            // lblCredential
            // 
            this.lblCredential.AutoSize = true;
            this.lblCredential.Location = new System.Drawing.Point(30, 75);
            this.lblCredential.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblCredential.Name = "lblCredential";
            this.lblCredential.Size = new System.Drawing.Size(57, 20);
            this.lblCredential.TabIndex = 1;
            this.lblCredential.Text = "API key";
            // 
            // lblCredentialRequired
            // 
            this.lblCredentialRequired.AutoSize = true;
            this.lblCredentialRequired.ForeColor = System.Drawing.Color.FromArgb(211, 47, 47);
            this.lblCredentialRequired.Location = new System.Drawing.Point(98, 75);
            this.lblCredentialRequired.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblCredentialRequired.Name = "lblCredentialRequired";
            this.lblCredentialRequired.Size = new System.Drawing.Size(15, 20);
            this.lblCredentialRequired.TabIndex = 2;
            this.lblCredentialRequired.Text = "*";
            // 
            // pnlCredential
            // 
            this.pnlCredential.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlCredential.BackColor = System.Drawing.Color.Transparent;
            this.pnlCredential.Location = new System.Drawing.Point(30, 114);
            this.pnlCredential.Margin = new System.Windows.Forms.Padding(4);
            this.pnlCredential.Name = "pnlCredential";
            this.pnlCredential.Padding = new System.Windows.Forms.Padding(1);
            this.pnlCredential.PasswordChar = '\0';
            this.pnlCredential.Size = new System.Drawing.Size(668, 52);
            this.pnlCredential.TabIndex = 3;
            this.pnlCredential.ValidationState = RentaZo.SymeTia.ValidationVisualState.Neutral;
            this.pnlCredential.ValueChanged += new System.EventHandler(this.tbCredential_TextChanged);
            // 
            // label_username
            // 
            this.label_username.AutoSize = true;
            this.label_username.Location = new System.Drawing.Point(30, 176);
            this.label_username.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label_username.Name = "label_username";
            this.label_username.Size = new System.Drawing.Size(135, 20);
            this.label_username.TabIndex = 4;
            this.label_username.Text = "Talrelor username";
            // 
            // pnlUsername
            // 
            this.pnlUsername.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlUsername.BackColor = System.Drawing.Color.Transparent;
            this.pnlUsername.Location = new System.Drawing.Point(30, 212);
            this.pnlUsername.Margin = new System.Windows.Forms.Padding(4);
            this.pnlUsername.Name = "pnlUsername";
            this.pnlUsername.Padding = new System.Windows.Forms.Padding(1);
            this.pnlUsername.PasswordChar = '\0';
            this.pnlUsername.Size = new System.Drawing.Size(668, 52);
            this.pnlUsername.TabIndex = 5;
            this.pnlUsername.ValidationState = RentaZo.SymeTia.ValidationVisualState.Neutral;
            this.pnlUsername.ValueChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // lblAuthStatus
            // 
            this.lblAuthStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAuthStatus.Location = new System.Drawing.Point(30, 274);
            this.lblAuthStatus.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAuthStatus.Name = "lblAuthStatus";
            this.lblAuthStatus.Size = new System.Drawing.Size(668, 25);
            this.lblAuthStatus.TabIndex = 6;
            this.lblAuthStatus.Visible = false;
            // 
            // btnCheckApiKey
            // 
            this.btnCheckApiKey.Appearance = RentaZo.SymeTia.RoundedButtonAppearance.Secondary;
            this.btnCheckApiKey.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCheckApiKey.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.btnCheckApiKey.Location = new System.Drawing.Point(30, 310);
            this.btnCheckApiKey.Margin = new System.Windows.Forms.Padding(0);
            this.btnCheckApiKey.Name = "btnCheckApiKey";
            this.btnCheckApiKey.Size = new System.Drawing.Size(250, 40);
            this.btnCheckApiKey.TabIndex = 7;
            this.btnCheckApiKey.Text = "Validate authentication";
            this.btnCheckApiKey.Click += new System.EventHandler(this.btnCheckApiKey_Click);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(254, 322);
            this.progressBar.Margin = new System.Windows.Forms.Padding(4);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(100, 12);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar.TabIndex = 8;
            this.progressBar.Visible = false;
            // 
            // panelAuthSeparator
            // 
            this.panelAuthSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelAuthSeparator.BackColor = System.Drawing.Color.FromArgb(200, 201, 206);
            this.panelAuthSeparator.Location = new System.Drawing.Point(30, 366);
            this.panelAuthSeparator.Margin = new System.Windows.Forms.Padding(4);
            this.panelAuthSeparator.Name = "panelAuthSeparator";
            this.panelAuthSeparator.Size = new System.Drawing.Size(668, 1);
            this.panelAuthSeparator.TabIndex = 9;
            // 
            // lblResourcesSection
            // 
            this.lblResourcesSection.AutoSize = true;
            this.lblResourcesSection.Location = new System.Drawing.Point(30, 388);
            this.lblResourcesSection.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblResourcesSection.Name = "lblResourcesSection";
            this.lblResourcesSection.Size = new System.Drawing.Size(179, 20);
            this.lblResourcesSection.TabIndex = 10;
            this.lblResourcesSection.Text = "Resources and formatting";
            // 
            // lblProjectId
            // 
            this.lblProjectId.AutoSize = true;
            this.lblProjectId.Location = new System.Drawing.Point(30, 433);
            this.lblProjectId.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblProjectId.Name = "lblProjectId";
            this.lblProjectId.Size = new System.Drawing.Size(100, 20);
            this.lblProjectId.TabIndex = 11;
            this.lblProjectId.Text = "Workspace ID";
            // 
            // pnlProjectId
            // 
            this.pnlProjectId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlProjectId.BackColor = System.Drawing.Color.Transparent;
            this.pnlProjectId.Controls.Add(this.txtProjectId);
            this.pnlProjectId.Location = new System.Drawing.Point(30, 468);
            this.pnlProjectId.Margin = new System.Windows.Forms.Padding(4);
            this.pnlProjectId.Name = "pnlProjectId";
            this.pnlProjectId.Padding = new System.Windows.Forms.Padding(1);
            this.pnlProjectId.Size = new System.Drawing.Size(668, 52);
            this.pnlProjectId.TabIndex = 12;
            // 
            // txtProjectId
            // 
            this.txtProjectId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtProjectId.BackColor = System.Drawing.Color.White;
            this.txtProjectId.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtProjectId.Font = new System.Drawing.Font("Segoe UI", 11.25F);
            this.txtProjectId.Location = new System.Drawing.Point(15, 12);
            this.txtProjectId.Margin = new System.Windows.Forms.Padding(4);
            this.txtProjectId.Name = "txtProjectId";
            this.txtProjectId.Size = new System.Drawing.Size(638, 25);
            this.txtProjectId.TabIndex = 0;
            // 
            // lnkWorkspaceHelp
            // 
            this.lnkWorkspaceHelp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkWorkspaceHelp.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkWorkspaceHelp.LinkColor = System.Drawing.Color.FromArgb(13, 126, 137);
            this.lnkWorkspaceHelp.Location = new System.Drawing.Point(30, 530);
            this.lnkWorkspaceHelp.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lnkWorkspaceHelp.Name = "lnkWorkspaceHelp";
            this.lnkWorkspaceHelp.Size = new System.Drawing.Size(668, 56);
            this.lnkWorkspaceHelp.TabIndex = 13;
            this.lnkWorkspaceHelp.TabStop = true;
            this.lnkWorkspaceHelp.Text = "Find your ID in the Workspace section of our platform. Linking a workspace automat" +
    "ically applies its translation memories, glossaries and adaptive edits if applic" +
    "able.";
            this.lnkWorkspaceHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkWorkspaceHelp_LinkClicked);
            // 
            // lblTagsFormatting
            // 
            this.lblTagsFormatting.AutoSize = true;
            this.lblTagsFormatting.Location = new System.Drawing.Point(30, 598);
            this.lblTagsFormatting.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTagsFormatting.Name = "lblTagsFormatting";
            this.lblTagsFormatting.Size = new System.Drawing.Size(163, 20);
            this.lblTagsFormatting.TabIndex = 14;
            this.lblTagsFormatting.Text = "Formatting preferences";
            // 
            // pnlFormatting
            // 
            this.pnlFormatting.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlFormatting.BackColor = System.Drawing.Color.Transparent;
            this.pnlFormatting.Controls.Add(this.cbFormattingTags);
            this.pnlFormatting.Location = new System.Drawing.Point(30, 632);
            this.pnlFormatting.Margin = new System.Windows.Forms.Padding(4);
            this.pnlFormatting.Name = "pnlFormatting";
            this.pnlFormatting.Padding = new System.Windows.Forms.Padding(1);
            this.pnlFormatting.Size = new System.Drawing.Size(668, 52);
            this.pnlFormatting.TabIndex = 15;
            // 
            // cbFormattingTags
            // 
            this.cbFormattingTags.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbFormattingTags.BackColor = System.Drawing.Color.White;
            this.cbFormattingTags.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFormattingTags.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbFormattingTags.Font = new System.Drawing.Font("Segoe UI", 11.25F);
            this.cbFormattingTags.FormattingEnabled = true;
            this.cbFormattingTags.Items.AddRange(new object[] {
            "Use plain text only",
            "Use both formatting and tags"});
            this.cbFormattingTags.Location = new System.Drawing.Point(10, 10);
            this.cbFormattingTags.Margin = new System.Windows.Forms.Padding(4);
            this.cbFormattingTags.Name = "cbFormattingTags";
            this.cbFormattingTags.Size = new System.Drawing.Size(646, 33);
            this.cbFormattingTags.TabIndex = 0;
            this.cbFormattingTags.SelectedIndexChanged += new System.EventHandler(this.cbFormattingTags_SelectedIndexChanged);
            // 
            // lblSupportedLanguages
            // 
            this.lblSupportedLanguages.AutoSize = true;
            this.lblSupportedLanguages.Location = new System.Drawing.Point(30, 704);
            this.lblSupportedLanguages.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblSupportedLanguages.Name = "lblSupportedLanguages";
            this.lblSupportedLanguages.Size = new System.Drawing.Size(151, 20);
            this.lblSupportedLanguages.TabIndex = 16;
            this.lblSupportedLanguages.Text = "Supported languages";
            // 
            // pnlLanguages
            // 
            this.pnlLanguages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlLanguages.BackColor = System.Drawing.Color.Transparent;
            this.pnlLanguages.Controls.Add(this.txtSupportedLanguages);
            this.pnlLanguages.Location = new System.Drawing.Point(30, 738);
            this.pnlLanguages.Margin = new System.Windows.Forms.Padding(4);
            this.pnlLanguages.Name = "pnlLanguages";
            this.pnlLanguages.Padding = new System.Windows.Forms.Padding(1);
            this.pnlLanguages.Size = new System.Drawing.Size(668, 100);
            this.pnlLanguages.TabIndex = 17;
            // 
            // txtSupportedLanguages
            // 
            this.txtSupportedLanguages.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSupportedLanguages.BackColor = System.Drawing.Color.White;
            this.txtSupportedLanguages.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSupportedLanguages.Font = new System.Drawing.Font("Segoe UI", 11.25F);
            this.txtSupportedLanguages.ForeColor = System.Drawing.Color.FromArgb(97, 106, 120);
            this.txtSupportedLanguages.Location = new System.Drawing.Point(15, 15);
            this.txtSupportedLanguages.Margin = new System.Windows.Forms.Padding(4);
            this.txtSupportedLanguages.Multiline = true;
            this.txtSupportedLanguages.Name = "txtSupportedLanguages";
            this.txtSupportedLanguages.ReadOnly = true;
            this.txtSupportedLanguages.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtSupportedLanguages.Size = new System.Drawing.Size(638, 70);
            this.txtSupportedLanguages.TabIndex = 0;
            this.txtSupportedLanguages.TabStop = false;
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 66;
            // 
            // MiteRenSettingsForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(247, 248, 252);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(728, 864);
            this.Controls.Add(this.panelContent);
            this.Controls.Add(this.panelFooter);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MiteRenSettingsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Talrelor settings";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SymeTiaSettingsForm_FormClosing);
            this.panelFooter.ResumeLayout(false);
            this.panelFooterActions.ResumeLayout(false);
            this.panelContent.ResumeLayout(false);
            this.panelContent.PerformLayout();
            this.pnlProjectId.ResumeLayout(false);
            this.pnlProjectId.PerformLayout();
            this.pnlFormatting.ResumeLayout(false);
            this.pnlLanguages.ResumeLayout(false);
            this.pnlLanguages.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
