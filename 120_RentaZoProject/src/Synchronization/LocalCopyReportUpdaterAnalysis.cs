/*
 * Merges analysis reports received from the server into the project's stored reports. Each server
 * entry is matched to a local report through the base class. Its per-document items are then
 * merged language by language, and all touched reports are written back by one saveUpdatedReports
 * call after the loop.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.Project.POVReports.LocalCopySync;
using RentaZo.Project.POVReports;
using RentaZo.Project.LogicAndData.POVReports;

namespace RentaZo.Project.Synchronization
{
    class LocalCopyReportUpdaterAnalysis : LocalCopyReportUpdaterBase<AnalysisReports>
    {
        private readonly ReportsManager reportsManager;

        public LocalCopyReportUpdaterAnalysis(ReportsManager reportsManager) : base (reportsManager)
        {
            this.reportsManager = reportsManager;
        }

        public void SaveIntoProject(IEnumerable<AnalysisReportForLocalCopy> reportsData)
        {
            foreach (var reportDataFromServer in reportsData)
            {
                // Entries with the same report ID reuse the cached object, so their items build up
                // in one report before saving.
                var localReport = getReportOrCreateNew(reportDataFromServer.ReportHeader, reportDataFromServer.ReportSettings);
                addToReport(localReport, reportDataFromServer.ReportsForDocuments);
            }

            saveUpdatedReports();
        }

        protected void addToReport(AnalysisReports reportData, IEnumerable<AnalysisReportItem> reportItems)
        {
            // Each target language found in the new items has its entry rebuilt. If the language
            // exists, its items are merged with the new ones: existing A and B plus new A2 (same
            // GUID as A) and C give A2, C, B. Otherwise the new items are used alone.
            var byLang = reportItems.GroupBy(x => x.DocumentInfo.TargetLang);
            foreach (var forLang in byLang)
            {
                IEnumerable<AnalysisReportItem> reportItemsForLang;

                object existingReportForLang = null;
                if (reportData.ReportsByLang.TryGetValue(forLang.Key, out existingReportForLang))
                {
                    //existing report
                    reportItemsForLang = enumerateExistingAndNewReportItems((existingReportForLang as AnalysisReport).ByDocument, forLang, reportItem => reportItem.DocumentInfo.DocumentGuid).ToList();
                }
                else
                {
                    //this language is missing completely
                    reportItemsForLang = forLang;
                }

                reportData.ReportsByLang[forLang.Key] = new AnalysisReport(forLang.Key, reportItemsForLang);
            }
        }

        protected override AnalysisReports createNewReport(ReportSettings reportSettings, ReportInfo ri)
        {
            return new AnalysisReports(ri, reportSettings as AnalysisReportSettings);
        }      
    }
}
