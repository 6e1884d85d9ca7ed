/*
 * Exports several termbases as one batch job, with an optional delete of each termbase after its
 * export. Both the ITBExportHandler and one settings configuration are shared by all termbases.
 * The constructor sets the job description, the job type and the output extension.
 * prepareExportJob builds a separate exporter for each termbase according to the chosen format.
 * delete removes a termbase and records any failure instead of throwing.
 */
namespace RentaZo.Termbase.GUI.Export;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Controls.Job;
using RentaZo.Controls.ResFx;
using RentaZo.Termbase.CellBased.Export;
using RentaZo.Termbase.Common;

using System;
using System.Collections.Generic;

internal class TBBatchExportJob<TGuiContext> : BatchExportJobBase<TGuiContext>
    where TGuiContext : IGuiContext
{
    /// <summary>
    /// Template settings, cloned for each termbase with that termbase's file path.
    /// </summary>
    private readonly CSVExportConfiguration configuration;
    private readonly TermbaseExportFormat exportFormat;
    private readonly ITBExportHandler handler;

    public TBBatchExportJob(CSVExportConfiguration configuration, TermbaseExportFormat exportFormat, string lowExt,
        IEnumerable<TBGlobalInfo> tbs, ITBExportHandler handler, bool isExportAndDelete = false)
        : base(configuration.File, tbs, HeavyResourceTypes.Termbase, isExportAndDelete)
    {
        this.configuration = configuration;
        this.exportFormat = exportFormat;
        this.handler = handler;

        this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("HeavyResource.BatchExport.JobDescription.TB");
        this.JobInfo.JobTypeId = JobTypeIds.ExportTB;

        // Zipping changes the extension only for an exact ".csv". For example, zipped with ".xlsx"
        // still gives ".xlsx", so the caller must pass a lowercase extension.
        if (configuration.Zipped && lowExt == ".csv")
            this.fileExtension = ".zip";
        else
            this.fileExtension = lowExt;
    }

    /// <summary>
    /// A failed delete does not stop the batch. It is written to the item's progress and to the
    /// log, then stored in failedToDeleteResources under the termbase GUID.
    /// </summary>
    protected override void delete(INameGuidProvider resource, ProgressForOneItem progressForFile)
    {
        TBGlobalInfo tb = resource as TBGlobalInfo;
        try
        {
            TBFunctions.DeleteTB(tb);
            progressForFile.LogInfo(RentaZoResourceManager.Instance.GetString("HeavyResource.BatchExport.Deleted"));
        }
        catch (Exception e)
        {
            progressForFile.LogError(RentaZoResourceManager.Instance.GetString("HeavyResource.BatchExport.DeleteFailed"));
            Bridarix.Utils.Log.WriteError("Failed to delete one of the selected TBs (" + tb.Name + ")", e);
            this.failedToDeleteResources[tb.Guid] = tb.Name;
        }
    }

    protected override IJob prepareExportJob(INameGuidProvider resource, string filePath, ProgressForOneItem progressForOneItem)
    {
        TBGlobalInfo tb = resource as TBGlobalInfo;
        string fileName = null;
        if (this.configuration.Zipped)
        {
            // Name of the CSV inside the archive. For example, "out\Glossary.zip" becomes
            // "Glossary.csv", because ChangeExtension adds the dot.
            fileName = System.IO.Path.GetFileName(System.IO.Path.ChangeExtension(filePath, "csv"));
        }
        // Cloned so that each termbase gets its own output path without changing the shared
        // template.
        CSVExportConfiguration configuration = this.configuration.Clone(filePath, fileName);
        IJob exportJob = null;

        switch (exportFormat)
        {
            case TermbaseExportFormat.Csv:
                CellBasedExporterFactoryParams cellParams = new()
                {
                    ExportFormat = exportFormat,
                    Configuration = configuration,
                    TBGlobalInfo = tb,
                    ExportHandler = handler,
                };
                exportJob = CellBasedExporterFactory<CellBasedExporter>.CreateJob(cellParams);
                break;
            case TermbaseExportFormat.Xlsx:
                var xlsxParams = new CellBasedExporterFactoryParams
                {
                    ExportFormat = exportFormat,
                    Configuration = new CSVExportConfiguration { EntryOptions = configuration.EntryOptions, File = configuration.File },
                    TBGlobalInfo = tb,
                    ExportHandler = handler,
                };
                exportJob = CellBasedExporterFactory<CellBasedExporter>.CreateJob(xlsxParams);
                break;
            case TermbaseExportFormat.MultiTerm:
                // MultiTerm export takes only the file path from the settings, plus the current
                // resource language.
                exportJob = new MultiTermExporter(tb, new MultiTermExportConfig(configuration.File, RentaZoResourceManager.Instance.ResLanguage, true), handler);
                break;
        }

        // Stays null for any format not handled in the switch.
        return exportJob;
    }
}
