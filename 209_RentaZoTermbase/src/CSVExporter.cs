using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Termbase.Common;


namespace RentaZo.Termbase
{
    public partial class CSVExporter : CSVExporter<IGuiContextProgressForm, ResumableContext>, IResumableJob
    {
        /// <summary>
        /// Both references come from the constructor; exportHandler may stay null until DoJob or
        /// Preview creates one for the duration of that call.
        /// </summary>
        private readonly TBGlobalInfo tbInfo;
        private ITBExportHandler exportHandler;

        /// <summary>
        /// Serializable snapshot for resuming: it holds only the termbase info and configuration,
        /// so a job rebuilt from it has no handler or writer and DoJob creates its own handler.
        /// </summary>
        [Serializable]
        public class CSVExporterJobState : ResumableJobStateBase
        {
            public TBGlobalInfo TBInfo;
            public CSVExportConfiguration ExportConfig;

            protected override IResumableJob createJobPrototypeWithThisState()
            {
                return new CSVExporter(TBInfo, ExportConfig);
            }
        }

        public CSVExporter(TBGlobalInfo globalInfo, CSVExportConfiguration expConfig, ITBExportHandler handler = null, StreamWriter writer = null)
        {
            tbInfo = globalInfo;
            config = expConfig;
            exportHandler = handler;
            this.writer = writer;
        }

        public override void DoJob()
        {
            ResumableContext.SignalStatusChanged();

            // Records ownership so that the finally block releases only a handler this call
            // initialized, while a handler passed to the constructor stays open for the caller.
            bool createdHandler = (exportHandler == null);

            if (exportHandler == null)
            {
                TBDirectAccessHelper.InitTBExportHandler(tbInfo, out exportHandler, false);
            }
            try
            {
                Export(exportHandler, config, null, writer);
            }
            finally
            {
                if (createdHandler)
                {
                    TBDirectAccessHelper.UnInitTBExportHandler(tbInfo, ref exportHandler);
                }
            }

            // Status is signalled only after a normal return, because an exception from Export
            // skips this line after the finally block runs.
            ResumableContext.SignalStatusChanged();
        }

        /// <summary>
        /// Produces a header and at most itemCount rows: with itemCount 5 and a handler ItemCount
        /// of 3, it reads three entries, and null entries are skipped, so fewer rows may come back.
        /// </summary>
        public void Preview(CSVExportConfiguration config, int itemCount, out string[] header, out List<string[]> rows)
        {
            header = new string[0];
            rows = new List<string[]>();

            bool createdHandler = (exportHandler == null);

            if (exportHandler == null)
            {
                TBDirectAccessHelper.InitTBExportHandler(tbInfo, out exportHandler, false);
            }
            try
            {
                // Preview does not call Export, so it sets the inherited handler, termCounts and
                // config itself; the passed config replaces the job's own, which later DoJob and
                // CreateJobState calls use.
                handler = exportHandler;
                termCounts = handler.MaximumTermCounts;
                this.config = config;
                CSVFieldExporter[] fieldExporters = BuildFieldExporters(config.EntryOptions);
                header = ExportHeaders(fieldExporters);
                rows = new List<string[]>();
                for (int i = 0; i < itemCount && i < handler.ItemCount; i++)
                {
                    TBEntry entry = handler.GetItemEntry(i);
                    if (entry != null)
                    {
                        string[] currentRows = ExportRow(entry, fieldExporters);
                        rows.Add(currentRows);
                    }
                }
            }
            finally
            {
                if (createdHandler)
                {
                    TBDirectAccessHelper.UnInitTBExportHandler(tbInfo, ref exportHandler);
                }
            }
        }

        #region IResumableJob Members

        ResumableJobStateBase IResumableJob.CreateJobState()
        {
            return new CSVExporterJobState()
            {
                TBInfo = this.tbInfo,
                ExportConfig = this.config
            };
        }

        /// <summary>
        /// Forwards the explicit interface property to the inherited ResumableContext.
        /// </summary>
        ResumableContext IResumableJob.ResumableContext
        {
            get { return ResumableContext; }
            set { ResumableContext = value; }
        }

        #endregion
    }
}
