using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Project.Dialogs.Reports;
using RentaZo.Project.Dialogs.Reports.MultipleReportsForDocumentCtrl;
using RentaZo.Project.POVReports;

namespace RentaZo.Project.ServerProject.Finances.TasksAndCosts
{
	/// <summary>
	/// (In no part of the first commit; written from its caller, TasksAndCostsView's vendor cell.)
	/// Shows the reports a vendor's costs rest on, one tab a collected container: the summed analysis
	/// or post-translation analysis counts of the documents chosen from one saved report.
	/// </summary>
	internal class ReportCollectionViewerForm : Form
	{
		private readonly TabControl tabControl;

		public ReportCollectionViewerForm(List<AnalysisReportContainer> analysisReportContainers, List<PostTranAnalysisReportContainer> postTranAnalysisReportContainers)
		{
			Size = new System.Drawing.Size(900, 650);
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			Text = RentaZoResourceManager.Instance.GetString("ReportCollectionViewerForm.Text");

			tabControl = new TabControl { Dock = DockStyle.Fill };
			Controls.Add(tabControl);

			foreach (var container in analysisReportContainers)
			{
				addPage(container.DocumentInfo, new ContainerPage(this, new AnalysisReportForDocumentCtrl(container.ReportInfo, container.Data, container.Settings, container.IsLanguageCCJK, container.WeightConfig, "")));
			}

			foreach (var container in postTranAnalysisReportContainers)
			{
				addPage(container.DocumentInfo, new ContainerPage(this, new PostTranReportForDocumentCtrl(container.ReportInfo, container.Settings, container.Data, container.IsLanguageCCJK)));
			}
		}

		private void addPage(List<DocumentLightInfo> documents, HtmlPageBase page)
		{
			var tabPage = new TabPage(string.Join(", ", documents.Select(d => d.TargetLang).Distinct()));
			tabPage.ToolTipText = string.Join(", ", documents.Select(d => d.Name));
			var htmlPanel = new HtmlPanel { Dock = DockStyle.Fill };
			tabPage.Controls.Add(htmlPanel);
			tabControl.TabPages.Add(tabPage);
			htmlPanel.HtmlPage = page;
		}

		/// <summary>
		/// A page holding one report control, with the report stylesheet the document report pages use.
		/// </summary>
		private class ContainerPage : HtmlPage<HtmlControl>
		{
			public ContainerPage(Form parentForm, HtmlControl control)
				: base(parentForm, control)
			{
				using (Stream cssStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.Project.TabDocuments.Overview.POV.css"))
				{
					StreamReader reader = new StreamReader(cssStream);
					CSS = reader.ReadToEnd();
					reader.Close();
				}
				AddControl(data);
			}

			protected override void InitControls()
			{
			}
		}
	}
}
