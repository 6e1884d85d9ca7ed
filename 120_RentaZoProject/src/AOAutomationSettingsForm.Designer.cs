namespace RentaZo.Project
{
    partial class AOAutomationSettingsForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblLanguagePair;
        private System.Windows.Forms.ComboBox cbLanguagePair;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llDisableAllLanguagePairs;
        private System.Windows.Forms.CheckBox cbEnableLanguagePair;
        private RentaZo.Project.ServerProject.AOOptionsControl aoOptionsControl;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblLanguagePair = new System.Windows.Forms.Label();
            this.cbLanguagePair = new System.Windows.Forms.ComboBox();
            this.llDisableAllLanguagePairs = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.cbEnableLanguagePair = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
            this.aoOptionsControl = new RentaZo.Project.ServerProject.AOOptionsControl();
            this.SuspendLayout();
            // 
            // lblLanguagePair
            // 
            this.lblLanguagePair.Location = new System.Drawing.Point(8, 8);
            this.lblLanguagePair.Name = "lblLanguagePair";
            this.lblLanguagePair.Size = new System.Drawing.Size(136, 20);
            this.lblLanguagePair.TabIndex = 0;
            this.lblLanguagePair.Text = "Language pair";
            this.lblLanguagePair.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbLanguagePair
            // 
            this.cbLanguagePair.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLanguagePair.FormattingEnabled = true;
            this.cbLanguagePair.Location = new System.Drawing.Point(148, 8);
            this.cbLanguagePair.Name = "cbLanguagePair";
            this.cbLanguagePair.Size = new System.Drawing.Size(268, 21);
            this.cbLanguagePair.TabIndex = 1;
            this.cbLanguagePair.SelectedIndexChanged += new System.EventHandler(this.cbLanguagePair_SelectedIndexChanged);
            // 
            // llDisableAllLanguagePairs
            // 
            this.llDisableAllLanguagePairs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.llDisableAllLanguagePairs.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.llDisableAllLanguagePairs.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.llDisableAllLanguagePairs.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.llDisableAllLanguagePairs.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.llDisableAllLanguagePairs.Location = new System.Drawing.Point(485, 8);
            this.llDisableAllLanguagePairs.Name = "llDisableAllLanguagePairs";
            this.llDisableAllLanguagePairs.Size = new System.Drawing.Size(232, 20);
            this.llDisableAllLanguagePairs.TabIndex = 2;
            this.llDisableAllLanguagePairs.TabStop = true;
            this.llDisableAllLanguagePairs.Text = "Disable all language pairs";
            this.llDisableAllLanguagePairs.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.llDisableAllLanguagePairs.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llDisableAllLanguagePairs_LinkClicked);
            // 
            // cbEnableLanguagePair
            // 
            this.cbEnableLanguagePair.Location = new System.Drawing.Point(8, 48);
            this.cbEnableLanguagePair.Name = "cbEnableLanguagePair";
            this.cbEnableLanguagePair.Size = new System.Drawing.Size(708, 20);
            this.cbEnableLanguagePair.TabIndex = 3;
            this.cbEnableLanguagePair.Text = "Enable language pair";
            this.cbEnableLanguagePair.UseVisualStyleBackColor = true;
            this.cbEnableLanguagePair.CheckedChanged += new System.EventHandler(this.cbEnableLanguagePair_CheckedChanged);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(560, 320);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(640, 320);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.Location = new System.Drawing.Point(4, 36);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(712, 8);
            this.horizontalLine1.TabIndex = 7;
            // 
            // aoOptionsControl
            // 
            this.aoOptionsControl.Location = new System.Drawing.Point(8, 76);
            this.aoOptionsControl.Name = "aoOptionsControl";
            this.aoOptionsControl.Size = new System.Drawing.Size(708, 234);
            this.aoOptionsControl.TabIndex = 4;
            this.aoOptionsControl.SettingsChanged += new System.EventHandler(this.aoOptionsControl_SettingsChanged);
            // 
            // AOAutomationSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(723, 350);
            this.Controls.Add(this.horizontalLine1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.aoOptionsControl);
            this.Controls.Add(this.cbEnableLanguagePair);
            this.Controls.Add(this.llDisableAllLanguagePairs);
            this.Controls.Add(this.cbLanguagePair);
            this.Controls.Add(this.lblLanguagePair);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AOAutomationSettingsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Omniscien Technologies machine translation options";
            this.ResumeLayout(false);
        }
    }
}
