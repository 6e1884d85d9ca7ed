/*
 * Fetches a server project's event log entries as a job run against the project's server. The
 * constructor targets the project's server URL and sets the job's description and a maximum
 * progress of 3. startJobOnServer starts the server-side job. onHasServerJobResult unpacks the job
 * result and either returns the events directly or returns false with a server file id, and
 * getResultFromFile reads the events from a downloaded stream.
 */
using System;
using System.IO;
using System.Text;
using RentaZo.Controls;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Security;
using RentaZo.Activator.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.EventLog;
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.Project
{
    internal class EventLogEntryDownloadController : DownloadDataFromServerJobResultOrFileJob<EventLogEntryCollection>
    {
        private readonly ServerProjectDocument projectDocument;

        public EventLogEntryDownloadController(ServerProjectDocument projectDocument)
            : base(projectDocument.ServerProjectDetailedInfo.ServerUrl)
        {
            this.projectDocument = projectDocument;
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("EventLogDownloadController.DownloadingEventLog");
            JobInfo.MaxGlobalProgress = 3;
        }

        protected override Guid startJobOnServer(out bool expectingJobResult)
        {
            var serverProjectManager = RemotingObjectFactory.GetServerProjectManager(projectDocument.ServerProjectDetailedInfo.ServerUrl, RemotingGuiBehavior.NoGui);
            // Servers at version 7.5.0 or newer get the request wrapper and report that a job
            // result is expected; older servers get the bare filter with no job result expected.
            if (ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(7, 5, 0), projectDocument.ServerProjectDetailedInfo.ServerUrl))
            {
                expectingJobResult = true;
                return serverProjectManager.BeginGetProjectEventLogEntries(new GetProjectEventLogRequest(new EventLogEntryFilter(projectDocument.ServerProjectInfo.Guid, false, null, null), true));
            }
            else
            {
                expectingJobResult = false;
                return serverProjectManager.BeginGetProjectEventLogEntries(new EventLogEntryFilter(projectDocument.ServerProjectInfo.Guid, false, null, null));
            }
        }

        protected override bool onHasServerJobResult(object jobResult, out EventLogEntryCollection result, out Guid serverFileId)
        {
            // The job result must be a byte array; any other type makes the cast throw.
            var typedResult = ByteBuffer.CreateAndCompactLoad<GetProjectEventLogResult>((byte[])jobResult, (b) => new GetProjectEventLogResult(b));
            serverFileId = typedResult.ServerFileId;
            // serverFileId is assigned on both paths, but false with a null result is returned
            // only when the events must be downloaded.
            if (!typedResult.HasToDownloadFromServer)
            {
                result = typedResult.EventLog.Events;
                return true;
            }
            result = null;
            return false;
        }

        protected override EventLogEntryCollection getResultFromFile(Stream r)
        {
            // Only the container's Events are returned; the rest of the container is discarded.
            ByteBufferWithStream sb = new ByteBufferWithStream(r, ByteBufferWithStream.Mode.Read);
            EventLogTransportContainer container = new EventLogTransportContainer(sb);
            return container.Events;
        }
    }
}
