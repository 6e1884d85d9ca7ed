using System;
using System.Collections.Generic;

namespace RentaZo.Project.LogicAndData.POVReports
{
    /// <summary>
    /// The reports of all the project's languages taken together (ReportController.GetReportForAllLang):
    /// each MergeWith adds one language's calculated reports. Written from its caller.
    /// </summary>
    [Serializable]
    public class ReportAggregatedForLanguages
    {
        public readonly List<ReportForLang.LangReport> ProgressReports = new List<ReportForLang.LangReport>();
        public readonly List<ReportForLang.LangReport> AnalysisReports = new List<ReportForLang.LangReport>();
        public readonly List<ReportForLang.LangReport> PostTransAnalysisReports = new List<ReportForLang.LangReport>();

        /// <summary>
        /// Adds the calculated reports of one language; reports never calculated add nothing.
        /// </summary>
        public void MergeWith(ReportForLang reportForLang)
        {
            if (reportForLang == null) { throw new ArgumentNullException("reportForLang"); }

            add(ProgressReports, reportForLang.ProgressReport);
            add(AnalysisReports, reportForLang.AnalysisReport);
            add(PostTransAnalysisReports, reportForLang.PostTransAnalysisReport);
        }

        private static void add(List<ReportForLang.LangReport> list, ReportForLang.LangReport report)
        {
            if (report != null && report.IsAnyCalculationPerformed)
            {
                list.Add(report);
            }
        }
    }
}
