using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common.DatePicker;

namespace RentaZo.ReferenceDocuments.GUI
{
	partial class CorpusManipulatorControl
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
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			this.dataGridView = new RentaZo.Controls.Grids.DataGridViewEx();
			this.pnlFilter = new System.Windows.Forms.TableLayoutPanel();
			this.lblFilterSource = new System.Windows.Forms.Label();
			this.txtNameDescFilter = new System.Windows.Forms.TextBox();
			this.lblFilterTarget = new System.Windows.Forms.Label();
			this.lblNameDescFilter = new System.Windows.Forms.Label();
			this.cbFilterDomain = new System.Windows.Forms.ComboBox();
			this.lblFilterDomain = new System.Windows.Forms.Label();
			this.cbFilterSubject = new System.Windows.Forms.ComboBox();
			this.lblFilterSubject = new System.Windows.Forms.Label();
			this.cbFilterProject = new System.Windows.Forms.ComboBox();
			this.lblFilterProject = new System.Windows.Forms.Label();
			this.cbFilterClient = new System.Windows.Forms.ComboBox();
			this.lblFilterClient = new System.Windows.Forms.Label();
			this.cbFilterTarget = new System.Windows.Forms.ComboBox();
			this.lblFilterSize = new System.Windows.Forms.Label();
			this.tbFilterEntriesMin = new System.Windows.Forms.TextBox();
			this.lblLine = new System.Windows.Forms.Label();
			this.lblFilterEntries = new System.Windows.Forms.Label();
			this.tbFilterEntriesMax = new System.Windows.Forms.TextBox();
			this.pnlFilterSize = new System.Windows.Forms.TableLayoutPanel();
			this.lblFilterLastModified = new System.Windows.Forms.Label();
			this.cbFilterLastModified = new System.Windows.Forms.ComboBox();
			this.lblFilterLastUsed = new System.Windows.Forms.Label();
			this.cbFilterLastUsed = new System.Windows.Forms.ComboBox();
			this.lblFilterUsedInProject = new System.Windows.Forms.Label();
			this.cbFilterUsedInProject = new System.Windows.Forms.ComboBox();
			this.datePickerViewLastUsed = new DatePickerView();
			this.datePickerViewModelLastUsed = new DatePickerViewModel();
			this.datePickerViewLastUsed.SetViewModel(this.datePickerViewModelLastUsed);
			this.datePickerViewLastModified = new DatePickerView();
			this.datePickerViewModelLastModified = new DatePickerViewModel();
			this.datePickerViewLastModified.SetViewModel(this.datePickerViewModelLastModified);
			this.cbFilterSource = new System.Windows.Forms.ComboBox();
			this.linkCommandControl = new LinkCommandControl(true);
			this.filterTimer = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
			this.pnlFilter.SuspendLayout();
			this.SuspendLayout();
			// 
			// dataGridView
			// 
			this.dataGridView.AllowHomeEndInFullRowSelect = false;
			this.dataGridView.AllowUserToAddRows = false;
			this.dataGridView.AllowUserToDeleteRows = false;
			this.dataGridView.AllowUserToResizeRows = false;
			this.dataGridView.BackgroundColor = System.Drawing.Color.White;
			this.dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridView.DefaultCellStyle = dataGridViewCellStyle2;
			this.dataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridView.GridColor = System.Drawing.Color.Lavender;
			this.dataGridView.Location = new System.Drawing.Point(0, 100);
			this.dataGridView.Name = "dataGridView";
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
			this.dataGridView.RowHeadersVisible = false;
			this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView.Size = new System.Drawing.Size(766, 445);
			this.dataGridView.TabIndex = 55;
			this.dataGridView.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_ColumnHeaderMouseClick);
			this.dataGridView.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.dataGridView1_RowPrePaint);
			this.dataGridView.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
			// 
			// pnlFilter
			// 
			this.pnlFilter.ColumnCount = 4;
			this.pnlFilter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.pnlFilter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.pnlFilter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.pnlFilter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.pnlFilter.Controls.Add(this.lblFilterSource, 0, 0);
			this.pnlFilter.Controls.Add(this.cbFilterSource, 0, 1);
			this.pnlFilter.Controls.Add(this.lblFilterTarget, 0, 2);
			this.pnlFilter.Controls.Add(this.cbFilterTarget, 0, 3);
			this.pnlFilter.Controls.Add(this.lblFilterProject, 1, 0);
			this.pnlFilter.Controls.Add(this.cbFilterProject, 1, 1);
			this.pnlFilter.Controls.Add(this.lblFilterClient, 1, 2);
			this.pnlFilter.Controls.Add(this.cbFilterClient, 1, 3);
			this.pnlFilter.Controls.Add(this.lblFilterSubject, 2, 0);
			this.pnlFilter.Controls.Add(this.cbFilterSubject, 2, 1);
			this.pnlFilter.Controls.Add(this.lblFilterDomain, 2, 2);
			this.pnlFilter.Controls.Add(this.cbFilterDomain, 2, 3);
			this.pnlFilter.Controls.Add(this.lblNameDescFilter, 0, 4);
			this.pnlFilter.Controls.Add(this.txtNameDescFilter, 0, 5);
			this.pnlFilter.Controls.Add(this.lblFilterSize, 2, 4);
			this.pnlFilterSize.Dock = DockStyle.Fill;
			this.pnlFilterSize.Margin = new Padding(7, 0, 7, 0);
			this.pnlFilterSize.Name = "pnlSize";
			this.pnlFilterSize.RowCount = 1;
			this.pnlFilterSize.ColumnCount = 4;
			this.pnlFilterSize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
			this.pnlFilterSize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this.pnlFilterSize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
			this.pnlFilterSize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
			this.pnlFilterSize.Controls.Add(this.tbFilterEntriesMin, 0, 0);
			this.pnlFilterSize.Controls.Add(this.lblLine, 1, 0);
			this.pnlFilterSize.Controls.Add(this.tbFilterEntriesMax, 2, 0);
			this.pnlFilterSize.Controls.Add(this.lblFilterEntries, 3, 0);
			this.pnlFilter.Controls.Add(this.pnlFilterSize, 2, 5);
			this.pnlFilter.Controls.Add(this.lblFilterLastModified, 3, 0);
			this.pnlFilter.Controls.Add(this.cbFilterLastModified, 3, 1);
			this.pnlFilter.Controls.Add(this.lblFilterLastUsed, 3, 2);
			this.pnlFilter.Controls.Add(this.cbFilterLastUsed, 3, 3);
			this.pnlFilter.Controls.Add(this.lblFilterUsedInProject, 3, 4);
			this.pnlFilter.Controls.Add(this.cbFilterUsedInProject, 3, 5);
			this.pnlFilter.Dock = DockStyle.Top;
			this.pnlFilter.Location = new Point(0, 0);
			this.pnlFilter.Margin = new Padding(0, 0, 3, 3);
			this.pnlFilter.Name = "pnlFilter";
			this.pnlFilter.RowCount = 6;
			this.pnlFilter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6F));
			this.pnlFilter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15F));
			this.pnlFilter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6F));
			this.pnlFilter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15F));
			this.pnlFilter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6F));
			this.pnlFilter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15F));
			this.pnlFilter.Size = new Size(766, 140);
			this.pnlFilter.TabIndex = 65;
			this.pnlFilter.Visible = false;
			// 
			// lblFilterSource
			// 
			this.lblFilterSource.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblFilterSource.Location = new System.Drawing.Point(363, 0);
			this.lblFilterSource.Name = "lblFilterSource";
			this.lblFilterSource.TabIndex = 39;
			this.lblFilterSource.Size = new System.Drawing.Size(174, 26);
			this.lblFilterSource.Margin = new Padding(0, 0, 7, 0);
			this.lblFilterSource.Text = "Language &1";
			this.lblFilterSource.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

			// 
			// txtNameDescFilter
			// 
			this.pnlFilter.SetColumnSpan(this.txtNameDescFilter, 2);
			this.txtNameDescFilter.Dock = DockStyle.Fill;
			this.txtNameDescFilter.Location = new System.Drawing.Point(363, 81);
			this.txtNameDescFilter.Name = "txtNameDescFilter";
			this.txtNameDescFilter.Size = new System.Drawing.Size(357, 20);
			this.txtNameDescFilter.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
			this.txtNameDescFilter.TabIndex = 55;
			this.txtNameDescFilter.TextChanged += new System.EventHandler(this.txtNameDescFilter_TextChanged);
			// 
			// lblFilterTarget
			// 
			this.lblFilterTarget.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblFilterTarget.Location = new System.Drawing.Point(363, 26);
			this.lblFilterTarget.Name = "lblFilterTarget";
			this.lblFilterTarget.TabIndex = 42;
			this.lblFilterTarget.Size = new System.Drawing.Size(174, 26);
			this.lblFilterTarget.Margin = new Padding(0, 0, 7, 0);
			this.lblFilterTarget.Text = "Language &2";
			this.lblFilterTarget.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblNameDescFilter
			// 
			this.pnlFilter.SetColumnSpan(this.lblNameDescFilter, 2);
			this.lblNameDescFilter.Location = new System.Drawing.Point(363, 52);
			this.lblNameDescFilter.Name = "lblNameDescFilter";
			this.lblNameDescFilter.Size = new System.Drawing.Size(357, 26);
			this.lblNameDescFilter.Margin = new Padding(0, 0, 7, 0);
			this.lblNameDescFilter.TabIndex = 54;
			this.lblNameDescFilter.Text = "Search for &name or description";
			this.lblNameDescFilter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbFilterDomain
			// 
			this.cbFilterDomain.DisplayMember = "Name";
			this.cbFilterDomain.Dock = DockStyle.Fill;
			this.cbFilterDomain.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbFilterDomain.FormattingEnabled = true;
			this.cbFilterDomain.Location = new System.Drawing.Point(183, 55);
			this.cbFilterDomain.Name = "cbFilterDomain";
			this.cbFilterDomain.TabIndex = 53;
			this.cbFilterDomain.Size = new System.Drawing.Size(174, 21);
			this.cbFilterDomain.Margin = new Padding(10, 3, 10, 3);
			this.cbFilterDomain.ValueMember = "Value";
			this.cbFilterDomain.SelectionChangeCommitted += new System.EventHandler(this.cbFilter_SelectionChangeCommitted);
			// 
			// lblFilterDomain
			// 
			this.lblFilterDomain.TabIndex = 52;
			this.lblFilterDomain.Dock = DockStyle.Fill;
			this.lblFilterDomain.Location = new System.Drawing.Point(0, 52);
			this.lblFilterDomain.Margin = new Padding(7, 0, 7, 0);
			this.lblFilterDomain.Name = "lblFilterDomain";
			this.lblFilterDomain.Size = new System.Drawing.Size(177, 26);
			this.lblFilterDomain.Text = "&Domain";
			this.lblFilterDomain.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbFilterSubject
			// 
			this.cbFilterSubject.DisplayMember = "Name";
			this.cbFilterSubject.Dock = DockStyle.Fill;
			this.cbFilterSubject.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbFilterSubject.FormattingEnabled = true;
			this.cbFilterSubject.Location = new System.Drawing.Point(183, 81);
			this.cbFilterSubject.Name = "cbFilterSubject";
			this.cbFilterSubject.TabIndex = 51;
			this.cbFilterSubject.Size = new System.Drawing.Size(174, 21);
			this.cbFilterSubject.Margin = new Padding(10, 3, 10, 3);
			this.cbFilterSubject.ValueMember = "Value";
			this.cbFilterSubject.SelectionChangeCommitted += new System.EventHandler(this.cbFilter_SelectionChangeCommitted);
			// 
			// lblFilterSubject
			// 
			this.lblFilterSubject.TabIndex = 50;
			this.lblFilterSubject.Dock = DockStyle.Fill;
			this.lblFilterSubject.Location = new System.Drawing.Point(0, 78);
			this.lblFilterSubject.Margin = new Padding(7, 0, 7, 0);
			this.lblFilterSubject.Name = "lblFilterSubject";
			this.lblFilterSubject.Size = new System.Drawing.Size(177, 26);
			this.lblFilterSubject.Text = "S&ubject";
			this.lblFilterSubject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbFilterProject
			// 
			this.cbFilterProject.DisplayMember = "Name";
			this.cbFilterProject.Dock = DockStyle.Fill;
			this.cbFilterProject.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbFilterProject.FormattingEnabled = true;
			this.cbFilterProject.Location = new System.Drawing.Point(183, 3);
			this.cbFilterProject.Name = "cbFilterProject";
			this.cbFilterProject.TabIndex = 49;
			this.cbFilterProject.Size = new System.Drawing.Size(174, 21);
			this.cbFilterProject.Margin = new Padding(10, 3, 10, 3);
			this.cbFilterProject.ValueMember = "Value";
			this.cbFilterProject.SelectionChangeCommitted += new System.EventHandler(this.cbFilter_SelectionChangeCommitted);
			// 
			// lblFilterProject
			// 
			this.lblFilterProject.TabIndex = 48;
			this.lblFilterProject.Dock = DockStyle.Fill;
			this.lblFilterProject.Location = new System.Drawing.Point(0, 0);
			this.lblFilterProject.Margin = new Padding(7, 0, 0, 0);
			this.lblFilterProject.Name = "lblFilterProject";
			this.lblFilterProject.Size = new System.Drawing.Size(177, 26);
			this.lblFilterProject.Text = "&Project";
			this.lblFilterProject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbFilterClient
			// 
			this.cbFilterClient.DisplayMember = "Name";
			this.cbFilterClient.Dock = DockStyle.Fill;
			this.cbFilterClient.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbFilterClient.FormattingEnabled = true;
			this.cbFilterClient.Location = new System.Drawing.Point(183, 29);
			this.cbFilterClient.Name = "cbFilterClient";
			this.cbFilterClient.TabIndex = 47;
			this.cbFilterClient.Size = new System.Drawing.Size(174, 21);
			this.cbFilterClient.Margin = new Padding(10, 3, 10, 3);
			this.cbFilterClient.ValueMember = "Value";
			this.cbFilterClient.SelectionChangeCommitted += new System.EventHandler(this.cbFilter_SelectionChangeCommitted);
			// 
			// lblFilterClient
			// 
			this.lblFilterClient.Dock = DockStyle.Fill;
			this.lblFilterClient.Location = new System.Drawing.Point(0, 26);
			this.lblFilterClient.Margin = new Padding(7, 0, 7, 0);
			this.lblFilterClient.Name = "lblFilterClient";
			this.lblFilterClient.TabIndex = 46;
			this.lblFilterClient.Size = new System.Drawing.Size(177, 26);
			this.lblFilterClient.Text = "C&lient";
			this.lblFilterClient.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbFilterTarget
			// 
			this.cbFilterTarget.DisplayMember = "Name";
			this.cbFilterTarget.Dock = DockStyle.Fill;
			this.cbFilterTarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbFilterTarget.FormattingEnabled = true;
			this.cbFilterTarget.Location = new System.Drawing.Point(543, 29);
			this.cbFilterTarget.Name = "cbFilterTarget";
			this.cbFilterTarget.Size = new System.Drawing.Size(177, 21);
			this.cbFilterTarget.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
			this.cbFilterTarget.Sorted = true;
			this.cbFilterTarget.TabIndex = 45;
			this.cbFilterTarget.ValueMember = "Value";
			this.cbFilterTarget.SelectionChangeCommitted += new System.EventHandler(this.cbFilter_SelectionChangeCommitted);
			// 
			// cbFilterSource
			// 
			this.cbFilterSource.DisplayMember = "Name";
			this.cbFilterSource.Dock = DockStyle.Fill;
			this.cbFilterSource.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbFilterSource.FormattingEnabled = true;
			this.cbFilterSource.Location = new System.Drawing.Point(543, 3);
			this.cbFilterSource.Name = "cbFilterSource";
			this.cbFilterSource.Size = new System.Drawing.Size(177, 21);
			this.cbFilterSource.Margin = new Padding(3, 3, 10, 3);
			this.cbFilterSource.Sorted = true;
			this.cbFilterSource.TabIndex = 43;
			this.cbFilterSource.ValueMember = "Value";
			this.cbFilterSource.SelectionChangeCommitted += new System.EventHandler(this.cbFilter_SelectionChangeCommitted);
			// 
			// linkCommandControl
			// 
			this.linkCommandControl.Dock = DockStyle.Fill;
			this.linkCommandControl.CommandHandler = this;
			this.linkCommandControl.Dock = DockStyle.Bottom;
			this.linkCommandControl.Location = new System.Drawing.Point(0, 545);
			this.linkCommandControl.Name = "linkCommandControl";
			this.linkCommandControl.Size = new System.Drawing.Size(766, 0);
			this.linkCommandControl.TabIndex = 60;
			// 
			// filterTimer
			// 
			this.filterTimer.Interval = 750;
			this.filterTimer.Tick += new System.EventHandler(this.filterTimer_Tick);
			// 
			// CorpusManipulatorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.dataGridView);
			this.Controls.Add(this.linkCommandControl);
			this.Controls.Add(this.pnlFilter);
			this.Name = "CorpusManipulatorControl";
			this.Size = new System.Drawing.Size(766, 545);
			this.VisibleChanged += OnVisibleChanged;
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
			this.pnlFilter.ResumeLayout(false);
			this.pnlFilter.PerformLayout();
			this.ResumeLayout(false);
			// 
			// lblFilterSize
			// 
			this.lblFilterSize.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblFilterSize.Location = new System.Drawing.Point(0, 0);
			this.lblFilterSize.Name = "lblSize";
			this.lblFilterSize.Size = new System.Drawing.Size(174, 26);
			this.lblFilterSize.Margin = new System.Windows.Forms.Padding(7, 0, 7, 0);
			this.lblFilterSize.TabIndex = 88;
			this.lblFilterSize.Text = "S&ize";
			this.lblFilterSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblLine
			// 
			this.lblLine.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblLine.Location = new System.Drawing.Point(0, 0);
			this.lblLine.Name = "lblLine";
			this.lblLine.Size = new System.Drawing.Size(21, 26);
			this.lblLine.Margin = new System.Windows.Forms.Padding(0, 0, 0, 10);
			this.lblLine.TabIndex = 88;
			this.lblLine.Text = "-";
			this.lblLine.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblFilterEntries
			// 
			this.lblFilterEntries.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblFilterEntries.Location = new System.Drawing.Point(0, 0);
			this.lblFilterEntries.Name = "lblSize";
			this.lblFilterEntries.Size = new System.Drawing.Size(174, 26);
			this.lblFilterEntries.Margin = new System.Windows.Forms.Padding(0, 0, 0, 10);
			this.lblFilterEntries.TabIndex = 88;
			this.lblFilterEntries.Text = "entries";
			this.lblFilterEntries.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbFilterEntriesMin
			// 
			this.tbFilterEntriesMin.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbFilterEntriesMin.Location = new System.Drawing.Point(0, 0);
			this.tbFilterEntriesMin.Name = "tbSize";
			this.tbFilterEntriesMin.Size = new System.Drawing.Size(50, 20);
			this.tbFilterEntriesMin.Margin = new System.Windows.Forms.Padding(3, 3, 5, 3);
			this.tbFilterEntriesMin.TabIndex = 88;
			this.tbFilterEntriesMin.TextChanged += new System.EventHandler(this.txtNameDescFilter_TextChanged);
			// 
			// tbFilterEntriesMax
			// 
			this.tbFilterEntriesMax.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbFilterEntriesMax.Location = new System.Drawing.Point(0, 0);
			this.tbFilterEntriesMax.Name = "tbEntries";
			this.tbFilterEntriesMax.Size = new System.Drawing.Size(50, 20);
			this.tbFilterEntriesMax.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
			this.tbFilterEntriesMax.TabIndex = 88;
			this.tbFilterEntriesMax.TextChanged += new System.EventHandler(this.txtNameDescFilter_TextChanged);
			// 
			// lblFilterLastModified
			// 
			this.lblFilterLastModified.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblFilterLastModified.Location = new System.Drawing.Point(0, 0);
			this.lblFilterLastModified.Margin = new System.Windows.Forms.Padding(7, 0, 0, 0);
			this.lblFilterLastModified.Name = "lblDateLastModified";
			this.lblFilterLastModified.Size = new System.Drawing.Size(177, 26);
			this.lblFilterLastModified.TabIndex = 34;
			this.lblFilterLastModified.Text = "Last &modified";
			this.lblFilterLastModified.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbFilterLastModified
			// 
			this.cbFilterLastModified.DisplayMember = "Name";
			this.cbFilterLastModified.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbFilterLastModified.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbFilterLastModified.FormattingEnabled = true;
			this.cbFilterLastModified.Location = new System.Drawing.Point(183, 29);
			this.cbFilterLastModified.Name = "cbDateLastModified";
			this.cbFilterLastModified.Size = new System.Drawing.Size(174, 21);
			this.cbFilterLastModified.Margin = new System.Windows.Forms.Padding(10, 3, 0, 3);
			this.cbFilterLastModified.TabIndex = 33;
			this.cbFilterLastModified.ValueMember = "Value";
			this.cbFilterLastModified.SelectionChangeCommitted += new System.EventHandler(this.cbDateLastModifiedUsed_SelectionChangeCommitted);
			// 
			// lblFilterLastUsed
			// 
			this.lblFilterLastUsed.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblFilterLastUsed.Location = new System.Drawing.Point(0, 0);
			this.lblFilterLastUsed.Margin = new System.Windows.Forms.Padding(7, 0, 0, 0);
			this.lblFilterLastUsed.Name = "lblDateLastUsed";
			this.lblFilterLastUsed.Size = new System.Drawing.Size(177, 26);
			this.lblFilterLastUsed.TabIndex = 34;
			this.lblFilterLastUsed.Text = "Last &used";
			this.lblFilterLastUsed.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbFilterLastUsed
			// 
			this.cbFilterLastUsed.DisplayMember = "Name";
			this.cbFilterLastUsed.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbFilterLastUsed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbFilterLastUsed.FormattingEnabled = true;
			this.cbFilterLastUsed.Location = new System.Drawing.Point(183, 29);
			this.cbFilterLastUsed.Name = "cbDateLastUsed";
			this.cbFilterLastUsed.Size = new System.Drawing.Size(174, 21);
			this.cbFilterLastUsed.Margin = new System.Windows.Forms.Padding(10, 3, 0, 3);
			this.cbFilterLastUsed.TabIndex = 33;
			this.cbFilterLastUsed.ValueMember = "Value";
			this.cbFilterLastUsed.SelectionChangeCommitted += new System.EventHandler(this.cbDateLastModifiedUsed_SelectionChangeCommitted);
			// 
			// lblFilterUsedInProject
			// 
			this.lblFilterUsedInProject.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblFilterUsedInProject.Location = new System.Drawing.Point(0, 0);
			this.lblFilterUsedInProject.Margin = new System.Windows.Forms.Padding(7, 0, 0, 0);
			this.lblFilterUsedInProject.Name = "lblFilterUsedInProject";
			this.lblFilterUsedInProject.Size = new System.Drawing.Size(177, 26);
			this.lblFilterUsedInProject.TabIndex = 34;
			this.lblFilterUsedInProject.Text = "Used in p&rojects";
			this.lblFilterUsedInProject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbFilterUsedInProject
			// 
			this.cbFilterUsedInProject.DisplayMember = "Name";
			this.cbFilterUsedInProject.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbFilterUsedInProject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbFilterUsedInProject.FormattingEnabled = true;
			this.cbFilterUsedInProject.Location = new System.Drawing.Point(183, 29);
			this.cbFilterUsedInProject.Name = "cbUsedIn";
			this.cbFilterUsedInProject.Size = new System.Drawing.Size(174, 21);
			this.cbFilterUsedInProject.Margin = new System.Windows.Forms.Padding(10, 3, 0, 3);
			this.cbFilterUsedInProject.TabIndex = 33;
			this.cbFilterUsedInProject.ValueMember = "Value";
			this.cbFilterUsedInProject.SelectionChangeCommitted += new System.EventHandler(this.cbFilter_SelectionChangeCommitted);
		}

		private RentaZo.Controls.Grids.DataGridViewEx dataGridView;
		private LinkCommandControl linkCommandControl;
		private TableLayoutPanel pnlFilter;
		private Label lblFilterSource;
		private Label lblFilterTarget;
		private TextBox txtNameDescFilter;
		private Label lblNameDescFilter;
		private ComboBox cbFilterDomain;
		private Label lblFilterDomain;
		private ComboBox cbFilterSubject;
		private Label lblFilterSubject;
		private ComboBox cbFilterProject;
		private Label lblFilterProject;
		private ComboBox cbFilterClient;
		private Label lblFilterClient;
		protected ComboBox cbFilterTarget;
		protected ComboBox cbFilterSource;
		private Label lblFilterSize;
		private TextBox tbFilterEntriesMin;
		private Label lblLine;
		private Label lblFilterEntries;
		private TextBox tbFilterEntriesMax;
		private TableLayoutPanel pnlFilterSize;
		private Label lblFilterLastModified;
		protected ComboBox cbFilterLastModified;
		private Label lblFilterLastUsed;
		protected ComboBox cbFilterLastUsed;
		private Label lblFilterUsedInProject;
		protected ComboBox cbFilterUsedInProject;
		private DatePickerView datePickerViewLastUsed;
		private DatePickerViewModel datePickerViewModelLastUsed;
		private DatePickerView datePickerViewLastModified;
		private DatePickerViewModel datePickerViewModelLastModified;
		private Timer filterTimer;

		#endregion
	}
}
