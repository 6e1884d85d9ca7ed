/*
 * Base for the local copy report updaters. It caches the reports touched during one save by report
 * ID, and on first use loads each one from the ReportsManager or creates it. Subclasses call
 * getReportOrCreateNew for each server entry and merge items with
 * enumerateExistingAndNewReportItems. They then call saveUpdatedReports, which writes every cached
 * report and empties the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Project.POVReports.LocalCopySync;
using RentaZo.Project.POVReports;
using RentaZo.Project.LogicAndData.POVReports;
using Report = RentaZo.Project.POVReports.Report; // 120's older report store (LogicAndData.POVReports.Report) is built too

namespace RentaZo.Project.Synchronization
{
    abstract class LocalCopyReportUpdaterBase<TReport> where TReport : Report
    {
        private readonly ReportsManager reportsManager;
        /// <summary>
        /// Maps report ID to report object, and is kept until saveUpdatedReports clears it.
        /// </summary>
        readonly Dictionary<Guid, TReport> reportsData = new Dictionary<Guid, TReport>();
        public LocalCopyReportUpdaterBase(ReportsManager reportsManager)
        {
            this.reportsManager = reportsManager;
        }

        protected void saveUpdatedReports()
        {
            foreach (TReport report in reportsData.Values)
            {
                // Languages is rebuilt from the per-language entries, so languages added during
                // the merge appear in the stored info.
                report.Info.Languages = report.ReportsByLang.Keys.ToArray();
            }

            //KGTFS-5310: first delete, call storeReport after. storeReport does not delete old files if there is more changes to the same report
            this.reportsManager.DeleteReport(reportsData.Values.Select(ri => ri.Info).ToArray());
            this.reportsManager.StoreReport(reportsData.Values.ToArray());
            reportsData.Clear();
        }

        /// <summary>
        /// Yields new items first, then existing ones, and skips any document GUID already yielded.
        /// A new item therefore replaces the existing item for the same document, and among
        /// duplicates within one input the first one wins.
        /// </summary>
        protected static IEnumerable<T> enumerateExistingAndNewReportItems<T>
            (IEnumerable<T> existingItems, IEnumerable<T> newItems, Func<T, Guid> docIdSelector)
        {
            var docsSeen = new HashSet<Guid>();
            foreach (var reportItem in newItems)
            {
                if (docsSeen.Add(docIdSelector(reportItem)))
                {
                    yield return reportItem;
                }
            }
            foreach (var reportItem in existingItems)
            {
                if (docsSeen.Add(docIdSelector(reportItem)))
                {
                    yield return reportItem;
                }
            }
        }

        protected TReport getReportOrCreateNew(ReportHeader reportHeader, ReportSettings reportSettings)
        {
            TReport report;
            if (!reportsData.TryGetValue(reportHeader.ID, out report))
            {
                // A stored report counts as the same only if both its ID and its type string match
                // the header.
                var existingReportInfo = reportsManager.ListReports(false).FirstOrDefault(
                    r => r.ID == reportHeader.ID && r.ReportTypeAsString == reportHeader.ReportType);

                if (existingReportInfo != null)
                {
                    // The loaded report is cast to TReport, so it must be of the subclass's report
                    // type.
                    report = (TReport)reportsManager.GetReport(existingReportInfo);
                }
                else
                {
                    report = createNewReport(reportHeader, reportSettings);
                }
                reportsData[reportHeader.ID] = report;
            }
            return report;
        }

        protected abstract TReport createNewReport(ReportSettings reportSettings, POVReports.ReportInfo ri);

        /// <summary>
        /// Only Analysis and PostTransAnalysis headers can create a report, and others throw
        /// NotSupportedException. Languages starts empty and is filled in by saveUpdatedReports.
        /// </summary>
        TReport createNewReport(ReportHeader reportHeader, ReportSettings reportSettings)
        {
            if (reportHeader.ReportType != "Analysis" && reportHeader.ReportType != "PostTransAnalysis")
            {
                throw new NotSupportedException("report not supported");
            }

            var ri = new POVReports.ReportInfo
            {
                Created = reportHeader.CreatedAt,
                CreationMethodAsString = reportHeader.CreationMethod,
                ID = reportHeader.ID,
                Note = reportHeader.Note,
                ReportTypeAsString = reportHeader.ReportType,
                Languages = new string[0],
                CreatedBy = reportHeader.CreatedBy
            };
            ri.SetFileNameForNewInfo();

            return createNewReport(reportSettings, ri);
        }
    }
}
