using System;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;

namespace RentaZo.Controls.Job
{
    /// <summary>
    /// Runs a job from inside another running job (the embedding job) and blocks the embedding
    /// job's thread until it finishes: the inner job's progress is shown through the embedding
    /// job, and cancelling the embedding job cancels the inner one.
    /// </summary>
    public static class ClientJobExecuterForEmbedded
    {
        /// <summary>
        /// Runs a client job in the embedding job's session (not listed in the task tracker) and
        /// returns its result; its progress goes to progressContext where one is given.
        /// </summary>
        public static object RegisterClientJobAndWaitForFinish(JobBase embeddingJob, IJob job, IProgressContext progressContext = null)
        {
            ClientJobManager.Instance.RegisterLocalJob(job, false, embeddingJob.SessionKey);
            ClientJobManager.JobChangedDelegate onChange = info =>
            {
                progressContext.MaxProgress = info.MaxProgress;
                progressContext.CurrentProgress = info.CurrentProgress;
            };
            return waitAndEnd(embeddingJob, job.JobInfo.JobId, progressContext == null ? null : onChange, true);
        }

        /// <summary>
        /// Follows a job already started on the server: its progress is copied to the embedding
        /// job (the global progress too if updateGlobalProgress); removeJobWhenFinished ends the
        /// server job at the end and returns its result.
        /// </summary>
        public static object RegisterServerJobAndWaitForFinish(JobBase embeddingJob, string serverUrl, Guid serverJobId,
            bool includeInListing = false, bool removeJobWhenFinished = true, bool updateGlobalProgress = true)
        {
            ClientJobManager.Instance.RegisterServerJob(serverUrl, serverJobId, includeInListing);
            JobInfo target = embeddingJob.JobInfo;
            ClientJobManager.JobChangedDelegate onChange = info =>
            {
                target.MaxProgress = info.MaxProgress;
                target.CurrentProgress = info.CurrentProgress;
                if (updateGlobalProgress)
                {
                    target.MaxGlobalProgress = info.MaxGlobalProgress;
                    target.CurrentGlobalProgress = info.CurrentGlobalProgress;
                }
            };
            return waitAndEnd(embeddingJob, serverJobId, onChange, removeJobWhenFinished);
        }

        /// <summary>
        /// Follows a job already started on the server that may finish there without this client: the wait
        /// ends when the embedding job is cancelled, but the server job is not cancelled with it.
        /// A finished server job is ended and its result returned; removeJobWhenFinished also drops it from the job list.
        /// </summary>
        public static object RegisterServerJobAsFinishableWithoutClient(JobBase embeddingJob, string serverUrl, Guid serverJobId,
            bool includeInListing = true, bool removeJobWhenFinished = false)
        {
            ClientJobManager.Instance.RegisterServerJob(serverUrl, serverJobId, includeInListing);
            ClientJobManager.Instance.WaitForJobToFinish(serverJobId, false, false, () => embeddingJob.JobInfo.IsCancelled);
            if (embeddingJob.JobInfo.IsCancelled)
                return null;
            var result = ClientJobManager.Instance.EndJob(serverJobId);
            if (removeJobWhenFinished)
                ClientJobManager.Instance.RemoveJob(serverJobId);
            return result;
        }

        private static object waitAndEnd(JobBase embeddingJob, Guid jobId, ClientJobManager.JobChangedDelegate onChange, bool endJob)
        {
            if (onChange != null)
                ClientJobManager.Instance.SubsribeToJobChange(jobId, onChange);
            try
            {
                ClientJobManager.Instance.WaitForJobToFinish(jobId, false, false, () => embeddingJob.JobInfo.IsCancelled);
                if (embeddingJob.JobInfo.IsCancelled)
                    ClientJobManager.Instance.CancelJob(jobId);
            }
            finally
            {
                if (onChange != null)
                    ClientJobManager.Instance.UnsubscribeFromJobChange(jobId, onChange);
            }
            return endJob ? ClientJobManager.Instance.EndJob(jobId) : null;
        }
    }
}
