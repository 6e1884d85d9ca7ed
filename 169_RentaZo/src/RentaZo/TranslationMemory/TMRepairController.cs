// In no part of the first commit: written from its callers (169's TMRepairForm and TMRepairInitData, 136's TMRepairDump,
// TMRepairInitData, TMRepairReindex and ClientTranslationMemoryManager.repairLocalTM). The client-side repair of a local
// TM: the TM is first dumped to a TMX file (so its content is kept whatever the repair does), then reindexed through a
// maintenance session, as ServerTMRepairController does on the server.
using System;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Export;

namespace RentaZo.TranslationMemory
{
    public class TMRepairController : IDisposable
    {
        private readonly TMEngineType engineType;
        private readonly string name;
        private readonly RentaZo.TMEngineWrapper.TranslationMemory tm;
        private IMaintenanceSession maintenanceSession;
        private volatile int segmentsWritten;
        private volatile TMDumpStatus dumpStatus = TMDumpStatus.Working;
        private bool disposed;

        /// <summary>
        /// The TMX file the TM's entries are dumped to before reindexing.
        /// </summary>
        public string TmxDumpFileName { get; set; }

        /// <summary>
        /// True when the user wants the repair to end once the dump is written.
        /// </summary>
        public bool StopAfterDump { get; set; }

        /// <param name="engineType">The engine of the TM.</param>
        /// <param name="name">The TM's name (the NGTM engine finds its TMs by name).</param>
        /// <param name="tm">The TM opened for repair (TMFunctions.GetTM(guid, true)); null for an NGTM TM.</param>
        public TMRepairController(TMEngineType engineType, string name, RentaZo.TMEngineWrapper.TranslationMemory tm)
        {
            this.engineType = engineType;
            this.name = name;
            this.tm = tm;
        }

        /// <summary>
        /// Entries written to the dump so far.
        /// </summary>
        public int SegmentsWritten => segmentsWritten;

        /// <summary>
        /// Working while DumpMemory runs, then how it finished.
        /// </summary>
        public TMDumpStatus DumpStatus => dumpStatus;

        /// <summary>
        /// SegmentsWritten and DumpStatus are kept current by DumpMemory as it writes, so there is nothing to fetch.
        /// </summary>
        public void DumpRefreshAsync()
        {
        }

        /// <summary>
        /// Writes every entry of the TM to TmxDumpFileName as TMX. Runs on the caller's (worker) thread; failures are
        /// thrown after DumpStatus is set to FinishedWithError.
        /// </summary>
        public void DumpMemory()
        {
            dumpStatus = TMDumpStatus.Working;
            segmentsWritten = 0;
            try
            {
                TMInfo tmInfo = tm != null
                    ? tm.Info
                    : ((NGTMEngine)TMEngineCollection.GetTMEngine(TMEngineType.NGTMEngine)).GetInfoByName(name, true);
                TMGlobalInfo info = TMGlobalInfo.CreateFromTMInfo(tmInfo, TMType.Local, "");
                info.TMEngineType = engineType;
                new DumpExporter(this, info, TmxDumpFileName).DoJob();
                dumpStatus = TMDumpStatus.FinishedWithSuccess;
            }
            catch
            {
                dumpStatus = TMDumpStatus.FinishedWithError;
                throw;
            }
        }

        /// <summary>
        /// Rebuilds the TM's index (blocks until done; SegmentsReindexed can be read meanwhile from another thread).
        /// </summary>
        public void ReindexMemory()
        {
            if (maintenanceSession == null)
                maintenanceSession = TMOperationsHelper.GetMaintenanceSession(engineType, name, tm, false);
            maintenanceSession.ReindexMemory();
        }

        /// <summary>
        /// Entries reindexed so far (0 before ReindexMemory has started).
        /// </summary>
        public int SegmentsReindexed
        {
            get
            {
                IMaintenanceSession session = maintenanceSession;
                if (session == null)
                    return 0;
                int progress = 0, entriesIndexed = 0;
                session.RepairProgress(ref progress, ref entriesIndexed);
                return entriesIndexed;
            }
        }

        public void Dispose()
        {
            // Guarded so repeated Dispose calls release the maintenance session only once.
            if (disposed)
                return;
            maintenanceSession?.TryDispose();
            disposed = true;
        }

        /// <summary>
        /// The local TMX exporter over the TM's own query window, counting the entries it writes.
        /// </summary>
        private class DumpExporter : LocalTMXExporterBase<INoGuiContext>
        {
            private readonly TMRepairController owner;

            public DumpExporter(TMRepairController owner, TMGlobalInfo info, string filePath) : base(info, filePath, null)
            {
                this.owner = owner;
            }

            protected override void MoveNext()
            {
                base.MoveNext();
                owner.segmentsWritten++;
            }
        }
    }
}
