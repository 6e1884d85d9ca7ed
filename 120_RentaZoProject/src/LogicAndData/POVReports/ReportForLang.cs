using System;

namespace RentaZo.Project.LogicAndData.POVReports
{
    /// <summary>
    /// The reports of one target language held by the older report store (ReportController, Report):
    /// progress, analysis and post-translation analysis. A report not yet calculated is present but empty
    /// (IsAnyCalculationPerformed false). Written from its callers (Report, ReportController,
    /// CalculateReportsController); binary-serialized into the project's overview cache.
    /// </summary>
    [Serializable]
    public class ReportForLang
    {
        public LangReport ProgressReport;
        public LangReport AnalysisReport;
        public LangReport PostTransAnalysisReport;

        /// <summary>
        /// A report entry with all three reports present and none calculated.
        /// </summary>
        public static ReportForLang CreateEmpty()
        {
            return new ReportForLang()
            {
                ProgressReport = new LangReport(),
                AnalysisReport = new LangReport(),
                PostTransAnalysisReport = new LangReport()
            };
        }

        /// <summary>
        /// Takes over the reports of the update that were calculated (IsAnyCalculationPerformed); the others stay as they are.
        /// Written from 237's ServerProjectReportCache, which merges a newly calculated report into the stored one.
        /// </summary>
        public void UpdateWith(ReportForLang update)
        {
            if (update == null)
                return;
            if (update.ProgressReport != null && update.ProgressReport.IsAnyCalculationPerformed)
                ProgressReport = update.ProgressReport;
            if (update.AnalysisReport != null && update.AnalysisReport.IsAnyCalculationPerformed)
                AnalysisReport = update.AnalysisReport;
            if (update.PostTransAnalysisReport != null && update.PostTransAnalysisReport.IsAnyCalculationPerformed)
                PostTransAnalysisReport = update.PostTransAnalysisReport;
        }

        /// <summary>
        /// One calculated report of one language: the language's result of the report job
        /// (the entry of the built report's ReportsByLang), with its calculation time.
        /// </summary>
        [Serializable]
        public class LangReport : ReportBase
        {
            public object Result;

            /// <summary>The older progress report's parts (from the calls of the older CalculateReportJobBase): the summary and the rows by user.</summary>
            public ProgressSummaryReport ProgressSummaryReport;
            public ProgressByUserReport ProgressByUserReport;

            /// <summary>The older analysis report's settings (from the same calls).</summary>
            public RentaZo.Project.POVReports.AnalysisReportSettings Settings;

            /// <summary>The older post-translation analysis report's rows by user name (from the same calls; "#summary#" for the sum).</summary>
            public System.Collections.Generic.Dictionary<string, RentaZo.Project.POVReports.PostTransAnalysisReportForUser> ReportItems = new System.Collections.Generic.Dictionary<string, RentaZo.Project.POVReports.PostTransAnalysisReportForUser>();
        }
    }
}
