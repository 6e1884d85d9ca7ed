using System;
using System.Linq;

using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.ServerProject
{
    /// <summary>
    /// Rejected segments export of a server project: the server collects the rejected segments of the documents in
    /// scope (the selected documents and divisions, or the project's documents in the current target language) and
    /// returns them serialized; Result holds those bytes. Written from its caller, LQAStatisticsForm (no part holds it).
    /// </summary>
    internal class ServerLQAExportRejectedSegmentsController : ClientJobMonitoringServerJob<IGuiContextProgressForm>
    {
        private readonly ServerProjectDocument serverProjectDocument;
        private readonly Scope scope;
        private readonly LQAExportRejectedSegmentsOptions options;

        public ServerLQAExportRejectedSegmentsController(Scope scope, ServerProjectDocument serverProjectDocument, LQAExportRejectedSegmentsOptions options)
            : base(serverProjectDocument.ServerURLForServerProject, true)
        {
            this.scope = scope;
            this.serverProjectDocument = serverProjectDocument;
            this.options = options;
            JobInfo.Description = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.Statistics");
        }

        protected override Guid startServerJob()
        {
            Guid[] documentGuids;
            if (scope == Scope.SelectedDocuments)
            {
                documentGuids = serverProjectDocument.GetSelectedDocOrDivisionNames()?.Keys.ToArray() ?? new Guid[0];
            }
            else
            {
                string targetLangCode = serverProjectDocument.CurrentTargetLang?.LangCode;
                documentGuids = serverProjectDocument.ServerProjectDetailedInfo.Documents
                    .Where(d => targetLangCode == null || d.TargetLangCode == targetLangCode)
                    .Select(d => d.DocumentGuid).ToArray();
            }

            // The form reads the result back from bytes, so the server always serializes it.
            LQAServerExportRejectedSegmentsOptions serverOptions = new LQAServerExportRejectedSegmentsOptions
            {
                SerializeResult = true,
                ActualExportMode = (RentaZo.Networking.Common.ServerProject.ExportReportMode)options.ActualExportMode,
                ActualExportFormat = (RentaZo.Networking.Common.ServerProject.ExportReportFormat)options.ActualExportFormat,
            };
            return RemotingObjectFactory.GetServerProjectManager(serverUrl, RemotingGuiBehavior.Standard)
                .BeginLQAExportRejectedSegments(serverProjectDocument.ServerProjectGuid, documentGuids, serverOptions);
        }

        protected override void onFinished()
        {
            if (!JobInfo.IsCancelled)
            {
                Result = serverJobResult;
            }
        }
    }
}
