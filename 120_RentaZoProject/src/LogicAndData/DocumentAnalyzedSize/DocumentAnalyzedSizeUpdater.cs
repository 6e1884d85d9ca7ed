/*
 * Recomputes the stored analyzed sizes of project translation documents after analysis reports are
 * added or deleted. Each public entry point picks a report-change processor, using a local-copy
 * variant for local-copy projects, and passes it to executeImpl. executeImpl asks the processor
 * which documents changed, saves their sizes in one storage transaction and raises one refresh of
 * the document list. Both entry points return at once while a local-copy report sync is in
 * progress. For deletions, LatestReportFetcher supplies the newest remaining analysis report of
 * each document, ignoring the deleted report IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.Project.LogicAndData.POVReports;
using RentaZo.Project.POVReports;
using RentaZo.Project.Reports.DocumentAnalyzedSize;
using RentaZo.Project.Synchronization;
using RentaZo.Translation.Storage;

using Bridarix.Utils;
using Report = RentaZo.Project.POVReports.Report; // 120's older report store (LogicAndData.POVReports.Report) is built too

namespace RentaZo.Project.LogicAndData.DocumentAnalyzedSize
{
	internal static class DocumentAnalyzedSizeUpdater
	{
		public static void UpdateAfterNewAnalysisReport(ProjectDocument projectDoc, AnalysisReports report)
		{
			if (LocalCopyReportSyncHelper.InProgress)
			{
				return;
			}

			var reportChangeProcessor = projectDoc.IsLocalCopyProject
				? new ProcessNewAnalysisReportInLocalCopyProject(report, projectDoc.ProjectWeightConfig) as IReportChangeProcessor
				: new ProcessNewAnalysisReport(report, projectDoc.ProjectWeightConfig);

			executeImpl(
				projectDoc: projectDoc,
				reportChangeProcessor: reportChangeProcessor);
		}

		public static void UpdateAfterAnalysisReportsDeleted(ProjectDocument projectDoc, Guid[] reportIDs)
		{
			if (LocalCopyReportSyncHelper.InProgress)
				return;

			var reportFetcher = new LatestReportFetcher(projectDoc.ReportController, ReportType.Analysis);
			var reportChangeProcessor = projectDoc.IsLocalCopyProject
				? new ProcessDeletedAnalysisReportInLocalCopyProject(reportIDs, reportFetcher, projectDoc.ProjectWeightConfig) as IReportChangeProcessor
				: new ProcessDeletedAnalysisReport(reportIDs, reportFetcher, projectDoc.ProjectWeightConfig);

			executeImpl(
				projectDoc: projectDoc,
				reportChangeProcessor: reportChangeProcessor);
		}

		private static void executeImpl(ProjectDocument projectDoc, IReportChangeProcessor reportChangeProcessor)
		{
			var updatedDocumentInfos =
				reportChangeProcessor
					.UpdateAffectedDocuments(projectDoc.TranslationInfos)
					.Cast<ProjectTranslationDocumentInfo>()
					.ToList();

			// When no document changed, no transaction is opened and no refresh event is fired.
			if (updatedDocumentInfos.Any())
			{
				using (var storageScope = projectDoc.StorageService.BeginLongScopeWithTransaction(null))
				{
					foreach (var tdi in updatedDocumentInfos)
					{
						projectDoc.StorageService.SaveDocumentAnalyzedSize(tdi.DocumentInfo);
					}

					// The commit is reached only after every save has succeeded.
					storageScope.CommitDBTransaction();
				}

				GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TranslationDocumentList, projectDoc.ProjectGuid, null);
			}
		}
	}

	internal class LatestReportFetcher : ILatestReportFetcher
	{
		private readonly ReportType reportType;
		private readonly ReportsManager reportController;

		public LatestReportFetcher(ReportsManager reportController, ReportType reportType)
		{
			this.reportController = reportController;
			this.reportType = reportType;
		}

		public IDictionary<Guid, TReport> GetLatestReportsForDocuments<TReport>(
			Guid[] documentGuids,
			Guid[] reportsToIgnore)
			where TReport : Report
		{
			if (documentGuids == null)
			{
				throw new ArgumentNullException("documentGuids");
			}
			if (reportsToIgnore == null)
			{
				// A null ignore list is treated as empty, so all reports of the matching type
				// count.
				reportsToIgnore = new Guid[] { };
			}

			var analysisReportsById = new Dictionary<Guid, TReport>();
			// Several documents can share one latest report, for example a report covering
			// documents A and B. The cache loads it once and maps both GUIDs to the same object.
			var reportCache = new Dictionary<Guid, TReport>();

			foreach (var documentGuid in documentGuids)
			{
				var allDocumentReports = this.reportController.ListReportsForDocument(documentGuid)
					.Where(r => r.ReportType == this.reportType && !reportsToIgnore.Contains(r.ID));

				// Documents with no remaining report of this type are left out of the result
				// instead of being mapped to null.
				if (allDocumentReports.Any())
				{
					var latestReport =
						allDocumentReports
							.OrderByDescending(r => r.Created)
							.First();

					TReport report;
					if (!reportCache.TryGetValue(latestReport.ID, out report))
					{
						// The cast throws if the loaded report is not a TReport.
						report = (TReport)this.reportController.GetReport(latestReport);
						reportCache[latestReport.ID] = report;
					}

					analysisReportsById[documentGuid] = report;
				}
			}

			return analysisReportsById;
		}
	}
}
