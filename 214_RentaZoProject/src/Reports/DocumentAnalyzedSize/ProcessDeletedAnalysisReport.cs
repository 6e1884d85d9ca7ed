/*
 * Repairs the per-document analyzed size after analysis reports are deleted. It finds documents
 * whose weighted counts or analysis vectors point at a deleted report ID and fetches each one's
 * latest analysis report. From that report it rebuilds the values, or it marks them N/A when none
 * is found. The two virtual selectors decide which documents qualify, so subclasses can narrow the
 * work. The result is the union of both groups, with duplicates removed by document Guid.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Project.POVReports;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.Reports.DocumentAnalyzedSize
{
	public class ProcessDeletedAnalysisReport : IReportChangeProcessor
	{
		private readonly Guid[] deletedReports;
		private readonly ILatestReportFetcher latestReport;
		private readonly WeightConfig projectWeights;

		public ProcessDeletedAnalysisReport(Guid[] deletedReports, ILatestReportFetcher latestReport,
			WeightConfig projectWeights)
		{
			// An empty array is rejected too, and it also raises ArgumentNullException.
			if (deletedReports == null || deletedReports.Length == 0)
			{
				throw new ArgumentNullException(nameof(deletedReports));
			}

			if (latestReport == null)
			{
				throw new ArgumentNullException(nameof(latestReport));
			}

			if (projectWeights == null)
			{
				throw new ArgumentNullException(nameof(projectWeights));
			}

			this.deletedReports = deletedReports;
			this.latestReport = latestReport;
			this.projectWeights = projectWeights;
		}

		/// <summary>
		/// This becomes true as soon as at least one document had weighted counts taken from a
		/// deleted report, whether they were rebuilt or set to N/A.
		/// </summary>
		public bool IsWeightedCountsAffected { get; private set; }

		public IEnumerable<IHasDocumentAnalyzedSize> UpdateAffectedDocuments(IEnumerable<IHasDocumentAnalyzedSize> projectDocs)
		{
			// Both selections are lazy Where queries. Each time one is enumerated, here in the
			// merge and again in the loops below, it tests the documents' current ReportIDs.
			IEnumerable<IHasDocumentAnalyzedSize> withWeightedCountAffected =
				getDocumentsWeightedCountBasedOnReportDeletedReports(projectDocs, deletedReports);
			IEnumerable<IHasDocumentAnalyzedSize> withVectorAffected =
				getDocumentsAnalysisVectorBasedOnReportDeletedReports(projectDocs, deletedReports);

			IEnumerable<IHasDocumentAnalyzedSize> allAffected = mergeAffectedDocuments(withWeightedCountAffected, withVectorAffected);

			// No document used a deleted report, so the fetcher is never called.
			if (!allAffected.Any())
			{
				return Enumerable.Empty<IHasDocumentAnalyzedSize>();
			}

			var affecedDocsGuids = allAffected.Select(d => d.DocumentGuid).ToArray();

			// One lookup covers every affected document. The deleted report IDs are passed in as
			// well.
			var newRequestedReports = latestReport.GetLatestReportsForDocuments<AnalysisReports>(affecedDocsGuids, deletedReports);

			foreach (var docInfo in withWeightedCountAffected)
			{
				IsWeightedCountsAffected = true;
				AnalysisReports report;
				// A missing entry and a null entry are handled the same way. For example, a
				// document whose only analysis report was deleted ends with N/A weighted counts.
				if (!newRequestedReports.TryGetValue(docInfo.DocumentGuid, out report) || report == null)
				{
					docInfo.SetDocumentWeightedCountsToNA();
				}
				else
				{
					// One document has only one report, this is an intrinsic data of this report
					AnalysisReportItem reportOfDocument = report.GetReportOfDocument(docInfo.DocumentGuid);
					// Exceptions from this call are not caught here, unlike in the vector loop
					// below, so they propagate out of UpdateAffectedDocuments.
					docInfo.SetDocumentWeightedCount(reportOfDocument, report.Info.ID, projectWeights);
				}
			}

			foreach (var docInfo in withVectorAffected)
			{
				AnalysisReports report;
				if (!newRequestedReports.TryGetValue(docInfo.DocumentGuid, out report) || report == null)
				{
					docInfo.SetDocumentAnalysisVectorsToNA();
				}
				else
				{
					AnalysisReportItem reportOfDocument = report.GetReportOfDocument(docInfo.DocumentGuid);
					// A failure on one document is logged and leaves that document's vectors at
					// N/A, so the remaining documents are still processed.
					try
					{
						docInfo.SetDocumentAnalysisVectors(reportOfDocument, report.Info.ID, false);
					}
					catch (Exception ex)
					{
						Log.WriteError(string.Format("Failed to update analysis vectors of document '{0}'.", docInfo.DocumentGuid), ex);
						docInfo.SetDocumentAnalysisVectorsToNA();
					}
				}
			}

			// This is the merged list: documents with affected weighted counts first, then any
			// additional ones whose only change was the vectors.
			return allAffected;
		}

		/// <summary>
		/// Keeps the first item seen for each DocumentGuid, with list1 before list2. A document in
		/// both lists appears once, in its list1 position.
		/// </summary>
		private IEnumerable<IHasDocumentAnalyzedSize> mergeAffectedDocuments(IEnumerable<IHasDocumentAnalyzedSize> list1, IEnumerable<IHasDocumentAnalyzedSize> list2)
		{
			List<IHasDocumentAnalyzedSize> result = new List<IHasDocumentAnalyzedSize>();
			HashSet<Guid> checkUnique = new HashSet<Guid>();

			foreach (IHasDocumentAnalyzedSize item in list1)
			{
				if (checkUnique.Add(item.DocumentGuid))
				{
					result.Add(item);
				}
			}

			foreach (IHasDocumentAnalyzedSize item in list2)
			{
				if (checkUnique.Add(item.DocumentGuid))
				{
					result.Add(item);
				}
			}

			return result;
		}

		/// <summary>
		/// Virtual so that a subclass can change which documents get their weighted counts
		/// recomputed.
		/// </summary>
		protected virtual IEnumerable<IHasDocumentAnalyzedSize> getDocumentsWeightedCountBasedOnReportDeletedReports(IEnumerable<IHasDocumentAnalyzedSize> documents, Guid[] reportIDs)
		{
			return documents.Where(docInfo => reportIDs.Contains(docInfo.AnalyzedSize.WeightedCounts.ReportID));
		}

		protected virtual IEnumerable<IHasDocumentAnalyzedSize> getDocumentsAnalysisVectorBasedOnReportDeletedReports(IEnumerable<IHasDocumentAnalyzedSize> documents,
			Guid[] reportIDs)
		{
			return documents.Where(docInfo => reportIDs.Contains(docInfo.AnalyzedSize.AnalysisVectors.ReportID));
		}
	}
}
