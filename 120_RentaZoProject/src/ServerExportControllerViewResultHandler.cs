/*
 * Turns a server export job's per-file results into an export report and shows it; a result of any
 * other type, or one with a null or empty file list, shows nothing.
 */
using RentaZo.Common;
using RentaZo.Controls.Job;
using RentaZo.Controls.Job.TaskTracker;
using RentaZo.Controls.Job.TaskTracker.JobResults;
using RentaZo.Project.TranslationDocImportExport;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.Project
{
    public class ServerExportControllerViewResultHandler : IJobResultHandler
    {
        public void HandleResult(object result, string serverUrl)
        {
            ServerExportResult sr = result as ServerExportResult;
            if (sr != null && sr.PerFileResults != null && sr.PerFileResults.Any())
            {
                // Each per-file entry keeps its document name, exported path, outcome and
                // warnings, while the exception argument is always null.
                List<ExportResult> exportResults = sr.PerFileResults.Select(er => new ExportResult(System.Guid.Empty, er.DocumentName, er.ExportedFilePath, (System.Exception)null, er.Outcome, er.Warnings)).ToList();
                ExportReportData reportData = new ExportReportData(exportResults);
                ExportReportHandler.ShowExportReport(reportData, (IWin32Window)null);
            }
        }
    }
}
