using RentaZo.TranslationMemory.Common;
using RentaZo.TMEngineWrapper;
using System;
using Common = RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
    /// <summary>
    /// Wrapper class for use in TMController, to manage tm repair sessions.
    /// </summary>
    /// 
    public class ServerTMRepairController : IDisposable
    {
        /// <summary>
        /// Controls a single maintenance session taken from the memory at construction; disposing
        /// releases that session once.
        /// </summary>
        private bool disposed = false;
        private readonly MaintenanceSession maintenanceSession;
        private readonly TMEngineWrapper.TranslationMemory tm;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="tm">TranslationMemory.</param>
        public ServerTMRepairController(TMEngineWrapper.TranslationMemory tm)
        {
            this.tm = tm;
            // The session is opened here and stays open until Dispose, so progress reads always
            // query the same session.
            maintenanceSession = tm.GetMaintenanceSession(false);
        }

        public void Dispose()
        {
            // Guarded so repeated Dispose calls release the maintenance session only once.
            if (!disposed)
            {
                maintenanceSession.TryDispose();
                disposed = true;
            }
        }

        public void ReindexMemory()
        {
            maintenanceSession.ReindexMemory();
        }

        /// <summary>
        /// Get the number of processed entries. Currently always 0 as only
        /// legacy none GTM is currently supported.
        /// </summary>
        public int EntriesReindexed
        {
            // Each read asks the session again for both values and returns only the entry count.
            get
            {
                int entriesReindexed = 0;
                int progress = 0;
                maintenanceSession.RepairProgress(ref progress, ref entriesReindexed);
                return entriesReindexed;
            }
        }

        /// <summary>
        /// Get the progress of TM reindexing. Currently always 0 as only
        /// legacy none GTM is currently supported.
        /// </summary>
        public int Progress
        {
            get
            {
                int progress = 0;
                int entriesReindexed = 0;
                maintenanceSession.RepairProgress(ref progress, ref entriesReindexed);
                return progress;
            }
        }
    }

}
