using System;
using System.Collections.Generic;
using System.IO;

using RentaZo.Common;
using RentaZo.Project.LogicAndData;

namespace RentaZo.Project
{
	/// <summary>
	/// In no part; written from its callers, the two StatisticsControllerForServerProject handlers (new
	/// StatisticsForm(this)): the form driven by an older form-driven statistics controller. Analyze hands the form's
	/// choices to the controller and shows the result it calculates; Export saves that result.
	/// </summary>
	public partial class StatisticsForm
	{
		private FormStatisticsController controller;

		public StatisticsForm(FormStatisticsController controller) : this()
		{
			this.controller = controller;
			this.sameDocsDifferenLangs = new Dictionary<Guid, List<Guid>>();
			// The controllers count a server project's documents: the project or the selected documents.
			this.scopeSelectionControl1.SetScopeSelector(ScopeSelectorForServerProject.Instance);
			this.btnProjectTM.Visible = false;
			this.chkCreateProjectTM.Visible = false;
			this.bAnalyze.Click -= new EventHandler(this.bAnalyze_Click);
			this.bAnalyze.Click += new EventHandler(this.bAnalyzeWithController_Click);
			this.btnExport.Click -= new EventHandler(this.btnExport_Click);
			this.btnExport.Click += new EventHandler(this.btnExportWithController_Click);
		}

		private void bAnalyzeWithController_Click(object sender, EventArgs e)
		{
			this.resultHandler = null;
			this.setUrl("about:blank");
			this.saveOptions();

			// The controller's whole-project scope is the project in its current target language.
			this.controller.Scope = this.Scope == Scope.Project ? Scope.ProjectForSelectedLanguages : this.Scope;
			this.controller.ShowCounts = this.options.ShowCounts;
			this.controller.IncludeTarget = this.options.CountTarget;
			this.controller.StatusReport = this.options.StatusReport;
			this.controller.ShowResultsForEachFile = this.options.ResultsPerDocument;
			this.controller.Analysis = this.options.Analysis;
			this.controller.Homogenity = this.options.Homogeneity;
			this.controller.AnalysisBySource = this.options.AnalysisBySource;
			this.controller.IncludeLockedRows = this.options.IncludeLockedRows;
			this.controller.IncludeWhitespacesInCharCount = this.options.IncludeWhitespaceCharCounts;
			this.controller.WordCountingOptions.Type = this.rbTrados.Checked ?
				WordCountingOptions.StatCountType.UseTradosWordCount : WordCountingOptions.StatCountType.UseWordCount;

			StatisticsResult.StatInfo res = this.controller.CalculateStatistics(false);
			if (res != null)
			{
				this.result = res;
				this.result.HeaderInfo.CountOptions.ShowWeightedCounts = this.options.ShowWeightedCounts;
				this.resultHandler = new StatisticsResultHandler(this.sameDocsDifferenLangs, false, new WeightConfig(), true);
				this.resultHandler.SetStatInfoAndSaveXMLAndHTML(this.result);
				this.setUrl(this.resultHandler.ResultHTMLFilePath);
			}

			this.updateUi();
		}

		private void btnExportWithController_Click(object sender, EventArgs e)
		{
			if (this.resultHandler == null)
				return;

			// No project document here: the result's title (the project's or the documents' names) names the file.
			string name = string.Join("_", (this.result.HeaderInfo.Title ?? string.Empty).Split(Path.GetInvalidFileNameChars()));
			StatisticsExportHelper.ShowExportForm(this, this.resultHandler, this.options, name);
		}
	}
}
