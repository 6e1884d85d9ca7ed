namespace RentaZo.Project.Dialogs
{
    partial class AutomatedServerExportSettingsForm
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

        private void InitializeComponent()
        {
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.btnHelp = new System.Windows.Forms.Button();
            this.bntOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.gbExportPathRules = new System.Windows.Forms.GroupBox();
            this.phcExportPathRule = new RentaZo.Controls.TwoColumnPlaceholderControl();
            this.tableLayoutPanel.SuspendLayout();
            this.gbExportPathRules.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 4;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.Controls.Add(this.btnHelp, 3, 1);
            this.tableLayoutPanel.Controls.Add(this.bntOK, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.btnCancel, 2, 1);
            this.tableLayoutPanel.Controls.Add(this.gbExportPathRules, 0, 0);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(524, 341);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // btnHelp
            // 
            this.btnHelp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnHelp.Location = new System.Drawing.Point(446, 315);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 3;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // bntOK
            // 
            this.bntOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bntOK.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bntOK.Location = new System.Drawing.Point(284, 315);
            this.bntOK.Name = "bntOK";
            this.bntOK.Size = new System.Drawing.Size(75, 23);
            this.bntOK.TabIndex = 1;
            this.bntOK.Text = "&OK";
            this.bntOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCancel.Location = new System.Drawing.Point(365, 315);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // gbExportPathRules
            // 
            this.tableLayoutPanel.SetColumnSpan(this.gbExportPathRules, 4);
            this.gbExportPathRules.Controls.Add(this.phcExportPathRule);
            this.gbExportPathRules.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbExportPathRules.Location = new System.Drawing.Point(3, 3);
            this.gbExportPathRules.Name = "gbExportPathRules";
            this.gbExportPathRules.Size = new System.Drawing.Size(518, 306);
            this.gbExportPathRules.TabIndex = 0;
            this.gbExportPathRules.TabStop = false;
            this.gbExportPathRules.Text = "Export path rules";
            // 
            // phcExportPathRule
            // 
            this.phcExportPathRule.AllowDirectorySeparatorCharacter = true;
            this.phcExportPathRule.Dock = System.Windows.Forms.DockStyle.Fill;
            this.phcExportPathRule.Location = new System.Drawing.Point(3, 16);
            this.phcExportPathRule.MinimumSize = new System.Drawing.Size(500, 180);
            this.phcExportPathRule.Name = "phcExportPathRule";
            this.phcExportPathRule.Size = new System.Drawing.Size(512, 287);
            this.phcExportPathRule.TabIndex = 1;
            // 
            // AutomatedServerExportSettingsForm
            // 
            this.AcceptButton = this.bntOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(524, 341);
            this.Controls.Add(this.tableLayoutPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(540, 380);
            this.Name = "AutomatedServerExportSettingsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Export original source document - settings";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.AutomatedServerExportSettingsForm_HelpRequested);
            this.tableLayoutPanel.ResumeLayout(false);
            this.gbExportPathRules.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button bntOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox gbExportPathRules;
        private RentaZo.Controls.TwoColumnPlaceholderControl phcExportPathRule;
    }
}
