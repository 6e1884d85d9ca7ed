/*
 * Runs a client job that starts a job on a server and keeps its result. DoJob calls the
 * preparation hook, gets a server job id from the subclass's startServerJob, passes that id and
 * the server URL to ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish, stores what it
 * returns, then calls onFinished.
 */
using System;

using RentaZo.Common.Job;


namespace RentaZo.Controls.Job
{
    public abstract class ClientJobMonitoringServerJob<TGuiContext, TResumableContext> : JobBaseWithExecutionResumableContext<TGuiContext, TResumableContext> where TGuiContext : IGuiContext where TResumableContext : IResumableContext
    {
        /// <summary>
        /// Stays Guid.Empty until DoJob has called startServerJob.
        /// </summary>
        protected Guid serverJobId = Guid.Empty;
        protected string serverUrl;
        protected object serverJobResult;
        protected bool updateGlobalProgress;


        /// <param name="updateGlobalProgress">If true, the progress of the job will be continuously mapped to the global progress.</param>
        protected ClientJobMonitoringServerJob(string serverUrl, bool updateGlobalProgress = true) {
            // An empty URL is rejected as well as null.
            if (String.IsNullOrEmpty(serverUrl)) {
                throw new ArgumentNullException("serverUrl");
            }
            this.serverUrl = serverUrl;
            this.updateGlobalProgress = updateGlobalProgress;
        }

        public override void DoJob() {
            prepareBeforeStartingServerJob();
            serverJobId = startServerJob();
            // The id must already come from startServerJob; onFinished can then read
            // serverJobResult.
            serverJobResult = ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverUrl, serverJobId, false, true, updateGlobalProgress: updateGlobalProgress);
            onFinished();
        }

        protected abstract Guid startServerJob();

        protected virtual void prepareBeforeStartingServerJob() { }
        protected virtual void onFinished() { }
    }
}
