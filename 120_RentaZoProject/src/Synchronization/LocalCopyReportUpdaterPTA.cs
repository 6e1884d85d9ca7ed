/*
 * Merges post-translation analysis reports received from the server into the project's stored
 * reports. Each report is looked up or created by its header, and per-document items are merged
 * per target language. All touched reports are then saved once.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.Project.POVReports.LocalCopySync;
using RentaZo.Project.POVReports;
using RentaZo.Project.LogicAndData.POVReports;

namespace RentaZo.Project.Synchronization
{
    class LocalCopyReportUpdaterPTA : LocalCopyReportUpdaterBase<PostTransAnalysisReports>
    {
        private readonly ReportsManager reportsManager;

        public LocalCopyReportUpdaterPTA(ReportsManager reportsManager) : base(reportsManager)
        {
            this.reportsManager = reportsManager;
        }

        public void SaveIntoProject(IEnumerable<PTAReportForLocalCopy> reportsData)
        {
            foreach (var reportDataFromServer in reportsData)
            {
                var localReport = getReportOrCreateNew(reportDataFromServer.ReportHeader, reportDataFromServer.ReportSettings);
                // Entries sharing a report ID add their items to the same cached report.
                this.addToReport(localReport, reportDataFromServer.ReportsForDocuments);
            }

            saveUpdatedReports();
        }

        private void addToReport(POVReports.Report reportData, IEnumerable<PostTransAnalysisReportForDocument> reportItems)
        {
            // Items are grouped by the target language in each item's summary. For a language
            // already in the report, a new item replaces the stored one with the same
            // DocumentGuid: stored X and Y plus new Y2 (same GUID as Y) and Z give Y2, Z, X.
            var byLang = reportItems.GroupBy(x => x.Summary.DocumentInfo.TargetLang);
            foreach (var forLang in byLang)
            {
                IEnumerable<PostTransAnalysisReportForDocument> reportItemsForLang;

                object existingReportForLang = null;
                if (reportData.ReportsByLang.TryGetValue(forLang.Key, out existingReportForLang))
                {
                    //existing report
                    reportItemsForLang = enumerateExistingAndNewReportItems((existingReportForLang as PostTransAnalysisReport).ByDocument, forLang, reportItem => reportItem.DocumentGuid).ToList();
                }
                else
                {
                    //this language is missing completely
                    reportItemsForLang = forLang;
                }

                // The language entry is replaced by a new report built from the merged list, not
                // changed in place.
                reportData.ReportsByLang[forLang.Key] = new PostTransAnalysisReport(forLang.Key, reportItemsForLang);
            }
        }

        protected override PostTransAnalysisReports createNewReport(ReportSettings reportSettings, POVReports.ReportInfo ri)
        {
            // Settings are passed on as they are, with no cast to a specific settings type.
            return new PostTransAnalysisReports(ri, reportSettings);
        }
    }
}
