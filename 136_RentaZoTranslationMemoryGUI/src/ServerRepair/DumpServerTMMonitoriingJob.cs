/*
 * Runs a client-side job that has a server dump one translation memory and then copies the dump
 * into a local file. DoJob needs its steps in order: startServerJob starts the dump and keeps the
 * server job ID, the job then waits until the server reports that job finished, and onFinished
 * pulls the bytes by that ID. Downloading happens in chunks from a growing offset until no bytes
 * come back or the job is cancelled. Progress is scaled so that the read covers the last third of
 * the bar.
 */
using System;
using System.Text;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.GUI.ServerRepair
{
    class DumpServerTMMonitoriingJob : SimpleClientJobBase
    {
        private Guid tmGuid = Guid.Empty;
        private string dumpPath;

        protected string serverUrl;

        protected Guid serverJobId = Guid.Empty;
        protected object serverJobResult = null;

        public DumpServerTMMonitoriingJob(string serverUrl, Guid tmGuid, string dumpPath)
            : base()
        {
            // An empty URL, an empty path or Guid.Empty is rejected with ArgumentNullException,
            // not only a null value.
            if (String.IsNullOrEmpty(serverUrl))
                throw new ArgumentNullException("serverUrl");
            if (tmGuid == Guid.Empty)
                throw new ArgumentNullException("tmGuid");
            if (String.IsNullOrEmpty(dumpPath))
                throw new ArgumentNullException("dumpPath");

            this.serverUrl = serverUrl;
            this.tmGuid = tmGuid;
            this.dumpPath = dumpPath;
        }

        public override void DoJob()
        {
            serverJobId = startServerJob();
            // This blocks until the server job ends, so downloading never starts on an unfinished
            // dump.
            serverJobResult = ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverUrl, serverJobId, false, true, true);
            onFinished();
        }

        protected Guid startServerJob()
        {
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("RentaZo.TranslationMemory.GUI.ServerRepair.DumpServerTMMonitoriingJob.Description");
            // The whole job counts as one global step; detailed progress is set per chunk in
            // onFinished.
            JobInfo.MaxGlobalProgress = 1;
            JobInfo.CurrentGlobalProgress = 0;

            IServerTranslationMemoryManager servertTMManager = RemotingObjectFactory.GetServerTranslationMemoryManager(serverUrl, RemotingGuiBehavior.Disposable);
            return servertTMManager.BeginDumpServerTM(tmGuid);
        }

        protected void onFinished()
        {
            const int MAX_RETRY = 1; //1 time we wait in async base
            using (System.IO.FileStream fileStream = new System.IO.FileStream(dumpPath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None))
            {
                int readNum = 0;
                long fileSize;
                int retry = MAX_RETRY;

                long readFrom = 0;
                do
                {
                    try
                    {
                        byte[] buffer = null;
                        // This returns how many bytes were read starting at readFrom and reports
                        // the full dump size; a return of zero ends the loop.
                        readNum = ClientJobManager.Instance.GetBytes(serverJobId, out buffer, out fileSize, readFrom);

                        //write the file as get it, then set progress
                        if (readNum > 0)
                        {
                            fileStream.Write(buffer, 0, readNum);
                            readFrom += readNum;

                            // The divisor keeps the scaled values within int. For example,
                            // fileSize 1,000,000,000 gives 3e9 / 2147483647 = 1, plus 1 = 2, so
                            // MaxProgress is 1.5e9, and at readFrom 500,000,000 CurrentProgress is
                            // (5e8 + 2e9) / 2 = 1.25e9.
                            long progressDivisor = fileSize * 3 / int.MaxValue + 1;
                            JobInfo.MaxProgress = (int)(fileSize * 3 / progressDivisor); //we consider if the dump process is longer than the read, that's only for GUI
                            JobInfo.CurrentProgress = (int)((readFrom + fileSize * 2) / progressDivisor); //we double with the file write, that also a great load, and we add the dump progress
                        }
                        // After a successful call the timeout allowance resets, so the counter
                        // only limits consecutive timeouts.
                        retry = MAX_RETRY;
                    }
                    catch (Exception e)
                    {
                        // Only server timeouts spend the allowance; with MAX_RETRY at 1, the first
                        // timeout brings the counter to zero and is rethrown. Any other exception
                        // is rethrown at once.
                        if (RentaZo.Common.Application.ExceptionHandlerHelper.IsServerTimeoutError(e))
                        {
                            retry--;
                            if (retry <= 0)
                                throw;

                            readNum = 1; //we do not want to leave the loop if server is busy
                        }
                        else
                            throw;
                    }
                }
                while (readNum > 0 && !JobInfo.IsCancelled);

                // On cancellation the method returns early. The using block still closes the file,
                // leaving whatever bytes were already written.
                if (JobInfo.IsCancelled)
                    return;

                fileStream.Seek(0, System.IO.SeekOrigin.Begin);
            }
        }
    }
}
