namespace RentaZo.Project.ServerProject
{
    partial class ConfirmDeleteDocumentOnLTForm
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
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.lblReimportInfo = new System.Windows.Forms.Label();
            this.lblDeleteInfo = new System.Windows.Forms.Label();
            this.lblQuestion = new System.Windows.Forms.Label();
            this.lblDocuments = new System.Windows.Forms.Label();
            this.rbDeleteKeep = new System.Windows.Forms.RadioButton();
            this.rbDeleteRemove = new System.Windows.Forms.RadioButton();
            this.rbReimportKeep = new System.Windows.Forms.RadioButton();
            this.rbReimportRemove = new System.Windows.Forms.RadioButton();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnReimport = new System.Windows.Forms.Button();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.ColumnCount = 4;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.Controls.Add(this.lblReimportInfo, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.lblDeleteInfo, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.lblQuestion, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.lblDocuments, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.rbDeleteKeep, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.rbDeleteRemove, 0, 5);
            this.tableLayoutPanel.Controls.Add(this.rbReimportKeep, 0, 6);
            this.tableLayoutPanel.Controls.Add(this.rbReimportRemove, 0, 7);
            this.tableLayoutPanel.Controls.Add(this.btnDelete, 1, 8);
            this.tableLayoutPanel.Controls.Add(this.btnCancel, 3, 8);
            this.tableLayoutPanel.Controls.Add(this.btnReimport, 2, 8);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(8, 8);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 10;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(488, 289);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // lblReimportInfo
            // 
            this.lblReimportInfo.AutoSize = true;
            this.tableLayoutPanel.SetColumnSpan(this.lblReimportInfo, 4);
            this.lblReimportInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblReimportInfo.Location = new System.Drawing.Point(3, 35);
            this.lblReimportInfo.Margin = new System.Windows.Forms.Padding(3);
            this.lblReimportInfo.Name = "lblReimportInfo";
            this.lblReimportInfo.Size = new System.Drawing.Size(482, 26);
            this.lblReimportInfo.TabIndex = 1;
            this.lblReimportInfo.Text = "Language Terminal stores details about the versions of your documents for reporting. You can choose to keep the data of previous versions in LT, even if a new version is reimported in rentaZo.";
            // 
            // lblDeleteInfo
            // 
            this.lblDeleteInfo.AutoSize = true;
            this.tableLayoutPanel.SetColumnSpan(this.lblDeleteInfo, 4);
            this.lblDeleteInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDeleteInfo.Location = new System.Drawing.Point(3, 3);
            this.lblDeleteInfo.Margin = new System.Windows.Forms.Padding(3);
            this.lblDeleteInfo.Name = "lblDeleteInfo";
            this.lblDeleteInfo.Size = new System.Drawing.Size(482, 26);
            this.lblDeleteInfo.TabIndex = 0;
            this.lblDeleteInfo.Text = "Language Terminal stores data about your documents for reporting. You can choose to keep these data in Language Terminal after the document is deleted from rentaZo.";
            // 
            // lblQuestion
            // 
            this.lblQuestion.AutoSize = true;
            this.tableLayoutPanel.SetColumnSpan(this.lblQuestion, 4);
            this.lblQuestion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblQuestion.Location = new System.Drawing.Point(3, 84);
            this.lblQuestion.Margin = new System.Windows.Forms.Padding(3, 20, 3, 3);
            this.lblQuestion.Name = "lblQuestion";
            this.lblQuestion.Size = new System.Drawing.Size(482, 13);
            this.lblQuestion.TabIndex = 2;
            this.lblQuestion.Text = "What do you want to do with the data stored in LT for the {0} documents below?";
            // 
            // lblDocuments
            // 
            this.lblDocuments.AutoSize = true;
            this.tableLayoutPanel.SetColumnSpan(this.lblDocuments, 4);
            this.lblDocuments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDocuments.Location = new System.Drawing.Point(12, 120);
            this.lblDocuments.Margin = new System.Windows.Forms.Padding(12, 20, 3, 0);
            this.lblDocuments.Name = "lblDocuments";
            this.lblDocuments.Size = new System.Drawing.Size(473, 13);
            this.lblDocuments.TabIndex = 3;
            // 
            // rbDeleteKeep
            // 
            this.rbDeleteKeep.AutoCheck = false;
            this.rbDeleteKeep.AutoSize = true;
            this.tableLayoutPanel.SetColumnSpan(this.rbDeleteKeep, 4);
            this.rbDeleteKeep.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbDeleteKeep.Location = new System.Drawing.Point(12, 153);
            this.rbDeleteKeep.Margin = new System.Windows.Forms.Padding(12, 20, 3, 3);
            this.rbDeleteKeep.Name = "rbDeleteKeep";
            this.rbDeleteKeep.Size = new System.Drawing.Size(473, 17);
            this.rbDeleteKeep.TabIndex = 4;
            this.rbDeleteKeep.Text = "Keep data for reporting on Language Terminal";
            this.rbDeleteKeep.UseVisualStyleBackColor = true;
            this.rbDeleteKeep.CheckedChanged += new System.EventHandler(this.rbKeepOrRemove_CheckedChanged);
            this.rbDeleteKeep.Click += new System.EventHandler(this.rbDeleteKeep_Click);
            // 
            // rbDeleteRemove
            // 
            this.rbDeleteRemove.AutoCheck = false;
            this.rbDeleteRemove.AutoSize = true;
            this.tableLayoutPanel.SetColumnSpan(this.rbDeleteRemove, 4);
            this.rbDeleteRemove.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbDeleteRemove.Location = new System.Drawing.Point(12, 176);
            this.rbDeleteRemove.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
            this.rbDeleteRemove.Name = "rbDeleteRemove";
            this.rbDeleteRemove.Size = new System.Drawing.Size(473, 17);
            this.rbDeleteRemove.TabIndex = 5;
            this.rbDeleteRemove.Text = "Delete it from Language Terminal, too";
            this.rbDeleteRemove.UseVisualStyleBackColor = true;
            this.rbDeleteRemove.CheckedChanged += new System.EventHandler(this.rbKeepOrRemove_CheckedChanged);
            this.rbDeleteRemove.Click += new System.EventHandler(this.rbDeleteRemove_Click);
            // 
            // rbReimportKeep
            // 
            this.rbReimportKeep.AutoCheck = false;
            this.rbReimportKeep.AutoSize = true;
            this.tableLayoutPanel.SetColumnSpan(this.rbReimportKeep, 4);
            this.rbReimportKeep.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbReimportKeep.Location = new System.Drawing.Point(12, 216);
            this.rbReimportKeep.Margin = new System.Windows.Forms.Padding(12, 20, 3, 3);
            this.rbReimportKeep.Name = "rbReimportKeep";
            this.rbReimportKeep.Size = new System.Drawing.Size(473, 17);
            this.rbReimportKeep.TabIndex = 6;
            this.rbReimportKeep.Text = "Keep data of both the current and the previous versions for reporting on LT";
            this.rbReimportKeep.UseVisualStyleBackColor = true;
            this.rbReimportKeep.CheckedChanged += new System.EventHandler(this.rbKeepOrRemove_CheckedChanged);
            this.rbReimportKeep.Click += new System.EventHandler(this.rbReimportKeep_Click);
            // 
            // rbReimportRemove
            // 
            this.rbReimportRemove.AutoCheck = false;
            this.rbReimportRemove.AutoSize = true;
            this.tableLayoutPanel.SetColumnSpan(this.rbReimportRemove, 4);
            this.rbReimportRemove.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbReimportRemove.Location = new System.Drawing.Point(12, 239);
            this.rbReimportRemove.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
            this.rbReimportRemove.Name = "rbReimportRemove";
            this.rbReimportRemove.Size = new System.Drawing.Size(473, 17);
            this.rbReimportRemove.TabIndex = 7;
            this.rbReimportRemove.Text = "Delete data of the previous version from LT";
            this.rbReimportRemove.UseVisualStyleBackColor = true;
            this.rbReimportRemove.CheckedChanged += new System.EventHandler(this.rbKeepOrRemove_CheckedChanged);
            this.rbReimportRemove.Click += new System.EventHandler(this.rbReimportRemove_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnDelete.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnDelete.Enabled = false;
            this.btnDelete.Location = new System.Drawing.Point(213, 262);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(110, 24);
            this.btnDelete.TabIndex = 8;
            this.btnDelete.Text = "Delete from rentaZo";
            this.btnDelete.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCancel.Location = new System.Drawing.Point(410, 262);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 24);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnReimport
            // 
            this.btnReimport.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnReimport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnReimport.Enabled = false;
            this.btnReimport.Location = new System.Drawing.Point(329, 262);
            this.btnReimport.Name = "btnReimport";
            this.btnReimport.Size = new System.Drawing.Size(75, 24);
            this.btnReimport.TabIndex = 9;
            this.btnReimport.Text = "Reimport";
            this.btnReimport.UseVisualStyleBackColor = true;
            // 
            // ConfirmDeleteDocumentOnLTForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(504, 305);
            this.Controls.Add(this.tableLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(520, 500);
            this.MinimizeBox = false;
            this.Name = "ConfirmDeleteDocumentOnLTForm";
            this.Padding = new System.Windows.Forms.Padding(8);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.Label lblReimportInfo;
        private System.Windows.Forms.Label lblDeleteInfo;
        private System.Windows.Forms.Label lblQuestion;
        private System.Windows.Forms.Label lblDocuments;
        private System.Windows.Forms.RadioButton rbDeleteKeep;
        private System.Windows.Forms.RadioButton rbDeleteRemove;
        private System.Windows.Forms.RadioButton rbReimportKeep;
        private System.Windows.Forms.RadioButton rbReimportRemove;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnReimport;
    }
}
