namespace RentaZo.Networking.Client.Discussion
{
    partial class DiscussionConfigurationControl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.cbEnableDiscussions = new System.Windows.Forms.CheckBox();
            this.lblEnableDiscussions = new System.Windows.Forms.Label();
            this.cbEnableGenericDiscussions = new System.Windows.Forms.CheckBox();
            this.cbEnableQTermDiscussions = new System.Windows.Forms.CheckBox();
            this.cbEnableEmailNotifications = new System.Windows.Forms.CheckBox();
            this.lblEnableGenericDiscussions = new System.Windows.Forms.Label();
            this.lblEnableQTermDiscussions = new System.Windows.Forms.Label();
            this.btnSave = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbEnableDiscussions
            // 
            this.cbEnableDiscussions.Checked = true;
            this.cbEnableDiscussions.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbEnableDiscussions.Location = new System.Drawing.Point(20, 20);
            this.cbEnableDiscussions.Margin = new System.Windows.Forms.Padding(20, 20, 3, 3);
            this.cbEnableDiscussions.Name = "cbEnableDiscussions";
            this.cbEnableDiscussions.Size = new System.Drawing.Size(573, 25);
            this.cbEnableDiscussions.TabIndex = 0;
            this.cbEnableDiscussions.Text = "Enable discussions on the server";
            this.cbEnableDiscussions.UseVisualStyleBackColor = true;
            this.cbEnableDiscussions.CheckedChanged += new System.EventHandler(this.cbEnableDiscussions_CheckedChanged);
            // 
            // lblEnableDiscussions
            // 
            this.lblEnableDiscussions.Location = new System.Drawing.Point(40, 60);
            this.lblEnableDiscussions.Margin = new System.Windows.Forms.Padding(40, 0, 3, 0);
            this.lblEnableDiscussions.Name = "lblEnableDiscussions";
            this.lblEnableDiscussions.Size = new System.Drawing.Size(554, 40);
            this.lblEnableDiscussions.TabIndex = 1;
            this.lblEnableDiscussions.Text = "Discussions related to projects can be enabled or disabled on the project level: see project communication settings.";
            // 
            // cbEnableGenericDiscussions
            // 
            this.cbEnableGenericDiscussions.Checked = true;
            this.cbEnableGenericDiscussions.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbEnableGenericDiscussions.Location = new System.Drawing.Point(40, 103);
            this.cbEnableGenericDiscussions.Margin = new System.Windows.Forms.Padding(40, 3, 3, 3);
            this.cbEnableGenericDiscussions.Name = "cbEnableGenericDiscussions";
            this.cbEnableGenericDiscussions.Size = new System.Drawing.Size(554, 25);
            this.cbEnableGenericDiscussions.TabIndex = 2;
            this.cbEnableGenericDiscussions.Text = "Enable generic discussions (miroNex only)";
            this.cbEnableGenericDiscussions.UseVisualStyleBackColor = true;
            this.cbEnableGenericDiscussions.CheckedChanged += new System.EventHandler(this.cbEnableGenericDiscussions_CheckedChanged);
            // 
            // cbEnableQTermDiscussions
            // 
            this.cbEnableQTermDiscussions.Checked = true;
            this.cbEnableQTermDiscussions.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbEnableQTermDiscussions.Location = new System.Drawing.Point(40, 183);
            this.cbEnableQTermDiscussions.Margin = new System.Windows.Forms.Padding(40, 3, 3, 3);
            this.cbEnableQTermDiscussions.Name = "cbEnableQTermDiscussions";
            this.cbEnableQTermDiscussions.Size = new System.Drawing.Size(554, 25);
            this.cbEnableQTermDiscussions.TabIndex = 3;
            this.cbEnableQTermDiscussions.Text = "Enable Qterm-related discussions";
            this.cbEnableQTermDiscussions.UseVisualStyleBackColor = true;
            this.cbEnableQTermDiscussions.CheckedChanged += new System.EventHandler(this.cbEnableQTermDiscussions_CheckedChanged);
            // 
            // cbEnableEmailNotifications
            // 
            this.cbEnableEmailNotifications.Checked = true;
            this.cbEnableEmailNotifications.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbEnableEmailNotifications.Location = new System.Drawing.Point(40, 263);
            this.cbEnableEmailNotifications.Margin = new System.Windows.Forms.Padding(40, 3, 3, 3);
            this.cbEnableEmailNotifications.Name = "cbEnableEmailNotifications";
            this.cbEnableEmailNotifications.Size = new System.Drawing.Size(554, 25);
            this.cbEnableEmailNotifications.TabIndex = 4;
            this.cbEnableEmailNotifications.Text = "Enable discussion-related e-mail notifications";
            this.cbEnableEmailNotifications.UseVisualStyleBackColor = true;
            this.cbEnableEmailNotifications.CheckedChanged += new System.EventHandler(this.cbEnableEmailNotifications_CheckedChanged);
            // 
            // lblEnableGenericDiscussions
            // 
            this.lblEnableGenericDiscussions.Location = new System.Drawing.Point(60, 140);
            this.lblEnableGenericDiscussions.Margin = new System.Windows.Forms.Padding(60, 0, 3, 0);
            this.lblEnableGenericDiscussions.Name = "lblEnableGenericDiscussions";
            this.lblEnableGenericDiscussions.Size = new System.Drawing.Size(534, 40);
            this.lblEnableGenericDiscussions.TabIndex = 5;
            this.lblEnableGenericDiscussions.Text = "Discussions not related to any particular entity will be enabled.";
            // 
            // lblEnableQTermDiscussions
            // 
            this.lblEnableQTermDiscussions.Location = new System.Drawing.Point(60, 220);
            this.lblEnableQTermDiscussions.Margin = new System.Windows.Forms.Padding(60, 0, 3, 0);
            this.lblEnableQTermDiscussions.Name = "lblEnableQTermDiscussions";
            this.lblEnableQTermDiscussions.Size = new System.Drawing.Size(534, 40);
            this.lblEnableQTermDiscussions.TabIndex = 6;
            this.lblEnableQTermDiscussions.Text = "Discussions related to Qterm entities will be enabled, both on the term base level and below.";
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.Location = new System.Drawing.Point(517, 423);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(80, 24);
            this.btnSave.TabIndex = 7;
            this.btnSave.Text = "&Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.cbEnableDiscussions, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnSave, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.lblEnableDiscussions, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.cbEnableGenericDiscussions, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblEnableGenericDiscussions, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.cbEnableQTermDiscussions, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.lblEnableQTermDiscussions, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.cbEnableEmailNotifications, 0, 6);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 8;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(600, 450);
            this.tableLayoutPanel1.TabIndex = 9;
            // 
            // DiscussionConfigurationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "DiscussionConfigurationControl";
            this.Size = new System.Drawing.Size(600, 450);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.CheckBox cbEnableDiscussions;
        private System.Windows.Forms.Label lblEnableDiscussions;
        private System.Windows.Forms.CheckBox cbEnableGenericDiscussions;
        private System.Windows.Forms.CheckBox cbEnableQTermDiscussions;
        private System.Windows.Forms.CheckBox cbEnableEmailNotifications;
        private System.Windows.Forms.Label lblEnableGenericDiscussions;
        private System.Windows.Forms.Label lblEnableQTermDiscussions;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
