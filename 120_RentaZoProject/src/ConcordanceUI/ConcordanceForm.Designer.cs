namespace RentaZo.Project.ConcordanceUI {
    partial class ConcordanceForm {
        private static string[] supportedDictationCommands = new string[] {
            "Undo",
            "ConcordanceInsertSelected",
            "SelectAll",
            "GoToEnd",
            "GoToStart",
        };

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConcordanceForm));
            this.grbSettings = new System.Windows.Forms.GroupBox();
            this.pbLoading = new System.Windows.Forms.PictureBox();
            this.chkTranslation = new System.Windows.Forms.CheckBox();
            this.labelSearchTime = new System.Windows.Forms.Label();
            this.chkAddWildcards = new System.Windows.Forms.CheckBox();
            this.chkAutoDetectSourceOrTarget = new System.Windows.Forms.CheckBox();
            this.chkQuoteSelection = new System.Windows.Forms.CheckBox();
            this.lblOtherSideFilter = new System.Windows.Forms.Label();
            this.txtOtherSideFilter = new System.Windows.Forms.TextBox();
            this.labelTotalHitsVal = new System.Windows.Forms.Label();
            this.labelTotalHits = new System.Windows.Forms.Label();
            this.lblText = new System.Windows.Forms.Label();
            this.txtSource = new System.Windows.Forms.TextBox();
            this.btnGetConc = new System.Windows.Forms.Button();
            this.labelLimit = new System.Windows.Forms.Label();
            this.udLimit = new System.Windows.Forms.NumericUpDown();
            this.chkNumEq = new System.Windows.Forms.CheckBox();
            this.chkCaseSensitive = new System.Windows.Forms.CheckBox();
            this.btnInsert = new System.Windows.Forms.Button();
            this.btnInsertSelected = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.pnlGrid = new System.Windows.Forms.Panel();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.headerTarget = new System.Windows.Forms.Button();
            this.imgSort = new System.Windows.Forms.ImageList(this.components);
            this.headerSource = new System.Windows.Forms.Button();
            this.headerSuffix = new System.Windows.Forms.Button();
            this.headerMiddle = new System.Windows.Forms.Button();
            this.headerPrefix = new System.Windows.Forms.Button();
            this.headerMeta = new System.Windows.Forms.Button();
            this.contextMenuStripConcordanceGrid = new RentaZo.Controls.ContextMenuStripEx(this.components);
            this.m_Copy = new System.Windows.Forms.ToolStripMenuItem();
            this.m_Concordance = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ViewEditEntry = new System.Windows.Forms.ToolStripMenuItem();
            this.m_DeleteEntry = new System.Windows.Forms.ToolStripMenuItem();
            this.m_OpenDocument = new System.Windows.Forms.ToolStripMenuItem();
            this.m_Insert = new System.Windows.Forms.ToolStripMenuItem();
            this.m_InsertSelected = new System.Windows.Forms.ToolStripMenuItem();
            this.m_InsertTranslation = new System.Windows.Forms.ToolStripMenuItem();
            this.m_AddTerm = new System.Windows.Forms.ToolStripMenuItem();
            this.rb3Column = new System.Windows.Forms.RadioButton();
            this.rb2Column = new System.Windows.Forms.RadioButton();
            this.rbSearchInSource = new System.Windows.Forms.RadioButton();
            this.rbSearchInTarget = new System.Windows.Forms.RadioButton();
            this.pbSearchInfoImage = new System.Windows.Forms.PictureBox();
            this.btnHelp = new System.Windows.Forms.Button();
            this.chkCloseOnInsert = new System.Windows.Forms.CheckBox();
            this.pnlMeta = new System.Windows.Forms.Panel();
            this.hitMeta = new RentaZo.Controls.HitMetaControl();
            this.pnlOtherSide = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.HeaderButtonToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.grbSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLoading)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbSearchInfoImage)).BeginInit();
            this.pnlGrid.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            this.contextMenuStripConcordanceGrid.SuspendLayout();
            this.pnlMeta.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grbSettings
            // 
            this.grbSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grbSettings.Controls.Add(this.pbLoading);
            this.grbSettings.Controls.Add(this.chkTranslation);
            this.grbSettings.Controls.Add(this.labelSearchTime);
            this.grbSettings.Controls.Add(this.rbSearchInSource);
            this.grbSettings.Controls.Add(this.rbSearchInTarget);
            this.grbSettings.Controls.Add(this.pbSearchInfoImage);
            this.grbSettings.Controls.Add(this.chkAddWildcards);
            this.grbSettings.Controls.Add(this.chkAutoDetectSourceOrTarget);
            this.grbSettings.Controls.Add(this.chkQuoteSelection);
            this.grbSettings.Controls.Add(this.lblOtherSideFilter);
            this.grbSettings.Controls.Add(this.txtOtherSideFilter);
            this.grbSettings.Controls.Add(this.labelTotalHitsVal);
            this.grbSettings.Controls.Add(this.labelTotalHits);
            this.grbSettings.Controls.Add(this.lblText);
            this.grbSettings.Controls.Add(this.txtSource);
            this.grbSettings.Controls.Add(this.btnGetConc);
            this.grbSettings.Controls.Add(this.labelLimit);
            this.grbSettings.Controls.Add(this.udLimit);
            this.grbSettings.Controls.Add(this.chkNumEq);
            this.grbSettings.Controls.Add(this.chkCaseSensitive);
            this.grbSettings.Location = new System.Drawing.Point(8, 4);
            this.grbSettings.Name = "grbSettings";
            this.grbSettings.Size = new System.Drawing.Size(768, 153);
            this.grbSettings.TabIndex = 0;
            this.grbSettings.TabStop = false;
            this.grbSettings.Text = "Settings";
            // 
            // pbLoading
            // 
            this.pbLoading.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbLoading.Location = new System.Drawing.Point(696, 64);
            this.pbLoading.Name = "pbLoading";
            this.pbLoading.Size = new System.Drawing.Size(24, 24);
            this.pbLoading.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbLoading.TabIndex = 20;
            this.pbLoading.TabStop = false;
            // 
            // chkTranslation
            // 
            this.chkTranslation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkTranslation.Location = new System.Drawing.Point(448, 76);
            this.chkTranslation.Name = "chkTranslation";
            this.chkTranslation.Size = new System.Drawing.Size(295, 20);
            this.chkTranslation.TabIndex = 8;
            this.chkTranslation.Text = "&Guess translation";
            this.chkTranslation.CheckedChanged += new System.EventHandler(this.chkTranslation_CheckedChanged);
            // 
            // labelSearchTime
            // 
            this.labelSearchTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSearchTime.Location = new System.Drawing.Point(660, 40);
            this.labelSearchTime.Name = "labelSearchTime";
            this.labelSearchTime.Size = new System.Drawing.Size(100, 15);
            this.labelSearchTime.TabIndex = 17;
            this.labelSearchTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rbSearchInSource
            // 
            this.rbSearchInSource.Checked = true;
            this.rbSearchInSource.Location = new System.Drawing.Point(112, 96);
            this.rbSearchInSource.Name = "rbSearchInSource";
            this.rbSearchInSource.Size = new System.Drawing.Size(143, 20);
            this.rbSearchInSource.TabIndex = 9;
            this.rbSearchInSource.TabStop = true;
            this.rbSearchInSource.Text = "Search in so&urce";
            this.rbSearchInSource.UseVisualStyleBackColor = true;
            this.rbSearchInSource.CheckedChanged += new System.EventHandler(this.rbSearchInSource_CheckedChanged);
            // 
            // rbSearchInTarget
            // 
            this.rbSearchInTarget.Location = new System.Drawing.Point(280, 96);
            this.rbSearchInTarget.Name = "rbSearchInTarget";
            this.rbSearchInTarget.Size = new System.Drawing.Size(143, 20);
            this.rbSearchInTarget.TabIndex = 10;
            this.rbSearchInTarget.TabStop = true;
            this.rbSearchInTarget.Text = "Search in &target";
            this.rbSearchInTarget.UseVisualStyleBackColor = true;
            this.rbSearchInTarget.CheckedChanged += new System.EventHandler(this.rbSearchInTarget_CheckedChanged);
            // 
            // pbSearchInfoImage
            // 
            this.pbSearchInfoImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.pbSearchInfoImage.Location = new System.Drawing.Point(425, 100);
            this.pbSearchInfoImage.Name = "pbSearchInfoImage";
            this.pbSearchInfoImage.Size = new System.Drawing.Size(14, 14);
            this.pbSearchInfoImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbSearchInfoImage.TabStop = false;
            this.pbSearchInfoImage.Image = RentaZo.ApplicationFramework.Images.ImageProvider.GetImageFromFile("Projects", "InformationActive.png");
            // 
            // chkAddWildcards
            // 
            this.chkAddWildcards.Location = new System.Drawing.Point(112, 58);
            this.chkAddWildcards.Name = "chkAddWildcards";
            this.chkAddWildcards.Size = new System.Drawing.Size(336, 18);
            this.chkAddWildcards.TabIndex = 4;
            this.chkAddWildcards.Text = "Add &wildcards to selected text";
            this.chkAddWildcards.CheckedChanged += new System.EventHandler(this.chkAddWildcards_CheckedChanged);
            // 
            // chkAutoDetectSourceOrTarget
            // 
            this.chkAutoDetectSourceOrTarget.Location = new System.Drawing.Point(112, 78);
            this.chkAutoDetectSourceOrTarget.Name = "chkAutoDetectSourceOrTarget";
            this.chkAutoDetectSourceOrTarget.Size = new System.Drawing.Size(336, 18);
            this.chkAutoDetectSourceOrTarget.TabIndex = 5;
            this.chkAutoDetectSourceOrTarget.Text = "&Auto-detect source/target";
            this.chkAutoDetectSourceOrTarget.CheckedChanged += new System.EventHandler(this.chkAutoDetectSourceOrTarget_CheckedChanged);
            // 
            // chkQuoteSelection
            // 
            this.chkQuoteSelection.Location = new System.Drawing.Point(112, 40);
            this.chkQuoteSelection.Name = "chkQuoteSelection";
            this.chkQuoteSelection.Size = new System.Drawing.Size(336, 18);
            this.chkQuoteSelection.TabIndex = 3;
            this.chkQuoteSelection.Text = "Put selected text in &quotes";
            this.chkQuoteSelection.CheckedChanged += new System.EventHandler(this.chkQuoteSelection_CheckedChanged);
            // 
            // lblOtherSideFilter
            // 
            this.lblOtherSideFilter.Location = new System.Drawing.Point(8, 123);
            this.lblOtherSideFilter.Name = "lblOtherSideFilter";
            this.lblOtherSideFilter.Size = new System.Drawing.Size(98, 16);
            this.lblOtherSideFilter.TabIndex = 11;
            this.lblOtherSideFilter.Text = "dummy";
            // 
            // txtOtherSideFilter
            // 
            this.txtOtherSideFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtOtherSideFilter.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.txtOtherSideFilter.Location = new System.Drawing.Point(112, 121);
            this.txtOtherSideFilter.Name = "txtOtherSideFilter";
            this.txtOtherSideFilter.Size = new System.Drawing.Size(386, 23);
            this.txtOtherSideFilter.TabIndex = 12;
            this.txtOtherSideFilter.TextChanged += new System.EventHandler(this.txtOtherSideFilter_TextChanged);
            // 
            // labelTotalHitsVal
            // 
            this.labelTotalHitsVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelTotalHitsVal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.labelTotalHitsVal.Location = new System.Drawing.Point(716, 119);
            this.labelTotalHitsVal.Name = "labelTotalHitsVal";
            this.labelTotalHitsVal.Size = new System.Drawing.Size(44, 20);
            this.labelTotalHitsVal.TabIndex = 16;
            this.labelTotalHitsVal.Text = "0";
            this.labelTotalHitsVal.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelTotalHits
            // 
            this.labelTotalHits.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelTotalHits.Location = new System.Drawing.Point(648, 121);
            this.labelTotalHits.Name = "labelTotalHits";
            this.labelTotalHits.Size = new System.Drawing.Size(68, 20);
            this.labelTotalHits.TabIndex = 15;
            this.labelTotalHits.Text = "Total hits";
            this.labelTotalHits.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblText
            // 
            this.lblText.Location = new System.Drawing.Point(6, 16);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(98, 16);
            this.lblText.TabIndex = 0;
            this.lblText.Text = "Search f&or";
            // 
            // txtSource
            // 
            this.txtSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSource.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.txtSource.Location = new System.Drawing.Point(112, 12);
            this.txtSource.Name = "txtSource";
            this.txtSource.Size = new System.Drawing.Size(542, 23);
            this.txtSource.TabIndex = 1;
            // 
            // btnGetConc
            // 
            this.btnGetConc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnGetConc.Location = new System.Drawing.Point(660, 12);
            this.btnGetConc.Name = "btnGetConc";
            this.btnGetConc.Size = new System.Drawing.Size(100, 23);
            this.btnGetConc.TabIndex = 2;
            this.btnGetConc.Text = "Concor&dance";
            this.btnGetConc.Click += new System.EventHandler(this.btnGetConc_Click);
            // 
            // labelLimit
            // 
            this.labelLimit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLimit.Location = new System.Drawing.Point(504, 121);
            this.labelLimit.Name = "labelLimit";
            this.labelLimit.Size = new System.Drawing.Size(64, 20);
            this.labelLimit.TabIndex = 13;
            this.labelLimit.Text = "&Limit";
            this.labelLimit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // udLimit
            // 
            this.udLimit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.udLimit.Location = new System.Drawing.Point(572, 122);
            this.udLimit.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.udLimit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udLimit.Name = "udLimit";
            this.udLimit.Size = new System.Drawing.Size(56, 20);
            this.udLimit.TabIndex = 14;
            this.udLimit.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udLimit.ValueChanged += new System.EventHandler(this.udLimit_ValueChanged);
            this.udLimit.Leave += new System.EventHandler(this.udLimit_Leave);
            // 
            // chkNumEq
            // 
            this.chkNumEq.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkNumEq.Location = new System.Drawing.Point(448, 58);
            this.chkNumEq.Name = "chkNumEq";
            this.chkNumEq.Size = new System.Drawing.Size(295, 20);
            this.chkNumEq.TabIndex = 7;
            this.chkNumEq.Text = "&Find different numbers, too";
            this.chkNumEq.CheckedChanged += new System.EventHandler(this.chkNumEq_CheckedChanged);
            // 
            // chkCaseSensitive
            // 
            this.chkCaseSensitive.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkCaseSensitive.Location = new System.Drawing.Point(448, 40);
            this.chkCaseSensitive.Name = "chkCaseSensitive";
            this.chkCaseSensitive.Size = new System.Drawing.Size(295, 20);
            this.chkCaseSensitive.TabIndex = 6;
            this.chkCaseSensitive.Text = "Case &sensitive";
            this.chkCaseSensitive.CheckedChanged += new System.EventHandler(this.chkCaseSensitive_CheckedChanged);
            // 
            // btnInsert
            // 
            this.btnInsert.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnInsert.Location = new System.Drawing.Point(440, 472);
            this.btnInsert.Name = "btnInsert";
            this.btnInsert.Size = new System.Drawing.Size(136, 23);
            this.btnInsert.TabIndex = 5;
            this.btnInsert.Text = "&Insert";
            this.btnInsert.Click += new System.EventHandler(this.btnInsert_Click);
            // 
            // btnInsertSelected
            // 
            this.btnInsertSelected.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnInsertSelected.Enabled = false;
            this.btnInsertSelected.Location = new System.Drawing.Point(300, 472);
            this.btnInsertSelected.Name = "btnInsertSelected";
            this.btnInsertSelected.Size = new System.Drawing.Size(136, 23);
            this.btnInsertSelected.TabIndex = 4;
            this.btnInsertSelected.Text = "Insert &selected";
            this.btnInsertSelected.Click += new System.EventHandler(this.btnInsertSelected_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(580, 472);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(96, 23);
            this.btnClose.TabIndex = 6;
            this.btnClose.Text = "&Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // pnlGrid
            // 
            this.pnlGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlGrid.BackColor = System.Drawing.SystemColors.Window;
            this.pnlGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlGrid.Controls.Add(this.pnlHeader);
            this.pnlGrid.Location = new System.Drawing.Point(8, 196);
            this.pnlGrid.Name = "pnlGrid";
            this.pnlGrid.Size = new System.Drawing.Size(768, 156);
            this.pnlGrid.TabIndex = 1;
            // 
            // pnlHeader
            // 
            this.pnlHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlHeader.BackColor = System.Drawing.SystemColors.Control;
            this.pnlHeader.Controls.Add(this.headerTarget);
            this.pnlHeader.Controls.Add(this.headerSource);
            this.pnlHeader.Controls.Add(this.headerSuffix);
            this.pnlHeader.Controls.Add(this.headerMiddle);
            this.pnlHeader.Controls.Add(this.headerPrefix);
            this.pnlHeader.Controls.Add(this.headerMeta);
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(767, 20);
            this.pnlHeader.TabIndex = 12;
            // 
            // headerTarget
            // 
            this.headerTarget.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.headerTarget.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.headerTarget.ImageList = this.imgSort;
            this.headerTarget.Location = new System.Drawing.Point(316, 0);
            this.headerTarget.Name = "headerTarget";
            this.headerTarget.Size = new System.Drawing.Size(64, 20);
            this.headerTarget.TabIndex = 4;
            this.headerTarget.Text = "Target";
            this.headerTarget.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.HeaderButtonToolTip.SetToolTip(this.headerTarget, "Sort by target segment length");
            this.headerTarget.UseVisualStyleBackColor = false;
            this.headerTarget.Click += new System.EventHandler(this.headerButton_Click);
            // 
            // imgSort
            // 
            this.imgSort.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgSort.ImageStream")));
            this.imgSort.TransparentColor = System.Drawing.Color.Transparent;
            this.imgSort.Images.SetKeyName(0, "sort_desc.png");
            this.imgSort.Images.SetKeyName(1, "sort_asc.png");
            this.imgSort.Images.SetKeyName(2, "sort_desc_first.png");
            this.imgSort.Images.SetKeyName(3, "sort_asc_first.png");
            this.imgSort.Images.SetKeyName(4, "sort_desc_last.png");
            this.imgSort.Images.SetKeyName(5, "sort_asc_last.png");
            this.imgSort.Images.SetKeyName(6, "sort_desc_user.png");
            this.imgSort.Images.SetKeyName(7, "sort_asc_user.png");
            this.imgSort.Images.SetKeyName(8, "sort_desc_modiftime.png");
            this.imgSort.Images.SetKeyName(9, "sort_asc_modiftime.png");
            // 
            // headerSource
            // 
            this.headerSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.headerSource.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.headerSource.ImageList = this.imgSort;
            this.headerSource.Location = new System.Drawing.Point(248, 0);
            this.headerSource.Name = "headerSource";
            this.headerSource.Size = new System.Drawing.Size(64, 20);
            this.headerSource.TabIndex = 3;
            this.headerSource.Text = "Source";
            this.headerSource.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.HeaderButtonToolTip.SetToolTip(this.headerSource, "Sort by source segment length");
            this.headerSource.UseVisualStyleBackColor = false;
            this.headerSource.Click += new System.EventHandler(this.headerButton_Click);
            // 
            // headerSuffix
            // 
            this.headerSuffix.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.headerSuffix.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.headerSuffix.ImageList = this.imgSort;
            this.headerSuffix.Location = new System.Drawing.Point(180, 0);
            this.headerSuffix.Name = "headerSuffix";
            this.headerSuffix.Size = new System.Drawing.Size(64, 20);
            this.headerSuffix.TabIndex = 2;
            this.headerSuffix.Text = "Suffix";
            this.headerSuffix.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.HeaderButtonToolTip.SetToolTip(this.headerSuffix, "Sort alphabetically by following text");
            this.headerSuffix.UseVisualStyleBackColor = false;
            this.headerSuffix.Click += new System.EventHandler(this.headerButton_Click);
            // 
            // headerMiddle
            // 
            this.headerMiddle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.headerMiddle.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.headerMiddle.ImageList = this.imgSort;
            this.headerMiddle.Location = new System.Drawing.Point(112, 0);
            this.headerMiddle.Name = "headerMiddle";
            this.headerMiddle.Size = new System.Drawing.Size(64, 20);
            this.headerMiddle.TabIndex = 1;
            this.headerMiddle.Text = "Text";
            this.headerMiddle.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.HeaderButtonToolTip.SetToolTip(this.headerMiddle, "Sort by match length");
            this.headerMiddle.UseVisualStyleBackColor = false;
            this.headerMiddle.Click += new System.EventHandler(this.headerButton_Click);
            // 
            // headerPrefix
            // 
            this.headerPrefix.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.headerPrefix.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.headerPrefix.ImageList = this.imgSort;
            this.headerPrefix.Location = new System.Drawing.Point(44, 0);
            this.headerPrefix.Name = "headerPrefix";
            this.headerPrefix.Size = new System.Drawing.Size(64, 20);
            this.headerPrefix.TabIndex = 0;
            this.headerPrefix.Text = "Prefix";
            this.headerPrefix.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.HeaderButtonToolTip.SetToolTip(this.headerPrefix, "Sort alphabetically by preceding text");
            this.headerPrefix.UseVisualStyleBackColor = false;
            this.headerPrefix.Click += new System.EventHandler(this.headerButton_Click);
            // 
            // headerMeta
            // 
            this.headerMeta.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.headerMeta.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.headerMeta.ImageList = this.imgSort;
            this.headerMeta.Location = new System.Drawing.Point(384, 0);
            this.headerMeta.Name = "headerMeta";
            this.headerMeta.Size = new System.Drawing.Size(120, 20);
            this.headerMeta.TabIndex = 5;
            this.headerMeta.Text = "Meta-information";
            this.headerMeta.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.HeaderButtonToolTip.SetToolTip(this.headerMeta, "Sort by user name and modification time");
            this.headerMeta.UseVisualStyleBackColor = false;
            this.headerMeta.Click += new System.EventHandler(this.headerButton_Click);
            // 
            // contextMenuStripConcordanceGrid
            // 
            this.contextMenuStripConcordanceGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_Copy,
            this.m_Concordance,
            this.m_ViewEditEntry,
            this.m_DeleteEntry,
            this.m_OpenDocument,
            this.m_Insert,
            this.m_InsertSelected,
            this.m_InsertTranslation,
            this.m_AddTerm});
            this.contextMenuStripConcordanceGrid.Name = "contextMenuStripConcordanceGrid";
            this.contextMenuStripConcordanceGrid.Size = new System.Drawing.Size(176, 202);
            // 
            // m_Copy
            // 
            this.m_Copy.Image = ((System.Drawing.Image)(resources.GetObject("m_Copy.Image")));
            this.m_Copy.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_Copy.Name = "m_Copy";
            this.m_Copy.ShortcutKeyDisplayString = "";
            this.m_Copy.Size = new System.Drawing.Size(175, 22);
            this.m_Copy.Text = "Copy";
            this.m_Copy.Click += new System.EventHandler(this.m_Copy_Click);
            // 
            // m_Concordance
            // 
            this.m_Concordance.Name = "m_Concordance";
            this.m_Concordance.ShortcutKeyDisplayString = "";
            this.m_Concordance.Size = new System.Drawing.Size(175, 22);
            this.m_Concordance.Text = "Concordance";
            this.m_Concordance.Click += new System.EventHandler(this.m_Concordance_Click);
            // 
            // m_ViewEditEntry
            // 
            this.m_ViewEditEntry.Name = "m_ViewEditEntry";
            this.m_ViewEditEntry.Size = new System.Drawing.Size(175, 22);
            this.m_ViewEditEntry.Text = "View / Edit Entry";
            this.m_ViewEditEntry.Click += new System.EventHandler(this.m_ViewEditEntry_Click);
            // 
            // m_DeleteEntry
            // 
            this.m_DeleteEntry.Name = "m_DeleteEntry";
            this.m_DeleteEntry.Size = new System.Drawing.Size(175, 22);
            this.m_DeleteEntry.Text = "Delete Entry";
            this.m_DeleteEntry.Click += new System.EventHandler(this.m_DeleteEntry_Click);
            // 
            // m_OpenDocument
            // 
            this.m_OpenDocument.Name = "m_OpenDocument";
            this.m_OpenDocument.Size = new System.Drawing.Size(175, 22);
            this.m_OpenDocument.Text = "Open Document";
            this.m_OpenDocument.Click += new System.EventHandler(this.m_OpenDocument_Click);
            // 
            // m_Insert
            // 
            this.m_Insert.Name = "m_Insert";
            this.m_Insert.Size = new System.Drawing.Size(175, 22);
            this.m_Insert.Text = "Insert";
            this.m_Insert.Click += new System.EventHandler(this.m_Insert_Click);
            // 
            // m_InsertSelected
            // 
            this.m_InsertSelected.Name = "m_InsertSelected";
            this.m_InsertSelected.Size = new System.Drawing.Size(175, 22);
            this.m_InsertSelected.Text = "Insert Selected";
            this.m_InsertSelected.Click += new System.EventHandler(this.m_InsertSelected_Click);
            // 
            // m_InsertTranslation
            // 
            this.m_InsertTranslation.Name = "m_InsertTranslation";
            this.m_InsertTranslation.Size = new System.Drawing.Size(175, 22);
            this.m_InsertTranslation.Text = "Insert Translation";
            // 
            // m_AddTerm
            // 
            this.m_AddTerm.Name = "m_AddTerm";
            this.m_AddTerm.ShortcutKeyDisplayString = "";
            this.m_AddTerm.Size = new System.Drawing.Size(175, 22);
            this.m_AddTerm.Text = "Add Term...";
            this.m_AddTerm.Click += new System.EventHandler(this.m_AddTerm_Click);
            // 
            // rb3Column
            // 
            this.rb3Column.Checked = true;
            this.rb3Column.Location = new System.Drawing.Point(8, 10);
            this.rb3Column.Name = "rb3Column";
            this.rb3Column.Size = new System.Drawing.Size(264, 20);
            this.rb3Column.TabIndex = 18;
            this.rb3Column.TabStop = true;
            this.rb3Column.Text = "Three-column view";
            this.rb3Column.UseVisualStyleBackColor = true;
            // 
            // rb2Column
            // 
            this.rb2Column.Location = new System.Drawing.Point(359, 10);
            this.rb2Column.Name = "rb2Column";
            this.rb2Column.Size = new System.Drawing.Size(240, 20);
            this.rb2Column.TabIndex = 19;
            this.rb2Column.Text = "Source + target";
            this.rb2Column.UseVisualStyleBackColor = true;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(680, 472);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(96, 23);
            this.btnHelp.TabIndex = 7;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // chkCloseOnInsert
            // 
            this.chkCloseOnInsert.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkCloseOnInsert.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkCloseOnInsert.Checked = true;
            this.chkCloseOnInsert.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCloseOnInsert.Location = new System.Drawing.Point(8, 472);
            this.chkCloseOnInsert.Name = "chkCloseOnInsert";
            this.chkCloseOnInsert.Size = new System.Drawing.Size(288, 28);
            this.chkCloseOnInsert.TabIndex = 8;
            this.chkCloseOnInsert.Text = "Clo&se dialog on insert";
            this.chkCloseOnInsert.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkCloseOnInsert.UseVisualStyleBackColor = true;
            // 
            // pnlMeta
            // 
            this.pnlMeta.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlMeta.BackColor = System.Drawing.SystemColors.Window;
            this.pnlMeta.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlMeta.Controls.Add(this.hitMeta);
            this.pnlMeta.Location = new System.Drawing.Point(8, 356);
            this.pnlMeta.Name = "pnlMeta";
            this.pnlMeta.Padding = new System.Windows.Forms.Padding(2,0,2,0);
            this.pnlMeta.Size = new System.Drawing.Size(219, 108);
            this.pnlMeta.TabIndex = 2;
            // 
            // hitMeta
            // 
            this.hitMeta.Location = new System.Drawing.Point(0, 0);
            this.hitMeta.Name = "hitMeta";
            this.hitMeta.Size = new System.Drawing.Size(219, 104);
            this.hitMeta.TabIndex = 0;
            // 
            // pnlOtherSide
            // 
            this.pnlOtherSide.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlOtherSide.BackColor = System.Drawing.Color.Transparent;
            this.pnlOtherSide.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlOtherSide.Location = new System.Drawing.Point(228, 356);
            this.pnlOtherSide.Name = "pnlOtherSide";
            this.pnlOtherSide.Size = new System.Drawing.Size(548, 108);
            this.pnlOtherSide.TabIndex = 3;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.rb3Column);
            this.groupBox1.Controls.Add(this.rb2Column);
            this.groupBox1.Location = new System.Drawing.Point(8, 157);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(768, 32);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            // 
            // ConcordanceForm
            // 
            this.AcceptButton = this.btnGetConc;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(782, 503);
            this.Controls.Add(this.grbSettings);
            this.Controls.Add(this.pnlMeta);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.chkCloseOnInsert);
            this.Controls.Add(this.pnlGrid);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.pnlOtherSide);
            this.Controls.Add(this.btnInsert);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnInsertSelected);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(760, 440);
            this.Name = "ConcordanceForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Concordance";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ConcordanceForm_KeyDown);
            this.grbSettings.ResumeLayout(false);
            this.grbSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLoading)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbSearchInfoImage)).EndInit();
            this.pnlGrid.ResumeLayout(false);
            this.pnlHeader.ResumeLayout(false);
            this.contextMenuStripConcordanceGrid.ResumeLayout(false);
            this.pnlMeta.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.GroupBox grbSettings;
        private System.Windows.Forms.Button btnGetConc;
        private System.Windows.Forms.NumericUpDown udLimit;
        private System.Windows.Forms.CheckBox chkNumEq;
        private System.Windows.Forms.CheckBox chkCaseSensitive;
        private System.Windows.Forms.CheckBox chkAutoDetectSourceOrTarget;
        private System.Windows.Forms.Button btnInsert;
        private System.Windows.Forms.Button btnInsertSelected;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Panel pnlGrid;
        private System.Windows.Forms.Label labelLimit;
        private System.Windows.Forms.TextBox txtSource;
        private RentaZo.Controls.HitMetaControl hitMeta;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Label labelTotalHitsVal;
        private System.Windows.Forms.Label labelTotalHits;
        private System.Windows.Forms.Button headerPrefix;
        private System.Windows.Forms.Button headerMiddle;
        private System.Windows.Forms.Button headerSuffix;

        private System.Windows.Forms.Button headerSource;
        private System.Windows.Forms.Button headerTarget;
        private System.Windows.Forms.Button headerMeta;
        private System.Windows.Forms.TextBox txtOtherSideFilter;
        private System.Windows.Forms.Label lblOtherSideFilter;

        private System.Windows.Forms.Label lblText;
        private System.Windows.Forms.CheckBox chkCloseOnInsert;
        private System.Windows.Forms.Panel pnlMeta;
        private System.Windows.Forms.RadioButton rb3Column;
        private System.Windows.Forms.RadioButton rb2Column;
        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.Panel pnlOtherSide;
        private System.Windows.Forms.Label labelSearchTime;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ToolStripMenuItem m_AddTerm;
        private System.Windows.Forms.CheckBox chkTranslation;
        private System.Windows.Forms.ToolStripMenuItem m_Concordance;
        private System.Windows.Forms.ImageList imgSort;
        private System.Windows.Forms.RadioButton rbSearchInSource;
        private System.Windows.Forms.RadioButton rbSearchInTarget;
        private System.Windows.Forms.PictureBox pbSearchInfoImage;
        private System.Windows.Forms.ToolTip HeaderButtonToolTip;
        private System.Windows.Forms.PictureBox pbLoading;
    }
}
