/*
 * Applies new analysis reports without touching analysis vectors, so a document is reported as
 * affected only when its weighted counts were updated.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Project.POVReports;

namespace RentaZo.Project.Reports.DocumentAnalyzedSize
{
	public class ProcessNewAnalysisReportInLocalCopyProject : ProcessNewAnalysisReport
	{
		public ProcessNewAnalysisReportInLocalCopyProject(AnalysisReports report, WeightConfig projectWeights)
			: base(report, projectWeights)
		{
		}

		protected override bool updateAnalysisVectors(IHasDocumentAnalyzedSize docInfo, AnalysisReportItem reportOfDocument)
		{
			// do nothing, the local copy doesn't need it
			return false;
		}
	}
}
