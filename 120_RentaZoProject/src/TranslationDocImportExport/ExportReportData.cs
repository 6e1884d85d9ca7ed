/*
 * Tallies export results by outcome and keeps them as an array for the report; Show decides
 * whether the report is worth displaying.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;

namespace RentaZo.Project.TranslationDocImportExport
{
    // This class is the data that should be shown by the import/export report form.
    public class ExportReportData
    {
        public int SucceededExports { get; private set; }
        public int FailedExports { get; private set; }
        public int WithWarnigns { get; private set; }

        public ExportResult[] Exported;

        public ExportReportData(List<ExportResult> exportReports)
        {
            SucceededExports = 0;
            FailedExports = 0;
            WithWarnigns = 0;

            foreach (ExportResult report in exportReports)
            {
                // Each result counts once: Failed and WithWarning have their own tallies, and
                // every other outcome counts as succeeded.
                if (report.Outcome == ExportResult.ExportOutcomes.Failed)
                {
                    this.FailedExports++;
                }
                else if (report.Outcome == ExportResult.ExportOutcomes.WithWarning)
                {
                    this.WithWarnigns++;
                }
                else
                {
                    this.SucceededExports++;
                }
            }
            this.Exported = exportReports.ToArray();
        }

        public bool Show
        {
            get
            {
                // A single clean success, or an empty list, gives false, so no report is shown;
                // two successes, or any failure or warning, give true.
                return this.FailedExports > 0 || this.WithWarnigns > 0 || this.SucceededExports > 1;
            }
        }
    }
}
