/*
 * Entry points for exporting termbases from a WinForms owner window. ExportTB shows the settings
 * dialog for one termbase and builds the exporter for the chosen format. It runs that exporter
 * with a hideable progress window when there is no handler, or a progress form when there is one.
 * BatchExportTB shows the same dialog in batch mode and hands all termbases to a TBBatchExportJob.
 * It returns whether that job succeeded and passes back its result.
 */
namespace RentaZo.Termbase.GUI.Export;

using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls.Job;
using RentaZo.Controls.ResFx;
using RentaZo.Termbase.CellBased.Export;
using RentaZo.Termbase.Common;

using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

public class TBExporter
{
    public static void ExportTB(Form owner, TBGlobalInfo globalInfo, ITBExportHandler handler, bool showBackgroundTasksWindow)
    {
        using TBExportSettingsForm form = new();
        // The last argument is false for single export; BatchExportTB passes true.
        form.Init(globalInfo, handler, false);
        // Cancelling the dialog exports nothing.
        if (form.ShowDialog() != DialogResult.OK) return;

        switch (form.ExportFormat)
        {
            case TermbaseExportFormat.Csv:
                var cellParams = new CellBasedExporterFactoryParams
                {
                    ExportFormat = form.ExportFormat,
                    Configuration = form.Configuration,
                    TBGlobalInfo = globalInfo,
                    ExportHandler = handler,
                };
                cellBasedExport(owner, handler, cellParams);
                break;
            case TermbaseExportFormat.Xlsx:
                var xlsxParams = new CellBasedExporterFactoryParams
                {
                    ExportFormat = form.ExportFormat,
                    Configuration = new CSVExportConfiguration { EntryOptions = form.Configuration.EntryOptions, File = form.Configuration.File },
                    TBGlobalInfo = globalInfo,
                    ExportHandler = handler,
                };
                cellBasedExport(owner, handler, xlsxParams);
                break;
            case TermbaseExportFormat.MultiTerm:
                MultiTermExporter exporter = new MultiTermExporter(globalInfo, new MultiTermExportConfig(form.Configuration.File, RentaZoResourceManager.Instance.ResLanguage, true), handler);
                // No handler means a hideable progress window; with a handler the export runs in a
                // progress form instead.
                if (handler == null)
                    ClientJobExecuter.ExecuteWithHideableProgress<IGuiContextProgressForm>(exporter, owner, true, true, null);
                else
                    ClientJobExecuter.ExecuteWithProgressForm<IGuiContextProgressForm>(exporter, owner, false, false);
                break;
        }
    }

    /// <summary>
    /// The CSV and XLSX paths share this method; only the factory parameters differ.
    /// </summary>
    private static void cellBasedExport(Form owner, ITBExportHandler handler, CellBasedExporterFactoryParams factoryParams)
    {
        CellBasedExporterBase<IGuiContextProgressForm> exporter = CellBasedExporterFactory<CellBasedExporter>.CreateJob(factoryParams);
        if (handler == null)
            ClientJobExecuter.ExecuteWithHideableProgress<IGuiContextProgressForm>(exporter, owner, true, true, null);
        else
            ClientJobExecuter.ExecuteWithProgressForm<IGuiContextProgressForm>(exporter, owner, false, false);
    }

    public static bool BatchExportTB(Form owner, IEnumerable<TBGlobalInfo> globalInfos, ITBExportHandler handler, out BatchExportJobBaseResult exportResult, bool isExportAndDelete = false)
    {
        exportResult = null;
        // An empty collection returns false at once: no dialog is shown and exportResult stays
        // null.
        if (!globalInfos.Any()) return false;

        using TBExportSettingsForm form = new();
        // The dialog is set up from the first termbase only, and its settings then apply to every
        // termbase in the batch.
        form.Init(globalInfos.First(), handler, true);
        if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK) return false;

        var exportJob = new TBBatchExportJob<IGuiContextOwnerForm>(form.Configuration, form.ExportFormat, form.LowExt, globalInfos, handler, isExportAndDelete);
        var result = ClientJobExecuter.ExecuteWithHideableProgress<IGuiContextOwnerForm>(exportJob, owner, true, true, null);
        if (result)
        {
            // Filled only when the job succeeds; if the job result is not a
            // BatchExportJobBaseResult, the as cast leaves it null.
            exportResult = exportJob.Result as BatchExportJobBaseResult;
        }
        return result;
    }
}
