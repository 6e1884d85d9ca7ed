/*
 * Shows a server project's reports as an HTML page inside a docked HtmlPanel. Assigning
 * ServerProjectDocument builds a new ReportsPage for that document and hands it to the panel. The
 * public actions forward through ReportsPage to an SPOVReportsCtrl it creates. RefreshData
 * re-renders the page, and it does nothing until a document has been set.
 */
using RentaZo.Controls;
using RentaZo.Utils.Gui;
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.Project
{
	[NonLocalized]
	public class ServerProjectReportsControl : UserControl
	{
		private ServerProjectDocument document;
		private ReportsPage reportsPage;

		public ServerProjectReportsControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Each assignment replaces the page, dropping the previous one.
		/// </summary>
		public ServerProjectDocument ServerProjectDocument
		{
			set
			{
				document = value;
				initHtml();
			}
		}

		public void RefreshData()
		{
			if (reportsPage != null)
			{
				reportsPage.Render();
			}
		}

		private void initHtml()
		{
			reportsPage = new ReportsPage(ParentForm, document);
			pnlReports.HtmlPage = reportsPage;
		}

		/// <summary>
		/// Needs ServerProjectDocument to have been set first, because reportsPage is null until
		/// then.
		/// </summary>
		public void CreateEditDistanceReport()
		{
			reportsPage.CreateEditDistanceReport();
		}

		public void OpenReport(Guid reportId)
		{
			reportsPage.OpenReport(reportId);
		}

		internal class ReportsPage : HtmlPage<ServerProjectDocument>
		{
			private SPOVReportsCtrl reportsControl;

			public ReportsPage(Form parentForm, ServerProjectDocument document)
				: base(parentForm, document)
			{
				Assembly thisExe = Assembly.GetExecutingAssembly();
				// The page's stylesheet is read from an embedded resource. If the name matches no
				// resource, the stream is null and constructing the StreamReader throws
				// ArgumentNullException.
				Stream file = thisExe.GetManifestResourceStream("RentaZo.Project.TabDocuments.Overview.POV.css");
				StreamReader sr = new StreamReader(file);
				CSS = sr.ReadToEnd();
				sr.Close();
			}

			protected override void InitControls()
			{
				// The forwarding methods below depend on reportsControl, which is only assigned
				// here.
				reportsControl = new SPOVReportsCtrl(ParentForm, data);
				AddControl(reportsControl);
			}

			public void CreateEditDistanceReport()
			{
				reportsControl.CreateEditDistanceReport();
			}

			public void OpenReport(Guid reportId)
			{
				reportsControl.OpenReport(reportId);
			}
		}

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
			pnlReports = new RentaZo.Controls.HtmlPanel();
			SuspendLayout();
			// 
			// pnlReports
			// 
			pnlReports.BorderStyle = BorderStyle.Fixed3D;
			pnlReports.BrowserScrollbarsEnabled = true;
			pnlReports.Dock = DockStyle.Fill;
			pnlReports.Location = new System.Drawing.Point(0, 0);
			pnlReports.Name = "pnlReports";
			pnlReports.Size = new System.Drawing.Size(613, 413);
			pnlReports.TabIndex = 12;
			// 
			// ServerProjectReportsControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(pnlReports);
			Name = "ServerProjectReportsControl";
			Size = new System.Drawing.Size(613, 413);
			ResumeLayout(false);
		}

		#endregion
		private IContainer components;

		private RentaZo.Controls.HtmlPanel pnlReports;
	}
}
