namespace RentaZo.Project.Reports.QA
{
    /// <summary>
    /// Provides QA data for (QA) reports - a shared interface used by various types of QA reports
    /// </summary>
    public interface IQAReportDataProvider
    {
        /// <summary>
        /// Provides the QA data for (QA) reports
        /// </summary>
        /// <param name="separateReportsPerTranslator">page-per-user export for LQA evalution</param>
        /// <param name="skipErrorsWarningsOfNotAssignedDocuments">Skip the calculation of visible errors and warnings of not assigned documents</param>
        /// <returns>The QA report data</returns>
        QAReportData GetReportData(bool separateReportsPerTranslator, bool skipErrorsWarningsOfNotAssignedDocuments);
    }
}
