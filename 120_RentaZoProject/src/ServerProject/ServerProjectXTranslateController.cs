/*
 * Runs a cross-translation job on a remote server for a set of project documents and writes
 * per-document counts to the job log. The constructor stores the project id, server URL, document
 * collection and options and sets the job description. DoJob builds one request from these fields,
 * starts the server job, waits for it to finish, and then matches each returned document result
 * back to the local collection by GUID for reporting.
 */
using System;
using System.Linq;
using System.Text;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common;
using RentaZo.Common.Job;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Controls;
using RentaZo.Common.Remoting;

namespace RentaZo.Project.ServerProject
{
    class ServerProjectXTranslateController : JobWithProgressFormBaseOld
    {
        private readonly Guid serverProjectId;
        private readonly string serverUrl;
        private readonly ServerProjectTranslationDocInfoCollection2 documents;
        private readonly XTranslateParams options;

        /// <summary>
        /// Arguments are stored as given, with no checks.
        /// </summary>
        public ServerProjectXTranslateController(Form ownerForm, Guid serverProjectId, string serverUrl,
            ServerProjectTranslationDocInfoCollection2 documents, XTranslateParams options)
            : base(ownerForm, (JobInfo)null)
        {
            this.serverProjectId = serverProjectId;
            this.serverUrl = serverUrl;
            this.documents = documents;
            this.options = options;
            // The localized description is set at construction, so it is in place before DoJob
            // runs.
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("Versioning.XTranslate.InProgress");
        }
        
        #region JobWithProgressFormBaseOld implementation

        /// <summary>
        /// Runs synchronously: the call returns only after the server job finishes and the report
        /// is logged.
        /// </summary>
        public override void DoJob()
        {
            // start server job
            IServerProjectManager projMgr = RemotingObjectFactory.GetServerProjectManager(serverUrl, RemotingGuiBehavior.NotInteractive);
            // DocumentGuids and SourceMajorVersions are parallel arrays in collection order, so
            // three documents give three GUIDs and three copies of options.SourceMajorVersion.
            var req = new XTranslateRequest()
            {
                ServerProjectId = serverProjectId,
                DocumentGuids = documents.Select(doc => doc.DocumentGuid).ToArray(),
                SourceMajorVersions = documents.Select(doc => options.SourceMajorVersion).ToArray(),
                XTranslateSenario = options.XTranslateScenario,
                WorkWithContextIds = options.WorkWithContextIds,
                AutoLock = options.AutoLock,
                InsertEmptyTanslations = options.InsertEmptyTanslations,
                ExpectedStateAfterXtranslateEx = options.ExpectedStateAfterXtranslate,
                SelectedSourceType = options.SelectedSourceType
            };
            // The returned server job id is what the wait call uses to track this job.
            Guid serverJobId = projMgr.BeginXTranslate(req);

            // wait for it to finish
            XTranslateResult xtRes = (XTranslateResult)ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverUrl, serverJobId, false, true, true);
            
            // output a report of how many translations were found
            foreach (XTranslateResult.XTranslateDocumentResult res in xtRes.Documents)
            {
                // The document is looked up by GUID to get the name and target language for the
                // log header.
                ServerProjectTranslationDocInfo2 doc = documents.FindByGuid(res.DocumentGuid);
                JobInfo.LogInfo(String.Format("{0} [{1}]", doc.Name, doc.TargetLangCode));
                // The first report line gives candidates out of rows, and the second gives
                // translations out of candidates.
                JobInfo.LogInfo(String.Format(RentaZoResourceManager.Instance.GetString("Versioning.XTranslate.FinalReport1"), res.NumberOfCandidates, res.NumberOrRows));
                JobInfo.LogInfo(String.Format(RentaZoResourceManager.Instance.GetString("Versioning.XTranslate.FinalReport2"), res.NumberOfTranslations, res.NumberOfCandidates));
            }
        }


        #endregion
    }
}
