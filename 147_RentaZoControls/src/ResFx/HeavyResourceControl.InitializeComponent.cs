/*
 * Builds a stacked layout of a hidden header strip, a filter grid, a results grid and a
 * description box, with every filter edit wired to a change handler.
 */
using RentaZo.Common.ResFx;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls.ResFx
{
	public partial class HeavyResourceControl : ResourceCenterPageBase
	{
		/// <summary>
		/// Layout stays suspended while children are added, so positions are computed once at the
		/// end.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HeavyResourceControl));
			this.dataGridView1 = new RentaZo.Controls.Grids.DataGridViewEx();
			this.linkCommandControl1 = new LinkCommandControl(true);
			this.pnlFilter = new System.Windows.Forms.TableLayoutPanel();
			this.lblFilterProject = new System.Windows.Forms.Label();
			this.cbFilterProject = new System.Windows.Forms.ComboBox();
			this.lblFilterClient = new System.Windows.Forms.Label();
			this.cbFilterClient = new System.Windows.Forms.ComboBox();
			this.lblFilterDomain = new System.Windows.Forms.Label();
			this.cbFilterDomain = new System.Windows.Forms.ComboBox();
			this.lblFilterSubject = new System.Windows.Forms.Label();
			this.cbFilterSubject = new System.Windows.Forms.ComboBox();
			this.lblFilterSource = new System.Windows.Forms.Label();
			this.cbFilterSource = new System.Windows.Forms.ComboBox();
			this.lblFilterTarget = new System.Windows.Forms.Label();
			this.cbFilterTarget = new System.Windows.Forms.ComboBox();
			this.lblNameDescFilter = new System.Windows.Forms.Label();
			this.txtNameDescFilter = new System.Windows.Forms.TextBox();
			this.panelMuseOnly = new System.Windows.Forms.Panel();
			this.linkLabelExShowHideFilters = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.lblHeaderText = new System.Windows.Forms.Label();
			this.tlpContent = new System.Windows.Forms.TableLayoutPanel();
			this.tlpDescpritionPropListStatus = new System.Windows.Forms.TableLayoutPanel();
			this.rtbDescription = new ResourceDetailsBox();
			this.lblFilterSize = new System.Windows.Forms.Label();
			this.pnlFilterSize = new System.Windows.Forms.TableLayoutPanel();
			this.lblLine = new System.Windows.Forms.Label();
			this.lblFilterEntries = new System.Windows.Forms.Label();
			this.tbFilterEntriesMin = new System.Windows.Forms.TextBox();
			this.tbFilterEntriesMax = new System.Windows.Forms.TextBox();
			this.lblFilterLastModified = new System.Windows.Forms.Label();
			this.cbFilterLastModified = new System.Windows.Forms.ComboBox();
			this.lblFilterLastUsed = new System.Windows.Forms.Label();
			this.cbFilterLastUsed = new System.Windows.Forms.ComboBox();
			this.lblFilterUsedInProject = new System.Windows.Forms.Label();
			this.cbFilterUsedInProject = new System.Windows.Forms.ComboBox();
			this.datePickerViewLastUsed = new RentaZo.Controls.WPF.Common.DatePicker.DatePickerView();
			this.datePickerViewModelLastUsed = new RentaZo.Controls.WPF.Common.DatePicker.DatePickerViewModel();
			this.datePickerViewLastModified = new RentaZo.Controls.WPF.Common.DatePicker.DatePickerView();
			this.datePickerViewModelLastModified = new RentaZo.Controls.WPF.Common.DatePicker.DatePickerViewModel();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
			this.pnlFilter.SuspendLayout();
			this.panelMuseOnly.SuspendLayout();
			this.tlpContent.SuspendLayout();
			this.tlpDescpritionPropListStatus.SuspendLayout();
			this.SuspendLayout();
			// 
			// dataGridView1
			// 
			this.dataGridView1.AllowHomeEndInFullRowSelect = true;
			this.dataGridView1.AllowUserToAddRows = false;
			this.dataGridView1.AllowUserToDeleteRows = false;
			this.dataGridView1.AllowUserToResizeRows = false;
			this.dataGridView1.BackgroundColor = System.Drawing.Color.White;
			this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dataGridView1.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
			this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridView1.GridColor = System.Drawing.Color.Lavender;
			this.dataGridView1.Location = new System.Drawing.Point(0, 137);
			this.dataGridView1.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.RowHeadersVisible = false;
			this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView1.Size = new System.Drawing.Size(726, 355);
			this.dataGridView1.TabIndex = 38;
			this.dataGridView1.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_CellMouseDown);
			this.dataGridView1.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.dataGridView1_RowPrePaint);
			// 
			// linkCommandControl1
			// 
			this.linkCommandControl1.CommandHandler = this;
			this.linkCommandControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.linkCommandControl1.Location = new System.Drawing.Point(3, 493);
			this.linkCommandControl1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
			this.linkCommandControl1.Name = "linkCommandControl1";
			this.linkCommandControl1.Size = new System.Drawing.Size(720, 0);
			this.linkCommandControl1.TabIndex = 40;
			// 
			// pnlFilter
			// 
			this.pnlFilter.ColumnCount = 4;
			this.pnlFilter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.pnlFilter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.pnlFilter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.pnlFilter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			// 1
			this.pnlFilter.Controls.Add(this.lblFilterSource, 0, 0);
			this.pnlFilter.Controls.Add(this.cbFilterSource, 0, 1);
			this.pnlFilter.Controls.Add(this.lblFilterTarget, 0, 2);
			this.pnlFilter.Controls.Add(this.cbFilterTarget, 0, 3);
			// 2
			this.pnlFilter.Controls.Add(this.lblFilterProject, 1, 0);
			this.pnlFilter.Controls.Add(this.cbFilterProject, 1, 1);
			this.pnlFilter.Controls.Add(this.lblFilterClient, 1, 2);
			this.pnlFilter.Controls.Add(this.cbFilterClient, 1, 3);
			// 3
			this.pnlFilter.Controls.Add(this.lblFilterSubject, 2, 0);
			this.pnlFilter.Controls.Add(this.cbFilterSubject, 2, 1);
			this.pnlFilter.Controls.Add(this.lblFilterDomain, 2, 2);
			this.pnlFilter.Controls.Add(this.cbFilterDomain, 2, 3);
			// Name field
			this.pnlFilter.Controls.Add(this.lblNameDescFilter, 0, 4);
			this.pnlFilter.Controls.Add(this.txtNameDescFilter, 0, 5);
			// Size field
			this.pnlFilter.Controls.Add(this.lblFilterSize, 2, 4);
			this.pnlFilterSize.Dock = DockStyle.Fill;
			this.pnlFilterSize.Margin = new Padding(7, 0, 7, 0);
			this.pnlFilterSize.Name = "pnlSize";
			this.pnlFilterSize.RowCount = 1;
			this.pnlFilterSize.ColumnCount = 4;
			this.pnlFilterSize.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30f));
			this.pnlFilterSize.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10f));
			this.pnlFilterSize.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30f));
			this.pnlFilterSize.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40f));
			this.pnlFilterSize.Controls.Add(this.tbFilterEntriesMin, 0, 0);
			this.pnlFilterSize.Controls.Add(this.lblLine, 1, 0);
			this.pnlFilterSize.Controls.Add(this.tbFilterEntriesMax, 2, 0);
			this.pnlFilterSize.Controls.Add(this.lblFilterEntries, 3, 0);
			this.pnlFilter.Controls.Add(this.pnlFilterSize, 2, 5);
			this.lblFilterSize.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblFilterSize.Location = new System.Drawing.Point(0, 0);
			this.lblFilterSize.Name = "lblSize";
			this.lblFilterSize.Size = new System.Drawing.Size(174, 26);
			this.lblFilterSize.Margin = new System.Windows.Forms.Padding(7, 0, 7, 0);
			this.lblFilterSize.TabIndex = 88;
			this.lblFilterSize.Text = "S&ize";
			this.lblFilterSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblLine.Dock = DockStyle.Fill;
			this.lblLine.Location = new System.Drawing.Point(0, 0);
			this.lblLine.Name = "lblLine";
			this.lblLine.Size = new Size(21, 26);
			this.lblLine.Margin = new Padding(0, 0, 0, 10);
			this.lblLine.TabIndex = 88;
			this.lblLine.Text = "-";
			this.lblLine.TextAlign = ContentAlignment.MiddleLeft;
			this.lblFilterEntries.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblFilterEntries.Location = new System.Drawing.Point(0, 0);
			this.lblFilterEntries.Name = "lblSize";
			this.lblFilterEntries.Size = new System.Drawing.Size(174, 26);
			this.lblFilterEntries.Margin = new System.Windows.Forms.Padding(0, 0, 0, 10);
			this.lblFilterEntries.TabIndex = 88;
			this.lblFilterEntries.Text = "entries";
			this.lblFilterEntries.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tbFilterEntriesMin.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbFilterEntriesMin.Location = new System.Drawing.Point(0, 0);
			this.tbFilterEntriesMin.Name = "tbSize";
			this.tbFilterEntriesMin.Size = new System.Drawing.Size(50, 20);
			this.tbFilterEntriesMin.Margin = new System.Windows.Forms.Padding(3, 3, 5, 3);
			this.tbFilterEntriesMin.TabIndex = 88;
			this.tbFilterEntriesMin.TextChanged += new EventHandler(this.txtFilter_TextChanged);
			this.tbFilterEntriesMax.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbFilterEntriesMax.Location = new System.Drawing.Point(0, 0);
			this.tbFilterEntriesMax.Name = "tbEntries";
			this.tbFilterEntriesMax.Size = new System.Drawing.Size(50, 20);
			this.tbFilterEntriesMax.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
			this.tbFilterEntriesMax.TabIndex = 88;
			this.tbFilterEntriesMax.TextChanged += new EventHandler(this.txtFilter_TextChanged);
			// Modified
			this.pnlFilter.Controls.Add(this.lblFilterLastModified, 3, 0);
			this.pnlFilter.Controls.Add(this.cbFilterLastModified, 3, 1);
			// Used
			this.pnlFilter.Controls.Add(this.lblFilterLastUsed, 3, 2);
			this.pnlFilter.Controls.Add(this.cbFilterLastUsed, 3, 3);
			// UsedIn
			this.pnlFilter.Controls.Add(this.lblFilterUsedInProject, 3, 4);
			this.pnlFilter.Controls.Add(this.cbFilterUsedInProject, 3, 5);
			this.lblFilterLastModified.Dock = DockStyle.Fill;
			this.lblFilterLastModified.Location = new Point(0, 0);
			this.lblFilterLastModified.Margin = new Padding(7, 0, 0, 0);
			this.lblFilterLastModified.Name = "lblDateLastModified";
			this.lblFilterLastModified.Size = new Size(177, 26);
			this.lblFilterLastModified.TabIndex = 34;
			this.lblFilterLastModified.Text = "Last &modified";
			this.lblFilterLastModified.TextAlign = ContentAlignment.MiddleLeft;
			this.cbFilterLastModified.DisplayMember = "Name";
			this.cbFilterLastModified.Dock = DockStyle.Fill;
			this.cbFilterLastModified.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbFilterLastModified.FormattingEnabled = true;
			this.cbFilterLastModified.Location = new Point(183, 29);
			this.cbFilterLastModified.Name = "cbDateLastModified";
			this.cbFilterLastModified.Size = new Size(174, 21);
			this.cbFilterLastModified.Margin = new Padding(10, 3, 0, 3);
			this.cbFilterLastModified.TabIndex = 33;
			this.cbFilterLastModified.ValueMember = "Value";
			this.cbFilterLastModified.SelectionChangeCommitted += new EventHandler(this.cbDateLastModifiedUsed_SelectionChangeCommitted);

			this.lblFilterLastUsed.Dock = DockStyle.Fill;
			this.lblFilterLastUsed.Location = new Point(0, 0);
			this.lblFilterLastUsed.Margin = new Padding(7, 0, 0, 0);
			this.lblFilterLastUsed.Name = "lblDateLastUsed";
			this.lblFilterLastUsed.Size = new Size(177, 26);
			this.lblFilterLastUsed.TabIndex = 34;
			this.lblFilterLastUsed.Text = "Last &used";
			this.lblFilterLastUsed.TextAlign = ContentAlignment.MiddleLeft;
			this.cbFilterLastUsed.DisplayMember = "Name";
			this.cbFilterLastUsed.Dock = DockStyle.Fill;
			this.cbFilterLastUsed.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbFilterLastUsed.FormattingEnabled = true;
			this.cbFilterLastUsed.Location = new Point(183, 29);
			this.cbFilterLastUsed.Name = "cbDateLastUsed";
			this.cbFilterLastUsed.Size = new Size(174, 21);
			this.cbFilterLastUsed.Margin = new Padding(10, 3, 0, 3);
			this.cbFilterLastUsed.TabIndex = 33;
			this.cbFilterLastUsed.ValueMember = "Value";
			this.cbFilterLastUsed.SelectionChangeCommitted += new EventHandler(this.cbDateLastModifiedUsed_SelectionChangeCommitted);

			this.lblFilterUsedInProject.Dock = DockStyle.Fill;
			this.lblFilterUsedInProject.Location = new Point(0, 0);
			this.lblFilterUsedInProject.Margin = new Padding(7, 0, 0, 0);
			this.lblFilterUsedInProject.Name = "lblUsedIn";
			this.lblFilterUsedInProject.Size = new Size(177, 26);
			this.lblFilterUsedInProject.TabIndex = 34;
			this.lblFilterUsedInProject.Text = "Used in p&rojects";
			this.lblFilterUsedInProject.TextAlign = ContentAlignment.MiddleLeft;
			this.cbFilterUsedInProject.DisplayMember = "Name";
			this.cbFilterUsedInProject.Dock = DockStyle.Fill;
			this.cbFilterUsedInProject.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbFilterUsedInProject.FormattingEnabled = true;
			this.cbFilterUsedInProject.Location = new Point(183, 29);
			this.cbFilterUsedInProject.Name = "cbUsedIn";
			this.cbFilterUsedInProject.Size = new Size(174, 21);
			this.cbFilterUsedInProject.Margin = new Padding(10, 3, 0, 3);
			this.cbFilterUsedInProject.TabIndex = 33;
			this.cbFilterUsedInProject.ValueMember = "Value";
			this.cbFilterUsedInProject.SelectionChangeCommitted += new EventHandler(this.cbFilter_SelectionChangeCommitted);
			this.pnlFilter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlFilter.Location = new System.Drawing.Point(0, 27);
			this.pnlFilter.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
			this.pnlFilter.Name = "pnlFilter";
			this.pnlFilter.RowCount = 6;
			this.pnlFilter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6F));
			this.pnlFilter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15F));
			this.pnlFilter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6F));
			this.pnlFilter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15F));
			this.pnlFilter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6F));
			this.pnlFilter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15F));
			this.pnlFilter.Size = new System.Drawing.Size(723, 140);
			this.pnlFilter.TabIndex = 41;
			// 
			// lblFilterProject
			// 
			this.lblFilterProject.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblFilterProject.Location = new System.Drawing.Point(0, 0);
			this.lblFilterProject.Margin = new System.Windows.Forms.Padding(7, 0, 7, 0);
			this.lblFilterProject.Name = "lblFilterProject";
			this.lblFilterProject.Size = new System.Drawing.Size(177, 26);
			this.lblFilterProject.TabIndex = 34;
			this.lblFilterProject.Text = "&Project";
			this.lblFilterProject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtNameDescFilter
			// 
			this.pnlFilter.SetColumnSpan(this.txtNameDescFilter, 2);
			this.txtNameDescFilter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtNameDescFilter.Location = new System.Drawing.Point(363, 81);
			this.txtNameDescFilter.Name = "txtNameDescFilter";
			this.txtNameDescFilter.Size = new System.Drawing.Size(357, 20);
			this.txtNameDescFilter.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
			this.txtNameDescFilter.TabIndex = 41;
			this.txtNameDescFilter.TextChanged += new System.EventHandler(this.txtFilter_TextChanged);
			// 
			// cbFilterProject
			// 
			this.cbFilterProject.DisplayMember = "Name";
			this.cbFilterProject.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbFilterProject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbFilterProject.FormattingEnabled = true;
			this.cbFilterProject.Location = new System.Drawing.Point(183, 3);
			this.cbFilterProject.Name = "cbFilterProject";
			this.cbFilterProject.Size = new System.Drawing.Size(174, 21);
			this.cbFilterProject.Margin = new System.Windows.Forms.Padding(10, 3, 10, 3);
			this.cbFilterProject.TabIndex = 35;
			this.cbFilterProject.ValueMember = "Value";
			this.cbFilterProject.SelectionChangeCommitted += new System.EventHandler(this.cbFilter_SelectionChangeCommitted);
			// 
			// lblFilterClient
			// 
			this.lblFilterClient.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblFilterClient.Location = new System.Drawing.Point(0, 26);
			this.lblFilterClient.Margin = new System.Windows.Forms.Padding(7, 0, 7, 0);
			this.lblFilterClient.Name = "lblFilterClient";
			this.lblFilterClient.Size = new System.Drawing.Size(177, 26);
			this.lblFilterClient.TabIndex = 32;
			this.lblFilterClient.Text = "C&lient";
			this.lblFilterClient.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblNameDescFilter
			// 
			this.pnlFilter.SetColumnSpan(this.lblNameDescFilter, 2);
			this.lblNameDescFilter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblNameDescFilter.Location = new System.Drawing.Point(363, 52);
			this.lblNameDescFilter.Name = "lblNameDescFilter";
			this.lblNameDescFilter.Size = new System.Drawing.Size(357, 26);
			this.lblNameDescFilter.Margin = new System.Windows.Forms.Padding(0, 0, 7, 0);
			this.lblNameDescFilter.TabIndex = 40;
			this.lblNameDescFilter.Text = "Search for &name or description";
			this.lblNameDescFilter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbFilterClient
			// 
			this.cbFilterClient.DisplayMember = "Name";
			this.cbFilterClient.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbFilterClient.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbFilterClient.FormattingEnabled = true;
			this.cbFilterClient.Location = new System.Drawing.Point(183, 29);
			this.cbFilterClient.Name = "cbFilterClient";
			this.cbFilterClient.Size = new System.Drawing.Size(174, 21);
			this.cbFilterClient.Margin = new System.Windows.Forms.Padding(10, 3, 10, 3);
			this.cbFilterClient.TabIndex = 33;
			this.cbFilterClient.ValueMember = "Value";
			this.cbFilterClient.SelectionChangeCommitted += new System.EventHandler(this.cbFilter_SelectionChangeCommitted);
			// 
			// cbFilterSource
			// 
			this.cbFilterSource.DisplayMember = "Name";
			this.cbFilterSource.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbFilterSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbFilterSource.FormattingEnabled = true;
			this.cbFilterSource.Location = new System.Drawing.Point(543, 3);
			this.cbFilterSource.Name = "cbFilterSource";
			this.cbFilterSource.Size = new System.Drawing.Size(177, 21);
			this.cbFilterSource.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
			this.cbFilterSource.Sorted = true;
			this.cbFilterSource.TabIndex = 29;
			this.cbFilterSource.ValueMember = "Value";
			this.cbFilterSource.SelectionChangeCommitted += new System.EventHandler(this.cbFilter_SelectionChangeCommitted);
			// 
			// lblFilterTarget
			// 
			this.lblFilterTarget.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblFilterTarget.Location = new System.Drawing.Point(363, 26);
			this.lblFilterTarget.Name = "lblFilterTarget";
			this.lblFilterTarget.Size = new System.Drawing.Size(174, 26);
			this.lblFilterTarget.Margin = new System.Windows.Forms.Padding(0, 0, 7, 0);
			this.lblFilterTarget.TabIndex = 30;
			this.lblFilterTarget.Text = "Language &2";
			this.lblFilterTarget.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbFilterTarget
			// 
			this.cbFilterTarget.DisplayMember = "Name";
			this.cbFilterTarget.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbFilterTarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbFilterTarget.FormattingEnabled = true;
			this.cbFilterTarget.Location = new System.Drawing.Point(543, 29);
			this.cbFilterTarget.Name = "cbFilterTarget";
			this.cbFilterTarget.Size = new System.Drawing.Size(177, 21);
			this.cbFilterTarget.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
			this.cbFilterTarget.Sorted = true;
			this.cbFilterTarget.TabIndex = 31;
			this.cbFilterTarget.ValueMember = "Value";
			this.cbFilterTarget.SelectionChangeCommitted += new System.EventHandler(this.cbFilter_SelectionChangeCommitted);
			// 
			// lblFilterDomain
			// 
			this.lblFilterDomain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblFilterDomain.Location = new System.Drawing.Point(0, 52);
			this.lblFilterDomain.Margin = new System.Windows.Forms.Padding(7, 0, 7, 0);
			this.lblFilterDomain.Name = "lblFilterDomain";
			this.lblFilterDomain.Size = new System.Drawing.Size(177, 26);
			this.lblFilterDomain.TabIndex = 38;
			this.lblFilterDomain.Text = "&Domain";
			this.lblFilterDomain.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbFilterDomain
			// 
			this.cbFilterDomain.DisplayMember = "Name";
			this.cbFilterDomain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbFilterDomain.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbFilterDomain.FormattingEnabled = true;
			this.cbFilterDomain.Location = new System.Drawing.Point(183, 55);
			this.cbFilterDomain.Name = "cbFilterDomain";
			this.cbFilterDomain.Size = new System.Drawing.Size(174, 21);
			this.cbFilterDomain.Margin = new System.Windows.Forms.Padding(10, 3, 10, 3);
			this.cbFilterDomain.TabIndex = 39;
			this.cbFilterDomain.ValueMember = "Value";
			this.cbFilterDomain.SelectionChangeCommitted += new System.EventHandler(this.cbFilter_SelectionChangeCommitted);
			// 
			// lblFilterSubject
			// 
			this.lblFilterSubject.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblFilterSubject.Location = new System.Drawing.Point(0, 78);
			this.lblFilterSubject.Margin = new System.Windows.Forms.Padding(7, 0, 7, 0);
			this.lblFilterSubject.Name = "lblFilterSubject";
			this.lblFilterSubject.Size = new System.Drawing.Size(177, 26);
			this.lblFilterSubject.TabIndex = 36;
			this.lblFilterSubject.Text = "S&ubject";
			this.lblFilterSubject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblFilterSource
			// 
			this.lblFilterSource.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblFilterSource.Location = new System.Drawing.Point(363, 0);
			this.lblFilterSource.Name = "lblFilterSource";
			this.lblFilterSource.Size = new System.Drawing.Size(174, 26);
			this.lblFilterSource.Margin = new System.Windows.Forms.Padding(0, 0, 7, 0);
			this.lblFilterSource.TabIndex = 28;
			this.lblFilterSource.Text = "Language &1";
			this.lblFilterSource.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbFilterSubject
			// 
			this.cbFilterSubject.DisplayMember = "Name";
			this.cbFilterSubject.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbFilterSubject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbFilterSubject.FormattingEnabled = true;
			this.cbFilterSubject.Location = new System.Drawing.Point(183, 81);
			this.cbFilterSubject.Name = "cbFilterSubject";
			this.cbFilterSubject.Size = new System.Drawing.Size(174, 21);
			this.cbFilterSubject.Margin = new System.Windows.Forms.Padding(10, 3, 10, 3);
			this.cbFilterSubject.TabIndex = 37;
			this.cbFilterSubject.ValueMember = "Value";
			this.cbFilterSubject.SelectionChangeCommitted += new System.EventHandler(this.cbFilter_SelectionChangeCommitted);
			// 
			// panelMuseOnly
			// 
			this.panelMuseOnly.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelMuseOnly.BackColor = System.Drawing.Color.FromArgb(255, 225, 225, 225);
			this.panelMuseOnly.Controls.Add(this.linkLabelExShowHideFilters);
			this.panelMuseOnly.Controls.Add(this.lblHeaderText);
			this.panelMuseOnly.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelMuseOnly.Location = new System.Drawing.Point(0, 0);
			this.panelMuseOnly.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
			this.panelMuseOnly.Name = "panelMuseOnly";
			this.panelMuseOnly.Size = new System.Drawing.Size(726, 24);
			this.panelMuseOnly.TabIndex = 68;
			this.panelMuseOnly.Visible = false;
			// 
			// linkLabelExShowHideFilters
			// 
			this.linkLabelExShowHideFilters.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.linkLabelExShowHideFilters.AutoSize = true;
			this.linkLabelExShowHideFilters.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.linkLabelExShowHideFilters.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.linkLabelExShowHideFilters.LinkArea = new System.Windows.Forms.LinkArea(0, 13);
			this.linkLabelExShowHideFilters.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.linkLabelExShowHideFilters.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.linkLabelExShowHideFilters.Location = new System.Drawing.Point(652, 4);
			this.linkLabelExShowHideFilters.Name = "linkLabelExShowHideFilters";
			this.linkLabelExShowHideFilters.Size = new System.Drawing.Size(71, 18);
			this.linkLabelExShowHideFilters.TabIndex = 76;
			this.linkLabelExShowHideFilters.TabStop = true;
			this.linkLabelExShowHideFilters.Text = "Show filters";
			this.linkLabelExShowHideFilters.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkLabelExShowHideFilters.UseCompatibleTextRendering = true;
			this.linkLabelExShowHideFilters.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.linkLabelExShowHideFilters.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblExShowHideDocumentsOrCorpora_Click);
			// 
			// lblHeaderText
			// 
			this.lblHeaderText.BackColor = System.Drawing.Color.Transparent;
			this.lblHeaderText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblHeaderText.Location = new System.Drawing.Point(3, 4);
			this.lblHeaderText.Name = "lblHeaderText";
			this.lblHeaderText.Size = new System.Drawing.Size(300, 15);
			this.lblHeaderText.TabIndex = 72;
			// 
			// tlpContent
			// 
			this.tlpContent.ColumnCount = 1;
			this.tlpContent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpContent.Controls.Add(this.pnlFilter, 0, 1);
			this.tlpContent.Controls.Add(this.tlpDescpritionPropListStatus, 0, 4);
			this.tlpContent.Controls.Add(this.panelMuseOnly, 0, 0);
			this.tlpContent.Controls.Add(this.dataGridView1, 0, 2);
			this.tlpContent.Controls.Add(this.linkCommandControl1, 0, 5);
			this.tlpContent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpContent.Location = new System.Drawing.Point(0, 0);
			this.tlpContent.Name = "tlpContent";
			this.tlpContent.RowCount = 6;
			this.tlpContent.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpContent.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpContent.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpContent.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpContent.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this.tlpContent.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpContent.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tlpContent.Size = new System.Drawing.Size(726, 524);
			this.tlpContent.TabIndex = 42;
			// 
			// tlpDescpritionPropListStatus
			// 
			this.tlpDescpritionPropListStatus.ColumnCount = 2;
			this.tlpDescpritionPropListStatus.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpDescpritionPropListStatus.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpDescpritionPropListStatus.Controls.Add(this.rtbDescription, 0, 0);
			this.tlpDescpritionPropListStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpDescpritionPropListStatus.Location = new System.Drawing.Point(0, 492);
			this.tlpDescpritionPropListStatus.Margin = new System.Windows.Forms.Padding(0);
			this.tlpDescpritionPropListStatus.Name = "tlpDescpritionPropListStatus";
			this.tlpDescpritionPropListStatus.RowCount = 1;
			this.tlpDescpritionPropListStatus.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpDescpritionPropListStatus.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tlpDescpritionPropListStatus.Size = new System.Drawing.Size(726, 32);
			this.tlpDescpritionPropListStatus.TabIndex = 69;
			// 
			// rtbDescription
			// 
			this.rtbDescription.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rtbDescription.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.rtbDescription.Location = new System.Drawing.Point(0, 0);
			this.rtbDescription.Margin = new System.Windows.Forms.Padding(0);
			this.rtbDescription.Name = "rtbDescription";
			this.rtbDescription.ReadOnly = true;
			this.rtbDescription.Size = new System.Drawing.Size(726, 32);
			this.rtbDescription.TabIndex = 2;
			this.rtbDescription.Text = "";
			// 
			// datePickerViewLastUsed
			// 
			this.datePickerViewLastUsed.SetViewModel(this.datePickerViewModelLastUsed);
			// 
			// datePickerViewLastModified
			// 
			this.datePickerViewLastModified.SetViewModel(this.datePickerViewModelLastModified);
			// 
			// HeavyResourceControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tlpContent);
			this.Name = "HeavyResourceControl";
			this.Size = new System.Drawing.Size(726, 524);
			this.SizeChanged += new System.EventHandler(this.HeavyResourceControl_SizeChanged);
			this.VisibleChanged += new System.EventHandler(this.HeavyResourceControl_VisibleChanged);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
			this.pnlFilter.ResumeLayout(false);
			this.pnlFilter.PerformLayout();
			this.panelMuseOnly.ResumeLayout(false);
			this.tlpContent.ResumeLayout(false);
			this.tlpDescpritionPropListStatus.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
