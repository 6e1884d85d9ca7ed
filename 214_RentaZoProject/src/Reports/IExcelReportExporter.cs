/*
 * Exports a report to a file path using an explicitly given CSV separator.
 */
namespace RentaZo.Project.Reports
{
    public interface IExcelReportExporter
    {
        void Export(string targetFilePath, string explicitCsvSeparator);
    }
}
