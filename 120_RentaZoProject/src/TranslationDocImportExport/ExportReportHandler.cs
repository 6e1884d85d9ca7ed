/*
 * Shows the export report modally when there is something worth reporting, then passes the
 * exceptions of failed exports to ErrorReporter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Job;

namespace RentaZo.Project.TranslationDocImportExport
{
    class ExportReportHandler
    {
        public static void ShowExportReport(ExportReportData report, IWin32Window parentForm = null)
        {
            if (report == null || !report.Show)
                return;

            using (var form = new ExportReportForm(report))
            {
                form.ShowDialog(parentForm);
                // Runs only after the dialog is closed; failed results without an exception are
                // left out.
                ErrorReporter.SendReport(report.Exported.Where(r => r.Outcome == ExportResult.ExportOutcomes.Failed && r.Exception != null).Select(r => r.Exception));
            }
        }

        public static void ShowExportReport(List<ExportResult> reports, IWin32Window parentForm = null)
        {
            if(reports == null)
                return;

            // A null list shows nothing; otherwise the list is tallied first so that Show can
            // decide.
            ExportReportHandler.ShowExportReport(new ExportReportData(reports), parentForm);
        }
    }
}
