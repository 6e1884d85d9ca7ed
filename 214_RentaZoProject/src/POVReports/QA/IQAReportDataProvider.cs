/*
 * Supplies the QA report generator with all data for one export.
 */
namespace RentaZo.Project.POVReports.QA
{
    public interface IQAReportDataProvider
    {
        QAReportData GetReportData(bool separateReportsPerTranslator, bool skipErrorsWarningsOfNotAssignedDocuments);
    }
}
