/*
 * Applies a new post-translation analysis report. It sets the PTA vectors of every project
 * document that has a result in the report and returns those documents. No pin check is made.
 */
using RentaZo.CoreStructures;
using RentaZo.Project.POVReports;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.Reports.DocumentAnalyzedSize
{
	public class ProcessNewPTAReport : IReportChangeProcessor
	{
		private readonly PostTransAnalysisReports report;

		public ProcessNewPTAReport(PostTransAnalysisReports report)
		{
			if (report == null)
			{
				// The exception carries no parameter name.
				throw new ArgumentNullException();
			}

			this.report = report;
		}

		public bool IsWeightedCountsAffected => false;

		public IEnumerable<IHasDocumentAnalyzedSize> UpdateAffectedDocuments(IEnumerable<IHasDocumentAnalyzedSize> projectDocs)
		{
			List<IHasDocumentAnalyzedSize> affected = new List<IHasDocumentAnalyzedSize>();

			// Duplicate DocumentGuids among the project documents make ToDictionary throw
			// ArgumentException.
			var projectDocsDictionary = projectDocs.ToDictionary(d => d.DocumentGuid);

			foreach (PostTransAnalysisReportForDocument reportOfDocument in report.EnumerateByDocumentResults())
			{
				IHasDocumentAnalyzedSize docInfo;
				// Each matched document is overwritten and counted as affected. Report results for
				// documents outside the project are skipped.
				if (projectDocsDictionary.TryGetValue(reportOfDocument.DocumentGuid, out docInfo))
				{
					docInfo.SetDocumentPTAVectors(reportOfDocument.Summary, report.Info.ID);
					affected.Add(docInfo);
				}
			}

			return affected;
		}
	}
}
