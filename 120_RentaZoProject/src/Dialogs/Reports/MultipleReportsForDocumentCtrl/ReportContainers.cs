using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Project.POVReports;

namespace RentaZo.Project.Dialogs.Reports.MultipleReportsForDocumentCtrl
{
	// (In no part of the first commit; written from their callers, the finances pane's ReportCollector
	// and ReportCollectionViewerForm.) The summed counts of the documents chosen from one saved report,
	// with what is needed to show them: the report, its settings and the documents summed.

	/// <summary>
	/// A document summed into a report container: its display name and target language.
	/// </summary>
	internal class DocumentLightInfo
	{
		public DocumentLightInfo(string name, string targetLang)
		{
			Name = name;
			TargetLang = targetLang;
		}

		public string Name { get; private set; }

		public string TargetLang { get; private set; }
	}

	/// <summary>
	/// The summed analysis counts of documents of one saved analysis report, East Asian targets apart.
	/// </summary>
	internal class AnalysisReportContainer
	{
		public List<DocumentLightInfo> DocumentInfo { get; } = new List<DocumentLightInfo>();
		public bool IsLanguageCCJK { get; set; }
		public ReportInfo ReportInfo { get; set; }
		public AnalysisReportItem Data { get; set; }
		public AnalysisReportSettings Settings { get; set; }
		public WeightConfig WeightConfig { get; set; }
	}

	/// <summary>
	/// The summed post-translation analysis counts of documents of one saved report, East Asian
	/// targets apart.
	/// </summary>
	internal class PostTranAnalysisReportContainer
	{
		public List<DocumentLightInfo> DocumentInfo { get; } = new List<DocumentLightInfo>();
		public bool IsLanguageCCJK { get; set; }
		public ReportInfo ReportInfo { get; set; }
		public PostTransAnalysisReportForDocument Data { get; set; }
		public ReportSettings Settings { get; set; }
		public WeightConfig WeightConfig { get; set; }
	}
}
