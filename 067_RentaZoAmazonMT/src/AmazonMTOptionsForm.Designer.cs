namespace RentaZo.AmazonMT
{
    partial class AmazonMTOptionsForm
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
            this.components = new System.ComponentModel.Container();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.gbAmazonTranslateDetails = new System.Windows.Forms.GroupBox();
            this.cbRegion = new System.Windows.Forms.ComboBox();
            this.lblRegion = new System.Windows.Forms.Label();
            this.lblConnectionStatus = new System.Windows.Forms.Label();
            this.txtAccessKey = new System.Windows.Forms.TextBox();
            this.lblAccessKey = new System.Windows.Forms.Label();
            this.txtSecretKey = new System.Windows.Forms.TextBox();
            this.lblSecretKey = new System.Windows.Forms.Label();
            this.txtEncryptionKey = new System.Windows.Forms.TextBox();
            this.btnHelp = new System.Windows.Forms.Button();
            this.gbAmazonTerminology = new System.Windows.Forms.GroupBox();
            this.pbEncryptionHelp = new System.Windows.Forms.PictureBox();
            this.lblEncryptionKey = new System.Windows.Forms.Label();
            this.btnRemoveTerminology = new System.Windows.Forms.Button();
            this.btnImportTerminology = new System.Windows.Forms.Button();
            this.lstTerminologies = new System.Windows.Forms.CheckedListBox();
            this.typingTimer = new System.Windows.Forms.Timer(this.components);
            this.connectingTimer = new System.Windows.Forms.Timer(this.components);
            this.connectionStatusTimer = new System.Windows.Forms.Timer(this.components);
            this.toolTipHelp = new System.Windows.Forms.ToolTip(this.components);
            this.gbFormattingAndTags = new System.Windows.Forms.GroupBox();
            this.panelFormality = new System.Windows.Forms.Panel();
            this.rbtnInformal = new System.Windows.Forms.RadioButton();
            this.rbtnFormal = new System.Windows.Forms.RadioButton();
            this.rbtnDefault = new System.Windows.Forms.RadioButton();
            this.lblFormality = new System.Windows.Forms.Label();
            this.lblRequestFormat = new System.Windows.Forms.Label();
            this.rbtnXML = new System.Windows.Forms.RadioButton();
            this.rbtnHTML = new System.Windows.Forms.RadioButton();
            this.cbSendFormattingAndTags = new System.Windows.Forms.CheckBox();
            this.cbInsertRequiredTags = new System.Windows.Forms.CheckBox();
            this.gbAmazonTranslateDetails.SuspendLayout();
            this.gbAmazonTerminology.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbEncryptionHelp)).BeginInit();
            this.gbFormattingAndTags.SuspendLayout();
            this.panelFormality.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(438, 691);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(112, 28);
            this.btnCancel.TabIndex = 21;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Enabled = false;
            this.btnOK.Location = new System.Drawing.Point(316, 691);
            this.btnOK.Margin = new System.Windows.Forms.Padding(4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(112, 28);
            this.btnOK.TabIndex = 20;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // gbAmazonTranslateDetails
            // 
            this.gbAmazonTranslateDetails.Controls.Add(this.cbRegion);
            this.gbAmazonTranslateDetails.Controls.Add(this.lblRegion);
            this.gbAmazonTranslateDetails.Controls.Add(this.lblConnectionStatus);
            this.gbAmazonTranslateDetails.Controls.Add(this.txtAccessKey);
            this.gbAmazonTranslateDetails.Controls.Add(this.lblAccessKey);
            this.gbAmazonTranslateDetails.Controls.Add(this.txtSecretKey);
            this.gbAmazonTranslateDetails.Controls.Add(this.lblSecretKey);
            this.gbAmazonTranslateDetails.Location = new System.Drawing.Point(11, 5);
            this.gbAmazonTranslateDetails.Margin = new System.Windows.Forms.Padding(4);
            this.gbAmazonTranslateDetails.Name = "gbAmazonTranslateDetails";
            this.gbAmazonTranslateDetails.Padding = new System.Windows.Forms.Padding(4);
            this.gbAmazonTranslateDetails.Size = new System.Drawing.Size(661, 178);
            this.gbAmazonTranslateDetails.TabIndex = 0;
            this.gbAmazonTranslateDetails.TabStop = false;
            this.gbAmazonTranslateDetails.Text = "Login details";
            // 
            // cbRegion
            // 
            this.cbRegion.FormattingEnabled = true;
            this.cbRegion.Items.AddRange(new object[] {
            "ap-east-1",
            "ap-northeast-1",
            "ap-northeast-2",
            "ap-south-1",
            "ap-southeast-1",
            "ap-southeast-2",
            "ca-central-1",
            "eu-central-1",
            "eu-north-1",
            "eu-west-1",
            "eu-west-2",
            "eu-west-3",
            "us-east-1",
            "us-east-2",
            "us-gov-west-1",
            "us-west-1",
            "us-west-2"});
            this.cbRegion.Location = new System.Drawing.Point(219, 134);
            this.cbRegion.Margin = new System.Windows.Forms.Padding(4);
            this.cbRegion.Name = "cbRegion";
            this.cbRegion.Size = new System.Drawing.Size(185, 24);
            this.cbRegion.TabIndex = 6;
            // 
            // lblRegion
            // 
            this.lblRegion.AutoSize = true;
            this.lblRegion.Location = new System.Drawing.Point(11, 138);
            this.lblRegion.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblRegion.Name = "lblRegion";
            this.lblRegion.Size = new System.Drawing.Size(51, 16);
            this.lblRegion.TabIndex = 5;
            this.lblRegion.Text = "&Region";
            // 
            // lblConnectionStatus
            // 
            this.lblConnectionStatus.AutoSize = true;
            this.lblConnectionStatus.ForeColor = System.Drawing.Color.Red;
            this.lblConnectionStatus.Location = new System.Drawing.Point(224, 105);
            this.lblConnectionStatus.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblConnectionStatus.Name = "lblConnectionStatus";
            this.lblConnectionStatus.Size = new System.Drawing.Size(206, 16);
            this.lblConnectionStatus.TabIndex = 4;
            this.lblConnectionStatus.Text = "Could not log in. Check your keys.";
            this.lblConnectionStatus.Visible = false;
            // 
            // txtAccessKey
            // 
            this.txtAccessKey.Location = new System.Drawing.Point(219, 25);
            this.txtAccessKey.Margin = new System.Windows.Forms.Padding(4);
            this.txtAccessKey.Name = "txtAccessKey";
            this.txtAccessKey.PasswordChar = '*';
            this.txtAccessKey.Size = new System.Drawing.Size(431, 22);
            this.txtAccessKey.TabIndex = 1;
            // 
            // lblAccessKey
            // 
            this.lblAccessKey.Location = new System.Drawing.Point(11, 30);
            this.lblAccessKey.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAccessKey.Name = "lblAccessKey";
            this.lblAccessKey.Size = new System.Drawing.Size(203, 25);
            this.lblAccessKey.TabIndex = 0;
            this.lblAccessKey.Text = "&Access key";
            // 
            // txtSecretKey
            // 
            this.txtSecretKey.Location = new System.Drawing.Point(219, 66);
            this.txtSecretKey.Margin = new System.Windows.Forms.Padding(4);
            this.txtSecretKey.Name = "txtSecretKey";
            this.txtSecretKey.PasswordChar = '*';
            this.txtSecretKey.Size = new System.Drawing.Size(431, 22);
            this.txtSecretKey.TabIndex = 3;
            // 
            // lblSecretKey
            // 
            this.lblSecretKey.Location = new System.Drawing.Point(11, 69);
            this.lblSecretKey.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblSecretKey.Name = "lblSecretKey";
            this.lblSecretKey.Size = new System.Drawing.Size(203, 25);
            this.lblSecretKey.TabIndex = 2;
            this.lblSecretKey.Text = "&Secret access key";
            // 
            // txtEncryptionKey
            // 
            this.txtEncryptionKey.Location = new System.Drawing.Point(224, 266);
            this.txtEncryptionKey.Margin = new System.Windows.Forms.Padding(4);
            this.txtEncryptionKey.Name = "txtEncryptionKey";
            this.txtEncryptionKey.PasswordChar = '*';
            this.txtEncryptionKey.Size = new System.Drawing.Size(431, 22);
            this.txtEncryptionKey.TabIndex = 11;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(560, 691);
            this.btnHelp.Margin = new System.Windows.Forms.Padding(4);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(112, 28);
            this.btnHelp.TabIndex = 22;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // gbAmazonTerminology
            // 
            this.gbAmazonTerminology.Controls.Add(this.pbEncryptionHelp);
            this.gbAmazonTerminology.Controls.Add(this.lblEncryptionKey);
            this.gbAmazonTerminology.Controls.Add(this.txtEncryptionKey);
            this.gbAmazonTerminology.Controls.Add(this.btnRemoveTerminology);
            this.gbAmazonTerminology.Controls.Add(this.btnImportTerminology);
            this.gbAmazonTerminology.Controls.Add(this.lstTerminologies);
            this.gbAmazonTerminology.Location = new System.Drawing.Point(11, 191);
            this.gbAmazonTerminology.Margin = new System.Windows.Forms.Padding(4);
            this.gbAmazonTerminology.Name = "gbAmazonTerminology";
            this.gbAmazonTerminology.Padding = new System.Windows.Forms.Padding(4);
            this.gbAmazonTerminology.Size = new System.Drawing.Size(661, 302);
            this.gbAmazonTerminology.TabIndex = 4;
            this.gbAmazonTerminology.TabStop = false;
            this.gbAmazonTerminology.Text = "Terminology";
            // 
            // pbEncryptionHelp
            // 
            this.pbEncryptionHelp.Location = new System.Drawing.Point(192, 266);
            this.pbEncryptionHelp.Margin = new System.Windows.Forms.Padding(4);
            this.pbEncryptionHelp.Name = "pbEncryptionHelp";
            this.pbEncryptionHelp.Size = new System.Drawing.Size(23, 21);
            this.pbEncryptionHelp.TabIndex = 12;
            this.pbEncryptionHelp.TabStop = false;
            this.pbEncryptionHelp.MouseLeave += new System.EventHandler(this.encryptionHelp_MouseLeave);
            this.pbEncryptionHelp.MouseHover += new System.EventHandler(this.pbEncryptionHelp_MouseHover);
            // 
            // lblEncryptionKey
            // 
            this.lblEncryptionKey.Location = new System.Drawing.Point(11, 266);
            this.lblEncryptionKey.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblEncryptionKey.Name = "lblEncryptionKey";
            this.lblEncryptionKey.Size = new System.Drawing.Size(203, 25);
            this.lblEncryptionKey.TabIndex = 10;
            this.lblEncryptionKey.Text = "&Encryption  key (ARN)";
            // 
            // btnRemoveTerminology
            // 
            this.btnRemoveTerminology.Location = new System.Drawing.Point(501, 71);
            this.btnRemoveTerminology.Margin = new System.Windows.Forms.Padding(4);
            this.btnRemoveTerminology.Name = "btnRemoveTerminology";
            this.btnRemoveTerminology.Size = new System.Drawing.Size(136, 28);
            this.btnRemoveTerminology.TabIndex = 9;
            this.btnRemoveTerminology.Text = "&Delete";
            this.btnRemoveTerminology.UseVisualStyleBackColor = true;
            this.btnRemoveTerminology.Click += new System.EventHandler(this.btnRemoveTerminology_Click);
            // 
            // btnImportTerminology
            // 
            this.btnImportTerminology.Location = new System.Drawing.Point(501, 25);
            this.btnImportTerminology.Margin = new System.Windows.Forms.Padding(4);
            this.btnImportTerminology.Name = "btnImportTerminology";
            this.btnImportTerminology.Size = new System.Drawing.Size(136, 28);
            this.btnImportTerminology.TabIndex = 8;
            this.btnImportTerminology.Text = "&Import";
            this.btnImportTerminology.UseVisualStyleBackColor = true;
            this.btnImportTerminology.Click += new System.EventHandler(this.btnImportTerminology_Click);
            // 
            // lstTerminologies
            // 
            this.lstTerminologies.CheckOnClick = true;
            this.lstTerminologies.FormattingEnabled = true;
            this.lstTerminologies.Location = new System.Drawing.Point(15, 25);
            this.lstTerminologies.Margin = new System.Windows.Forms.Padding(4);
            this.lstTerminologies.Name = "lstTerminologies";
            this.lstTerminologies.Size = new System.Drawing.Size(465, 225);
            this.lstTerminologies.TabIndex = 7;
            this.lstTerminologies.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lstTerminologies_ItemCheck);
            // 
            // typingTimer
            // 
            this.typingTimer.Interval = 500;
            this.typingTimer.Tick += new System.EventHandler(this.typingTimer_Tick);
            // 
            // connectingTimer
            // 
            this.connectingTimer.Interval = 1000;
            this.connectingTimer.Tick += new System.EventHandler(this.connectingTimer_Tick);
            // 
            // connectionStatusTimer
            // 
            this.connectionStatusTimer.Interval = 500;
            // 
            // gbFormattingAndTags
            // 
            this.gbFormattingAndTags.Controls.Add(this.panelFormality);
            this.gbFormattingAndTags.Controls.Add(this.lblFormality);
            this.gbFormattingAndTags.Controls.Add(this.lblRequestFormat);
            this.gbFormattingAndTags.Controls.Add(this.rbtnXML);
            this.gbFormattingAndTags.Controls.Add(this.rbtnHTML);
            this.gbFormattingAndTags.Controls.Add(this.cbSendFormattingAndTags);
            this.gbFormattingAndTags.Location = new System.Drawing.Point(11, 512);
            this.gbFormattingAndTags.Margin = new System.Windows.Forms.Padding(4);
            this.gbFormattingAndTags.Controls.Add(this.cbInsertRequiredTags);
            this.gbFormattingAndTags.Name = "gbFormattingAndTags";
            this.gbFormattingAndTags.Padding = new System.Windows.Forms.Padding(4);
            this.gbFormattingAndTags.Size = new System.Drawing.Size(661, 165);
            this.gbFormattingAndTags.TabIndex = 12;
            this.gbFormattingAndTags.TabStop = false;
            this.gbFormattingAndTags.Text = "Formatting and formality";
            // 
            // panelFormality
            // 
            this.panelFormality.Controls.Add(this.rbtnInformal);
            this.panelFormality.Controls.Add(this.rbtnFormal);
            this.panelFormality.Controls.Add(this.rbtnDefault);
            this.panelFormality.Location = new System.Drawing.Point(179, 130);
            this.panelFormality.Name = "panelFormality";
            this.panelFormality.Size = new System.Drawing.Size(458, 29);
            this.panelFormality.TabIndex = 19;
            // 
            // rbtnInformal
            // 
            this.rbtnInformal.AutoSize = true;
            this.rbtnInformal.Location = new System.Drawing.Point(259, 3);
            this.rbtnInformal.Name = "rbtnInformal";
            this.rbtnInformal.Size = new System.Drawing.Size(72, 20);
            this.rbtnInformal.TabIndex = 2;
            this.rbtnInformal.TabStop = true;
            this.rbtnInformal.Text = "Informal";
            this.rbtnInformal.UseVisualStyleBackColor = true;
            this.rbtnInformal.CheckedChanged += new System.EventHandler(this.rbtnInformal_CheckedChanged);
            // 
            // rbtnFormal
            // 
            this.rbtnFormal.AutoSize = true;
            this.rbtnFormal.Location = new System.Drawing.Point(152, 3);
            this.rbtnFormal.Name = "rbtnFormal";
            this.rbtnFormal.Size = new System.Drawing.Size(67, 20);
            this.rbtnFormal.TabIndex = 1;
            this.rbtnFormal.TabStop = true;
            this.rbtnFormal.Text = "Formal";
            this.rbtnFormal.UseVisualStyleBackColor = true;
            this.rbtnFormal.CheckedChanged += new System.EventHandler(this.rbtnFormal_CheckedChanged);
            // 
            // rbtnDefault
            // 
            this.rbtnDefault.AutoSize = true;
            this.rbtnDefault.Location = new System.Drawing.Point(45, 3);
            this.rbtnDefault.Name = "rbtnDefault";
            this.rbtnDefault.Size = new System.Drawing.Size(67, 20);
            this.rbtnDefault.TabIndex = 0;
            this.rbtnDefault.Text = "Default";
            this.rbtnDefault.UseVisualStyleBackColor = true;
            this.rbtnDefault.CheckedChanged += new System.EventHandler(this.rbtnDefault_CheckedChanged);
            // 
            // lblFormality
            // 
            this.lblFormality.AutoSize = true;
            this.lblFormality.Location = new System.Drawing.Point(11, 130);
            this.lblFormality.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFormality.Name = "lblFormality";
            this.lblFormality.Size = new System.Drawing.Size(130, 16);
            this.lblFormality.TabIndex = 18;
            this.lblFormality.Text = "Formality parameter:";
            // 
            // lblRequestFormat
            // 
            this.lblRequestFormat.AutoSize = true;
            this.lblRequestFormat.Location = new System.Drawing.Point(11, 100);
            this.lblRequestFormat.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblRequestFormat.Name = "lblRequestFormat";
            this.lblRequestFormat.Size = new System.Drawing.Size(101, 16);
            this.lblRequestFormat.TabIndex = 15;
            this.lblRequestFormat.Text = "Request format:";
            // 
            // rbtnXML
            // 
            this.rbtnXML.AutoSize = true;
            this.rbtnXML.Location = new System.Drawing.Point(331, 100);
            this.rbtnXML.Margin = new System.Windows.Forms.Padding(4);
            this.rbtnXML.Name = "rbtnXML";
            this.rbtnXML.Size = new System.Drawing.Size(51, 20);
            this.rbtnXML.TabIndex = 17;
            this.rbtnXML.TabStop = true;
            this.rbtnXML.Text = "&XML";
            this.rbtnXML.UseVisualStyleBackColor = true;
            this.rbtnXML.CheckedChanged += new System.EventHandler(this.rbtnXML_CheckedChanged);
            // 
            // rbtnHTML
            // 
            this.rbtnHTML.AutoSize = true;
            this.rbtnHTML.Location = new System.Drawing.Point(224, 100);
            this.rbtnHTML.Margin = new System.Windows.Forms.Padding(4);
            this.rbtnHTML.Name = "rbtnHTML";
            this.rbtnHTML.Size = new System.Drawing.Size(62, 20);
            this.rbtnHTML.TabIndex = 16;
            this.rbtnHTML.TabStop = true;
            this.rbtnHTML.Text = "&HTML";
            this.rbtnHTML.UseVisualStyleBackColor = true;
            this.rbtnHTML.CheckedChanged += new System.EventHandler(this.rbtnHTML_CheckedChanged);
            // 
            // cbSendFormattingAndTags
            // 
            this.cbSendFormattingAndTags.AutoSize = true;
            this.cbSendFormattingAndTags.Location = new System.Drawing.Point(13, 30);
            this.cbSendFormattingAndTags.Margin = new System.Windows.Forms.Padding(4);
            this.cbSendFormattingAndTags.Name = "cbSendFormattingAndTags";
            this.cbSendFormattingAndTags.Size = new System.Drawing.Size(174, 20);
            this.cbSendFormattingAndTags.TabIndex = 13;
            this.cbSendFormattingAndTags.Text = "Send &formatting and tags";
            this.cbSendFormattingAndTags.UseVisualStyleBackColor = true;
            this.cbSendFormattingAndTags.CheckedChanged += new System.EventHandler(this.cbSendFormattingAndTags_CheckedChanged);
            // 
            // cbInsertRequiredTags
            // 
            this.cbInsertRequiredTags.AutoSize = true;
            this.cbInsertRequiredTags.Location = new System.Drawing.Point(40, 60);
            this.cbInsertRequiredTags.Margin = new System.Windows.Forms.Padding(4);
            this.cbInsertRequiredTags.Name = "cbInsertRequiredTags";
            this.cbInsertRequiredTags.Size = new System.Drawing.Size(440, 20);
            this.cbInsertRequiredTags.TabIndex = 14;
            this.cbInsertRequiredTags.Text = "Insert required &tags at the end of the translation";
            this.cbInsertRequiredTags.UseVisualStyleBackColor = true;
            this.cbInsertRequiredTags.CheckedChanged += new System.EventHandler(this.cbInsertRequiredTags_CheckedChanged);
            // 
            // AmazonMTOptionsForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(681, 731);
            this.Controls.Add(this.gbFormattingAndTags);
            this.Controls.Add(this.gbAmazonTerminology);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.gbAmazonTranslateDetails);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AmazonMTOptionsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Amazon Translate plugin settings";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AmazonMTOptionsForm_FormClosing);
            this.Load += new System.EventHandler(this.AmazonMTOptionsForm_Load);
            this.gbAmazonTranslateDetails.ResumeLayout(false);
            this.gbAmazonTranslateDetails.PerformLayout();
            this.gbAmazonTerminology.ResumeLayout(false);
            this.gbAmazonTerminology.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbEncryptionHelp)).EndInit();
            this.gbFormattingAndTags.ResumeLayout(false);
            this.gbFormattingAndTags.PerformLayout();
            this.panelFormality.ResumeLayout(false);
            this.panelFormality.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.GroupBox gbAmazonTranslateDetails;
        private System.Windows.Forms.TextBox txtAccessKey;
        private System.Windows.Forms.Label lblAccessKey;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.TextBox txtSecretKey;
        private System.Windows.Forms.Label lblSecretKey;
        private System.Windows.Forms.GroupBox gbAmazonTerminology;
        private System.Windows.Forms.Button btnRemoveTerminology;
        private System.Windows.Forms.Button btnImportTerminology;
        private System.Windows.Forms.CheckedListBox lstTerminologies;
        private System.Windows.Forms.Label lblConnectionStatus;
        private System.Windows.Forms.ComboBox cbRegion;
        private System.Windows.Forms.Label lblRegion;
        private System.Windows.Forms.Timer typingTimer;
        private System.Windows.Forms.Timer connectingTimer;
        private System.Windows.Forms.Timer connectionStatusTimer;
        private System.Windows.Forms.TextBox txtEncryptionKey;
        private System.Windows.Forms.Label lblEncryptionKey;
        private System.Windows.Forms.PictureBox pbEncryptionHelp;
        private System.Windows.Forms.ToolTip toolTipHelp;
        private System.Windows.Forms.GroupBox gbFormattingAndTags;
        private System.Windows.Forms.CheckBox cbSendFormattingAndTags;
        private System.Windows.Forms.Label lblRequestFormat;
        private System.Windows.Forms.RadioButton rbtnXML;
        private System.Windows.Forms.RadioButton rbtnHTML;
        private System.Windows.Forms.Label lblFormality;
        private System.Windows.Forms.Panel panelFormality;
        private System.Windows.Forms.RadioButton rbtnInformal;
        private System.Windows.Forms.RadioButton rbtnFormal;
        private System.Windows.Forms.RadioButton rbtnDefault;
        private System.Windows.Forms.CheckBox cbInsertRequiredTags;
    }
}
