// Written for the build (no part held it): follows a job that a server runs for this client (120's document version
// history, online project changes and checkout, and 136's TM repair call it).
using System;
using System.IO;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Utils;

namespace RentaZo.Controls.Job
{
    /// <summary>
    /// Follows a job started on a server (by the id the server gave): waits for it on the calling thread, passes its
    /// error on and ends it on the server.
    /// </summary>
    public static class ServerJobExecuter
    {
        /// <summary>Waits for the server job and returns its result. includeInListing lists it in the task tracker.</summary>
        public static object ExecuteSync(Guid jobId, string serverUrl, bool includeInListing = false)
        {
            return follow(jobId, serverUrl, includeInListing, null);
        }

        /// <summary>Lists the server job in the task tracker and leaves it running.</summary>
        public static void ExecuteWithoutProgressForm(string serverUrl, Guid jobId)
        {
            ClientJobManager.Instance.RegisterServerJob(serverUrl, jobId, true);
        }

        /// <summary>Waits for the server job behind a progress form; returns its result (null if cancelled).</summary>
        public static object ExecuteWithProgressForm(string serverUrl, Guid jobId, System.Windows.Forms.Form ownerForm,
            bool hideCancelButton = false, bool hideAutoCloseCheckbox = false)
        {
            return ClientJobExecuter.ExecuteWithProgressForm(new FollowingJob(serverUrl, jobId), ownerForm, hideCancelButton, hideAutoCloseCheckbox);
        }

        /// <summary>
        /// Waits for the server job and gives its result bytes to deserialize. includeInListing lists the job in the task
        /// tracker; the download's progress goes to progress where one is given.
        /// </summary>
        public static T ExecuteAndJobDownloadResults<T>(Guid jobId, string serverUrl, bool includeInListing, JobInfo progress, Func<MemoryStream, T> deserialize)
        {
            T result = default(T);
            follow(jobId, serverUrl, includeInListing, () =>
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    ClientUploaderDownloader.DownloadStream(serverUrl, jobId, stream, progress, true);
                    stream.Position = 0;
                    result = deserialize(stream);
                }
            });
            return result;
        }

        /// <summary>The same, the result bytes going through a temporary file whose path deserialize gets.</summary>
        public static T ExecuteAndDownloadFile<T>(Guid jobId, string serverUrl, bool includeInListing, Func<string, T> deserialize)
        {
            T result = default(T);
            follow(jobId, serverUrl, includeInListing, () =>
            {
                string path = Path.GetTempFileName();
                try
                {
                    ClientUploaderDownloader.DownloadFile(serverUrl, jobId, path, null, true);
                    result = deserialize(path);
                }
                finally
                {
                    File.Delete(path);
                }
            });
            return result;
        }

        // Registers and waits for the job; download (if any) takes its result before the job is ended.
        private static object follow(Guid jobId, string serverUrl, bool includeInListing, Action download)
        {
            ClientJobManager.Instance.RegisterServerJob(serverUrl, jobId, includeInListing);
            try
            {
                JobInfo info = ClientJobManager.Instance.WaitForJobToFinish(jobId, false, false);
                if (info.HadException)
                {
                    Bridarix.Utils.Application.ErrorHandling.ExceptionHandlerHelper.PreserveStackTrace(info.Exception);
                    throw info.Exception;
                }
                download?.Invoke();
            }
            catch
            {
                ClientJobManager.Instance.EndJob(jobId);
                throw;
            }
            return ClientJobManager.Instance.EndJob(jobId);
        }

        // A client job that follows the server job (started already) so that the progress form shows it.
        private class FollowingJob : ClientJobMonitoringServerJob<IGuiContextProgressForm>
        {
            private readonly Guid jobId;

            public FollowingJob(string serverUrl, Guid jobId) : base(serverUrl)
            {
                this.jobId = jobId;
            }

            protected override Guid startServerJob() => jobId;

            protected override void onFinished() => Result = serverJobResult;
        }
    }
}
