/*
 * Fetches the alerts that match a filter from one server, either blocking or on a thread-pool
 * task. Both entry points first check that the server is known and runs at least version 7.8.0;
 * otherwise they return one shared empty collection without contacting it. The download starts a
 * server job, registers it, waits for it to finish, and then decodes the job's bytes. Those bytes
 * either hold the alerts directly or point to a server file, which is copied to a scoped temp file
 * and read from there.
 */
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Activator.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.Utils;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Security;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace RentaZo.Project
{
    internal static class AlertDownloadHelper
    {
        public static Task<AlertCollection> DownloadAlertsAsync(string serverUrl, AlertFilter alertFiler) 
        { 
            if(!canDownloadAlerts(serverUrl)) { return Task.FromResult(EmptyAlertCollection); }
            // TaskScheduler.Default puts the work on the thread pool, even when the caller runs
            // under another scheduler. No cancellation is possible once the task has started.
            return Task.Factory.StartNew(() => downloadAlerts(serverUrl, alertFiler), CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }

        public static AlertCollection DownloadAlerts(string serverUrl, AlertFilter alertFiler)
        {
            if (!canDownloadAlerts(serverUrl)) { return EmptyAlertCollection; }
            return downloadAlerts(serverUrl, alertFiler);
        }

        private static bool canDownloadAlerts(string serverUrl)
        {
            if (ClientSessionManager.Instance.GetServerInfo(serverUrl) == null) { return false; }
            // A known server below 7.8.0 gets no request at all and yields the empty collection.
            if (!ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(7, 8, 0), serverUrl)) { return false; }
            return true;
        }

        private static AlertCollection downloadAlerts(string serverUrl, AlertFilter alertFiler)
        {
            var jobGuid = RemotingObjectFactory.GetServerProjectManager(serverUrl, RemotingGuiBehavior.NoGui)
               .BeginGetAlerts(new GetAlertsRequest(alertFiler));
            // The job is registered, waited on and then ended, in that order. EndJob's result must
            // be the serialized GetAlertsResult bytes.
            ClientJobManager.Instance.RegisterServerJob(serverUrl, jobGuid, false);
            ClientJobManager.Instance.WaitForJobToFinish(jobGuid, false, false, null);
            var bytes = (byte[])ClientJobManager.Instance.EndJob(jobGuid);
            GetAlertsResult gar = ByteBuffer.CreateAndCompactLoad(bytes, b => new GetAlertsResult(b));
            // The result carries its alerts inline unless it marks them for a separate download by
            // file id.
            if (!gar.HasToDownloadFromServer)
            {
                return gar.Alerts;
            }

            string localTempFile;
            // The collection is built from the open stream inside both using blocks, so it is read
            // before the temp file is released.
            using (TempPathHelper.GetTempFileForScope(out localTempFile))
            {
                ClientUploaderDownloader.DownloadFile(serverUrl, gar.ServerFileId, localTempFile);
                using (var fileStream = new FileStream(localTempFile, FileMode.Open, FileAccess.Read))
                {
                    var byteBufferWithStream = new ByteBufferWithStream(fileStream, ByteBufferWithStream.Mode.Read);
                    return new AlertCollection(byteBufferWithStream);
                }
            }
        }

        /// <summary>
        /// The same instance goes to every caller whose server fails the check.
        /// </summary>
        private static readonly AlertCollection EmptyAlertCollection = new AlertCollection(); 
    }
}
