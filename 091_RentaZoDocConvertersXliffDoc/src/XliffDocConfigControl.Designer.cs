using System;
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.DocConverters.XliffDoc
{
    partial class XliffDocConfigControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbLockUnlock = new System.Windows.Forms.GroupBox();
            this.rbDoNotImport = new System.Windows.Forms.RadioButton();
            this.rbImportAsLocked = new System.Windows.Forms.RadioButton();
            this.lbLockUnlock = new System.Windows.Forms.Label();
            this.tcXliffDocTab = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.gbMultipleSourceFiles = new System.Windows.Forms.GroupBox();
            this.rbImportAsIndividual = new System.Windows.Forms.RadioButton();
            this.rbImportAsOne = new System.Windows.Forms.RadioButton();
            this.lbMultipleSourceFiles = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.dgvExportMapping = new System.Windows.Forms.DataGridView();
            this.dgvcRentaZo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvcXliffDoc = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.dgvImportMapping = new System.Windows.Forms.DataGridView();
            this.dgvcCol1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvcRentazoEmpty = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.dgvcRentazoNonEmpty = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.gbLockUnlock.SuspendLayout();
            this.tcXliffDocTab.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.gbMultipleSourceFiles.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvExportMapping)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvImportMapping)).BeginInit();
            this.SuspendLayout();
            // 
            // gbLockUnlock
            // 
            this.gbLockUnlock.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.gbLockUnlock.Controls.Add(this.rbDoNotImport);
            this.gbLockUnlock.Controls.Add(this.rbImportAsLocked);
            this.gbLockUnlock.Controls.Add(this.lbLockUnlock);
            this.gbLockUnlock.Location = new System.Drawing.Point(4, 4);
            this.gbLockUnlock.Name = "gbLockUnlock";
            this.gbLockUnlock.Size = new System.Drawing.Size(488, 92);
            this.gbLockUnlock.TabIndex = 0;
            this.gbLockUnlock.TabStop = false;
            this.gbLockUnlock.Text = "Translation units";
            // 
            // rbDoNotImport
            // 
            this.rbDoNotImport.Location = new System.Drawing.Point(16, 64);
            this.rbDoNotImport.Name = "rbDoNotImport";
            this.rbDoNotImport.Size = new System.Drawing.Size(464, 20);
            this.rbDoNotImport.TabIndex = 2;
            this.rbDoNotImport.TabStop = true;
            this.rbDoNotImport.Text = "&Do not import";
            this.rbDoNotImport.UseVisualStyleBackColor = true;
            this.rbDoNotImport.CheckedChanged += new System.EventHandler(this.rbImportAsLocked_CheckedChanged);
            // 
            // rbImportAsLocked
            // 
            this.rbImportAsLocked.Location = new System.Drawing.Point(16, 44);
            this.rbImportAsLocked.Name = "rbImportAsLocked";
            this.rbImportAsLocked.Size = new System.Drawing.Size(464, 20);
            this.rbImportAsLocked.TabIndex = 1;
            this.rbImportAsLocked.TabStop = true;
            this.rbImportAsLocked.Text = "Import as &locked";
            this.rbImportAsLocked.UseVisualStyleBackColor = true;
            this.rbImportAsLocked.CheckedChanged += new System.EventHandler(this.rbImportAsLocked_CheckedChanged);
            // 
            // lbLockUnlock
            // 
            this.lbLockUnlock.Location = new System.Drawing.Point(8, 24);
            this.lbLockUnlock.Name = "lbLockUnlock";
            this.lbLockUnlock.Size = new System.Drawing.Size(472, 20);
            this.lbLockUnlock.TabIndex = 0;
            this.lbLockUnlock.Text = "&Map states of modified segments to workflow statuses";
            // 
            // tcXliffDocTab
            // 
            this.tcXliffDocTab.AccessibleName = "";
            this.tcXliffDocTab.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.tcXliffDocTab.Controls.Add(this.tabPage1);
            this.tcXliffDocTab.Controls.Add(this.tabPage2);
            this.tcXliffDocTab.Location = new System.Drawing.Point(0, 0);
            this.tcXliffDocTab.Name = "tcXliffDocTab";
            this.tcXliffDocTab.SelectedIndex = 0;
            this.tcXliffDocTab.Size = new System.Drawing.Size(504, 548);
            this.tcXliffDocTab.TabIndex = 0;
            this.tcXliffDocTab.Tag = "";
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.gbMultipleSourceFiles);
            this.tabPage1.Controls.Add(this.gbLockUnlock);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(496, 522);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Generic";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // gbMultipleSourceFiles
            // 
            this.gbMultipleSourceFiles.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.gbMultipleSourceFiles.Controls.Add(this.rbImportAsIndividual);
            this.gbMultipleSourceFiles.Controls.Add(this.rbImportAsOne);
            this.gbMultipleSourceFiles.Controls.Add(this.lbMultipleSourceFiles);
            this.gbMultipleSourceFiles.Location = new System.Drawing.Point(4, 102);
            this.gbMultipleSourceFiles.Name = "gbMultipleSourceFiles";
            this.gbMultipleSourceFiles.Size = new System.Drawing.Size(488, 90);
            this.gbMultipleSourceFiles.TabIndex = 1;
            this.gbMultipleSourceFiles.TabStop = false;
            this.gbMultipleSourceFiles.Text = "Multiple source files";
            // 
            // rbImportAsIndividual
            // 
            this.rbImportAsIndividual.Location = new System.Drawing.Point(16, 64);
            this.rbImportAsIndividual.Name = "rbImportAsIndividual";
            this.rbImportAsIndividual.Size = new System.Drawing.Size(464, 20);
            this.rbImportAsIndividual.TabIndex = 2;
            this.rbImportAsIndividual.TabStop = true;
            this.rbImportAsIndividual.Text = "Import as &individual documents";
            this.rbImportAsIndividual.UseVisualStyleBackColor = true;
            this.rbImportAsIndividual.CheckedChanged += new System.EventHandler(this.rbImportAsOneDocument_CheckedChanged);
            // 
            // rbImportAsOne
            // 
            this.rbImportAsOne.Location = new System.Drawing.Point(16, 44);
            this.rbImportAsOne.Name = "rbImportAsOne";
            this.rbImportAsOne.Size = new System.Drawing.Size(464, 20);
            this.rbImportAsOne.TabIndex = 1;
            this.rbImportAsOne.TabStop = true;
            this.rbImportAsOne.Text = "Import as &one document";
            this.rbImportAsOne.UseVisualStyleBackColor = true;
            this.rbImportAsOne.CheckedChanged += new System.EventHandler(this.rbImportAsOneDocument_CheckedChanged);
            // 
            // lbMultipleSourceFiles
            // 
            this.lbMultipleSourceFiles.Location = new System.Drawing.Point(8, 24);
            this.lbMultipleSourceFiles.Name = "lbMultipleSourceFiles";
            this.lbMultipleSourceFiles.Size = new System.Drawing.Size(472, 20);
            this.lbMultipleSourceFiles.TabIndex = 0;
            this.lbMultipleSourceFiles.Text = "Documents with multiple source files";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBox2);
            this.tabPage2.Controls.Add(this.groupBox1);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(496, 522);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Status mapping";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.dgvExportMapping);
            this.groupBox2.Location = new System.Drawing.Point(4, 212);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(488, 308);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Status mapping on export";
            // 
            // dgvExportMapping
            // 
            this.dgvExportMapping.AllowUserToAddRows = false;
            this.dgvExportMapping.AllowUserToDeleteRows = false;
            this.dgvExportMapping.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvExportMapping.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvExportMapping.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvExportMapping.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvExportMapping.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvExportMapping.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvcRentaZo,
            this.Column1,
            this.dgvcXliffDoc});
            this.dgvExportMapping.Location = new System.Drawing.Point(8, 20);
            this.dgvExportMapping.Margin = new System.Windows.Forms.Padding(5);
            this.dgvExportMapping.Name = "dgvExportMapping";
            this.dgvExportMapping.RowHeadersVisible = false;
            this.dgvExportMapping.Size = new System.Drawing.Size(472, 280);
            this.dgvExportMapping.TabIndex = 0;
            // 
            // dgvcRentaZo
            // 
            this.dgvcRentaZo.DataPropertyName = "RentaZoStateLocalized";
            this.dgvcRentaZo.HeaderText = "rentaZo";
            this.dgvcRentaZo.Name = "dgvcRentaZo";
            this.dgvcRentaZo.ReadOnly = true;
            this.dgvcRentaZo.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // Column1
            // 
            this.Column1.DataPropertyName = "RentaZoState";
            this.Column1.HeaderText = "Column1";
            this.Column1.Name = "Column1";
            this.Column1.Visible = false;
            // 
            // dgvcXliffDoc
            // 
            this.dgvcXliffDoc.DataPropertyName = "XliffDocState";
            this.dgvcXliffDoc.HeaderText = "XLIFF:doc";
            this.dgvcXliffDoc.Items.AddRange(new object[] {
            "new",
            "translated",
            "signed-off",
            "final",
            "needs-review-translation"});
            this.dgvcXliffDoc.Name = "dgvcXliffDoc";
            this.dgvcXliffDoc.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvcXliffDoc.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.dgvImportMapping);
            this.groupBox1.Location = new System.Drawing.Point(4, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(488, 204);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Status mapping on import";
            // 
            // dgvImportMapping
            // 
            this.dgvImportMapping.AllowUserToAddRows = false;
            this.dgvImportMapping.AllowUserToDeleteRows = false;
            this.dgvImportMapping.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvImportMapping.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvImportMapping.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvImportMapping.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvImportMapping.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvImportMapping.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvcCol1,
            this.dgvcRentazoEmpty,
            this.dgvcRentazoNonEmpty});
            this.dgvImportMapping.GridColor = System.Drawing.Color.LavenderBlush;
            this.dgvImportMapping.Location = new System.Drawing.Point(8, 20);
            this.dgvImportMapping.Margin = new System.Windows.Forms.Padding(5);
            this.dgvImportMapping.Name = "dgvImportMapping";
            this.dgvImportMapping.RowHeadersVisible = false;
            this.dgvImportMapping.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgvImportMapping.Size = new System.Drawing.Size(472, 176);
            this.dgvImportMapping.TabIndex = 0;
            // 
            // dgvcCol1
            // 
            this.dgvcCol1.DataPropertyName = "XliffDocState";
            this.dgvcCol1.HeaderText = "XLIFF:doc";
            this.dgvcCol1.Name = "dgvcCol1";
            this.dgvcCol1.ReadOnly = true;
            this.dgvcCol1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // dgvcRentazoEmpty
            // 
            this.dgvcRentazoEmpty.DataPropertyName = "RentaZoStateEmpty";
            this.dgvcRentazoEmpty.HeaderText = "rentaZo (empty segment)";
            this.dgvcRentazoEmpty.Name = "dgvcRentazoEmpty";
            this.dgvcRentazoEmpty.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvcRentazoEmpty.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // dgvcRentazoNonEmpty
            // 
            this.dgvcRentazoNonEmpty.DataPropertyName = "RentaZoStateNonEmpty";
            this.dgvcRentazoNonEmpty.HeaderText = "rentaZo (non-empty segment)";
            this.dgvcRentazoNonEmpty.Name = "dgvcRentazoNonEmpty";
            this.dgvcRentazoNonEmpty.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvcRentazoNonEmpty.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // XliffDocConfigControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tcXliffDocTab);
            this.MinimumSize = new System.Drawing.Size(504, 548);
            this.Name = "XliffDocConfigControl";
            this.Size = new System.Drawing.Size(504, 548);
            this.gbLockUnlock.ResumeLayout(false);
            this.tcXliffDocTab.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.gbMultipleSourceFiles.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvExportMapping)).EndInit();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvImportMapping)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private GroupBox gbLockUnlock;
        private RadioButton rbDoNotImport;
        private RadioButton rbImportAsLocked;
        private Label lbLockUnlock;
        private TabControl tcXliffDocTab;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.DataGridView dgvExportMapping;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.DataGridView dgvImportMapping;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvcRentaZo;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private DataGridViewComboBoxColumn dgvcXliffDoc;
        private GroupBox gbMultipleSourceFiles;
        private RadioButton rbImportAsIndividual;
        private RadioButton rbImportAsOne;
        private Label lbMultipleSourceFiles;
        private DataGridViewTextBoxColumn dgvcCol1;
        private DataGridViewComboBoxColumn dgvcRentazoEmpty;
        private DataGridViewComboBoxColumn dgvcRentazoNonEmpty;
    }
}
