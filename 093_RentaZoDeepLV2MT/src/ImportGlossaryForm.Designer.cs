namespace RentaZo.DeepLV2MT
{
    internal partial class ImportGlossaryForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.browseBtn = new System.Windows.Forms.Button();
            this.fileNameTbx = new System.Windows.Forms.TextBox();
            this.srcLangLbl = new System.Windows.Forms.Label();
            this.tgrLangLbl = new System.Windows.Forms.Label();
            this.SrcCbx = new System.Windows.Forms.ComboBox();
            this.TrgCbx = new System.Windows.Forms.ComboBox();
            this.nameLbl = new System.Windows.Forms.Label();
            this.glossaryNameTbx = new System.Windows.Forms.TextBox();
            this.errorLbl = new System.Windows.Forms.Label();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.helpBtn = new System.Windows.Forms.Button();
            this.importBtn = new System.Windows.Forms.Button();
            this.importGlossaryLinkLbl = new RentaZo.Addins.Common.UI.LinkLabelEx();
            this.spaceErrorMessageLbl = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // browseBtn
            // 
            this.browseBtn.Location = new System.Drawing.Point(12, 25);
            this.browseBtn.Name = "browseBtn";
            this.browseBtn.Size = new System.Drawing.Size(75, 23);
            this.browseBtn.TabIndex = 1;
            this.browseBtn.Text = "&Browse...";
            this.browseBtn.UseVisualStyleBackColor = true;
            this.browseBtn.Click += new System.EventHandler(this.browseBtn_Click);
            // 
            // fileNameTbx
            // 
            this.fileNameTbx.BackColor = System.Drawing.SystemColors.Control;
            this.fileNameTbx.Enabled = false;
            this.fileNameTbx.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.fileNameTbx.Location = new System.Drawing.Point(94, 27);
            this.fileNameTbx.Name = "fileNameTbx";
            this.fileNameTbx.Size = new System.Drawing.Size(263, 20);
            this.fileNameTbx.TabIndex = 3;
            this.fileNameTbx.Text = "No file selected";
            // 
            // srcLangLbl
            // 
            this.srcLangLbl.Location = new System.Drawing.Point(12, 71);
            this.srcLangLbl.Name = "srcLangLbl";
            this.srcLangLbl.Size = new System.Drawing.Size(145, 17);
            this.srcLangLbl.TabIndex = 4;
            this.srcLangLbl.Text = "Source language: ";
            // 
            // tgrLangLbl
            // 
            this.tgrLangLbl.Location = new System.Drawing.Point(189, 71);
            this.tgrLangLbl.Name = "tgrLangLbl";
            this.tgrLangLbl.Size = new System.Drawing.Size(145, 17);
            this.tgrLangLbl.TabIndex = 5;
            this.tgrLangLbl.Text = "Target language: ";
            // 
            // SrcCbx
            // 
            this.SrcCbx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SrcCbx.FormattingEnabled = true;
            this.SrcCbx.Location = new System.Drawing.Point(12, 91);
            this.SrcCbx.Name = "SrcCbx";
            this.SrcCbx.Size = new System.Drawing.Size(165, 21);
            this.SrcCbx.TabIndex = 2;
            this.SrcCbx.SelectedIndexChanged += new System.EventHandler(this.SrcCbx_SelectedIndexChanged);
            // 
            // TrgCbx
            // 
            this.TrgCbx.BackColor = System.Drawing.SystemColors.Control;
            this.TrgCbx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.TrgCbx.Enabled = false;
            this.TrgCbx.FormattingEnabled = true;
            this.TrgCbx.Location = new System.Drawing.Point(192, 91);
            this.TrgCbx.Name = "TrgCbx";
            this.TrgCbx.Size = new System.Drawing.Size(165, 21);
            this.TrgCbx.TabIndex = 3;
            this.TrgCbx.SelectedIndexChanged += new System.EventHandler(this.TrgCbx_SelectedIndexChanged);
            // 
            // nameLbl
            // 
            this.nameLbl.Location = new System.Drawing.Point(12, 127);
            this.nameLbl.Name = "nameLbl";
            this.nameLbl.Size = new System.Drawing.Size(168, 16);
            this.nameLbl.TabIndex = 8;
            this.nameLbl.Text = "Name:";
            // 
            // glossaryNameTbx
            // 
            this.glossaryNameTbx.Location = new System.Drawing.Point(12, 146);
            this.glossaryNameTbx.Name = "glossaryNameTbx";
            this.glossaryNameTbx.Size = new System.Drawing.Size(345, 20);
            this.glossaryNameTbx.TabIndex = 4;
            this.glossaryNameTbx.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // errorLbl
            // 
            this.errorLbl.ForeColor = System.Drawing.Color.Red;
            this.errorLbl.Location = new System.Drawing.Point(12, 169);
            this.errorLbl.Name = "errorLbl";
            this.errorLbl.Size = new System.Drawing.Size(342, 18);
            this.errorLbl.TabIndex = 10;
            this.errorLbl.Text = "There’s already a glossary with this name.";
            this.errorLbl.Visible = false;
            // 
            // cancelBtn
            // 
            this.cancelBtn.Location = new System.Drawing.Point(203, 206);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 6;
            this.cancelBtn.Text = "&Cancel";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // helpBtn
            // 
            this.helpBtn.Location = new System.Drawing.Point(284, 206);
            this.helpBtn.Name = "helpBtn";
            this.helpBtn.Size = new System.Drawing.Size(75, 23);
            this.helpBtn.TabIndex = 7;
            this.helpBtn.Text = "&Help";
            this.helpBtn.UseVisualStyleBackColor = true;
            this.helpBtn.Click += new System.EventHandler(this.helpBtn_Click);
            // 
            // importBtn
            // 
            this.importBtn.Enabled = false;
            this.importBtn.Location = new System.Drawing.Point(122, 206);
            this.importBtn.Name = "importBtn";
            this.importBtn.Size = new System.Drawing.Size(75, 23);
            this.importBtn.TabIndex = 5;
            this.importBtn.Text = "I&mport";
            this.importBtn.UseVisualStyleBackColor = true;
            this.importBtn.Click += new System.EventHandler(this.importBtn_Click);
            // 
            // importGlossaryLinkLbl
            // 
            this.importGlossaryLinkLbl.LinkArea = new System.Windows.Forms.LinkArea(24, 51);
            this.importGlossaryLinkLbl.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.importGlossaryLinkLbl.Location = new System.Drawing.Point(12, 12);
            this.importGlossaryLinkLbl.Name = "importGlossaryLinkLbl";
            this.importGlossaryLinkLbl.Size = new System.Drawing.Size(345, 13);
            this.importGlossaryLinkLbl.TabIndex = 11;
            this.importGlossaryLinkLbl.TabStop = true;
            this.importGlossaryLinkLbl.Text = "Select a glossary file. Read more about the format.";
            this.importGlossaryLinkLbl.UseCompatibleTextRendering = true;
            this.importGlossaryLinkLbl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.importGlossaryLinkLbl_LinkClicked_1);
            // 
            // spaceErrorMessageLbl
            // 
            this.spaceErrorMessageLbl.ForeColor = System.Drawing.Color.Red;
            this.spaceErrorMessageLbl.Location = new System.Drawing.Point(12, 169);
            this.spaceErrorMessageLbl.Name = "spaceErrorMessageLbl";
            this.spaceErrorMessageLbl.Size = new System.Drawing.Size(342, 18);
            this.spaceErrorMessageLbl.TabIndex = 12;
            this.spaceErrorMessageLbl.Text = "Glossary name begins or ends with whitespace.";
            this.spaceErrorMessageLbl.Visible = false;
            // 
            // ImportGlossaryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(369, 241);
            this.Controls.Add(this.spaceErrorMessageLbl);
            this.Controls.Add(this.importGlossaryLinkLbl);
            this.Controls.Add(this.importBtn);
            this.Controls.Add(this.helpBtn);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.errorLbl);
            this.Controls.Add(this.glossaryNameTbx);
            this.Controls.Add(this.nameLbl);
            this.Controls.Add(this.TrgCbx);
            this.Controls.Add(this.SrcCbx);
            this.Controls.Add(this.tgrLangLbl);
            this.Controls.Add(this.srcLangLbl);
            this.Controls.Add(this.fileNameTbx);
            this.Controls.Add(this.browseBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(385, 280);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(385, 280);
            this.Name = "ImportGlossaryForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Import glossary";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button browseBtn;
        private System.Windows.Forms.TextBox fileNameTbx;
        private System.Windows.Forms.Label srcLangLbl;
        private System.Windows.Forms.Label tgrLangLbl;
        private System.Windows.Forms.ComboBox SrcCbx;
        private System.Windows.Forms.ComboBox TrgCbx;
        private System.Windows.Forms.Label nameLbl;
        private System.Windows.Forms.TextBox glossaryNameTbx;
        private System.Windows.Forms.Label errorLbl;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.Button helpBtn;
        private System.Windows.Forms.Button importBtn;
        private RentaZo.Addins.Common.UI.LinkLabelEx importGlossaryLinkLbl;
        private System.Windows.Forms.Label spaceErrorMessageLbl;
    }
}
