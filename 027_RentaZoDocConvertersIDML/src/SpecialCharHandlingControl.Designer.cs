namespace RentaZo.DocConverters.IDML
{
    partial class SpecialCharHandlingControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dgvSplChars = new System.Windows.Forms.DataGridView();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAction = new System.Windows.Forms.DataGridViewComboBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSplChars)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvSplChars
            // 
            this.dgvSplChars.AllowUserToAddRows = false;
            this.dgvSplChars.AllowUserToDeleteRows = false;
            this.dgvSplChars.AllowUserToResizeRows = false;
            this.dgvSplChars.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvSplChars.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvSplChars.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colAction});
            this.dgvSplChars.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvSplChars.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvSplChars.GridColor = System.Drawing.Color.Lavender;
            this.dgvSplChars.Location = new System.Drawing.Point(0, 0);
            this.dgvSplChars.MultiSelect = false;
            this.dgvSplChars.Name = "dgvSplChars";
            this.dgvSplChars.RowHeadersVisible = false;
            this.dgvSplChars.Size = new System.Drawing.Size(323, 144);
            this.dgvSplChars.TabIndex = 0;
            // 
            // colName
            // 
            this.colName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colName.DataPropertyName = "CharName";
            this.colName.HeaderText = "Character";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            // 
            // colAction
            // 
            this.colAction.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colAction.DataPropertyName = "Action";
            this.colAction.HeaderText = "Action";
            this.colAction.Name = "colAction";
            // 
            // SpecialCharHandlingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvSplChars);
            this.Name = "SpecialCharHandlingControl";
            this.Size = new System.Drawing.Size(323, 144);
            ((System.ComponentModel.ISupportInitialize)(this.dgvSplChars)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dgvSplChars;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewComboBoxColumn colAction;
    }
}
