/*
 * Client job that asks the server to start computing live storage statistics and then blocks until
 * that server job ends. DoJob runs four steps in order: it prepares the job info, starts the
 * server job, waits on it through the embedded executor, and stores the outcome. The server
 * reports no gradual progress, so the job is marked for an indefinite progress indicator.
 */
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerConfig;
using System;

namespace RentaZo.Networking.Client.StorageSpaceStatistics
{
    public class StorageSpaceStatisticsClientJob : ClientJobMonitoringServerJob<IGuiContextProgressForm>
    {
        private readonly IServerMainConfigManager serverManager;

        public StorageSpaceStatisticsClientJob(string serverUrl, bool updateGlobalProgress = true)
            : base(serverUrl, updateGlobalProgress)
        {
            // The proxy is created once here and reused by startServerJob.
            serverManager = RemotingObjectFactory.GetServerMainConfigManager(serverUrl);
        }

        protected override void prepareBeforeStartingServerJob()
        {
            base.prepareBeforeStartingServerJob();

            // this is a (non-progressable job, therefore it is neccessary to mark the context if
            // you want a spinning progress bar indicator
            jobInfo.HasNonGradualGlobalProgress = true;
        }

        protected override Guid startServerJob()
        {
            // The returned id is what the wait in DoJob tracks.
            Guid result = serverManager.BeginGetLiveStorageSpaceStatistics();

            return result;
        }

        public override void DoJob()
        {
            prepareBeforeStartingServerJob();
            serverJobId = startServerJob();

            // The call blocks until the server job ends, and its result feeds onFinished.
            serverJobResult = ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverUrl, serverJobId, false, true, updateGlobalProgress);
            onFinished();
        }

        protected override void onFinished()
        {
            // Clearing the result first keeps an earlier result from surviving a null outcome.
            Result = null;

            if (serverJobResult == null)
                return;

            Result = serverJobResult;

            jobInfo.LogInfo(CommonProgressTexts.COMPLETED);
        }
    }
}
