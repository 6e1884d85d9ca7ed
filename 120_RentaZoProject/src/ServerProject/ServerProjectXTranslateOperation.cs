/*
 * Starts a server-side XTranslate for a set of project documents. The request is built from the
 * documents' guids and the XTranslate options. Servers passing the multitasking version check get
 * it through a queued server call job. Other servers get a nested client job, which sends the same
 * request when it starts and logs a per-document report when it finishes. Both paths build their
 * request with createXTranslateRequest, so they send identical data.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.QA;
using RentaZo.Security;
using RentaZo.TranslationMemory.Common;
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace RentaZo.Project.ServerProject
{
    internal static class ServerProjectXTranslateOperation
    {
        /// <summary>
        /// The server version decides both the job type and how it is run: ExecuteOrQueueServerJob
        /// for the new job, QueueProjectSpecificJob for the nested job. No result is inspected
        /// here.
        /// </summary>
        public static void Execute(Form ownerForm, Guid serverProjectGuid, string serverUrl, ServerProjectTranslationDocInfoCollection2 document, XTranslateParams options, string projectName)
        {
            var csm = ClientSessionManager.Instance;
            if (csm.IsServerVersionMinimum(ServerMinVersions.ServerPMMultiTasking, serverUrl))
            {
                var job= createJob(serverProjectGuid, serverUrl, document, options);
                ServerProjectJobExecuter.ExecuteOrQueueServerJob(job, ownerForm, serverProjectGuid, projectName, true, true);
            }
            else
            {
                var jobOld = createJobOld(serverProjectGuid, serverUrl, document, options);
                ServerProjectJobExecuter.QueueProjectSpecificJob(jobOld, ownerForm, serverProjectGuid, projectName, true, true);
            }
        }
        public static QueuedServerCallJobBase createJob(Guid serverProjectId, string serverUrl,
            ServerProjectTranslationDocInfoCollection2 documents, XTranslateParams options)
        {

            var proxy = RemotingObjectFactory.GetServerProjectManager(serverUrl);

            // The request is built now, when the job is created, and passed to BeginXTranslate
            // together with the in-progress description.
            return QueuedServerCallJobFactory.Create<XTranslateRequest>(serverUrl, proxy.BeginXTranslate,
                createXTranslateRequest(serverProjectId, documents, options),
                RentaZoResourceManager.Instance.GetString("Versioning.XTranslate.InProgress"));
        }

        /// <summary>
        /// Unlike createJob, this defers building the request until the job's startServerJob runs.
        /// </summary>
        public static JobBaseWithExecutionContext<IGuiContextProgressForm> createJobOld(Guid serverProjectId, string serverUrl,
         ServerProjectTranslationDocInfoCollection2 documents, XTranslateParams options)
        {

            return new OldServerProjectXTranslateJob(
                serverProjectId,
               serverUrl,
                 documents,
                  options);
        }
        private static XTranslateRequest createXTranslateRequest(Guid serverProjectId,
            ServerProjectTranslationDocInfoCollection2 documents, XTranslateParams options)
        {

            // DocumentGuids and SourceMajorVersions are parallel arrays of the same length, one
            // entry per document. Every entry holds the same SourceMajorVersion. Example: three
            // documents with version 2 give [2, 2, 2].
            return new XTranslateRequest
            {
                ServerProjectId = serverProjectId,
                DocumentGuids = documents
                     .Select(doc => doc.DocumentGuid).ToArray(),
                SourceMajorVersions = documents
                    .Select(doc => options.SourceMajorVersion).ToArray(),
                XTranslateSenario = options.XTranslateScenario,
                WorkWithContextIds = options.WorkWithContextIds,
                AutoLock = options.AutoLock,
                InsertEmptyTanslations = options.InsertEmptyTanslations,
                ExpectedStateAfterXtranslateEx = options.ExpectedStateAfterXtranslate,
                SelectedSourceType = options.SelectedSourceType
            };
        }


        /// <summary>
        /// old Class for servers before 8.0
        /// </summary>
        [Obsolete("For servers before 8.0")]
        private class OldServerProjectXTranslateJob : ClientJobMonitoringServerJob<IGuiContextProgressForm>
        {
            /// <summary>
            /// These are kept so that startServerJob can build the request when the job actually
            /// runs, not when it is created.
            /// </summary>
            private readonly Guid serverProjectId;
            private readonly ServerProjectTranslationDocInfoCollection2 documents;
            private readonly XTranslateParams options;

            public OldServerProjectXTranslateJob(Guid serverProjectId, string serverUrl,
                   ServerProjectTranslationDocInfoCollection2 documents, XTranslateParams options)
                : base(serverUrl, true)
            {
                this.serverProjectId = serverProjectId;
                this.documents = documents;
                this.options = options;
                // Description and type id are set at construction, so they are present before the
                // job is queued or started.
                JobInfo.Description = RentaZoResourceManager.Instance.GetString("Versioning.XTranslate.InProgress");
                JobInfo.JobTypeId = JobTypeIds.XTranslate;
            }

            /// <summary>
            /// Returns the server-side job id given back by BeginXTranslate.
            /// </summary>
            protected override Guid startServerJob()
            {
                IServerProjectManager proxy = RemotingObjectFactory.GetServerProjectManager(serverUrl);

                return proxy.BeginXTranslate(createXTranslateRequest(serverProjectId, documents, options));
            }

            /// <summary>
            /// Nothing is logged unless the server result is an XTranslateResult. Otherwise, for
            /// each document result, it logs the document's name and target language, then two
            /// report lines. The first is formatted with candidates and rows, the second with
            /// translations and candidates.
            /// </summary>
            protected override void onFinished()
            {
                var result = this.serverJobResult as XTranslateResult;
                if (result != null)
                {
                    foreach (var documentResult in result.Documents)
                    {
                        // Each result is matched back to the local collection by guid to get its
                        // name and target language.
                        var tdi = documents.FindByGuid(documentResult.DocumentGuid);
                        JobInfo.LogInfo($"{tdi.Name} [{tdi.TargetLangCode}]");
                        JobInfo.LogInfo(String.Format(RentaZoResourceManager.Instance.GetString("Versioning.XTranslate.FinalReport1"), documentResult.NumberOfCandidates, documentResult.NumberOrRows));
                        JobInfo.LogInfo(String.Format(RentaZoResourceManager.Instance.GetString("Versioning.XTranslate.FinalReport2"), documentResult.NumberOfTranslations, documentResult.NumberOfCandidates));
                    }
                }
            }
        }
    }
}
