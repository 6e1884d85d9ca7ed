namespace IxviRix
{
    /// <summary>
    /// Options window for the QuavaFen plug-in.
    /// </summary>
    partial class QuavaFenOptionsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.lblPassword = new System.Windows.Forms.Label();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.langPairsToTemplate = new System.Windows.Forms.DataGridView();
            this.LangPairs = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Template = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.tags = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.groupBoxAuthenticate = new System.Windows.Forms.GroupBox();
            this.btnEditAPIEndpoint = new System.Windows.Forms.Button();
            this.lblAPIEndpoint = new System.Windows.Forms.Label();
            this.tbAPIEndpoint = new System.Windows.Forms.TextBox();
            this.btnValidate = new System.Windows.Forms.Button();
            this.lnklblCmtLink = new System.Windows.Forms.LinkLabel();
            this.lblAuthStatus = new System.Windows.Forms.Label();
            this.groupBoxAvailability = new System.Windows.Forms.GroupBox();
            this.btnHelp = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.langPairsToTemplate)).BeginInit();
            this.groupBoxAuthenticate.SuspendLayout();
            this.groupBoxAvailability.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(6, 79);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(100, 16);
            this.lblPassword.TabIndex = 2;
            this.lblPassword.Text = "QuavaFen Token:";
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new System.Drawing.Point(6, 104);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.PasswordChar = '*';
            this.tbPassword.Size = new System.Drawing.Size(388, 20);
            this.tbPassword.TabIndex = 3;
            this.tbPassword.TextChanged += new System.EventHandler(this.tbUserNamePassword_TextChanged);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(254, 545);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.btnCancel.Location = new System.Drawing.Point(335, 545);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // progressBar
            // 
            this.progressBar.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.progressBar.Location = new System.Drawing.Point(12, 550);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(236, 12);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar.TabIndex = 7;
            this.progressBar.Visible = false;
            // 
            // langPairsToTemplate
            // 
            this.langPairsToTemplate.AllowUserToAddRows = false;
            this.langPairsToTemplate.AllowUserToDeleteRows = false;
            this.langPairsToTemplate.AllowUserToResizeRows = false;
            this.langPairsToTemplate.BackgroundColor = System.Drawing.Color.White;
            this.langPairsToTemplate.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.langPairsToTemplate.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.LangPairs,
            this.Template,
            this.tags});
            this.langPairsToTemplate.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.langPairsToTemplate.Location = new System.Drawing.Point(9, 28);
            this.langPairsToTemplate.Name = "langPairsToTemplate";
            this.langPairsToTemplate.RowHeadersVisible = false;
            this.langPairsToTemplate.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.langPairsToTemplate.Size = new System.Drawing.Size(470, 303);
            this.langPairsToTemplate.TabIndex = 13;
            this.langPairsToTemplate.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.langPairsToTemplate_CellValueChanged);
            this.langPairsToTemplate.CurrentCellDirtyStateChanged += new System.EventHandler(this.langPairsToTemplate_CurrentCellDirtyStateChanged);
            this.langPairsToTemplate.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.langPairsToTemplate_DataError);
            this.langPairsToTemplate.SelectionChanged += new System.EventHandler(this.langPairsToTemplate_SelectionChanged);
            // 
            // LangPairs
            // 
            this.LangPairs.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.LangPairs.HeaderText = "Language pair";
            this.LangPairs.Name = "LangPairs";
            this.LangPairs.ReadOnly = true;
            this.LangPairs.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // Template
            // 
            this.Template.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Template.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.Template.HeaderText = "Templates";
            this.Template.MaxDropDownItems = 100;
            this.Template.Name = "Template";
            this.Template.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // tags
            // 
            this.tags.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.tags.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.tags.HeaderText = "Tags and Formatting";
            this.tags.MaxDropDownItems = 100;
            this.tags.Name = "tags";
            this.tags.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // groupBoxAuthenticate
            // 
            this.groupBoxAuthenticate.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.groupBoxAuthenticate.Controls.Add(this.btnEditAPIEndpoint);
            this.groupBoxAuthenticate.Controls.Add(this.lblAPIEndpoint);
            this.groupBoxAuthenticate.Controls.Add(this.tbAPIEndpoint);
            this.groupBoxAuthenticate.Controls.Add(this.btnValidate);
            this.groupBoxAuthenticate.Controls.Add(this.lnklblCmtLink);
            this.groupBoxAuthenticate.Controls.Add(this.lblAuthStatus);
            this.groupBoxAuthenticate.Controls.Add(this.lblPassword);
            this.groupBoxAuthenticate.Controls.Add(this.tbPassword);
            this.groupBoxAuthenticate.Location = new System.Drawing.Point(13, 12);
            this.groupBoxAuthenticate.Name = "groupBoxAuthenticate";
            this.groupBoxAuthenticate.Size = new System.Drawing.Size(486, 179);
            this.groupBoxAuthenticate.TabIndex = 14;
            this.groupBoxAuthenticate.TabStop = false;
            this.groupBoxAuthenticate.Text = "Authentication";

            // 
            // btnEditAPIEndpoint
            // 
            this.btnEditAPIEndpoint.Location = new System.Drawing.Point(403, 50);
            this.btnEditAPIEndpoint.Name = "btnEditAPIEndpoint";
            this.btnEditAPIEndpoint.Size = new System.Drawing.Size(75, 20);
            this.btnEditAPIEndpoint.TabIndex = 21;
            this.btnEditAPIEndpoint.Text = "Edit";
            this.btnEditAPIEndpoint.UseVisualStyleBackColor = true;
            this.btnEditAPIEndpoint.Click += new System.EventHandler(this.btnEditAPIEndpoint_Click);
            // 
            // lblAPIEndpoint
            // 
            this.lblAPIEndpoint.Location = new System.Drawing.Point(6, 25);
            this.lblAPIEndpoint.Name = "lblAPIEndpoint";
            this.lblAPIEndpoint.Size = new System.Drawing.Size(120, 16);
            this.lblAPIEndpoint.TabIndex = 19;
            this.lblAPIEndpoint.Text = "QuavaFen Endpoint:";
            // 
            // tbAPIEndpoint
            // 
            this.tbAPIEndpoint.Enabled = false;
            this.tbAPIEndpoint.Location = new System.Drawing.Point(6, 50);
            this.tbAPIEndpoint.Name = "tbAPIEndpoint";
            this.tbAPIEndpoint.Size = new System.Drawing.Size(388, 20);
            this.tbAPIEndpoint.TabIndex = 20;
            //
            // btnValidate
            // 
            this.btnValidate.Location = new System.Drawing.Point(403, 104);
            this.btnValidate.Name = "btnValidate";
            this.btnValidate.Size = new System.Drawing.Size(75, 20);
            this.btnValidate.TabIndex = 18;
            this.btnValidate.Text = "Validate";
            this.btnValidate.UseVisualStyleBackColor = true;
            this.btnValidate.Click += new System.EventHandler(this.btnValidate_Click);
            // 
            // lnklblCmtLink
            // 
            this.lnklblCmtLink.AutoSize = true;
            this.lnklblCmtLink.ForeColor = System.Drawing.Color.Red;
            this.lnklblCmtLink.LinkArea = new System.Windows.Forms.LinkArea(33, 9);
            this.lnklblCmtLink.LinkColor = System.Drawing.Color.Red;
            this.lnklblCmtLink.Location = new System.Drawing.Point(6, 155);
            this.lnklblCmtLink.Name = "lnklblCmtLink";
            this.lnklblCmtLink.Size = new System.Drawing.Size(442, 17);
            this.lnklblCmtLink.TabIndex = 17;
            this.lnklblCmtLink.TabStop = true;
            this.lnklblCmtLink.Text = "No templates available. Open the QuavaFen console, create templates and revalidat" +
    "e.";
            this.lnklblCmtLink.UseCompatibleTextRendering = true;
            this.lnklblCmtLink.Visible = false;
            this.lnklblCmtLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnklblCmtLink_LinkClicked);
            // 
            // lblAuthStatus
            // 
            this.lblAuthStatus.AutoSize = true;
            this.lblAuthStatus.Location = new System.Drawing.Point(6, 133);
            this.lblAuthStatus.Name = "lblAuthStatus";
            this.lblAuthStatus.Size = new System.Drawing.Size(60, 13);
            this.lblAuthStatus.TabIndex = 16;
            this.lblAuthStatus.Text = "Auth status";
            this.lblAuthStatus.Visible = false;
            // 
            // groupBoxAvailability
            // 
            this.groupBoxAvailability.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.groupBoxAvailability.Controls.Add(this.langPairsToTemplate);
            this.groupBoxAvailability.Location = new System.Drawing.Point(12, 197);
            this.groupBoxAvailability.Name = "groupBoxAvailability";
            this.groupBoxAvailability.Size = new System.Drawing.Size(486, 343);
            this.groupBoxAvailability.TabIndex = 15;
            this.groupBoxAvailability.TabStop = false;
            this.groupBoxAvailability.Text = "Available language pairs and templates";
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnHelp.Location = new System.Drawing.Point(416, 545);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 14;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // QuavaFenOptionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(512, 579);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.groupBoxAvailability);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.groupBoxAuthenticate);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QuavaFenOptionsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "QuavaFen plugin settings";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.QuavaFenOptionsForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.langPairsToTemplate)).EndInit();
            this.groupBoxAuthenticate.ResumeLayout(false);
            this.groupBoxAuthenticate.PerformLayout();
            this.groupBoxAvailability.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.DataGridView langPairsToTemplate;
        private System.Windows.Forms.GroupBox groupBoxAuthenticate;
        private System.Windows.Forms.GroupBox groupBoxAvailability;
        private System.Windows.Forms.DataGridViewTextBoxColumn LangPairs;
        private System.Windows.Forms.DataGridViewComboBoxColumn Template;
        private System.Windows.Forms.DataGridViewComboBoxColumn tags;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Label lblAuthStatus;
        private System.Windows.Forms.LinkLabel lnklblCmtLink;
        private System.Windows.Forms.Button btnValidate;
        private System.Windows.Forms.Button btnEditAPIEndpoint;
        private System.Windows.Forms.Label lblAPIEndpoint;
        private System.Windows.Forms.TextBox tbAPIEndpoint;
    }
}
