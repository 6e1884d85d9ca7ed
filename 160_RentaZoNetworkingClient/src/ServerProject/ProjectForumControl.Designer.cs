namespace RentaZo.Networking.Client.ServerProject
{
    partial class ProjectForumControl
    {
        private System.ComponentModel.IContainer components = null;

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
            this.label1 = new System.Windows.Forms.Label();
            this.cbForums = new System.Windows.Forms.ComboBox();
            this.groupBoxForum = new System.Windows.Forms.GroupBox();
            this.llCreateNew = new System.Windows.Forms.LinkLabel();
            this.cbEnableComm = new System.Windows.Forms.CheckBox();
            this.gbEmailNotifications = new System.Windows.Forms.GroupBox();
            this.cbNotifyPMIfProjectStatusChanges = new System.Windows.Forms.CheckBox();
            this.cbNotifyPMIfDocStatusChanges = new System.Windows.Forms.CheckBox();
            this.groupBoxForum.SuspendLayout();
            this.gbEmailNotifications.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(124, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "Forum";
            // 
            // cbForums
            // 
            this.cbForums.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbForums.FormattingEnabled = true;
            this.cbForums.Location = new System.Drawing.Point(132, 20);
            this.cbForums.Name = "cbForums";
            this.cbForums.Size = new System.Drawing.Size(245, 21);
            this.cbForums.Sorted = true;
            this.cbForums.TabIndex = 1;
            this.cbForums.SelectionChangeCommitted += new System.EventHandler(this.cbForums_SelectionChangeCommitted);
            // 
            // groupBoxForum
            // 
            this.groupBoxForum.Controls.Add(this.llCreateNew);
            this.groupBoxForum.Controls.Add(this.cbForums);
            this.groupBoxForum.Controls.Add(this.label1);
            this.groupBoxForum.Location = new System.Drawing.Point(4, 28);
            this.groupBoxForum.Name = "groupBoxForum";
            this.groupBoxForum.Size = new System.Drawing.Size(417, 76);
            this.groupBoxForum.TabIndex = 0;
            this.groupBoxForum.TabStop = false;
            this.groupBoxForum.Text = "Select forum";
            // 
            // llCreateNew
            // 
            this.llCreateNew.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.llCreateNew.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.llCreateNew.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llCreateNew.Location = new System.Drawing.Point(132, 48);
            this.llCreateNew.Name = "llCreateNew";
            this.llCreateNew.Size = new System.Drawing.Size(280, 20);
            this.llCreateNew.TabIndex = 2;
            this.llCreateNew.TabStop = true;
            this.llCreateNew.Text = "• Create new";
            this.llCreateNew.Click += new System.EventHandler(this.buttonCreateNew_Click_1);
            // 
            // cbEnableComm
            // 
            this.cbEnableComm.Checked = true;
            this.cbEnableComm.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbEnableComm.Location = new System.Drawing.Point(4, 0);
            this.cbEnableComm.Name = "cbEnableComm";
            this.cbEnableComm.Size = new System.Drawing.Size(416, 20);
            this.cbEnableComm.TabIndex = 1;
            this.cbEnableComm.Text = "Project participants can co&mmunicate when online";
            this.cbEnableComm.UseVisualStyleBackColor = true;
            this.cbEnableComm.CheckedChanged += new System.EventHandler(this.cbEnableComm_CheckedChanged);
            // 
            // gbEmailNotifications
            // 
            this.gbEmailNotifications.Controls.Add(this.cbNotifyPMIfProjectStatusChanges);
            this.gbEmailNotifications.Controls.Add(this.cbNotifyPMIfDocStatusChanges);
            this.gbEmailNotifications.Location = new System.Drawing.Point(3, 117);
            this.gbEmailNotifications.Name = "gbEmailNotifications";
            this.gbEmailNotifications.Size = new System.Drawing.Size(417, 99);
            this.gbEmailNotifications.TabIndex = 2;
            this.gbEmailNotifications.TabStop = false;
            this.gbEmailNotifications.Text = "E-mail notifications";
            // 
            // cbNotifyPMIfProjectStatusChanges
            // 
            this.cbNotifyPMIfProjectStatusChanges.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbNotifyPMIfProjectStatusChanges.Location = new System.Drawing.Point(8, 60);
            this.cbNotifyPMIfProjectStatusChanges.Name = "cbNotifyPMIfProjectStatusChanges";
            this.cbNotifyPMIfProjectStatusChanges.Size = new System.Drawing.Size(404, 36);
            this.cbNotifyPMIfProjectStatusChanges.TabIndex = 1;
            this.cbNotifyPMIfProjectStatusChanges.Text = "Notify project managers in e-mail if the &project's status changes";
            this.cbNotifyPMIfProjectStatusChanges.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbNotifyPMIfProjectStatusChanges.UseVisualStyleBackColor = true;
            this.cbNotifyPMIfProjectStatusChanges.CheckedChanged += new System.EventHandler(this.cbNotifyPMIfProjectStatusChanges_CheckedChanged);
            // 
            // cbNotifyPMIfDocStatusChanges
            // 
            this.cbNotifyPMIfDocStatusChanges.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbNotifyPMIfDocStatusChanges.Location = new System.Drawing.Point(8, 20);
            this.cbNotifyPMIfDocStatusChanges.Name = "cbNotifyPMIfDocStatusChanges";
            this.cbNotifyPMIfDocStatusChanges.Size = new System.Drawing.Size(404, 36);
            this.cbNotifyPMIfDocStatusChanges.TabIndex = 0;
            this.cbNotifyPMIfDocStatusChanges.Text = "Notify project managers in e-mail if a &document's status changes";
            this.cbNotifyPMIfDocStatusChanges.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbNotifyPMIfDocStatusChanges.UseVisualStyleBackColor = true;
            this.cbNotifyPMIfDocStatusChanges.CheckedChanged += new System.EventHandler(this.cbNotifyPMIfDocStatusChanges_CheckedChanged);
            // 
            // ProjectForumControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbEmailNotifications);
            this.Controls.Add(this.cbEnableComm);
            this.Controls.Add(this.groupBoxForum);
            this.Name = "ProjectForumControl";
            this.Size = new System.Drawing.Size(424, 244);
            this.Load += new System.EventHandler(this.ProjectForumControl_Load);
            this.Enter += new System.EventHandler(this.ProjectForumControl_Enter);
            this.groupBoxForum.ResumeLayout(false);
            this.gbEmailNotifications.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbForums;
        private System.Windows.Forms.GroupBox groupBoxForum;
        private System.Windows.Forms.LinkLabel llCreateNew;
        private System.Windows.Forms.CheckBox cbEnableComm;
        private System.Windows.Forms.GroupBox gbEmailNotifications;
        private System.Windows.Forms.CheckBox cbNotifyPMIfProjectStatusChanges;
        private System.Windows.Forms.CheckBox cbNotifyPMIfDocStatusChanges;
    }
}
