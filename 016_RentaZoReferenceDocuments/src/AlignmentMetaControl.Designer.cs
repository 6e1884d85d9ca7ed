namespace RentaZo.ReferenceDocuments
{
    public partial class AlignmentMetaControl
    {
        private System.ComponentModel.IContainer components;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkApplyKeywords;
        private System.Windows.Forms.TextBox txtKeywords;
        private System.Windows.Forms.Label lblKeywords;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.CheckBox cbAlignmentFinished;
        private RentaZo.Utils.Gui.CommonControls.HorizontalLine hl;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.lnkApplyKeywords = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.txtKeywords = new System.Windows.Forms.TextBox();
            this.lblKeywords = new System.Windows.Forms.Label();
            this.btnEdit = new System.Windows.Forms.Button();
            this.cbAlignmentFinished = new System.Windows.Forms.CheckBox();
            this.hl = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
            this.SuspendLayout();
            // 
            // lnkApplyKeywords
            // 
            this.lnkApplyKeywords.BackColor = System.Drawing.Color.Transparent;
            this.lnkApplyKeywords.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkApplyKeywords.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkApplyKeywords.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkApplyKeywords.Location = new System.Drawing.Point(460, 4);
            this.lnkApplyKeywords.Name = "lnkApplyKeywords";
            this.lnkApplyKeywords.Size = new System.Drawing.Size(88, 22);
            this.lnkApplyKeywords.TabIndex = 7;
            this.lnkApplyKeywords.TabStop = true;
            this.lnkApplyKeywords.Text = "Apply";
            this.lnkApplyKeywords.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lnkApplyKeywords.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkApplyKeywords_LinkClicked);
            // 
            // txtKeywords
            // 
            this.txtKeywords.Location = new System.Drawing.Point(252, 6);
            this.txtKeywords.Name = "txtKeywords";
            this.txtKeywords.Size = new System.Drawing.Size(208, 20);
            this.txtKeywords.TabIndex = 6;
            // 
            // lblKeywords
            // 
            this.lblKeywords.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblKeywords.Location = new System.Drawing.Point(156, 4);
            this.lblKeywords.Name = "lblKeywords";
            this.lblKeywords.Size = new System.Drawing.Size(96, 22);
            this.lblKeywords.TabIndex = 5;
            this.lblKeywords.Text = "Keywords:";
            this.lblKeywords.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnEdit
            // 
            this.btnEdit.BackColor = System.Drawing.SystemColors.Control;
            this.btnEdit.Location = new System.Drawing.Point(4, 4);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(144, 23);
            this.btnEdit.TabIndex = 4;
            this.btnEdit.Text = "Edit document";
            this.btnEdit.UseVisualStyleBackColor = false;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // cbAlignmentFinished
            // 
            this.cbAlignmentFinished.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbAlignmentFinished.Location = new System.Drawing.Point(4, 40);
            this.cbAlignmentFinished.Name = "cbAlignmentFinished";
            this.cbAlignmentFinished.Size = new System.Drawing.Size(140, 20);
            this.cbAlignmentFinished.TabIndex = 8;
            this.cbAlignmentFinished.Text = "Alignment is finished";
            this.cbAlignmentFinished.UseVisualStyleBackColor = true;
            this.cbAlignmentFinished.CheckedChanged += new System.EventHandler(this.cbAlignmentFinished_CheckedChanged);
            // 
            // hl
            // 
            this.hl.Location = new System.Drawing.Point(4, 32);
            this.hl.Name = "hl";
            this.hl.Size = new System.Drawing.Size(540, 4);
            this.hl.TabIndex = 9;
            // 
            // AlignmentMetaControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.Controls.Add(this.hl);
            this.Controls.Add(this.cbAlignmentFinished);
            this.Controls.Add(this.lnkApplyKeywords);
            this.Controls.Add(this.txtKeywords);
            this.Controls.Add(this.lblKeywords);
            this.Controls.Add(this.btnEdit);
            this.Name = "AlignmentMetaControl";
            this.Size = new System.Drawing.Size(550, 62);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
