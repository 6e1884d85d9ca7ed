namespace RentaZo.Termbase.GUI.Management
{
    partial class TBLangsMismatchConfirmForm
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

        private void InitializeComponent()
        {
            this.tlpRoot = new System.Windows.Forms.TableLayoutPanel();
            this.pbWarning = new RentaZo.Controls.CommonControls.DPIAwarePictureBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblNotExactLangMatch = new System.Windows.Forms.Label();
            this.pnMissingLanguages = new System.Windows.Forms.FlowLayoutPanel();
            this.lblMissingLanguages = new System.Windows.Forms.Label();
            this.cbAddMissingLanguages = new System.Windows.Forms.CheckBox();
            this.lblQuestion = new System.Windows.Forms.Label();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tlpRoot.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbWarning)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.pnMissingLanguages.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpRoot
            // 
            this.tlpRoot.AutoSize = true;
            this.tlpRoot.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpRoot.ColumnCount = 2;
            this.tlpRoot.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpRoot.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpRoot.Controls.Add(this.pbWarning, 0, 0);
            this.tlpRoot.Controls.Add(this.flowLayoutPanel1, 1, 0);
            this.tlpRoot.Location = new System.Drawing.Point(12, 12);
            this.tlpRoot.Margin = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.tlpRoot.Name = "tlpRoot";
            this.tlpRoot.RowCount = 1;
            this.tlpRoot.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpRoot.Size = new System.Drawing.Size(456, 191);
            this.tlpRoot.TabIndex = 8;
            // 
            // pbWarning
            // 
            this.pbWarning.CenterImage = false;
            this.pbWarning.CustomImageHandling = true;
            this.pbWarning.Location = new System.Drawing.Point(3, 3);
            this.pbWarning.Name = "pbWarning";
            this.pbWarning.Size = new System.Drawing.Size(40, 40);
            this.pbWarning.TabIndex = 0;
            this.pbWarning.TabStop = false;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.lblNotExactLangMatch);
            this.flowLayoutPanel1.Controls.Add(this.pnMissingLanguages);
            this.flowLayoutPanel1.Controls.Add(this.lblQuestion);
            this.flowLayoutPanel1.Controls.Add(this.pnlButtons);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(46, 0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.MaximumSize = new System.Drawing.Size(500, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(410, 191);
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // lblNotExactLangMatch
            // 
            this.lblNotExactLangMatch.AutoSize = true;
            this.lblNotExactLangMatch.Location = new System.Drawing.Point(3, 3);
            this.lblNotExactLangMatch.Margin = new System.Windows.Forms.Padding(3, 3, 3, 8);
            this.lblNotExactLangMatch.MaximumSize = new System.Drawing.Size(400, 0);
            this.lblNotExactLangMatch.MinimumSize = new System.Drawing.Size(400, 0);
            this.lblNotExactLangMatch.Name = "lblNotExactLangMatch";
            this.lblNotExactLangMatch.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
            this.lblNotExactLangMatch.Size = new System.Drawing.Size(400, 36);
            this.lblNotExactLangMatch.TabIndex = 3;
            this.lblNotExactLangMatch.Text = "At least one project language does not exactly match the languages of this term base.";
            // 
            // pnMissingLanguages
            // 
            this.pnMissingLanguages.AutoSize = true;
            this.pnMissingLanguages.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnMissingLanguages.Controls.Add(this.lblMissingLanguages);
            this.pnMissingLanguages.Controls.Add(this.cbAddMissingLanguages);
            this.pnMissingLanguages.Location = new System.Drawing.Point(3, 50);
            this.pnMissingLanguages.MaximumSize = new System.Drawing.Size(400, 0);
            this.pnMissingLanguages.MinimumSize = new System.Drawing.Size(400, 0);
            this.pnMissingLanguages.Name = "pnMissingLanguages";
            this.pnMissingLanguages.Size = new System.Drawing.Size(400, 59);
            this.pnMissingLanguages.TabIndex = 5;
            // 
            // lblMissingLanguages
            // 
            this.lblMissingLanguages.AutoSize = true;
            this.lblMissingLanguages.Location = new System.Drawing.Point(3, 3);
            this.lblMissingLanguages.Margin = new System.Windows.Forms.Padding(3);
            this.lblMissingLanguages.MinimumSize = new System.Drawing.Size(400, 0);
            this.lblMissingLanguages.Name = "lblMissingLanguages";
            this.lblMissingLanguages.Size = new System.Drawing.Size(400, 13);
            this.lblMissingLanguages.TabIndex = 5;
            this.lblMissingLanguages.Text = "At least one project language is missing from this term base.";
            // 
            // cbAddMissingLanguages
            // 
            this.cbAddMissingLanguages.AutoSize = true;
            this.cbAddMissingLanguages.Location = new System.Drawing.Point(3, 22);
            this.cbAddMissingLanguages.Margin = new System.Windows.Forms.Padding(3, 3, 3, 20);
            this.cbAddMissingLanguages.MinimumSize = new System.Drawing.Size(400, 0);
            this.cbAddMissingLanguages.Name = "cbAddMissingLanguages";
            this.cbAddMissingLanguages.Size = new System.Drawing.Size(400, 17);
            this.cbAddMissingLanguages.TabIndex = 6;
            this.cbAddMissingLanguages.Text = "Add missing language(s) to the term base";
            this.cbAddMissingLanguages.UseVisualStyleBackColor = true;
            this.cbAddMissingLanguages.CheckedChanged += new System.EventHandler(this.cbAddMissingLanguages_CheckedChanged);
            // 
            // lblQuestion
            // 
            this.lblQuestion.AutoSize = true;
            this.lblQuestion.Location = new System.Drawing.Point(3, 102);
            this.lblQuestion.Margin = new System.Windows.Forms.Padding(3);
            this.lblQuestion.MinimumSize = new System.Drawing.Size(400, 0);
            this.lblQuestion.Name = "lblQuestion";
            this.lblQuestion.Size = new System.Drawing.Size(400, 13);
            this.lblQuestion.TabIndex = 6;
            this.lblQuestion.Text = "Do you want to add the term base to the project?";
            // 
            // pnlButtons
            // 
            this.pnlButtons.AutoSize = true;
            this.pnlButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlButtons.Controls.Add(this.btnOK);
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlButtons.Location = new System.Drawing.Point(0, 118);
            this.pnlButtons.Margin = new System.Windows.Forms.Padding(0);
            this.pnlButtons.MinimumSize = new System.Drawing.Size(400, 0);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(410, 60);
            this.pnlButtons.TabIndex = 7;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(177, 34);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(112, 23);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(295, 34);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(112, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.Location = new System.Drawing.Point(245, 72);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(0, 0);
            this.panel1.TabIndex = 9;
            // 
            // TBLangsMismatchConfirmForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(504, 213);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.tlpRoot);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(550, 400);
            this.MinimizeBox = false;
            this.Name = "TBLangsMismatchConfirmForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add term base";
            this.tlpRoot.ResumeLayout(false);
            this.tlpRoot.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbWarning)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.pnMissingLanguages.ResumeLayout(false);
            this.pnMissingLanguages.PerformLayout();
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tlpRoot;
        private RentaZo.Controls.CommonControls.DPIAwarePictureBox pbWarning;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Label lblNotExactLangMatch;
        private System.Windows.Forms.CheckBox cbAddMissingLanguages;
        private System.Windows.Forms.Label lblMissingLanguages;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.FlowLayoutPanel pnMissingLanguages;
        private System.Windows.Forms.Label lblQuestion;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
