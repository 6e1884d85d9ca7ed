/*
 * Runs a cell-based termbase export as a tracked job. Setup must come before DoJob: it stores the
 * provider and its settings, and takes the configuration, termbase info and optional export
 * handler from the factory params, which it casts to CellBasedExporterFactoryParams. DoJob exports
 * through the base class, records the configuration's file path as the job result and stores it
 * with the task tracker. If no handler was supplied, DoJob opens one for the job and closes it in
 * finally.
 */
using System.IO;
using RentaZo.Controls.Job;
using RentaZo.Controls.Job.TaskTracker.JobResults;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.CellBased;
using RentaZo.Termbase.CellBased.Export;
using RentaZo.Common;
using RentaZo.Common.Job;

namespace RentaZo.Termbase.GUI.Export
{
    public class CellBasedExporter : CellBasedExporterBase<IGuiContextProgressForm>, ICellBasedExporter
    {
        public CellBasedExporter()
        {
            JobInfo.JobTypeId = JobTypeIds.ExportTB;
        }

        ICellBasedTBExportProvider exportProvider;
        CellBasedTBProviderSettings providerSettings;

        TBGlobalInfo tbGlobalInfo;

        public void Setup(ICellBasedTBExportProvider exportProvider, CellBasedTBProviderSettings providerSettings, CellBasedExporterFactoryParamsBase factoryParams)
        {
            this.exportProvider = exportProvider;
            this.providerSettings = providerSettings;

            var p = (CellBasedExporterFactoryParams)factoryParams;
            this.exportSettings = p.Configuration;
            this.tbGlobalInfo = p.TBGlobalInfo;
            this.exportHandler = p.ExportHandler;
            this.jobInfo.Description = TBJobInfoDescriptionHelper.GetDescriptionForCellBasedExporters(exportProvider, tbGlobalInfo);
        }

        public override void DoJob()
        {
            // Only a handler opened here is closed afterwards; a handler passed through Setup
            // stays open for its owner.
            bool exportHandlerShouldBeUninited = exportHandler == null;
            if (exportHandler == null) TBDirectAccessHelper.InitTBExportHandler(tbGlobalInfo, out this.exportHandler, false);

            try
            {
                Export(exportProvider, providerSettings, exportHandler, null);

                this.Result = new ClientExportResult
                {
                    PathToFile = exportSettings.File
                };

                TaskTrackerManager.Instance.StoreJobResult(JobInfo.JobId, this.Result);
            }
            catch (IOException)
            {
                JobInfo.LogErrorLocalized(ExceptionMessageSources.Component, "CellBasedExporter.IOException");
            }
            finally
            {
                if (exportHandlerShouldBeUninited) TBDirectAccessHelper.UnInitTBExportHandler(tbGlobalInfo, ref this.exportHandler);
            }
        }

        /// <summary>
        /// Lets the progress form be hidden before the base class handles the attached context.
        /// </summary>
        protected override void onGUIContextAttached()
        {
            GuiContext.MakeProgressFormHideable();

            base.onGUIContextAttached();
        }
    }
}
