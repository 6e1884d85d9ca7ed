/*
 * Picks the project's delivered minor versions that match the chosen target language and compared
 * versions, and groups them into report files. It builds the name and content of each report and
 * passes the whole name-to-content map to the caller's callback in one call. It then stores
 * metadata for every matched document as the job result. When nothing matches, it logs a warning,
 * sets an empty result and does not call the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Project.POVReports;
using RentaZo.Project.Reports;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using FindDeliveredMinors = RentaZo.Project.LogicAndData.POVReports.FindDeliveredMinors;
using ChangeTrackedReportExporter = RentaZo.Project.POVReports.ChangeTrackedReportExporter;

namespace RentaZo.Project.LogicAndData.POVReports
{
    /// <summary>
    /// Calculates a report from a project on a background job.
    /// </summary>
    class CalculateChangeTrackReportJob : JobBaseWithExecutionContext<IGuiContextOwnerForm>
    {
        private readonly ProjectInfo projectInfo;
        private readonly RentaZo.Project.ProjectDocument projectDoc;
        private readonly Action<Dictionary<string, string>> onReportFilesCreated;
        private readonly ChangeTrackReportSettings settings;

        public CalculateChangeTrackReportJob(ProjectDocument projectDoc, Action<Dictionary<string, string>> onReportFilesCreated, RentaZo.Project.POVReports.ReportSettings settings)
        {
            this.projectDoc = projectDoc;
            this.projectInfo = projectDoc.ProjectInfo;
            this.onReportFilesCreated = onReportFilesCreated;
            this.settings = settings.ChangeTrackReportSettings;
        }

        public override void DoJob()
        {
            // A null TargetLanguageCode lets every target language through. docs is a lazy query,
            // so Any, the grouping and the metadata step each run this filter again.
            var docs = new FindDeliveredMinors(projectDoc)
                    .ListDeliveredMinors(projectDoc.TranslationInfos)
                    .Where(x =>
                        (
                        (settings.TargetLanguageCode == null || x.DocInfo.TargetLangCode == settings.TargetLanguageCode) 
                        && ChangeTrackedReportExporter.IsExpectedMinorVersionsPresent(x, settings.ComparedVersions)
                        )
                    );

            if (!docs.Any())
            {
                jobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("Project.Reports.ChangeTrackReport.NoDucumentsError"));
                Result = new ChangeTrackReportResult();
                return;
            }

            var documentsPerReports = ChangeTrackedReportExporter.GroupByResultFiles(docs, settings.ReportGrouping, settings.ComparedVersions);
            // Each group becomes one dictionary entry keyed by report file name. Two groups with
            // the same report name make ToDictionary throw before the callback runs.
            onReportFilesCreated(documentsPerReports.Select(g => 
            {
                string reportName;
                string fileContent = createReportFile(g, settings, projectInfo.CoreInfo.Name, out reportName);
                return new { ReportFileName = reportName, ReportFileContent = fileContent };
            }).ToDictionary(x => x.ReportFileName, x => x.ReportFileContent));


            // Metadata covers every matched document, not one entry per report file.
            var metaInfos = docs
                .Select(doc => new RentaZo.Project.POVReports.ReportDocumentMetaInfo(doc.DocInfo.AsIDocumentInfo()))
                .ToList();
            Result = new ChangeTrackReportResult(metaInfos);
        }
        /// <summary>
        /// Feeds every document of one group into a new gatherer, then hands the gathered data to
        /// the exporter. The exporter supplies both the file name, returned through reportName, and
        /// the report text, which is the return value.
        /// </summary>
        private string createReportFile(IEnumerable<DocumentDeliveredMinors> documentsInThisReport, ChangeTrackReportSettings settings, string projectName, out string reportName)
        {
            ExportChangeTrackedReportDataGatherer gatherer = new ExportChangeTrackedReportDataGatherer(projectDoc, settings.ComparedVersions);
            foreach (var doc in documentsInThisReport)
            {
                gatherer.Add(doc);
            }

            var reportExporter = new ChangeTrackedReportExporter(projectName, gatherer.Documents, settings.ComparedVersions, settings.ReportGrouping);
            reportName = reportExporter.GetReportFileName();
            return reportExporter.GetReportAsString();
        }

    }
}
