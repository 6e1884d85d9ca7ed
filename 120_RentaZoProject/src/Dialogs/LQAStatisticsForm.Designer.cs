using System;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Project.Dialogs {
	partial class LQAStatisticsForm {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose( bool disposing ) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this.tableLayoutPanel2 = new TableLayoutPanel();
			this.grBoxScopeSelector = new GroupBox();
			this.scopeSelectionControl1 = new ScopeSelectionControl();
			this.ckBResultForEachFile = new CheckBox();
			this.tableLayoutPanel3 = new TableLayoutPanel();
			this.btnCalculate = new Button();
			this.btnExport = new Button();
			this.btnClose = new Button();
			this.btnHelp = new Button();
			this.pnlTopMiddleContainer = new Panel();
			this.gbWordCounts = new GroupBox();
			this.rbTrados = new RadioButton();
			this.rbRentaZo = new RadioButton();
			this.grBErrorGrouping = new GroupBox();
			this.rdBtnIncludeAll = new RadioButton();
			this.rdBtnSeverities = new RadioButton();
			this.rdBtnCategories = new RadioButton();
			this.panel1 = new Panel();
			this.webBrowser1 = new WebBrowser();
			this.tabCntrl = new TabControl();
			this.tabPgLQAStatistics = new TabPage();
			this.tabPgErrorLists = new TabPage();
			this.tableLayoutPanel4 = new TableLayoutPanel();
			this.tableLayoutPanel5 = new TableLayoutPanel();
			this.tableLayoutPanel6 = new TableLayoutPanel();
			this.btnUpdatePreview = new Button();
			this.btnExportToFile = new Button();
			this.btnCloseErrorList = new Button();
			this.btnHelpErrorList = new Button();
			this.groupBox1 = new GroupBox();
			this.scopeSelectionControl2 = new ScopeSelectionControl();
			this.grBoxExportReport = new GroupBox();
			this.rBtnSeparateFilesForIndivid = new RadioButton();
			this.rBtnAllReportsToOneFile = new RadioButton();
			this.grBxReportFormat = new GroupBox();
			this.rBtnHTML = new RadioButton();
			this.rBtnExcel = new RadioButton();
			this.panel2 = new Panel();
			this.webBrowser2 = new WebBrowser();
			this.tableLayoutPanel1.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.grBoxScopeSelector.SuspendLayout();
			this.tableLayoutPanel3.SuspendLayout();
			this.pnlTopMiddleContainer.SuspendLayout();
			this.gbWordCounts.SuspendLayout();
			this.grBErrorGrouping.SuspendLayout();
			this.panel1.SuspendLayout();
			this.tabCntrl.SuspendLayout();
			this.tabPgLQAStatistics.SuspendLayout();
			this.tabPgErrorLists.SuspendLayout();
			this.tableLayoutPanel4.SuspendLayout();
			this.tableLayoutPanel5.SuspendLayout();
			this.tableLayoutPanel6.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.grBoxExportReport.SuspendLayout();
			this.grBxReportFormat.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
			this.tableLayoutPanel1.Dock = DockStyle.Fill;
			this.tableLayoutPanel1.Location = new Point(3, 3);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 193F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.Size = new Size(788, 572);
			this.tableLayoutPanel1.TabIndex = 1;
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.ColumnCount = 3;
			this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 34F));
			this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33F));
			this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33F));
			this.tableLayoutPanel2.Controls.Add(this.grBoxScopeSelector, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 2, 0);
			this.tableLayoutPanel2.Controls.Add(this.pnlTopMiddleContainer, 1, 0);
			this.tableLayoutPanel2.Dock = DockStyle.Fill;
			this.tableLayoutPanel2.Location = new Point(3, 3);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 1;
			this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 187F));
			this.tableLayoutPanel2.Size = new Size(782, 187);
			this.tableLayoutPanel2.TabIndex = 2;
			// 
			// grBoxScopeSelector
			// 
			this.grBoxScopeSelector.Controls.Add(this.scopeSelectionControl1);
			this.grBoxScopeSelector.Controls.Add(this.ckBResultForEachFile);
			this.grBoxScopeSelector.Dock = DockStyle.Fill;
			this.grBoxScopeSelector.Location = new Point(3, 3);
			this.grBoxScopeSelector.Name = "grBoxScopeSelector";
			this.grBoxScopeSelector.Size = new Size(259, 181);
			this.grBoxScopeSelector.TabIndex = 3;
			this.grBoxScopeSelector.TabStop = false;
			this.grBoxScopeSelector.Text = "Scope";
			// 
			// scopeSelectionControl1
			// 
			this.scopeSelectionControl1.ActiveDocumentIsAvailable = true;
			this.scopeSelectionControl1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.scopeSelectionControl1.FromCursorIsAvailable = true;
			this.scopeSelectionControl1.IncludeViewsIsAvailable = true;
			this.scopeSelectionControl1.Location = new Point(6, 19);
			this.scopeSelectionControl1.Name = "scopeSelectionControl1";
			this.scopeSelectionControl1.OpennedDocsIsAvailable = true;
			this.scopeSelectionControl1.ProjectIsAvailable = true;
			this.scopeSelectionControl1.SelectedDocsIsAvailable = true;
			this.scopeSelectionControl1.SelectionIsAvailable = true;
			this.scopeSelectionControl1.Size = new Size(247, 137);
			this.scopeSelectionControl1.TabIndex = 4;
			this.scopeSelectionControl1.TwoColumnsMode = false;
			this.scopeSelectionControl1.ScopeChanged += new ScopeChangedDelegate(this.scopeSelectionControl1_ScopeChanged);
			// 
			// ckBResultForEachFile
			// 
			this.ckBResultForEachFile.AutoSize = true;
			this.ckBResultForEachFile.Location = new Point(6, 162);
			this.ckBResultForEachFile.Name = "ckBResultForEachFile";
			this.ckBResultForEachFile.Size = new Size(144, 17);
			this.ckBResultForEachFile.TabIndex = 5;
			this.ckBResultForEachFile.Text = "Show results for &each file";
			this.ckBResultForEachFile.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel3
			// 
			this.tableLayoutPanel3.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.tableLayoutPanel3.ColumnCount = 1;
			this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel3.Controls.Add(this.btnCalculate, 0, 0);
			this.tableLayoutPanel3.Controls.Add(this.btnExport, 0, 1);
			this.tableLayoutPanel3.Controls.Add(this.btnClose, 0, 2);
			this.tableLayoutPanel3.Controls.Add(this.btnHelp, 0, 3);
			this.tableLayoutPanel3.Location = new Point(618, 3);
			this.tableLayoutPanel3.Name = "tableLayoutPanel3";
			this.tableLayoutPanel3.RowCount = 4;
			this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
			this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
			this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
			this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
			this.tableLayoutPanel3.Size = new Size(161, 127);
			this.tableLayoutPanel3.TabIndex = 10;
			// 
			// btnCalculate
			// 
			this.btnCalculate.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnCalculate.Location = new Point(48, 3);
			this.btnCalculate.Name = "btnCalculate";
			this.btnCalculate.Size = new Size(110, 23);
			this.btnCalculate.TabIndex = 0;
			this.btnCalculate.Text = "&Calculate";
			this.btnCalculate.UseVisualStyleBackColor = true;
			this.btnCalculate.Click += new EventHandler(this.btnCalculate_Click);
			// 
			// btnExport
			// 
			this.btnExport.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnExport.Enabled = false;
			this.btnExport.Location = new Point(48, 34);
			this.btnExport.Name = "btnExport";
			this.btnExport.Size = new Size(110, 23);
			this.btnExport.TabIndex = 1;
			this.btnExport.Text = "E&xport";
			this.btnExport.UseVisualStyleBackColor = true;
			this.btnExport.Click += new EventHandler(this.btnExport_Click);
			// 
			// btnClose
			// 
			this.btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnClose.DialogResult = DialogResult.Cancel;
			this.btnClose.Location = new Point(48, 65);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(110, 23);
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "C&lose";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new EventHandler(this.btnClose_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnHelp.Location = new Point(48, 96);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new Size(110, 23);
			this.btnHelp.TabIndex = 3;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
			// 
			// pnlTopMiddleContainer
			// 
			this.pnlTopMiddleContainer.Controls.Add(this.gbWordCounts);
			this.pnlTopMiddleContainer.Controls.Add(this.grBErrorGrouping);
			this.pnlTopMiddleContainer.Dock = DockStyle.Fill;
			this.pnlTopMiddleContainer.Location = new Point(268, 3);
			this.pnlTopMiddleContainer.Name = "pnlTopMiddleContainer";
			this.pnlTopMiddleContainer.Size = new Size(252, 181);
			this.pnlTopMiddleContainer.TabIndex = 11;
			// 
			// gbWordCounts
			// 
			this.gbWordCounts.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.gbWordCounts.Controls.Add(this.rbTrados);
			this.gbWordCounts.Controls.Add(this.rbRentaZo);
			this.gbWordCounts.Location = new Point(0, 108);
			this.gbWordCounts.Name = "gbWordCounts";
			this.gbWordCounts.Size = new Size(252, 72);
			this.gbWordCounts.TabIndex = 10;
			this.gbWordCounts.TabStop = false;
			this.gbWordCounts.Text = "Word counts";
			// 
			// rbTrados
			// 
			this.rbTrados.Location = new Point(109, 20);
			this.rbTrados.Name = "rbTrados";
			this.rbTrados.Size = new Size(127, 24);
			this.rbTrados.TabIndex = 1;
			this.rbTrados.Text = "TRADOS 2007-li&ke";
			// 
			// rbRentaZo
			// 
			this.rbRentaZo.Checked = true;
			this.rbRentaZo.Location = new Point(8, 20);
			this.rbRentaZo.Name = "rbRentaZo";
			this.rbRentaZo.Size = new Size(112, 24);
			this.rbRentaZo.TabIndex = 0;
			this.rbRentaZo.TabStop = true;
			this.rbRentaZo.Text = "memo&Q";
			// 
			// grBErrorGrouping
			// 
			this.grBErrorGrouping.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.grBErrorGrouping.Controls.Add(this.rdBtnIncludeAll);
			this.grBErrorGrouping.Controls.Add(this.rdBtnSeverities);
			this.grBErrorGrouping.Controls.Add(this.rdBtnCategories);
			this.grBErrorGrouping.Location = new Point(0, 0);
			this.grBErrorGrouping.Name = "grBErrorGrouping";
			this.grBErrorGrouping.Size = new Size(252, 101);
			this.grBErrorGrouping.TabIndex = 6;
			this.grBErrorGrouping.TabStop = false;
			this.grBErrorGrouping.Text = "Group errors by";
			// 
			// rdBtnIncludeAll
			// 
			this.rdBtnIncludeAll.AutoSize = true;
			this.rdBtnIncludeAll.Location = new Point(6, 65);
			this.rdBtnIncludeAll.Name = "rdBtnIncludeAll";
			this.rdBtnIncludeAll.Size = new Size(101, 17);
			this.rdBtnIncludeAll.TabIndex = 9;
			this.rdBtnIncludeAll.TabStop = true;
			this.rdBtnIncludeAll.Text = "Sh&ow full details";
			this.rdBtnIncludeAll.UseVisualStyleBackColor = true;
			// 
			// rdBtnSeverities
			// 
			this.rdBtnSeverities.AutoSize = true;
			this.rdBtnSeverities.Location = new Point(6, 42);
			this.rdBtnSeverities.Name = "rdBtnSeverities";
			this.rdBtnSeverities.Size = new Size(71, 17);
			this.rdBtnSeverities.TabIndex = 8;
			this.rdBtnSeverities.TabStop = true;
			this.rdBtnSeverities.Text = "Se&verities";
			this.rdBtnSeverities.UseVisualStyleBackColor = true;
			// 
			// rdBtnCategories
			// 
			this.rdBtnCategories.AutoSize = true;
			this.rdBtnCategories.Location = new Point(6, 19);
			this.rdBtnCategories.Name = "rdBtnCategories";
			this.rdBtnCategories.Size = new Size(75, 17);
			this.rdBtnCategories.TabIndex = 7;
			this.rdBtnCategories.TabStop = true;
			this.rdBtnCategories.Text = "Ca&tegories";
			this.rdBtnCategories.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.webBrowser1);
			this.panel1.Dock = DockStyle.Fill;
			this.panel1.Location = new Point(3, 196);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(782, 373);
			this.panel1.TabIndex = 11;
			// 
			// webBrowser1
			// 
			this.webBrowser1.Dock = DockStyle.Fill;
			this.webBrowser1.Location = new Point(0, 0);
			this.webBrowser1.MinimumSize = new Size(20, 20);
			this.webBrowser1.Name = "webBrowser1";
			this.webBrowser1.Size = new Size(782, 373);
			this.webBrowser1.TabIndex = 12;
			// 
			// tabCntrl
			// 
			this.tabCntrl.Controls.Add(this.tabPgLQAStatistics);
			this.tabCntrl.Controls.Add(this.tabPgErrorLists);
			this.tabCntrl.Dock = DockStyle.Fill;
			this.tabCntrl.Location = new Point(0, 0);
			this.tabCntrl.Name = "tabCntrl";
			this.tabCntrl.SelectedIndex = 0;
			this.tabCntrl.Size = new Size(802, 604);
			this.tabCntrl.TabIndex = 0;
			// 
			// tabPgLQAStatistics
			// 
			this.tabPgLQAStatistics.Controls.Add(this.tableLayoutPanel1);
			this.tabPgLQAStatistics.Location = new Point(4, 22);
			this.tabPgLQAStatistics.Name = "tabPgLQAStatistics";
			this.tabPgLQAStatistics.Padding = new Padding(3);
			this.tabPgLQAStatistics.Size = new Size(794, 578);
			this.tabPgLQAStatistics.TabIndex = 0;
			this.tabPgLQAStatistics.Text = "Statistics";
			this.tabPgLQAStatistics.UseVisualStyleBackColor = true;
			// 
			// tabPgErrorLists
			// 
			this.tabPgErrorLists.Controls.Add(this.tableLayoutPanel4);
			this.tabPgErrorLists.Location = new Point(4, 22);
			this.tabPgErrorLists.Name = "tabPgErrorLists";
			this.tabPgErrorLists.Padding = new Padding(3);
			this.tabPgErrorLists.Size = new Size(794, 578);
			this.tabPgErrorLists.TabIndex = 1;
			this.tabPgErrorLists.Text = "Error lists";
			this.tabPgErrorLists.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel4
			// 
			this.tableLayoutPanel4.ColumnCount = 1;
			this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel5, 0, 0);
			this.tableLayoutPanel4.Controls.Add(this.panel2, 0, 1);
			this.tableLayoutPanel4.Dock = DockStyle.Fill;
			this.tableLayoutPanel4.Location = new Point(3, 3);
			this.tableLayoutPanel4.Name = "tableLayoutPanel4";
			this.tableLayoutPanel4.RowCount = 2;
			this.tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Absolute, 193F));
			this.tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel4.Size = new Size(788, 572);
			this.tableLayoutPanel4.TabIndex = 13;
			// 
			// tableLayoutPanel5
			// 
			this.tableLayoutPanel5.ColumnCount = 4;
			this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
			this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
			this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
			this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
			this.tableLayoutPanel5.Controls.Add(this.tableLayoutPanel6, 3, 0);
			this.tableLayoutPanel5.Controls.Add(this.groupBox1, 0, 0);
			this.tableLayoutPanel5.Controls.Add(this.grBoxExportReport, 1, 0);
			this.tableLayoutPanel5.Controls.Add(this.grBxReportFormat, 2, 0);
			this.tableLayoutPanel5.Dock = DockStyle.Fill;
			this.tableLayoutPanel5.Location = new Point(3, 3);
			this.tableLayoutPanel5.Name = "tableLayoutPanel5";
			this.tableLayoutPanel5.RowCount = 1;
			this.tableLayoutPanel5.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel5.Size = new Size(782, 187);
			this.tableLayoutPanel5.TabIndex = 14;
			// 
			// tableLayoutPanel6
			// 
			this.tableLayoutPanel6.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.tableLayoutPanel6.ColumnCount = 1;
			this.tableLayoutPanel6.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel6.Controls.Add(this.btnUpdatePreview, 0, 0);
			this.tableLayoutPanel6.Controls.Add(this.btnExportToFile, 0, 1);
			this.tableLayoutPanel6.Controls.Add(this.btnCloseErrorList, 0, 2);
			this.tableLayoutPanel6.Controls.Add(this.btnHelpErrorList, 0, 3);
			this.tableLayoutPanel6.Location = new Point(627, 3);
			this.tableLayoutPanel6.Name = "tableLayoutPanel6";
			this.tableLayoutPanel6.RowCount = 4;
			this.tableLayoutPanel6.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
			this.tableLayoutPanel6.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
			this.tableLayoutPanel6.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
			this.tableLayoutPanel6.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
			this.tableLayoutPanel6.Size = new Size(152, 127);
			this.tableLayoutPanel6.TabIndex = 15;
			// 
			// btnUpdatePreview
			// 
			this.btnUpdatePreview.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnUpdatePreview.Location = new Point(39, 3);
			this.btnUpdatePreview.Name = "btnUpdatePreview";
			this.btnUpdatePreview.Size = new Size(110, 23);
			this.btnUpdatePreview.TabIndex = 16;
			this.btnUpdatePreview.Text = "&Update preview";
			this.btnUpdatePreview.UseVisualStyleBackColor = true;
			this.btnUpdatePreview.Click += new EventHandler(this.btnUpdatePreview_Click);
			// 
			// btnExportToFile
			// 
			this.btnExportToFile.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnExportToFile.Enabled = false;
			this.btnExportToFile.Location = new Point(39, 34);
			this.btnExportToFile.Name = "btnExportToFile";
			this.btnExportToFile.Size = new Size(110, 23);
			this.btnExportToFile.TabIndex = 17;
			this.btnExportToFile.Text = " E&xport to file";
			this.btnExportToFile.UseVisualStyleBackColor = true;
			this.btnExportToFile.Click += new EventHandler(this.btnExportToFile_Click);
			// 
			// btnCloseErrorList
			// 
			this.btnCloseErrorList.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnCloseErrorList.DialogResult = DialogResult.Cancel;
			this.btnCloseErrorList.Location = new Point(39, 65);
			this.btnCloseErrorList.Name = "btnCloseErrorList";
			this.btnCloseErrorList.Size = new Size(110, 23);
			this.btnCloseErrorList.TabIndex = 18;
			this.btnCloseErrorList.Text = "&Close";
			this.btnCloseErrorList.UseVisualStyleBackColor = true;
			this.btnCloseErrorList.Click += new EventHandler(this.btnCloseErrorList_Click);
			// 
			// btnHelpErrorList
			// 
			this.btnHelpErrorList.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnHelpErrorList.Location = new Point(39, 96);
			this.btnHelpErrorList.Name = "btnHelpErrorList";
			this.btnHelpErrorList.Size = new Size(110, 23);
			this.btnHelpErrorList.TabIndex = 19;
			this.btnHelpErrorList.Text = "&Help";
			this.btnHelpErrorList.UseVisualStyleBackColor = true;
			this.btnHelpErrorList.Click += new EventHandler(this.btnHelpErrorList_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.scopeSelectionControl2);
			this.groupBox1.Dock = DockStyle.Fill;
			this.groupBox1.Location = new Point(3, 3);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(189, 181);
			this.groupBox1.TabIndex = 20;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Scope";
			// 
			// scopeSelectionControl2
			// 
			this.scopeSelectionControl2.ActiveDocumentIsAvailable = true;
			this.scopeSelectionControl2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.scopeSelectionControl2.FromCursorIsAvailable = true;
			this.scopeSelectionControl2.IncludeViewsIsAvailable = true;
			this.scopeSelectionControl2.Location = new Point(6, 19);
			this.scopeSelectionControl2.Name = "scopeSelectionControl2";
			this.scopeSelectionControl2.OpennedDocsIsAvailable = true;
			this.scopeSelectionControl2.ProjectIsAvailable = true;
			this.scopeSelectionControl2.SelectedDocsIsAvailable = true;
			this.scopeSelectionControl2.SelectionIsAvailable = true;
			this.scopeSelectionControl2.Size = new Size(177, 137);
			this.scopeSelectionControl2.TabIndex = 21;
			this.scopeSelectionControl2.TwoColumnsMode = false;
			this.scopeSelectionControl2.ScopeChanged += new ScopeChangedDelegate(this.scopeSelectionControl2_ScopeChanged);
			// 
			// grBoxExportReport
			// 
			this.grBoxExportReport.Controls.Add(this.rBtnSeparateFilesForIndivid);
			this.grBoxExportReport.Controls.Add(this.rBtnAllReportsToOneFile);
			this.grBoxExportReport.Dock = DockStyle.Fill;
			this.grBoxExportReport.Location = new Point(198, 3);
			this.grBoxExportReport.Name = "grBoxExportReport";
			this.grBoxExportReport.Size = new Size(228, 181);
			this.grBoxExportReport.TabIndex = 22;
			this.grBoxExportReport.TabStop = false;
			this.grBoxExportReport.Text = "Export report";
			// 
			// rBtnSeparateFilesForIndivid
			// 
			this.rBtnSeparateFilesForIndivid.AutoSize = true;
			this.rBtnSeparateFilesForIndivid.Location = new Point(6, 42);
			this.rBtnSeparateFilesForIndivid.Name = "rBtnSeparateFilesForIndivid";
			this.rBtnSeparateFilesForIndivid.Size = new Size(206, 17);
			this.rBtnSeparateFilesForIndivid.TabIndex = 23;
			this.rBtnSeparateFilesForIndivid.TabStop = true;
			this.rBtnSeparateFilesForIndivid.Text = "Separate files for &individual documents";
			this.rBtnSeparateFilesForIndivid.UseVisualStyleBackColor = true;
			// 
			// rBtnAllReportsToOneFile
			// 
			this.rBtnAllReportsToOneFile.AutoSize = true;
			this.rBtnAllReportsToOneFile.Location = new Point(6, 19);
			this.rBtnAllReportsToOneFile.Name = "rBtnAllReportsToOneFile";
			this.rBtnAllReportsToOneFile.Size = new Size(120, 17);
			this.rBtnAllReportsToOneFile.TabIndex = 24;
			this.rBtnAllReportsToOneFile.TabStop = true;
			this.rBtnAllReportsToOneFile.Text = "All reports to &one file";
			this.rBtnAllReportsToOneFile.UseVisualStyleBackColor = true;
			this.rBtnAllReportsToOneFile.CheckedChanged += new EventHandler(this.rBtnAllReportsToOneFile_CheckedChanged);
			// 
			// grBxReportFormat
			// 
			this.grBxReportFormat.Controls.Add(this.rBtnHTML);
			this.grBxReportFormat.Controls.Add(this.rBtnExcel);
			this.grBxReportFormat.Dock = DockStyle.Fill;
			this.grBxReportFormat.Location = new Point(432, 3);
			this.grBxReportFormat.Name = "grBxReportFormat";
			this.grBxReportFormat.Size = new Size(189, 181);
			this.grBxReportFormat.TabIndex = 25;
			this.grBxReportFormat.TabStop = false;
			this.grBxReportFormat.Text = "Report format";
			// 
			// rBtnHTML
			// 
			this.rBtnHTML.AutoSize = true;
			this.rBtnHTML.Location = new Point(4, 40);
			this.rBtnHTML.Name = "rBtnHTML";
			this.rBtnHTML.Size = new Size(55, 17);
			this.rBtnHTML.TabIndex = 26;
			this.rBtnHTML.TabStop = true;
			this.rBtnHTML.Text = "H&TML";
			this.rBtnHTML.UseVisualStyleBackColor = true;
			// 
			// rBtnExcel
			// 
			this.rBtnExcel.AutoSize = true;
			this.rBtnExcel.Location = new Point(4, 16);
			this.rBtnExcel.Name = "rBtnExcel";
			this.rBtnExcel.Size = new Size(133, 17);
			this.rBtnExcel.TabIndex = 27;
			this.rBtnExcel.TabStop = true;
			this.rBtnExcel.Text = "Microsoft &Excel (XLSX)";
			this.rBtnExcel.UseVisualStyleBackColor = true;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.webBrowser2);
			this.panel2.Dock = DockStyle.Fill;
			this.panel2.Location = new Point(3, 196);
			this.panel2.Name = "panel2";
			this.panel2.Size = new Size(782, 373);
			this.panel2.TabIndex = 28;
			// 
			// webBrowser2
			// 
			this.webBrowser2.Dock = DockStyle.Fill;
			this.webBrowser2.Location = new Point(0, 0);
			this.webBrowser2.MinimumSize = new Size(20, 20);
			this.webBrowser2.Name = "webBrowser2";
			this.webBrowser2.Size = new Size(782, 373);
			this.webBrowser2.TabIndex = 29;
			// 
			// LQAStatisticsForm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.ClientSize = new Size(802, 604);
			this.Controls.Add(this.tabCntrl);
			this.MinimizeBox = false;
			this.MinimumSize = new Size(810, 631);
			this.Name = "LQAStatisticsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "LQA reports";
			this.Load += new EventHandler(this.LQAStatisticsForm_Load);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel2.ResumeLayout(false);
			this.grBoxScopeSelector.ResumeLayout(false);
			this.grBoxScopeSelector.PerformLayout();
			this.tableLayoutPanel3.ResumeLayout(false);
			this.pnlTopMiddleContainer.ResumeLayout(false);
			this.gbWordCounts.ResumeLayout(false);
			this.grBErrorGrouping.ResumeLayout(false);
			this.grBErrorGrouping.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.tabCntrl.ResumeLayout(false);
			this.tabPgLQAStatistics.ResumeLayout(false);
			this.tabPgErrorLists.ResumeLayout(false);
			this.tableLayoutPanel4.ResumeLayout(false);
			this.tableLayoutPanel5.ResumeLayout(false);
			this.tableLayoutPanel6.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.grBoxExportReport.ResumeLayout(false);
			this.grBoxExportReport.PerformLayout();
			this.grBxReportFormat.ResumeLayout(false);
			this.grBxReportFormat.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
			this.KeyPreview = true;
		}

		private TableLayoutPanel tableLayoutPanel1;
		private TableLayoutPanel tableLayoutPanel2;
		private GroupBox grBoxScopeSelector;
		private GroupBox grBErrorGrouping;
		private RadioButton rdBtnIncludeAll;
		private RadioButton rdBtnSeverities;
		private RadioButton rdBtnCategories;
		private TableLayoutPanel tableLayoutPanel3;
		private Button btnCalculate;
		private Button btnExport;
		private Button btnClose;
		private Button btnHelp;
		private CheckBox ckBResultForEachFile;
		private Panel panel1;
		private WebBrowser webBrowser1;
		private ScopeSelectionControl scopeSelectionControl1;
		private TabControl tabCntrl;
		private TabPage tabPgLQAStatistics;
		private TabPage tabPgErrorLists;
		private TableLayoutPanel tableLayoutPanel4;
		private TableLayoutPanel tableLayoutPanel5;
		private TableLayoutPanel tableLayoutPanel6;
		private Button btnUpdatePreview;
		private Button btnExportToFile;
		private Button btnCloseErrorList;
		private Button btnHelpErrorList;
		private GroupBox groupBox1;
		private ScopeSelectionControl scopeSelectionControl2;
		private GroupBox grBoxExportReport;
		private RadioButton rBtnSeparateFilesForIndivid;
		private RadioButton rBtnAllReportsToOneFile;
		private GroupBox grBxReportFormat;
		private RadioButton rBtnHTML;
		private RadioButton rBtnExcel;
		private Panel panel2;
		private WebBrowser webBrowser2;
		private Panel pnlTopMiddleContainer;
		private GroupBox gbWordCounts;
		private RadioButton rbTrados;
		private RadioButton rbRentaZo;
	}
}
