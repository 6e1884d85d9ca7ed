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
        /// The form the project's import controllers call (embedding job: JobScope.Current's): the inner job's progress is
        /// copied to the embedding job (the global progress too if updateGlobalProgress). interaction and
        /// freeLibrariesWithEmbedded change nothing here: the job runs in this process in the embedding job's session.
        /// </summary>
        public static object RegisterClientJobAndWaitForFinish(IJob embeddingJob, IJob job, bool interaction, bool updateGlobalProgress, bool freeLibrariesWithEmbedded = false)
        {
            ClientJobManager.Instance.RegisterLocalJob(job, false, embeddingJob.SessionKey);
            return waitAndEnd(embeddingJob, job.JobInfo.JobId, copyProgress(embeddingJob.JobInfo, updateGlobalProgress), true);
        }

        /// <summary>
        /// The full form (the report jobs name its last flags): the inner job's progress is copied to the embedding job as
        /// above. The job always runs on the job manager's worker thread here, so separateWorkerThread changes nothing.
        /// With canCancel (or forceCancel) cancelling the embedding job cancels the inner one and ends the wait; without
        /// either the inner job runs to its end.
        /// </summary>
        public static object RegisterClientJobAndWaitForFinish(IJob embeddingJob, IJob job, bool interaction = false, bool updateGlobalProgress = false,
            bool freeLibrariesWithEmbedded = false, bool separateWorkerThread = false, bool canCancel = true, bool forceCancel = false)
        {
            ClientJobManager.Instance.RegisterLocalJob(job, false, embeddingJob.SessionKey);
            if (canCancel || forceCancel)
                return waitAndEnd(embeddingJob, job.JobInfo.JobId, copyProgress(embeddingJob.JobInfo, updateGlobalProgress), true);
            var onChange = copyProgress(embeddingJob.JobInfo, updateGlobalProgress);
            Guid jobId = job.JobInfo.JobId;
            ClientJobManager.Instance.SubsribeToJobChange(jobId, onChange);
            try
            {
                ClientJobManager.Instance.WaitForJobToFinish(jobId, false, false, null);
            }
            finally
            {
                ClientJobManager.Instance.UnsubscribeFromJobChange(jobId, onChange);
            }
            return ClientJobManager.Instance.EndJob(jobId);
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
            return waitAndEnd(embeddingJob, serverJobId, copyProgress(embeddingJob.JobInfo, updateGlobalProgress), removeJobWhenFinished);
        }

        private static ClientJobManager.JobChangedDelegate copyProgress(JobInfo target, bool updateGlobalProgress)
        {
            return info =>
            {
                target.MaxProgress = info.MaxProgress;
                target.CurrentProgress = info.CurrentProgress;
                if (updateGlobalProgress)
                {
                    target.MaxGlobalProgress = info.MaxGlobalProgress;
                    target.CurrentGlobalProgress = info.CurrentGlobalProgress;
                }
            };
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

        private static object waitAndEnd(IJob embeddingJob, Guid jobId, ClientJobManager.JobChangedDelegate onChange, bool endJob)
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
