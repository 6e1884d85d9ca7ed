using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using RentaZo.Controls;
using RentaZo.Controls.Grids;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.Termbase.GUI.DirectEdit
{
	public partial class TBDirectEditControl : RentaZo.ApplicationFramework.DocumentControl
	{
		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
			this.vScrollBar = new System.Windows.Forms.VScrollBar();
			this.dataTableEntries = new System.Data.DataTable();
			this.colM = new System.Data.DataColumn();
			this.colID = new System.Data.DataColumn();
			this.colModAt = new System.Data.DataColumn();
			this.colModBy = new System.Data.DataColumn();
			this.colLang1 = new System.Data.DataColumn();
			this.colLang2 = new System.Data.DataColumn();
			this.dataSet1 = new System.Data.DataSet();
			this.languageControl2 = new RentaZo.Controls.LanguageControl();
			this.languageControl1 = new RentaZo.Controls.LanguageControl();
			this.dataViewEntries = new System.Data.DataView();
			this.editTBEntryControl = new EditTBEntryControl();
			this.btnHelp = new System.Windows.Forms.Button();
			this.lblLangugae1 = new System.Windows.Forms.Label();
			this.lblLanguage2 = new System.Windows.Forms.Label();
			this.dataGridViewEx1 = new RentaZo.Controls.Grids.PaintDeferringDataGridView();
			this.mDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.iDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.lang1DataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.lang2DataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.modifiedByDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.modifiedAtDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.rtbHistory = new RentaZo.Controls.DisabledRichTextBox();
			this.lblHistory = new System.Windows.Forms.Label();
			this.duplicateCommandPanel = new System.Windows.Forms.Panel();
			this.lnkBackToNormalMode = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.lblShortcutMarkSkip = new System.Windows.Forms.Label();
			this.lblShortcutMarkDelete = new System.Windows.Forms.Label();
			this.lblShortcutMarkMerge = new System.Windows.Forms.Label();
			this.lblShortcutMarkMaster = new System.Windows.Forms.Label();
			this.lblShortcutCommitAll = new System.Windows.Forms.Label();
			this.lblShortcutCommitCurrent = new System.Windows.Forms.Label();
			this.lnkMarkToSkip = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.lnkMarkForDeletion = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.lnkMarkForMerge = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.lnkMarkAsMaster = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.lnkMergeAll = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.lnkMergeCurrent = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.toolBarEx1 = new RentaZo.ApplicationFramework.ToolBarEx();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.dataTableEntries)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataViewEntries)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewEx1)).BeginInit();
			this.duplicateCommandPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// vScrollBar
			// 
			this.vScrollBar.LargeChange = 1;
			this.vScrollBar.Location = new System.Drawing.Point(732, 40);
			this.vScrollBar.Name = "vScrollBar";
			this.vScrollBar.Size = new System.Drawing.Size(17, 350);
			this.vScrollBar.TabIndex = 18;
			this.vScrollBar.Visible = false;
			this.vScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar_Scroll);
			this.vScrollBar.ValueChanged += new System.EventHandler(this.vScrollBar_ValueChanged);
			this.vScrollBar.VisibleChanged += new System.EventHandler(this.vScrollBar_VisibleChanged);
			// 
			// dataTableEntries
			// 
			this.dataTableEntries.Columns.AddRange(new System.Data.DataColumn[] {
            this.colM,
            this.colID,
            this.colModAt,
            this.colModBy,
            this.colLang1,
            this.colLang2});
			this.dataTableEntries.Constraints.AddRange(new System.Data.Constraint[] {
            new System.Data.UniqueConstraint("Constraint1", new string[] {
                        "ID"}, true)});
			this.dataTableEntries.PrimaryKey = new System.Data.DataColumn[] {
        this.colID};
			this.dataTableEntries.TableName = "dataTableEntries";
			// 
			// colM
			// 
			this.colM.ColumnName = "M";
			// 
			// colID
			// 
			this.colID.AllowDBNull = false;
			this.colID.ColumnName = "ID";
			this.colID.DataType = typeof(int);
			this.colID.DefaultValue = -1;
			// 
			// colModAt
			// 
			this.colModAt.ColumnName = "Modified at";
			this.colModAt.DataType = typeof(System.DateTime);
			// 
			// colModBy
			// 
			this.colModBy.ColumnName = "Modified by";
			// 
			// colLang1
			// 
			this.colLang1.ColumnName = "Lang1";
			// 
			// colLang2
			// 
			this.colLang2.ColumnName = "Lang2";
			// 
			// dataSet1
			// 
			this.dataSet1.DataSetName = "NewDataSet";
			this.dataSet1.Locale = new System.Globalization.CultureInfo("en-US");
			this.dataSet1.Tables.AddRange(new System.Data.DataTable[] {
            this.dataTableEntries});
			// 
			// languageControl2
			// 
			this.languageControl2.Location = new System.Drawing.Point(356, 2);
			this.languageControl2.Name = "languageControl2";
			this.languageControl2.SendSelectedChangedEventIfLangSeparatorIsSelected = true;
			this.languageControl2.Size = new System.Drawing.Size(160, 22);
			this.languageControl2.SupportPreferredLanguages = true;
			this.languageControl2.TabIndex = 8;
			this.languageControl2.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.languageControl_SelectedLanguageChanged);
			// 
			// languageControl1
			// 
			this.languageControl1.Location = new System.Drawing.Point(92, 2);
			this.languageControl1.Name = "languageControl1";
			this.languageControl1.SendSelectedChangedEventIfLangSeparatorIsSelected = true;
			this.languageControl1.Size = new System.Drawing.Size(160, 22);
			this.languageControl1.SupportPreferredLanguages = true;
			this.languageControl1.TabIndex = 7;
			this.languageControl1.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.languageControl_SelectedLanguageChanged);
			// 
			// dataViewEntries
			// 
			this.dataViewEntries.Table = this.dataTableEntries;
			this.dataViewEntries.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.dataViewEntries_ListChanged);
			// 
			// editTBEntryControl
			// 
			this.editTBEntryControl.DisplayImages = false;
			this.editTBEntryControl.EntryChanged = false;
			this.editTBEntryControl.LangSetts = null;
			this.editTBEntryControl.Location = new System.Drawing.Point(0, 394);
			this.editTBEntryControl.Name = "editTBEntryControl";
			this.editTBEntryControl.Size = new System.Drawing.Size(1089, 198);
			this.editTBEntryControl.TabIndex = 10;
			this.editTBEntryControl.ViewLayout = EditTBEntryControl.ViewLayoutType.Horizontal;
			this.editTBEntryControl.ViewSize = EditTBEntryControl.ViewSizeType.Large;
			this.editTBEntryControl.TBEntryChanged += new EditTBEntryControl.TBEntryChangedEventHandler(this.editTBEntryControl_TBEntryChanged);
			this.editTBEntryControl.TBEntriesChanged += new EditTBEntryControl.TBEntriesChangedEventHandler(this.editTBEntryControl_TBEntriesChanged);
			this.editTBEntryControl.TBBatchToggleCaseClicked += new EditTBEntryControl.TBBatchToggleCaseClickHandler(this.editTBEntryControl_TBBatchToggleCaseClicked);
			// 
			// btnHelp
			// 
			this.btnHelp.Location = new System.Drawing.Point(935, 3);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(61, 21);
			this.btnHelp.TabIndex = 12;
			this.btnHelp.Text = "Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			this.btnHelp.Visible = false;
			// 
			// lblLangugae1
			// 
			this.lblLangugae1.Location = new System.Drawing.Point(0, 2);
			this.lblLangugae1.Name = "lblLangugae1";
			this.lblLangugae1.Size = new System.Drawing.Size(92, 20);
			this.lblLangugae1.TabIndex = 13;
			this.lblLangugae1.Text = "Language 1";
			this.lblLangugae1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblLanguage2
			// 
			this.lblLanguage2.Location = new System.Drawing.Point(264, 2);
			this.lblLanguage2.Name = "lblLanguage2";
			this.lblLanguage2.Size = new System.Drawing.Size(92, 20);
			this.lblLanguage2.TabIndex = 14;
			this.lblLanguage2.Text = "Language 2";
			this.lblLanguage2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// dataGridViewEx1
			// 
			this.dataGridViewEx1.AllowUserToAddRows = false;
			this.dataGridViewEx1.AllowUserToDeleteRows = false;
			this.dataGridViewEx1.AllowUserToOrderColumns = true;
			this.dataGridViewEx1.AutoGenerateColumns = false;
			this.dataGridViewEx1.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dataGridViewEx1.ColumnHeadersHeight = 20;
			this.dataGridViewEx1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.dataGridViewEx1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.mDataGridViewTextBoxColumn,
            this.iDDataGridViewTextBoxColumn,
            this.lang1DataGridViewTextBoxColumn,
            this.lang2DataGridViewTextBoxColumn,
            this.modifiedByDataGridViewTextBoxColumn,
            this.modifiedAtDataGridViewTextBoxColumn});
			this.dataGridViewEx1.DataSource = this.dataViewEntries;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridViewEx1.DefaultCellStyle = dataGridViewCellStyle2;
			this.dataGridViewEx1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
			this.dataGridViewEx1.Location = new System.Drawing.Point(0, 26);
			this.dataGridViewEx1.Name = "dataGridViewEx1";
			this.dataGridViewEx1.RowHeadersVisible = false;
			this.dataGridViewEx1.RowHeadersWidth = 20;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.dataGridViewEx1.RowsDefaultCellStyle = dataGridViewCellStyle3;
			this.dataGridViewEx1.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
			this.dataGridViewEx1.RowTemplate = new TBDataGridViewRow();
			this.dataGridViewEx1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridViewEx1.Size = new System.Drawing.Size(752, 365);
			this.dataGridViewEx1.TabIndex = 15;
			this.dataGridViewEx1.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridViewEx1_CellBeginEdit);
			this.dataGridViewEx1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewEx1_CellDoubleClick);
			this.dataGridViewEx1.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewEx1_CellEndEdit);
			this.dataGridViewEx1.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewEx1_CellEnter);
			this.dataGridViewEx1.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewEx1_CellMouseDown);
			this.dataGridViewEx1.CellMouseMove += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewEx1_CellMouseMove);
			this.dataGridViewEx1.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dataGridViewEx1_CellPainting);
			this.dataGridViewEx1.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridViewEx1_EditingControlShowing);
			this.dataGridViewEx1.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dataGridViewEx1_CellValidating);
			this.dataGridViewEx1.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewEx1_ColumnHeaderMouseClick);
			this.dataGridViewEx1.SelectionChanged += new System.EventHandler(this.dataGridViewEx1_SelectionChanged);
			this.dataGridViewEx1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGridViewEx1_KeyDown);
			this.dataGridViewEx1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dataGridViewEx1_KeyUp);
			this.dataGridViewEx1.Resize += new System.EventHandler(this.dataGridViewEx1_Resize);
			this.dataGridViewEx1.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridViewEx1_CellFormatting);
			// 
			// mDataGridViewTextBoxColumn
			// 
			this.mDataGridViewTextBoxColumn.DataPropertyName = "M";
			dataGridViewCellStyle4.ForeColor = System.Drawing.Color.Red;
			this.mDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle4;
			this.mDataGridViewTextBoxColumn.HeaderText = "M";
			this.mDataGridViewTextBoxColumn.Name = "mDataGridViewTextBoxColumn";
			this.mDataGridViewTextBoxColumn.ReadOnly = true;
			this.mDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.mDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.mDataGridViewTextBoxColumn.Width = 20;
			// 
			// iDDataGridViewTextBoxColumn
			// 
			this.iDDataGridViewTextBoxColumn.DataPropertyName = "ID";
			this.iDDataGridViewTextBoxColumn.HeaderText = "ID";
			this.iDDataGridViewTextBoxColumn.Name = "iDDataGridViewTextBoxColumn";
			this.iDDataGridViewTextBoxColumn.ReadOnly = true;
			this.iDDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.iDDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.iDDataGridViewTextBoxColumn.Width = 53;
			// 
			// lang1DataGridViewTextBoxColumn
			// 
			this.lang1DataGridViewTextBoxColumn.DataPropertyName = "Lang1";
			this.lang1DataGridViewTextBoxColumn.HeaderText = "Lang1";
			this.lang1DataGridViewTextBoxColumn.Name = "lang1DataGridViewTextBoxColumn";
			this.lang1DataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			this.lang1DataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle5;
			// 
			// lang2DataGridViewTextBoxColumn
			// 
			this.lang2DataGridViewTextBoxColumn.DataPropertyName = "Lang2";
			this.lang2DataGridViewTextBoxColumn.HeaderText = "Lang2";
			this.lang2DataGridViewTextBoxColumn.Name = "lang2DataGridViewTextBoxColumn";
			this.lang2DataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.lang1DataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle5;
			// 
			// modifiedByDataGridViewTextBoxColumn
			// 
			this.modifiedByDataGridViewTextBoxColumn.DataPropertyName = "Modified by";
			this.modifiedByDataGridViewTextBoxColumn.HeaderText = "Modified by";
			this.modifiedByDataGridViewTextBoxColumn.Name = "modifiedByDataGridViewTextBoxColumn";
			this.modifiedByDataGridViewTextBoxColumn.ReadOnly = true;
			this.modifiedByDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.modifiedByDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// modifiedAtDataGridViewTextBoxColumn
			// 
			this.modifiedAtDataGridViewTextBoxColumn.DataPropertyName = "Modified at";
			this.modifiedAtDataGridViewTextBoxColumn.HeaderText = "Modified at";
			this.modifiedAtDataGridViewTextBoxColumn.Name = "modifiedAtDataGridViewTextBoxColumn";
			this.modifiedAtDataGridViewTextBoxColumn.ReadOnly = true;
			this.modifiedAtDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.modifiedAtDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.modifiedAtDataGridViewTextBoxColumn.Width = 120;
			// 
			// rtbHistory
			// 
			this.rtbHistory.Location = new System.Drawing.Point(756, 44);
			this.rtbHistory.Name = "rtbHistory";
			this.rtbHistory.ReadOnly = true;
			this.rtbHistory.Size = new System.Drawing.Size(240, 347);
			this.rtbHistory.TabIndex = 17;
			this.rtbHistory.Text = "";
			this.rtbHistory.Visible = false;
			// 
			// lblHistory
			// 
			this.lblHistory.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblHistory.Location = new System.Drawing.Point(756, 24);
			this.lblHistory.Name = "lblHistory";
			this.lblHistory.Size = new System.Drawing.Size(240, 20);
			this.lblHistory.TabIndex = 19;
			this.lblHistory.Text = "Entry history";
			this.lblHistory.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblHistory.Visible = false;
			this.lblHistory.Height = 22;
			// 
			// duplicateCommandPanel
			// 
			this.duplicateCommandPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.duplicateCommandPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(247)))), ((int)(((byte)(207)))));
			this.duplicateCommandPanel.Controls.Add(this.lnkBackToNormalMode);
			this.duplicateCommandPanel.Controls.Add(this.lblShortcutMarkSkip);
			this.duplicateCommandPanel.Controls.Add(this.lblShortcutMarkDelete);
			this.duplicateCommandPanel.Controls.Add(this.lblShortcutMarkMerge);
			this.duplicateCommandPanel.Controls.Add(this.lblShortcutMarkMaster);
			this.duplicateCommandPanel.Controls.Add(this.lblShortcutCommitAll);
			this.duplicateCommandPanel.Controls.Add(this.lblShortcutCommitCurrent);
			this.duplicateCommandPanel.Controls.Add(this.lnkMarkToSkip);
			this.duplicateCommandPanel.Controls.Add(this.lnkMarkForDeletion);
			this.duplicateCommandPanel.Controls.Add(this.lnkMarkForMerge);
			this.duplicateCommandPanel.Controls.Add(this.lnkMarkAsMaster);
			this.duplicateCommandPanel.Controls.Add(this.lnkMergeAll);
			this.duplicateCommandPanel.Controls.Add(this.lnkMergeCurrent);
			this.duplicateCommandPanel.Location = new System.Drawing.Point(995, 394);
			this.duplicateCommandPanel.Name = "duplicateCommandPanel";
			this.duplicateCommandPanel.Size = new System.Drawing.Size(239, 198);
			this.duplicateCommandPanel.TabIndex = 21;
			this.duplicateCommandPanel.Visible = false;
			// 
			// lnkBackToNormalMode
			// 
			this.lnkBackToNormalMode.AutoSize = true;
			this.lnkBackToNormalMode.Location = new System.Drawing.Point(4, 152);
			this.lnkBackToNormalMode.Name = "lnkBackToNormalMode";
			this.lnkBackToNormalMode.Size = new System.Drawing.Size(127, 13);
			this.lnkBackToNormalMode.TabIndex = 8;
			this.lnkBackToNormalMode.TabStop = true;
			this.lnkBackToNormalMode.Text = "Back to normal edit mode";
			this.lnkBackToNormalMode.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkBackToNormalMode_LinkClicked);
			// 
			// lblShortcutMarkSkip
			// 
			this.lblShortcutMarkSkip.Location = new System.Drawing.Point(165, 128);
			this.lblShortcutMarkSkip.Name = "lblShortcutMarkSkip";
			this.lblShortcutMarkSkip.Size = new System.Drawing.Size(32, 20);
			this.lblShortcutMarkSkip.TabIndex = 7;
			this.lblShortcutMarkSkip.Text = "[shortcut]";
			// 
			// lblShortcutMarkDelete
			// 
			this.lblShortcutMarkDelete.Location = new System.Drawing.Point(165, 104);
			this.lblShortcutMarkDelete.Name = "lblShortcutMarkDelete";
			this.lblShortcutMarkDelete.Size = new System.Drawing.Size(32, 20);
			this.lblShortcutMarkDelete.TabIndex = 7;
			this.lblShortcutMarkDelete.Text = "[shortcut]";
			// 
			// lblShortcutMarkMerge
			// 
			this.lblShortcutMarkMerge.Location = new System.Drawing.Point(165, 80);
			this.lblShortcutMarkMerge.Name = "lblShortcutMarkMerge";
			this.lblShortcutMarkMerge.Size = new System.Drawing.Size(32, 20);
			this.lblShortcutMarkMerge.TabIndex = 7;
			this.lblShortcutMarkMerge.Text = "[shortcut]";
			// 
			// lblShortcutMarkMaster
			// 
			this.lblShortcutMarkMaster.Location = new System.Drawing.Point(165, 56);
			this.lblShortcutMarkMaster.Name = "lblShortcutMarkMaster";
			this.lblShortcutMarkMaster.Size = new System.Drawing.Size(32, 20);
			this.lblShortcutMarkMaster.TabIndex = 7;
			this.lblShortcutMarkMaster.Text = "[shortcut]";
			// 
			// lblShortcutCommitAll
			// 
			this.lblShortcutCommitAll.Location = new System.Drawing.Point(165, 32);
			this.lblShortcutCommitAll.Name = "lblShortcutCommitAll";
			this.lblShortcutCommitAll.Size = new System.Drawing.Size(32, 20);
			this.lblShortcutCommitAll.TabIndex = 7;
			this.lblShortcutCommitAll.Text = "[shortcut]";
			// 
			// lblShortcutCommitCurrent
			// 
			this.lblShortcutCommitCurrent.Location = new System.Drawing.Point(68, 9);
			this.lblShortcutCommitCurrent.Name = "lblShortcutCommitCurrent";
			this.lblShortcutCommitCurrent.Size = new System.Drawing.Size(32, 23);
			this.lblShortcutCommitCurrent.TabIndex = 6;
			this.lblShortcutCommitCurrent.Text = "[shortcut]";
			// 
			// lnkMarkToSkip
			// 
			this.lnkMarkToSkip.Location = new System.Drawing.Point(4, 128);
			this.lnkMarkToSkip.Name = "lnkMarkToSkip";
			this.lnkMarkToSkip.Size = new System.Drawing.Size(106, 20);
			this.lnkMarkToSkip.TabIndex = 5;
			this.lnkMarkToSkip.TabStop = true;
			this.lnkMarkToSkip.Text = "Mark to skip";
			this.lnkMarkToSkip.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkMarkToSkip_LinkClicked);
			// 
			// lnkMarkForDeletion
			// 
			this.lnkMarkForDeletion.Location = new System.Drawing.Point(4, 104);
			this.lnkMarkForDeletion.Name = "lnkMarkForDeletion";
			this.lnkMarkForDeletion.Size = new System.Drawing.Size(148, 20);
			this.lnkMarkForDeletion.TabIndex = 4;
			this.lnkMarkForDeletion.TabStop = true;
			this.lnkMarkForDeletion.Text = "Mark for deletion";
			this.lnkMarkForDeletion.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkMarkForDeletion_LinkClicked);
			// 
			// lnkMarkForMerge
			// 
			this.lnkMarkForMerge.Location = new System.Drawing.Point(4, 80);
			this.lnkMarkForMerge.Name = "lnkMarkForMerge";
			this.lnkMarkForMerge.Size = new System.Drawing.Size(184, 20);
			this.lnkMarkForMerge.TabIndex = 3;
			this.lnkMarkForMerge.TabStop = true;
			this.lnkMarkForMerge.Text = "Mark for merge";
			this.lnkMarkForMerge.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkMarkForMerge_LinkClicked);
			// 
			// lnkMarkAsMaster
			// 
			this.lnkMarkAsMaster.Location = new System.Drawing.Point(4, 56);
			this.lnkMarkAsMaster.Name = "lnkMarkAsMaster";
			this.lnkMarkAsMaster.Size = new System.Drawing.Size(67, 20);
			this.lnkMarkAsMaster.TabIndex = 2;
			this.lnkMarkAsMaster.TabStop = true;
			this.lnkMarkAsMaster.Text = "Mark as main\t";
			this.lnkMarkAsMaster.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkMarkAsMaster_LinkClicked);
			// 
			// lnkMergeAll
			// 
			this.lnkMergeAll.Location = new System.Drawing.Point(4, 32);
			this.lnkMergeAll.Name = "lnkMergeAll";
			this.lnkMergeAll.Size = new System.Drawing.Size(81, 20);
			this.lnkMergeAll.TabIndex = 1;
			this.lnkMergeAll.TabStop = true;
			this.lnkMergeAll.Text = "Merge/commit all";
			this.lnkMergeAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkMergeAll_LinkClicked);
			// 
			// lnkMergeCurrent
			// 
			this.lnkMergeCurrent.Location = new System.Drawing.Point(4, 8);
			this.lnkMergeCurrent.Name = "lnkMergeCurrent";
			this.lnkMergeCurrent.Size = new System.Drawing.Size(67, 20);
			this.lnkMergeCurrent.TabIndex = 0;
			this.lnkMergeCurrent.TabStop = true;
			this.lnkMergeCurrent.Text = "Merge/commit current";
			this.lnkMergeCurrent.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkMergeCurrent_LinkClicked);
			// 
			// toolBarEx1
			// 
			this.toolBarEx1.DropDownArrows = true;
			this.toolBarEx1.Location = new System.Drawing.Point(0, 0);
			this.toolBarEx1.Name = "toolBarEx1";
			this.toolBarEx1.ShowToolTips = true;
			this.toolBarEx1.Size = new System.Drawing.Size(1237, 42);
			this.toolBarEx1.TabIndex = 22;
			// 
			// TBDirectEditControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(1000, 360);
			this.Controls.Add(this.duplicateCommandPanel);
			this.Controls.Add(this.vScrollBar);
			this.Controls.Add(this.lblHistory);
			this.Controls.Add(this.dataGridViewEx1);
			this.Controls.Add(this.rtbHistory);
			this.Controls.Add(this.lblLanguage2);
			this.Controls.Add(this.lblLangugae1);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.editTBEntryControl);
			this.Controls.Add(this.languageControl1);
			this.Controls.Add(this.languageControl2);
			this.Controls.Add(this.toolBarEx1);
			this.Enabled = false;
			this.Name = "TBDirectEditControl";
			this.Size = new System.Drawing.Size(1237, 600);
			((System.ComponentModel.ISupportInitialize)(this.dataTableEntries)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataViewEntries)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewEx1)).EndInit();
			this.duplicateCommandPanel.ResumeLayout(false);
			this.duplicateCommandPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
