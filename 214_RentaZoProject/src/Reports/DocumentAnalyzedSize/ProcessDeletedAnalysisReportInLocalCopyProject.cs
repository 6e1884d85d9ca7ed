/*
 * Handles deleted analysis reports the same way as its base class, except that no document is ever
 * selected for analysis-vector updates. Only weighted counts are rebuilt or set to N/A.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.Reports.DocumentAnalyzedSize
{
	public class ProcessDeletedAnalysisReportInLocalCopyProject : ProcessDeletedAnalysisReport
	{
		public ProcessDeletedAnalysisReportInLocalCopyProject(Guid[] deletedReports, ILatestReportFetcher latestReport,
			WeightConfig projectWeights)
			: base(deletedReports, latestReport, projectWeights)
		{
		}

		protected override IEnumerable<IHasDocumentAnalyzedSize> getDocumentsAnalysisVectorBasedOnReportDeletedReports(IEnumerable<IHasDocumentAnalyzedSize> documents, Guid[] reportIDs)
		{
			// With an empty selection the base class's vector loop never runs, so each document's
			// analysis vectors keep their old report ID.
			return Enumerable.Empty<IHasDocumentAnalyzedSize>();
		}
	}
}
