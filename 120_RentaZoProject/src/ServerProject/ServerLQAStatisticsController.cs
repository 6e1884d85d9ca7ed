using System;
using System.Linq;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.Dialogs;
using RentaZo.Project.ProjectOperations;

namespace RentaZo.Project.ServerProject
{
    /// <summary>
    /// LQA statistics of a server project: the server counts the LQA errors of the documents in scope (the
    /// selected documents and divisions, or the project's documents in the current target language) and
    /// returns them serialized; Result holds those bytes for the LQA statistics form.
    /// (In no part of the first commit; written from its callers, the server translations list and LQAStatisticsForm.)
    /// </summary>
    internal class ServerLQAStatisticsController : ClientJobMonitoringServerJob<IGuiContextProgressForm>
    {
        private readonly ServerProjectDocument serverProjectDocument;
        private readonly Scope scope;
        private readonly LQAStatisticsOptions options;

        /// <summary>Opens the LQA statistics form for the server project.</summary>
        public static void ExecuteLQAStatistics(Form ownerForm, ServerProjectDocument serverProjectDocument)
        {
            using (LQAStatisticsForm form = new LQAStatisticsForm())
            {
                form.SetServerProjectDocument(serverProjectDocument);
                form.ShowDialog(ownerForm);
            }
        }

        public ServerLQAStatisticsController(Scope scope, ServerProjectDocument serverProjectDocument, LQAStatisticsOptions options)
            : base(serverProjectDocument.ServerURLForServerProject, true)
        {
            this.scope = scope;
            this.serverProjectDocument = serverProjectDocument;
            this.options = options;
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.Statistics");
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

            LQAServerStatisticsOptions serverOptions = new LQAServerStatisticsOptions
            {
                Comma = options.Comma,
                Format = (LQAServerStatisticsOptions.SaveFormat)options.Format,
                ResultsPerDocument = options.ResultsPerDocument,
                WorkOnView = options.WorkOnView,
                // The server groups by severities or by both; full details count every category and severity.
                ActualGroupingSelection = options.GroupingSelection == GroupingSelection.SeveritiesOnly
                    ? LQAServerStatisticsOptions.GroupingSelection.SeveritiesOnly
                    : LQAServerStatisticsOptions.GroupingSelection.CategoriesAndSeverities
            };
            return RemotingObjectFactory.GetServerProjectManager(serverUrl, RemotingGuiBehavior.Standard)
                .BeginLQAStatistics(serverProjectDocument.ServerProjectGuid, documentGuids, serverOptions);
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
