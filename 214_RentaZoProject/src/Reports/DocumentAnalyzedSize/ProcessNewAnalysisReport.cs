/*
 * Applies a newly created analysis report to the project's documents. For each per-document result
 * whose Guid matches a project document, it may update weighted counts and analysis vectors. It
 * returns the documents where at least one of them changed. The two virtual update methods let
 * subclasses turn either part off.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Project.POVReports;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.Reports.DocumentAnalyzedSize
{
	public class ProcessNewAnalysisReport : IReportChangeProcessor
	{
		private readonly WeightConfig projectWeights;
		private readonly AnalysisReports report;

		public ProcessNewAnalysisReport(AnalysisReports report, WeightConfig projectWeights)
		{
			if (report == null)
			{
				throw new ArgumentNullException(nameof(report));
			}

			if (projectWeights == null)
			{
				throw new ArgumentNullException(nameof(projectWeights));
			}

			this.report = report;
			this.projectWeights = projectWeights;
		}

		/// <summary>
		/// This becomes true on the first weighted-count update, which happens only when the
		/// report's ProjectTmsAndCorpora setting is on and the report has a result for at least one
		/// project document.
		/// </summary>
		public bool IsWeightedCountsAffected { get; private set; }

		public IEnumerable<IHasDocumentAnalyzedSize> UpdateAffectedDocuments(IEnumerable<IHasDocumentAnalyzedSize> projectDocs)
		{
			List<IHasDocumentAnalyzedSize> affected = new List<IHasDocumentAnalyzedSize>();

			// ToDictionary throws ArgumentException if two project documents share a DocumentGuid.
			var projectDocsDictionary = projectDocs.ToDictionary(d => d.DocumentGuid);

			foreach (AnalysisReportItem reportOfDocument in report.EnumerateByDocumentResults())
			{
				IHasDocumentAnalyzedSize docInfo;
				// Report results for documents that are not in the project are skipped.
				if (projectDocsDictionary.TryGetValue(reportOfDocument.DocumentInfo.DocumentGuid, out docInfo))
				{
					bool affectsThisDocument = false;

					// The compound |= always calls both methods, so the vectors are updated even
					// when the weighted counts were already updated.
					affectsThisDocument |= updateWeightedCounts(docInfo, reportOfDocument);
					affectsThisDocument |= updateAnalysisVectors(docInfo, reportOfDocument);

					if (affectsThisDocument)
					{
						affected.Add(docInfo);
					}
				}
			}

			return affected;
		}

		protected virtual bool updateWeightedCounts(IHasDocumentAnalyzedSize docInfo, AnalysisReportItem reportOfDocument)
		{
			// Weighted counts are taken only from reports that were run with ProjectTmsAndCorpora
			// set. Any other report leaves the counts alone.
			if (!report.Settings.ProjectTmsAndCorpora)
			{
				return false;
			}

			IsWeightedCountsAffected = true;
			docInfo.SetDocumentWeightedCount(reportOfDocument, report.Info.ID, projectWeights);

			return true;
		}

		protected virtual bool updateAnalysisVectors(IHasDocumentAnalyzedSize docInfo, AnalysisReportItem reportOfDocument)
		{
			// Pinned vectors are never overwritten by a new report, and the document is not
			// counted as affected by this step.
			if (docInfo.AnalyzedSize.AnalysisVectors.IsPinned)
			{
				return false;
			}

			docInfo.SetDocumentAnalysisVectors(reportOfDocument, report.Info.ID, false);

			return true;
		}
	}
}
