namespace RentaZo.Termbase.GUI.DirectEdit
{
    public partial class TBFilterForDuplicatesForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxFilterFor = new System.Windows.Forms.GroupBox();
            this.rbAtLeastLanguage2 = new System.Windows.Forms.RadioButton();
            this.rbAllTermLanguage2 = new System.Windows.Forms.RadioButton();
            this.rbAllTermAllLanguage = new System.Windows.Forms.RadioButton();
            this.rbAllBoth = new System.Windows.Forms.RadioButton();
            this.rbAllLanguage1 = new System.Windows.Forms.RadioButton();
            this.rbAtLeastAll = new System.Windows.Forms.RadioButton();
            this.rbAtLeastBoth = new System.Windows.Forms.RadioButton();
            this.rbAtLeastLanguage1 = new System.Windows.Forms.RadioButton();
            this.lblAllTermsSame = new System.Windows.Forms.Label();
            this.lblOnetermSame = new System.Windows.Forms.Label();
            this.groupBoxMatching = new System.Windows.Forms.GroupBox();
            this.cbIgnoreWSDifference = new System.Windows.Forms.CheckBox();
            this.cbIgnorePunctuation = new System.Windows.Forms.CheckBox();
            this.cbCaseSensitive = new System.Windows.Forms.CheckBox();
            this.groupBoxSettings = new System.Windows.Forms.GroupBox();
            this.lstPriority = new System.Windows.Forms.ListBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.rbConcatenate = new System.Windows.Forms.RadioButton();
            this.rbKeepMetadata = new System.Windows.Forms.RadioButton();
            this.lblTextMetadata = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.rbUseCurrentUser = new System.Windows.Forms.RadioButton();
            this.rbKeepLastUser = new System.Windows.Forms.RadioButton();
            this.lblLastModifyingUser = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rbMarkForMerging = new System.Windows.Forms.RadioButton();
            this.rbMarkForDeletion = new System.Windows.Forms.RadioButton();
            this.lblForNotMasterDuplicates = new System.Windows.Forms.Label();
            this.lblUsers = new System.Windows.Forms.Label();
            this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
            this.linkDelete = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.linkAdd = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.dgvUsers = new System.Windows.Forms.DataGridView();
            this.colPreferredUsers = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUnPreferresUsers = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnMoveDown = new System.Windows.Forms.Button();
            this.btnMoveUp = new System.Windows.Forms.Button();
            this.lblChooseMasterEntry = new System.Windows.Forms.Label();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.groupBoxFilterFor.SuspendLayout();
            this.groupBoxMatching.SuspendLayout();
            this.groupBoxSettings.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvUsers)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxFilterFor
            // 
            this.groupBoxFilterFor.Controls.Add(this.rbAtLeastLanguage2);
            this.groupBoxFilterFor.Controls.Add(this.rbAllTermLanguage2);
            this.groupBoxFilterFor.Controls.Add(this.rbAllTermAllLanguage);
            this.groupBoxFilterFor.Controls.Add(this.rbAllBoth);
            this.groupBoxFilterFor.Controls.Add(this.rbAllLanguage1);
            this.groupBoxFilterFor.Controls.Add(this.rbAtLeastAll);
            this.groupBoxFilterFor.Controls.Add(this.rbAtLeastBoth);
            this.groupBoxFilterFor.Controls.Add(this.rbAtLeastLanguage1);
            this.groupBoxFilterFor.Controls.Add(this.lblAllTermsSame);
            this.groupBoxFilterFor.Controls.Add(this.lblOnetermSame);
            this.groupBoxFilterFor.Location = new System.Drawing.Point(4, 4);
            this.groupBoxFilterFor.Name = "groupBoxFilterFor";
            this.groupBoxFilterFor.Size = new System.Drawing.Size(576, 120);
            this.groupBoxFilterFor.TabIndex = 0;
            this.groupBoxFilterFor.TabStop = false;
            this.groupBoxFilterFor.Text = "Filter for";
            // 
            // rbAtLeastLanguage2
            // 
            this.rbAtLeastLanguage2.Location = new System.Drawing.Point(12, 56);
            this.rbAtLeastLanguage2.Name = "rbAtLeastLanguage2";
            this.rbAtLeastLanguage2.Size = new System.Drawing.Size(270, 20);
            this.rbAtLeastLanguage2.TabIndex = 2;
            this.rbAtLeastLanguage2.TabStop = true;
            this.rbAtLeastLanguage2.UseVisualStyleBackColor = true;
            // 
            // rbAllTermLanguage2
            // 
            this.rbAllTermLanguage2.Location = new System.Drawing.Point(300, 56);
            this.rbAllTermLanguage2.Name = "rbAllTermLanguage2";
            this.rbAllTermLanguage2.Size = new System.Drawing.Size(270, 20);
            this.rbAllTermLanguage2.TabIndex = 7;
            this.rbAllTermLanguage2.TabStop = true;
            this.rbAllTermLanguage2.UseVisualStyleBackColor = true;
            // 
            // rbAllTermAllLanguage
            // 
            this.rbAllTermAllLanguage.Location = new System.Drawing.Point(300, 96);
            this.rbAllTermAllLanguage.Name = "rbAllTermAllLanguage";
            this.rbAllTermAllLanguage.Size = new System.Drawing.Size(270, 20);
            this.rbAllTermAllLanguage.TabIndex = 9;
            this.rbAllTermAllLanguage.TabStop = true;
            this.rbAllTermAllLanguage.Text = "all languages";
            this.rbAllTermAllLanguage.UseVisualStyleBackColor = true;
            // 
            // rbAllBoth
            // 
            this.rbAllBoth.Location = new System.Drawing.Point(300, 76);
            this.rbAllBoth.Name = "rbAllBoth";
            this.rbAllBoth.Size = new System.Drawing.Size(270, 20);
            this.rbAllBoth.TabIndex = 8;
            this.rbAllBoth.TabStop = true;
            this.rbAllBoth.UseVisualStyleBackColor = true;
            // 
            // rbAllLanguage1
            // 
            this.rbAllLanguage1.Location = new System.Drawing.Point(300, 36);
            this.rbAllLanguage1.Name = "rbAllLanguage1";
            this.rbAllLanguage1.Size = new System.Drawing.Size(270, 20);
            this.rbAllLanguage1.TabIndex = 6;
            this.rbAllLanguage1.TabStop = true;
            this.rbAllLanguage1.UseVisualStyleBackColor = true;
            // 
            // rbAtLeastAll
            // 
            this.rbAtLeastAll.Location = new System.Drawing.Point(12, 96);
            this.rbAtLeastAll.Name = "rbAtLeastAll";
            this.rbAtLeastAll.Size = new System.Drawing.Size(282, 20);
            this.rbAtLeastAll.TabIndex = 4;
            this.rbAtLeastAll.TabStop = true;
            this.rbAtLeastAll.Text = "all languages";
            this.rbAtLeastAll.UseVisualStyleBackColor = true;
            // 
            // rbAtLeastBoth
            // 
            this.rbAtLeastBoth.Location = new System.Drawing.Point(12, 76);
            this.rbAtLeastBoth.Name = "rbAtLeastBoth";
            this.rbAtLeastBoth.Size = new System.Drawing.Size(282, 20);
            this.rbAtLeastBoth.TabIndex = 3;
            this.rbAtLeastBoth.TabStop = true;
            this.rbAtLeastBoth.UseVisualStyleBackColor = true;
            // 
            // rbAtLeastLanguage1
            // 
            this.rbAtLeastLanguage1.Checked = true;
            this.rbAtLeastLanguage1.Location = new System.Drawing.Point(12, 36);
            this.rbAtLeastLanguage1.Name = "rbAtLeastLanguage1";
            this.rbAtLeastLanguage1.Size = new System.Drawing.Size(282, 20);
            this.rbAtLeastLanguage1.TabIndex = 1;
            this.rbAtLeastLanguage1.TabStop = true;
            this.rbAtLeastLanguage1.UseVisualStyleBackColor = true;
            // 
            // lblAllTermsSame
            // 
            this.lblAllTermsSame.Location = new System.Drawing.Point(296, 20);
            this.lblAllTermsSame.Name = "lblAllTermsSame";
            this.lblAllTermsSame.Size = new System.Drawing.Size(274, 16);
            this.lblAllTermsSame.TabIndex = 5;
            this.lblAllTermsSame.Text = "All terms same for";
            // 
            // lblOnetermSame
            // 
            this.lblOnetermSame.Location = new System.Drawing.Point(8, 20);
            this.lblOnetermSame.Name = "lblOnetermSame";
            this.lblOnetermSame.Size = new System.Drawing.Size(276, 16);
            this.lblOnetermSame.TabIndex = 0;
            this.lblOnetermSame.Text = "At least one term same for";
            // 
            // groupBoxMatching
            // 
            this.groupBoxMatching.Controls.Add(this.cbIgnoreWSDifference);
            this.groupBoxMatching.Controls.Add(this.cbIgnorePunctuation);
            this.groupBoxMatching.Controls.Add(this.cbCaseSensitive);
            this.groupBoxMatching.Location = new System.Drawing.Point(4, 128);
            this.groupBoxMatching.Name = "groupBoxMatching";
            this.groupBoxMatching.Size = new System.Drawing.Size(576, 64);
            this.groupBoxMatching.TabIndex = 1;
            this.groupBoxMatching.TabStop = false;
            this.groupBoxMatching.Text = "Matching";
            // 
            // cbIgnoreWSDifference
            // 
            this.cbIgnoreWSDifference.Location = new System.Drawing.Point(8, 40);
            this.cbIgnoreWSDifference.Name = "cbIgnoreWSDifference";
            this.cbIgnoreWSDifference.Size = new System.Drawing.Size(274, 20);
            this.cbIgnoreWSDifference.TabIndex = 1;
            this.cbIgnoreWSDifference.Text = "Ignore different spaces";
            this.cbIgnoreWSDifference.UseVisualStyleBackColor = true;
            // 
            // cbIgnorePunctuation
            // 
            this.cbIgnorePunctuation.Location = new System.Drawing.Point(300, 20);
            this.cbIgnorePunctuation.Name = "cbIgnorePunctuation";
            this.cbIgnorePunctuation.Size = new System.Drawing.Size(265, 20);
            this.cbIgnorePunctuation.TabIndex = 2;
            this.cbIgnorePunctuation.Text = "Ignore punctuation";
            this.cbIgnorePunctuation.UseVisualStyleBackColor = true;
            // 
            // cbCaseSensitive
            // 
            this.cbCaseSensitive.Location = new System.Drawing.Point(8, 20);
            this.cbCaseSensitive.Name = "cbCaseSensitive";
            this.cbCaseSensitive.Size = new System.Drawing.Size(274, 20);
            this.cbCaseSensitive.TabIndex = 0;
            this.cbCaseSensitive.Text = "Case sensitive";
            this.cbCaseSensitive.UseVisualStyleBackColor = true;
            // 
            // groupBoxSettings
            // 
            this.groupBoxSettings.Controls.Add(this.lstPriority);
            this.groupBoxSettings.Controls.Add(this.panel3);
            this.groupBoxSettings.Controls.Add(this.panel2);
            this.groupBoxSettings.Controls.Add(this.panel1);
            this.groupBoxSettings.Controls.Add(this.lblUsers);
            this.groupBoxSettings.Controls.Add(this.horizontalLine1);
            this.groupBoxSettings.Controls.Add(this.linkDelete);
            this.groupBoxSettings.Controls.Add(this.linkAdd);
            this.groupBoxSettings.Controls.Add(this.dgvUsers);
            this.groupBoxSettings.Controls.Add(this.btnMoveDown);
            this.groupBoxSettings.Controls.Add(this.btnMoveUp);
            this.groupBoxSettings.Controls.Add(this.lblChooseMasterEntry);
            this.groupBoxSettings.Location = new System.Drawing.Point(4, 200);
            this.groupBoxSettings.Name = "groupBoxSettings";
            this.groupBoxSettings.Size = new System.Drawing.Size(576, 280);
            this.groupBoxSettings.TabIndex = 2;
            this.groupBoxSettings.TabStop = false;
            this.groupBoxSettings.Text = "Keep/merge/delete settings for duplicates";
            // 
            // lstPriority
            // 
            this.lstPriority.FormattingEnabled = true;
            this.lstPriority.HorizontalScrollbar = true;
            this.lstPriority.Location = new System.Drawing.Point(12, 40);
            this.lstPriority.Name = "lstPriority";
            this.lstPriority.Size = new System.Drawing.Size(141, 56);
            this.lstPriority.TabIndex = 1;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.rbConcatenate);
            this.panel3.Controls.Add(this.rbKeepMetadata);
            this.panel3.Controls.Add(this.lblTextMetadata);
            this.panel3.Location = new System.Drawing.Point(8, 232);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(562, 40);
            this.panel3.TabIndex = 10;
            // 
            // rbConcatenate
            // 
            this.rbConcatenate.Location = new System.Drawing.Point(292, 20);
            this.rbConcatenate.Name = "rbConcatenate";
            this.rbConcatenate.Size = new System.Drawing.Size(268, 20);
            this.rbConcatenate.TabIndex = 2;
            this.rbConcatenate.TabStop = true;
            this.rbConcatenate.Text = "Concatenate using commas";
            this.rbConcatenate.UseVisualStyleBackColor = true;
            // 
            // rbKeepMetadata
            // 
            this.rbKeepMetadata.Checked = true;
            this.rbKeepMetadata.Location = new System.Drawing.Point(12, 20);
            this.rbKeepMetadata.Name = "rbKeepMetadata";
            this.rbKeepMetadata.Size = new System.Drawing.Size(273, 20);
            this.rbKeepMetadata.TabIndex = 1;
            this.rbKeepMetadata.TabStop = true;
            this.rbKeepMetadata.Text = "Keep from main entry";
            this.rbKeepMetadata.UseVisualStyleBackColor = true;
            // 
            // lblTextMetadata
            // 
            this.lblTextMetadata.Location = new System.Drawing.Point(0, 4);
            this.lblTextMetadata.Name = "lblTextMetadata";
            this.lblTextMetadata.Size = new System.Drawing.Size(527, 16);
            this.lblTextMetadata.TabIndex = 0;
            this.lblTextMetadata.Text = "Text metadata values for merged entries:";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.rbUseCurrentUser);
            this.panel2.Controls.Add(this.rbKeepLastUser);
            this.panel2.Controls.Add(this.lblLastModifyingUser);
            this.panel2.Location = new System.Drawing.Point(8, 192);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(562, 40);
            this.panel2.TabIndex = 9;
            // 
            // rbUseCurrentUser
            // 
            this.rbUseCurrentUser.Location = new System.Drawing.Point(292, 20);
            this.rbUseCurrentUser.Name = "rbUseCurrentUser";
            this.rbUseCurrentUser.Size = new System.Drawing.Size(268, 20);
            this.rbUseCurrentUser.TabIndex = 2;
            this.rbUseCurrentUser.TabStop = true;
            this.rbUseCurrentUser.Text = "Use current user/date";
            this.rbUseCurrentUser.UseVisualStyleBackColor = true;
            // 
            // rbKeepLastUser
            // 
            this.rbKeepLastUser.Checked = true;
            this.rbKeepLastUser.Location = new System.Drawing.Point(12, 20);
            this.rbKeepLastUser.Name = "rbKeepLastUser";
            this.rbKeepLastUser.Size = new System.Drawing.Size(274, 20);
            this.rbKeepLastUser.TabIndex = 1;
            this.rbKeepLastUser.TabStop = true;
            this.rbKeepLastUser.Text = "Keep from main entry";
            this.rbKeepLastUser.UseVisualStyleBackColor = true;
            // 
            // lblLastModifyingUser
            // 
            this.lblLastModifyingUser.Location = new System.Drawing.Point(0, 4);
            this.lblLastModifyingUser.Name = "lblLastModifyingUser";
            this.lblLastModifyingUser.Size = new System.Drawing.Size(527, 16);
            this.lblLastModifyingUser.TabIndex = 0;
            this.lblLastModifyingUser.Text = "Last modifying user/date for merged entries:";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.rbMarkForMerging);
            this.panel1.Controls.Add(this.rbMarkForDeletion);
            this.panel1.Controls.Add(this.lblForNotMasterDuplicates);
            this.panel1.Location = new System.Drawing.Point(8, 152);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(562, 36);
            this.panel1.TabIndex = 20;
            // 
            // rbMarkForMerging
            // 
            this.rbMarkForMerging.Checked = true;
            this.rbMarkForMerging.Location = new System.Drawing.Point(292, 16);
            this.rbMarkForMerging.Name = "rbMarkForMerging";
            this.rbMarkForMerging.Size = new System.Drawing.Size(268, 20);
            this.rbMarkForMerging.TabIndex = 2;
            this.rbMarkForMerging.TabStop = true;
            this.rbMarkForMerging.Text = "Mark for merging";
            this.rbMarkForMerging.UseVisualStyleBackColor = true;
            // 
            // rbMarkForDeletion
            // 
            this.rbMarkForDeletion.Location = new System.Drawing.Point(12, 16);
            this.rbMarkForDeletion.Name = "rbMarkForDeletion";
            this.rbMarkForDeletion.Size = new System.Drawing.Size(273, 20);
            this.rbMarkForDeletion.TabIndex = 1;
            this.rbMarkForDeletion.Text = "Mark for deletion";
            this.rbMarkForDeletion.UseVisualStyleBackColor = true;
            this.rbMarkForDeletion.CheckedChanged += new System.EventHandler(this.rbMarkForDeletion_CheckedChanged);
            // 
            // lblForNotMasterDuplicates
            // 
            this.lblForNotMasterDuplicates.Location = new System.Drawing.Point(0, 0);
            this.lblForNotMasterDuplicates.Name = "lblForNotMasterDuplicates";
            this.lblForNotMasterDuplicates.Size = new System.Drawing.Size(556, 16);
            this.lblForNotMasterDuplicates.TabIndex = 0;
            this.lblForNotMasterDuplicates.Text = "For duplicates not automatically selected as main:";
            // 
            // lblUsers
            // 
            this.lblUsers.Location = new System.Drawing.Point(300, 20);
            this.lblUsers.Name = "lblUsers";
            this.lblUsers.Size = new System.Drawing.Size(212, 16);
            this.lblUsers.TabIndex = 4;
            this.lblUsers.Text = "Users";
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.Location = new System.Drawing.Point(4, 140);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(568, 8);
            this.horizontalLine1.TabIndex = 8;
            // 
            // linkDelete
            // 
            this.linkDelete.Location = new System.Drawing.Point(428, 116);
            this.linkDelete.Name = "linkDelete";
            this.linkDelete.Size = new System.Drawing.Size(145, 16);
            this.linkDelete.TabIndex = 7;
            this.linkDelete.TabStop = true;
            this.linkDelete.Text = "Delete";
            this.linkDelete.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.linkDelete.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkDelete_LinkClicked);
            // 
            // linkAdd
            // 
            this.linkAdd.Location = new System.Drawing.Point(300, 116);
            this.linkAdd.Name = "linkAdd";
            this.linkAdd.Size = new System.Drawing.Size(123, 16);
            this.linkAdd.TabIndex = 6;
            this.linkAdd.TabStop = true;
            this.linkAdd.Text = "Add";
            this.linkAdd.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkAdd_LinkClicked);
            // 
            // dgvUsers
            // 
            this.dgvUsers.AllowUserToAddRows = false;
            this.dgvUsers.AllowUserToDeleteRows = false;
            this.dgvUsers.AllowUserToResizeColumns = false;
            this.dgvUsers.AllowUserToResizeRows = false;
            this.dgvUsers.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvUsers.BackgroundColor = System.Drawing.Color.White;
            this.dgvUsers.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvUsers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvUsers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colPreferredUsers,
            this.colUnPreferresUsers});
            this.dgvUsers.Location = new System.Drawing.Point(300, 40);
            this.dgvUsers.Name = "dgvUsers";
            this.dgvUsers.RowHeadersVisible = false;
            this.dgvUsers.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgvUsers.Size = new System.Drawing.Size(271, 72);
            this.dgvUsers.TabIndex = 5;
            // 
            // colPreferredUsers
            // 
            this.colPreferredUsers.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colPreferredUsers.FillWeight = 50F;
            this.colPreferredUsers.HeaderText = "Preferred";
            this.colPreferredUsers.Name = "colPreferredUsers";
            this.colPreferredUsers.ReadOnly = true;
            // 
            // colUnPreferresUsers
            // 
            this.colUnPreferresUsers.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colUnPreferresUsers.FillWeight = 50F;
            this.colUnPreferresUsers.HeaderText = "Unpreferred";
            this.colUnPreferresUsers.Name = "colUnPreferresUsers";
            this.colUnPreferresUsers.ReadOnly = true;
            // 
            // btnMoveDown
            // 
            this.btnMoveDown.Location = new System.Drawing.Point(164, 68);
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.Size = new System.Drawing.Size(118, 23);
            this.btnMoveDown.TabIndex = 3;
            this.btnMoveDown.Text = "Move down";
            this.btnMoveDown.UseVisualStyleBackColor = true;
            this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
            // 
            // btnMoveUp
            // 
            this.btnMoveUp.Location = new System.Drawing.Point(164, 40);
            this.btnMoveUp.Name = "btnMoveUp";
            this.btnMoveUp.Size = new System.Drawing.Size(118, 23);
            this.btnMoveUp.TabIndex = 2;
            this.btnMoveUp.Text = "Move up";
            this.btnMoveUp.UseVisualStyleBackColor = true;
            this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
            // 
            // lblChooseMasterEntry
            // 
            this.lblChooseMasterEntry.Location = new System.Drawing.Point(8, 20);
            this.lblChooseMasterEntry.Name = "lblChooseMasterEntry";
            this.lblChooseMasterEntry.Size = new System.Drawing.Size(220, 16);
            this.lblChooseMasterEntry.TabIndex = 0;
            this.lblChooseMasterEntry.Text = "Choose main entry based on";
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(500, 484);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(76, 23);
            this.btnHelp.TabIndex = 5;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(424, 484);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(76, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(348, 484);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(76, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.FillWeight = 50F;
            this.dataGridViewTextBoxColumn1.HeaderText = "Preferred";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn2.FillWeight = 50F;
            this.dataGridViewTextBoxColumn2.HeaderText = "Unpreferred";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // TBFilterForDuplicatesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(586, 510);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.groupBoxSettings);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBoxMatching);
            this.Controls.Add(this.groupBoxFilterFor);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TBFilterForDuplicatesForm";
            this.Text = "Filter for duplicates";
            this.groupBoxFilterFor.ResumeLayout(false);
            this.groupBoxMatching.ResumeLayout(false);
            this.groupBoxSettings.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvUsers)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.GroupBox groupBoxFilterFor;
        private System.Windows.Forms.RadioButton rbAllTermAllLanguage;
        private System.Windows.Forms.RadioButton rbAllBoth;
        private System.Windows.Forms.RadioButton rbAllLanguage1;
        private System.Windows.Forms.RadioButton rbAtLeastAll;
        private System.Windows.Forms.RadioButton rbAtLeastBoth;
        private System.Windows.Forms.RadioButton rbAtLeastLanguage1;
        private System.Windows.Forms.Label lblAllTermsSame;
        private System.Windows.Forms.Label lblOnetermSame;
        private System.Windows.Forms.GroupBox groupBoxMatching;
        private System.Windows.Forms.CheckBox cbIgnoreWSDifference;
        private System.Windows.Forms.CheckBox cbIgnorePunctuation;
        private System.Windows.Forms.CheckBox cbCaseSensitive;
        private System.Windows.Forms.GroupBox groupBoxSettings;
        private System.Windows.Forms.DataGridView dgvUsers;
        private System.Windows.Forms.Button btnMoveDown;
        private System.Windows.Forms.Button btnMoveUp;
        private System.Windows.Forms.Label lblChooseMasterEntry;
        private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine1;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx linkDelete;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx linkAdd;
        private System.Windows.Forms.Label lblUsers;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPreferredUsers;
        private System.Windows.Forms.DataGridViewTextBoxColumn colUnPreferresUsers;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.RadioButton rbConcatenate;
        private System.Windows.Forms.RadioButton rbKeepMetadata;
        private System.Windows.Forms.Label lblTextMetadata;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.RadioButton rbUseCurrentUser;
        private System.Windows.Forms.RadioButton rbKeepLastUser;
        private System.Windows.Forms.Label lblLastModifyingUser;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton rbMarkForMerging;
        private System.Windows.Forms.RadioButton rbMarkForDeletion;
        private System.Windows.Forms.Label lblForNotMasterDuplicates;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.ListBox lstPriority;
        private System.Windows.Forms.RadioButton rbAtLeastLanguage2;
        private System.Windows.Forms.RadioButton rbAllTermLanguage2;
    }
}
