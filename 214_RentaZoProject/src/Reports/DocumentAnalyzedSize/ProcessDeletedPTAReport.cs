/*
 * Repairs per-document PTA vectors after post-translation analysis reports are deleted. It selects
 * documents whose PTAVectors report ID is among the deleted IDs and fetches each one's latest
 * PostTransAnalysisReports. From that report it sets the vectors, or it sets them to N/A when
 * nothing is found or the update fails.
 */
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.Project.POVReports;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.Reports.DocumentAnalyzedSize
{
	public class ProcessDeletedPTAReport : IReportChangeProcessor
	{
		private readonly Guid[] deletedReports;
		private readonly ILatestReportFetcher latestReport;

		public ProcessDeletedPTAReport(Guid[] deletedReports, ILatestReportFetcher latestReport)
		{
			// An empty array is rejected as well, and it also raises ArgumentNullException.
			if (deletedReports == null || deletedReports.Length == 0)
			{
				throw new ArgumentNullException(nameof(deletedReports));
			}

			if (latestReport == null)
			{
				throw new ArgumentNullException(nameof(latestReport));
			}

			this.deletedReports = deletedReports;
			this.latestReport = latestReport;
		}

		/// <summary>
		/// Always false, because only PTA vectors are touched and weighted counts never are.
		/// </summary>
		public bool IsWeightedCountsAffected => false;

		public IEnumerable<IHasDocumentAnalyzedSize> UpdateAffectedDocuments(IEnumerable<IHasDocumentAnalyzedSize> projectDocs)
		{
			// Materialized selection: it is taken once against the ReportID before the update, and
			// reused for Any, for the Guids and in the loop.
			IEnumerable<IHasDocumentAnalyzedSize> affected =
				getDocumentsBasedOnReportDeletedReports(projectDocs, deletedReports).ToList();

			if (!affected.Any())
			{
				return Enumerable.Empty<IHasDocumentAnalyzedSize>();
			}

			var affecedDocsGuids = affected.Select(d => d.DocumentGuid).ToArray();

			// One lookup covers all affected documents, and the deleted IDs are passed in too.
			var newRequestedReports = latestReport.GetLatestReportsForDocuments<PostTransAnalysisReports>(affecedDocsGuids, deletedReports);

			foreach (var docInfo in affected)
			{
				PostTransAnalysisReports report;
				// A missing entry or a null report leaves the document with N/A PTA vectors.
				if (!newRequestedReports.TryGetValue(docInfo.DocumentGuid, out report) || report == null)
				{
					docInfo.SetDocumentPTAVectorsToNA();
				}
				else
				{
					PostTransAnalysisReportForDocument reportOfDocument = report.GetReportOfDocument(docInfo.DocumentGuid);
					// A failure is logged and the document falls back to N/A, so one bad document
					// does not stop the loop.
					try
					{
						docInfo.SetDocumentPTAVectors(reportOfDocument.Summary, report.Info.ID);
					}
					catch (Exception ex)
					{
						Log.WriteError(string.Format("Failed to update PTA vectors of document '{0}'.", docInfo.DocumentGuid), ex);
						docInfo.SetDocumentPTAVectorsToNA();
					}
				}
			}
			// This returns the same list that was materialized before the updates, not a fresh
			// query over the changed report IDs.
			return affected;
		}

		private static IEnumerable<IHasDocumentAnalyzedSize> getDocumentsBasedOnReportDeletedReports(IEnumerable<IHasDocumentAnalyzedSize> documents,
			Guid[] reportIDs)
		{
			return documents.Where(docInfo => reportIDs.Contains(docInfo.AnalyzedSize.PTAVectors.ReportID));
		}
	}
}
