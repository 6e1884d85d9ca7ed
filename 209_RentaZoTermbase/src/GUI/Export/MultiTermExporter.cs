/*
 * Runs a termbase export as a tracked job. The constructor tags the job type and builds its
 * description from the termbase info. DoJob exports with the supplied handler or one it
 * initialises, then stores a ClientExportResult holding the output file name with
 * TaskTrackerManager.
 */
using RentaZo.Controls.Job;
using RentaZo.Controls.Job.TaskTracker.JobResults;
using RentaZo.Common.Job;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.GUI.Export
{
    public partial class MultiTermExporter : RentaZo.Termbase.MultiTermExporter<IGuiContextProgressForm>
    {
        private readonly TBGlobalInfo tbInfo;
        private ITBExportHandler exportHandler;

        public MultiTermExporter(TBGlobalInfo tbInfo, MultiTermExportConfig config, ITBExportHandler handler = null) : base(config)
        {
            this.tbInfo = tbInfo;
            this.exportHandler = handler;
            JobInfo.JobTypeId = JobTypeIds.ExportTB;
            JobInfo.Description = TBJobInfoDescriptionHelper.GetDescriptionForMultiTermExporters(tbInfo);
        }

        public override void DoJob()
        {
            // Recorded before any handler is created, so the finally block uninitialises only a
            // handler made here, even when Export throws; a handler passed to the constructor is
            // left to its owner.
            var needInit = exportHandler == null;
            if (exportHandler == null)
                TBDirectAccessHelper.InitTBExportHandler(tbInfo, out exportHandler, false);
            try
            {
                Export(exportHandler);
                Result = new ClientExportResult() { PathToFile = config.outputFilename };
                TaskTrackerManager.Instance.StoreJobResult(JobInfo.JobId, Result);
            }
            finally
            {
                if (needInit)
                    TBDirectAccessHelper.UnInitTBExportHandler(tbInfo, ref exportHandler);
            }
        }

        protected override void onGUIContextAttached()
        {
            GuiContext.MakeProgressFormHideable();
            base.onGUIContextAttached();
        }
    }
}
