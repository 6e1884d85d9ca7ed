/*
 * A user control that lists the reports holding data for one document and shows the selected
 * report as an HTML page. Callers set ProjectDocument and DocumentInfo before assigning Reports,
 * because building each row reads DocumentInfo and displaying a report reads both. Reports are
 * wrapped in view models inside a sortable list, which a BindingSource feeds to the grid.
 * Selecting a single row builds the matching per-document page and enables the export link, which
 * passes the current row's report to the project's report controller. OnLoad arranges the child
 * controls at runtime, and ScaleControl keeps the grid's row and header heights in step with
 * scaling.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

using RentaZo.Project.POVReports;
using RentaZo.CoreStructures;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.Common.Data;

using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;

#endregion

namespace RentaZo.Project.Dialogs.Reports
{
	#region Control

	[System.ComponentModel.DesignerCategory("UserControl")]
	public class DocumentReportsControl : System.Windows.Forms.UserControl
	{
		#region Fields

		/// <summary>
		/// Grid row and column-header height at the design scale; ScaleControl multiplies it by the
		/// vertical scale factor.
		/// </summary>
		private const float dgwReportsRowHeight = 20f;

		private System.Windows.Forms.BindingSource bindingSource = new BindingSource();

		/// <summary>
		/// Holds the rows; the grid reads them through bindingSource, and the constructor wires the
		/// two together.
		/// </summary>
		private SortableBindingList<ReportInfoViewModel> sortableBindingList = new SortableBindingList<ReportInfoViewModel>();

		private ProjectDocumentBase projectDocument;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public ProjectDocumentBase ProjectDocument
		{
			get => projectDocument;
			set
			{
				projectDocument = value;
				// Column 0 is the Pinned image column, given the column order in
				// InitializeComponent. It is shown only while a document is assigned.
				dgwReports.Columns[0].Visible = value != null;
			}
		}
		/// <summary>
		/// Must be set before Reports is assigned, since each row reads its AnalyzedSize for the
		/// pinned state; displayReport also uses its TargetLangCode and DocumentGuid.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public DocumentInfo DocumentInfo { get; set; }



		#endregion

		#region Construction

		public DocumentReportsControl()
		{
			InitializeComponent();

			// Columns are declared with DataPropertyName in InitializeComponent, so automatic
			// generation is turned off to keep the grid from adding more columns.
			dgwReports.AutoGenerateColumns = false;
			dgwReports.DataSource = bindingSource;
			bindingSource.DataSource = sortableBindingList;
			// Column 1 is Created, so the rows start with the newest first.
			dgwReports.Sort(dgwReports.Columns[1], ListSortDirection.Descending);
			// Export stays disabled until exactly one row is selected; see
			// dgwReports_SelectionChanged.
			lnkExportReport.Enabled = false;

			// In the designer, localization is skipped so the design-time texts stay.
			if (DesignHelper.IsDesigning()) return;
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified)
		{
			base.ScaleControl(factor, specified);
			// At 150% scaling factor.Height is 1.5, so 20 * 1.5 = 30 pixels for both headers and
			// rows. The int cast drops any fraction.
			float height = DocumentReportsControl.dgwReportsRowHeight * factor.Height;
			dgwReports.ColumnHeadersHeight = (int)height;
			dgwReports.RowTemplate.Height = (int)height;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Moves controls from their designer positions, which start at x = 32, to flush left
			// and the full width of the control.
			lblHeaderTop.Location = new System.Drawing.Point(0, 0);
			lblHeaderTop.Size = new System.Drawing.Size(Width, lblHeaderTop.Height);
			dgwReports.Left = 0;
			dgwReports.Width = Width;

			lnkExportReport.Width = lnkExportReport.PreferredWidth;
			lnkExportReport.Left = Width - lnkExportReport.Width;

			lblHeaderBottom.Location = new System.Drawing.Point(0, lnkExportReport.Bottom + 4);
			lblHeaderBottom.Width = Width;

			// Repeats the gap between the top header and the grid below the bottom header. With
			// designer values this is 24 - 22 = 2 pixels.
			htmlPanel.Location = new System.Drawing.Point(0, lblHeaderBottom.Bottom + (dgwReports.Top - lblHeaderTop.Bottom));
			htmlPanel.Size = new System.Drawing.Size(Width, Height - htmlPanel.Top);

			// Anchors are set only after positioning, so later resizes stretch the controls from
			// these places. Only htmlPanel is anchored to the bottom, so it takes up any extra
			// height.
			lblHeaderTop.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			dgwReports.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			lnkExportReport.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			lblHeaderBottom.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			htmlPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		}
		#endregion

		/// <summary>
		/// Write-only: each assignment replaces all rows. A null value throws in the foreach.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public IEnumerable<ReportInfo> Reports
		{
			set
			{
				// Binding is suspended while the list is rebuilt so the grid does not react to
				// each single change. FuzzySearch reports are skipped and never become rows.
				this.bindingSource.SuspendBinding();
				this.sortableBindingList.Clear();
				foreach (ReportInfo reportInfo in value)
				{
					if (reportInfo.ReportType != ReportType.FuzzySearch)
						this.sortableBindingList.Add(new ReportInfoViewModel(this.DocumentInfo, reportInfo));
				}
				this.sortableBindingList.Refresh();
				this.bindingSource.ResumeBinding();
			}
		}
		
		private void dgwReports_SelectionChanged(object sender, EventArgs e)
		{
			// MultiSelect is false, so the count is 0 or 1; zero, as after clearing the list,
			// disables export.
			if (this.dgwReports.SelectedRows.Count == 1)
			{
				displayReport((this.bindingSource.Current as ReportInfoViewModel).ReportInfo);
				this.lnkExportReport.Enabled = true;
			}
			else
				this.lnkExportReport.Enabled = false;
		}

		/// <summary>
		/// Fetches the full report from the controller and takes the part for the document's target
		/// language. Most cases then pick this document's entry by GUID and build a type-specific
		/// HTML page from it.
		/// </summary>
		private void displayReport(ReportInfo reportInfo)
		{
			RentaZo.Project.POVReports.Report report = this.ProjectDocument.ReportController.GetReport(reportInfo);
			object reportForLang = report.ReportsByLang[DocumentInfo.TargetLangCode];
			switch (reportInfo.ReportType)
			{
				case ReportType.Progress:
					ProgressReportItem progressRepForDocument = (reportForLang as ProgressReport).ByDocument.Find((ProgressReportItem rep) => { return rep.DocumentInfo.DocumentGuid == this.DocumentInfo.DocumentGuid; });
					this.htmlPanel.HtmlPage = new ProgressReportForDocumentPage(this.ParentForm, reportInfo, report.Settings, progressRepForDocument, this.ProjectDocument.SourceLangCode);
					break;
				case ReportType.Analysis:
					AnalysisReportItem analysisRepForDocument = (reportForLang as AnalysisReport).ByDocument.Find((AnalysisReportItem rep) => { return rep.DocumentInfo.DocumentGuid == this.DocumentInfo.DocumentGuid; });
					this.htmlPanel.HtmlPage = new AnalysisReportForDocumentPage(this.ParentForm, reportInfo, ((AnalysisReports)report).Settings, analysisRepForDocument, this.ProjectDocument.SourceLangCode, this.ProjectDocument.ProjectWeightConfig);
					break;
				case ReportType.PostTransAnalysis:
					PostTransAnalysisReportForDocument ptaRepForDocument = (reportForLang as PostTransAnalysisReport).ByDocument.Find((PostTransAnalysisReportForDocument rep) => { return rep.DocumentGuid == this.DocumentInfo.DocumentGuid; });
					this.htmlPanel.HtmlPage = new PostTranReportForDocumentPage(this.ParentForm, reportInfo, report.Settings, ptaRepForDocument, this.ProjectDocument.SourceLangCode);
					break;
				case ReportType.EditDistance:
				// Stored edit distance reports carry their measurement's type (EditDistanceReports).
				case ReportType.LevenshteinEditDistance:
				case ReportType.FuzzyEditDistance:
					// Edit distance reports get the whole per-language report and filter by the document
					// GUID themselves.
					this.htmlPanel.HtmlPage = new EditDistanceReportForDocumentPage(this.ParentForm, reportInfo, ((EditDistanceReports)report).Settings, (POVReports.EditDistanceReport)reportForLang, DocumentInfo.DocumentGuid);
					break;
				case ReportType.EditingTime:
					EditingTimeFileResult editingTimeRepForDocument = (reportForLang as EditingTimeReport).ByDocument.Find((EditingTimeFileResult rep) => { return rep.DocumentInfo.DocumentGuid == this.DocumentInfo.DocumentGuid; });
					this.htmlPanel.HtmlPage = new EditingTimeReportForDocumentPage(this.ParentForm, reportInfo, ((EditingTimeReports)report).Settings, editingTimeRepForDocument, this.ProjectDocument.SourceLangCode);
					break;
				// These types get an empty page. FuzzySearch cannot be reached from the grid,
				// since Reports filters it out.
				case ReportType.FuzzySearch:
				case ReportType.Crossfiles:
					this.htmlPanel.HtmlPage = new HtmlPageBase();
					break;
				// Any report type without a case throws, so a new ReportType needs a case here.
				default:
					throw new System.NotImplementedException("Unknown report type.");
			}
		}

		private void lnkExportReport_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Uses the current row; the link is enabled only while one row is selected.
			var reportInfo = (this.bindingSource.Current as ReportInfoViewModel).ReportInfo;
			this.ProjectDocument.ReportController.ExportReportDocument(reportInfo, this.ProjectDocument, this.DocumentInfo);
		}

		private void dgwReports_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			// Created values are shown in local time; only the displayed value changes, not the
			// bound item.
			if (e.Value is DateTime time)
			{
				e.Value = time.ToLocalTime();
			}
		}

		private void dgwReports_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
		{
			// Tooltips apply only to data rows of the Pinned column; RowIndex -1 is the header
			// row.
			if (e.ColumnIndex != 0 || e.RowIndex < 0)
			{
				return;
			}

			var viewModel = this.dgwReports.Rows[e.RowIndex].DataBoundItem as ReportInfoViewModel;
			if (viewModel.IsPinned)
			{
				e.ToolTipText = RentaZoResourceManager.Instance.GetString("DocumentReportsControl.Pinned.CellTooltipText");
			}
		}

		#region Designer code
		/// <summary>
		/// Read-only row wrapper; its property names match the columns' DataPropertyName values.
		/// </summary>
		private class ReportInfoViewModel
		{
			private readonly ReportInfo reportInfo;
			private readonly bool isPinned;

			public ReportInfoViewModel(DocumentInfo docInfo, ReportInfo reportInfo)
			{
				this.reportInfo = reportInfo;
				// Pinned only when the document's analysis vectors are pinned and point to this
				// report's ID. It is computed once, so a change in pin state shows only after
				// Reports is assigned again.
				this.isPinned = docInfo.AnalyzedSize.AnalysisVectors.IsPinned && docInfo.AnalyzedSize.AnalysisVectors.ReportID == reportInfo.ID;
			}

			public System.Drawing.Image Pinned
			{
				get
				{
					// Unpinned rows get the empty image rather than no image.
					return isPinned ? ImageProviderProxy.GetImage(ImageName.PinIn) : ImageProviderProxy.GetImage(ImageName.EmptyImage16);
				}
			}

			public DateTime Created
			{
				get
				{
					return this.reportInfo.Created;
				}
			}

			public string CreatedBy
			{
				get
				{
					return this.reportInfo.CreatedBy;
				}
			}

			public string ReportTypeString
			{
				get
				{
					return this.reportInfo.ReportTypeString;
				}
			}

			public string Note
			{
				get
				{
					return this.reportInfo.Note;
				}
			}

			public ReportInfo ReportInfo
			{
				get
				{
					return this.reportInfo;
				}
			}

			public bool IsPinned
			{
				get
				{
					return this.isPinned;
				}
			}
		}

		/// <summary>
		/// Disposes the designer's component container along with the control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The column order set here fixes the indices used elsewhere: 0 is Pinned, 1 is Created.
		/// OnLoad later replaces the positions and widths given here.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			this.dgwReports = new System.Windows.Forms.DataGridView();
			this.dgwReportsColumnCreated = new RentaZo.Controls.DateTimeColumn();
			this.dgwReportsColumnCreatedBy = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dgwReportsColumnReportType = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dgwReportsColumnNote = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.htmlPanel = new RentaZo.Controls.HtmlPanel();
			this.lnkExportReport = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.lblHeaderTop = new System.Windows.Forms.Label();
			this.lblHeaderBottom = new System.Windows.Forms.Label();
			this.Pinned = new System.Windows.Forms.DataGridViewImageColumn();
			((System.ComponentModel.ISupportInitialize)(this.dgwReports)).BeginInit();
			this.SuspendLayout();
			// 
			// dgwReports
			// 
			this.dgwReports.AllowUserToAddRows = false;
			this.dgwReports.AllowUserToDeleteRows = false;
			this.dgwReports.AllowUserToResizeRows = false;
			dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(255)))));
			this.dgwReports.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			this.dgwReports.BackgroundColor = System.Drawing.Color.White;
			this.dgwReports.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dgwReports.ColumnHeadersHeight = 20;
			this.dgwReports.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.dgwReports.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Pinned,
            this.dgwReportsColumnCreated,
            this.dgwReportsColumnCreatedBy,
            this.dgwReportsColumnReportType,
            this.dgwReportsColumnNote});
			this.dgwReports.GridColor = System.Drawing.Color.Lavender;
			this.dgwReports.Location = new System.Drawing.Point(32, 24);
			this.dgwReports.MultiSelect = false;
			this.dgwReports.Name = "dgwReports";
			this.dgwReports.ReadOnly = true;
			this.dgwReports.RowHeadersVisible = false;
			dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(255)))));
			this.dgwReports.RowsDefaultCellStyle = dataGridViewCellStyle2;
			this.dgwReports.RowTemplate.Height = 20;
			this.dgwReports.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.dgwReports.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgwReports.Size = new System.Drawing.Size(620, 173);
			this.dgwReports.TabIndex = 1;
			this.dgwReports.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgwReports_CellFormatting);
			this.dgwReports.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(this.dgwReports_CellToolTipTextNeeded);
			this.dgwReports.SelectionChanged += new System.EventHandler(this.dgwReports_SelectionChanged);
			// 
			// dgwReportsColumnCreated
			// 
			this.dgwReportsColumnCreated.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.dgwReportsColumnCreated.DataPropertyName = "Created";
			this.dgwReportsColumnCreated.HeaderText = "Created";
			this.dgwReportsColumnCreated.Name = "dgwReportsColumnCreated";
			this.dgwReportsColumnCreated.ReadOnly = true;
			this.dgwReportsColumnCreated.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.dgwReportsColumnCreated.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.dgwReportsColumnCreated.Width = 69;
			// 
			// dgwReportsColumnCreatedBy
			// 
			this.dgwReportsColumnCreatedBy.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.dgwReportsColumnCreatedBy.DataPropertyName = "CreatedBy";
			this.dgwReportsColumnCreatedBy.HeaderText = "Created by";
			this.dgwReportsColumnCreatedBy.Name = "dgwReportsColumnCreatedBy";
			this.dgwReportsColumnCreatedBy.ReadOnly = true;
			this.dgwReportsColumnCreatedBy.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.dgwReportsColumnCreatedBy.Width = 83;
			// 
			// dgwReportsColumnReportType
			// 
			this.dgwReportsColumnReportType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.dgwReportsColumnReportType.DataPropertyName = "ReportTypeString";
			this.dgwReportsColumnReportType.HeaderText = "Report type";
			this.dgwReportsColumnReportType.Name = "dgwReportsColumnReportType";
			this.dgwReportsColumnReportType.ReadOnly = true;
			this.dgwReportsColumnReportType.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.dgwReportsColumnReportType.Width = 87;
			// 
			// dgwReportsColumnNote
			// 
			this.dgwReportsColumnNote.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.dgwReportsColumnNote.DataPropertyName = "Note";
			this.dgwReportsColumnNote.HeaderText = "Note";
			this.dgwReportsColumnNote.Name = "dgwReportsColumnNote";
			this.dgwReportsColumnNote.ReadOnly = true;
			this.dgwReportsColumnNote.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// htmlPanel
			// 
			this.htmlPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.htmlPanel.BrowserScrollbarsEnabled = true;
			this.htmlPanel.Location = new System.Drawing.Point(32, 260);
			this.htmlPanel.Name = "htmlPanel";
			this.htmlPanel.Size = new System.Drawing.Size(620, 293);
			this.htmlPanel.TabIndex = 4;
			// 
			// lnkExportReport
			// 
			this.lnkExportReport.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lnkExportReport.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lnkExportReport.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lnkExportReport.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lnkExportReport.Location = new System.Drawing.Point(176, 200);
			this.lnkExportReport.Name = "lnkExportReport";
			this.lnkExportReport.Size = new System.Drawing.Size(476, 20);
			this.lnkExportReport.TabIndex = 2;
			this.lnkExportReport.TabStop = true;
			this.lnkExportReport.Text = "&Export report";
			this.lnkExportReport.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lnkExportReport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkExportReport_LinkClicked_1);
			// 
			// lblHeaderTop
			// 
			this.lblHeaderTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblHeaderTop.Location = new System.Drawing.Point(32, 0);
			this.lblHeaderTop.Name = "lblHeaderTop";
			this.lblHeaderTop.Size = new System.Drawing.Size(620, 22);
			this.lblHeaderTop.TabIndex = 0;
			this.lblHeaderTop.Text = "Reports with data for this document";
			this.lblHeaderTop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblHeaderBottom
			// 
			this.lblHeaderBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblHeaderBottom.Location = new System.Drawing.Point(32, 232);
			this.lblHeaderBottom.Name = "lblHeaderBottom";
			this.lblHeaderBottom.Size = new System.Drawing.Size(620, 22);
			this.lblHeaderBottom.TabIndex = 3;
			this.lblHeaderBottom.Text = "Selected report";
			this.lblHeaderBottom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// Pinned
			// 
			this.Pinned.DataPropertyName = "Pinned";
			this.Pinned.HeaderText = "";
			this.Pinned.Name = "Pinned";
			this.Pinned.ReadOnly = true;
			this.Pinned.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.Pinned.ToolTipText = "Pinned";
			this.Pinned.Width = 20;
			// 
			// DocumentReportsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblHeaderBottom);
			this.Controls.Add(this.lblHeaderTop);
			this.Controls.Add(this.lnkExportReport);
			this.Controls.Add(this.htmlPanel);
			this.Controls.Add(this.dgwReports);
			this.Name = "DocumentReportsControl";
			this.Size = new System.Drawing.Size(693, 577);
			((System.ComponentModel.ISupportInitialize)(this.dgwReports)).EndInit();
			this.ResumeLayout(false);

		}

		private System.Windows.Forms.DataGridView dgwReports;
		private RentaZo.Controls.DateTimeColumn dgwReportsColumnCreated;
		private System.Windows.Forms.DataGridViewTextBoxColumn dgwReportsColumnCreatedBy;
		private System.Windows.Forms.DataGridViewTextBoxColumn dgwReportsColumnReportType;
		private System.Windows.Forms.DataGridViewTextBoxColumn dgwReportsColumnNote;
		private RentaZo.Controls.HtmlPanel htmlPanel;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkExportReport;
		private System.Windows.Forms.Label lblHeaderTop;
		private System.Windows.Forms.Label lblHeaderBottom;


		#endregion

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Grid column 0; the ProjectDocument setter shows it only while a document is assigned.
		/// </summary>
		private System.Windows.Forms.DataGridViewImageColumn Pinned;
	}

	#endregion
}
