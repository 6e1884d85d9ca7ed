/*
 * Runs statistics for a server project on the server and shows them in the statistics dialog.
 * ExecuteStatistics builds the controller, whose constructor opens StatisticsForm modally with the
 * controller behind it. CalculateStatistics first checks Lookup rights on the project's TMs and
 * corpora. It then calls CalculateStatisticsInBackground either directly or through a background
 * run with progress. That method copies the dialog settings and the project's TM and corpus
 * settings into the server's options, starts a statistics job on the server, waits for it and
 * titles the result, which it leaves in statInfo for CalculateStatistics to return.
 */
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Data;
// using RentaZo.Common.ExtensionMethods; (in no part: System.Linq gives the Select/ToList used here)
using System.Linq;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Security;
using RentaZo.TranslationMemory.Common;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace RentaZo.Project.ServerProject
{
    // The options the server's statistics call takes (RentaZo.Project's own StatisticsOptions is the client's dialog options).
    using StatisticsOptions = RentaZo.Networking.Common.ServerProject.StatisticsOptions;

    /// <summary>
    /// Statistics controller for server project
    /// </summary>
    public class StatisticsControllerForServerProject : FormStatisticsController
    {
        private ServerProjectDocument serverProjectDocument;
        private string serverAddress;
        private List<ServerProjectTranslationDocInfo> documents;
        /// <summary>
        /// Result of the last server run: written by CalculateStatisticsInBackground and returned
        /// by CalculateStatistics unless the run was cancelled.
        /// </summary>
        private StatisticsResult.StatInfo statInfo;
        /// <summary>
        /// Target language code sent as the scope when Scope is ProjectForSelectedLanguages.
        /// </summary>
        public string TargetLangIsoCode;

        /// <summary>
        /// Execute statistics over a server project
        /// </summary>
        /// <param name="ownerForm">Owner form</param>
        /// <param name="projectDoc">The project</param>
        /// <param name="documents">List of documents to analyze</param>
        /// <param name="serverAddress">address of the server</param>
        /// <param name="currentTargetLangIsoCode">The current target language of the server project</param>
        public static void ExecuteStatistics(Form ownerForm, ServerProjectDocument projectDoc, List<ServerProjectTranslationDocInfo> documents, string serverAddress, string currentTargetLangIsoCode)
        {
            if (projectDoc == null)
            {
                throw new ArgumentNullException("projectDoc");
            }

            // The constructor shows the dialog modally, so this call returns only after the dialog
            // is closed.
            new StatisticsControllerForServerProject(ownerForm, projectDoc, documents, serverAddress, currentTargetLangIsoCode);
        }

        /// <summary>
        /// Initializes a new instance of the class StatisticsControllerForServerProject
        /// </summary>
        /// <param name="ownerForm">Owner form</param>
        /// <param name="projectDoc">The project</param>
        /// <param name="documents">List of documents to analyze</param>
        /// <param name="serverAddress">address of the server</param>
        /// <param name="currentTargetLangIsoCode">The current target language of the server project</param>
        protected StatisticsControllerForServerProject(Form ownerForm, ServerProjectDocument projectDoc, List<ServerProjectTranslationDocInfo> documents, string serverAddress, string currentTargetLangIsoCode) :
            base(ownerForm, null, false)
        {
            // An empty list is rejected before anything is stored or shown.
            if (documents.Count == 0)
            {
                throw new ArgumentException("Cannot perform statistics on zero documents.", "documents");
            }

            this.serverProjectDocument = projectDoc;
            this.serverAddress = serverAddress;
            this.documents = documents;
            this.TargetLangIsoCode = currentTargetLangIsoCode;

            this.form = new StatisticsForm(this);
            // From here on the statistics form owns the message boxes that CalculateStatistics
            // shows, since those are parented to ownerForm.
            this.ownerForm = this.form;
            this.form.ShowDialog(ownerForm);
        }

        /// <summary>
        /// Perform server statistics using the controller's settings
        /// </summary>
        /// <param name="runInCallersThread">Should it be run in the caller thread or in a separate thread.</param>
        /// <returns>
        /// Return the statistics result if it is calculated in the caller thread. 
        /// Return null when we run the statistics in a separate thread.
        /// </returns>
        public override StatisticsResult.StatInfo CalculateStatistics(bool runInCallersThread)
        {
            this.progressForm = null;
            this.resetProgress(true);

            try
            {
                List<TMGlobalInfo> noRightsForTMs = new List<TMGlobalInfo>();

                IAuthorizationManager serverAuthManager = (IAuthorizationManager)RemotingClientHelper.Instance.GetObject(
                        typeof(IAuthorizationManager), this.serverAddress, "SecurityManager");

                // The server lists the project's TMs (their global infos) in one call, as the built SPStatisticsController reads them.
                TMServerInfos tmInfos = RentaZo.TranslationMemory.TMFunctions.ListRemoteTMs(this.serverAddress, this.serverProjectDocument.ServerProjectDetailedInfo.ServerProjectTMs.Select(x => x.Guid).ToArray());


                // Any TM without the Lookup right blocks the run: every such TM is collected, all
                // of them are named in one warning, and null is returned.
                foreach (HeavyResourceInfo hri in this.serverProjectDocument.ServerProjectDetailedInfo.ServerProjectTMs)
                {
                    if (!serverAuthManager.HasRight(hri.Guid, TranslationMemoryPCR.Permissions.Lookup))
                    {
                        // The server's list is keyed by GUID and resource type.
                        noRightsForTMs.Add(tmInfos.GlobalInfos[hri.Guid, ResourceType.TM]);
                    }
                }

                if (noRightsForTMs.Count > 0)
                {
                    string message = RentaZoResourceManager.Instance.GetString("Project.StatisticsController.SA.TMRightProblems");

                    System.Text.StringBuilder sb = new StringBuilder();

                    foreach (TMGlobalInfo tmi in noRightsForTMs)
                    {
                        sb.Append("\n\t" + tmi.Name);
                    }

                    System.Windows.Forms.MessageBox.Show(ownerForm, String.Format(message, sb.ToString()),
                        AppDefines.AppName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return null;
                }

                //check RD rights
                IList<CorpusInfo> noRightsForRDs = ProjectCorpusManager.Instance.CheckPermissions(
                    this.serverProjectDocument.ServerProjectDetailedInfo.ServerUrl,
                    this.serverProjectDocument.ServerProjectDetailedInfo.ServerProjectRDs.Select(i => i.Guid).ToList(),
                    CorpusPCR.Permissions.Lookup);

                // Missing corpus rights only warn. A null or empty list passes; otherwise the run
                // goes on only if the user answers Yes.
                if (noRightsForRDs != null && noRightsForRDs.Count > 0)
                {
                    string message = RentaZoResourceManager.Instance.GetString("Project.PreTranslateController.RDRightsProblem");
                    if (MessageBox.Show(ownerForm, string.Format(message, String.Join(", ", noRightsForRDs.Select(ci => ci.Name).ToArray())),
                        AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    {
                        return null;
                    }
                }

                // Both paths run the same CalculateStatisticsInBackground. runInCallersThread only
                // decides whether it goes through execInBackgroundWithProgress with the
                // Project.Statistics caption or runs directly.
                if (runInCallersThread == false)
                {
                    this.execInBackgroundWithProgress(this.CalculateStatisticsInBackground, RentaZoResourceManager.Instance.GetString("Project.Statistics"));
                }
                else
                {
                    this.CalculateStatisticsInBackground();
                }
            }
            catch (Exception ex)
            {
                // Any failure marks the run cancelled, so null is returned. Interactively the
                // error goes to ExceptionHandler; a non-interactive environment gets it rethrown,
                // wrapped with the resource message.
                this.cancelled = true;

                string message = RentaZoResourceManager.Instance.GetString("Project.StatisticsController.CalculateStatistics.Text");

                if (GlobalApplicationData.RunningInNonInteractiveEnvironment == false)
                {
                    RentazoAppException rentazoEx = new RentazoAppException(message, ex);
                    ExceptionHandler.Instance.Process(rentazoEx);
                }
                else
                {
                    throw new Exception(message, ex);
                }
            }

            // When run in the caller's thread, statInfo holds the fresh result; otherwise it is
            // whatever the field holds when this line runs.
            return this.cancelled ? null : this.statInfo;
        }

        protected override void CalculateStatisticsInBackground()
        {
            //server connection setup
            IServerProjectManager serverProjectManager = (IServerProjectManager)RemotingClientHelper.Instance.GetObject(typeof(IServerProjectManager), this.serverAddress, "ServerProjectManager");

            // The server's options start empty and receive each dialog setting one by one. The
            // word-count type picks the algorithm: UseWordCount maps to
            // StatisticsAlgorithm.RentaZo, and every other type maps to the other value.
            StatisticsOptions options = new StatisticsOptions();

            //copy common settings
            options.Algorithm = this.wordCountingOptions.Type == WordCountingOptions.StatCountType.UseWordCount ? StatisticsAlgorithm.RentaZo : StatisticsAlgorithm.Trados;
            options.Analysis_Homogenity = this.Homogenity;
            options.Analysis_ProjectTMs = this.Analysis;
            options.Analysis_DetailsByTM = this.AnalysisBySource;
            options.IncludeLockedRows = this.IncludeLockedRows;
            options.ShowCounts = this.ShowCounts;
            options.ShowCounts_IncludeTargetCount = this.IncludeTarget;
            options.ShowCounts_StatusReport = this.StatusReport;
            options.ShowResultsPerFile = this.ShowResultsForEachFile;


            //copy server project settings
            options.ProjectTMSettings = this.serverProjectDocument.TMSettingsManager.ProjectTMDefaultSettings;
            // Every project TM gets its own settings entry keyed by its GUID, next to the project
            // defaults; the project's corpora are handled the same way below.
            options.TMSettingsForTMs = new Dictionary<Guid, TMSettings>();

            foreach (HeavyResourceInfo tmri in this.serverProjectDocument.ServerProjectDetailedInfo.ServerProjectTMs)
            {
                options.TMSettingsForTMs[tmri.Guid] = this.serverProjectDocument.TMSettingsManager[tmri.Guid];
            }

            options.ProjectCorpusSettings = this.serverProjectDocument.CorpusSettingsManager.ProjectCorpusDefaultSettings;
            options.CorpusSettings = new Dictionary<Guid, CorpusSettings>();
            foreach (HeavyResourceInfo tmri in this.serverProjectDocument.ServerProjectDetailedInfo.ServerProjectRDs)
            {
                options.CorpusSettings[tmri.Guid] = this.serverProjectDocument.CorpusSettingsManager[tmri.Guid];
            }


            //select the documents on which we should perform statistics
            ServerProjectTranslationDocInfo[] docsToAnalyze;
            ProjectDocumentScope statScope;
            // Only two scopes are accepted; any other throws before the server is called.
            if (this.Scope == Scope.SelectedDocuments)
            {
                docsToAnalyze = new ServerProjectTranslationDocInfo[this.documents.Count];
                // Starting at -1 with a pre-increment fills the array from slot 0 in list order.
                int actDoc = -1;

                foreach (ServerProjectTranslationDocInfo doc in this.documents)
                {
                    docsToAnalyze[++actDoc] = doc;
                }
                // The server receives the project GUID together with the selected document GUIDs.
                statScope = new ProjectDocumentScope(this.serverProjectDocument.ServerProjectDetailedInfo.ServerProjectInfo.Guid, docsToAnalyze.Select(d => d.DocumentGuid));
            }
            else if (this.Scope == Scope.ProjectForSelectedLanguages)
            {
                // The project's documents of the current target language: the current server takes the
                // language as the scope and lists them itself (as the built SPStatisticsController does).
                docsToAnalyze = new ServerProjectTranslationDocInfo[0];
                statScope = new ProjectDocumentScope(this.serverProjectDocument.ServerProjectDetailedInfo.ServerProjectInfo.Guid, new string[] { this.TargetLangIsoCode });
            }
            else
            {
                throw new InvalidOperationException("Scope is not supported.");
            }

            //server call
            Guid statJobId = serverProjectManager.BeginStatistics(statScope, options);
            // The job is registered with ClientJobManager under the server address before
            // waitForJobFinish waits on its result.
            ClientJobManager.Instance.RegisterServerJob(this.serverAddress, statJobId, false);


            // A null result ends the method without setting a title.
            this.statInfo = (StatisticsResult.StatInfo)this.waitForJobFinish(statJobId, true, true);

            //add title
            if (this.statInfo == null) return;
            // The language scope is titled with the project name. The document scope is titled
            // with the document names joined by commas, for example "a.docx, b.docx".
            if (this.Scope == Scope.ProjectForSelectedLanguages)
            {
                this.statInfo.HeaderInfo.Title = string.Format(
                    RentaZoResourceManager.Instance.GetString("Project.StatTitleProject"), this.serverProjectDocument.ServerProjectDetailedInfo.Name);
            }
            else if (this.Scope == Scope.SelectedDocuments)
            {
                StringBuilder docNamesBuilder = new StringBuilder();
                // The first name is added without a separator and each later one with ", ", so a
                // single document gives just its name.
                if (docsToAnalyze.Length > 0)
                {
                    docNamesBuilder.Append(docsToAnalyze[0].Name);
                }

                for (int i = 1; i < docsToAnalyze.Length; i++)
                {
                    docNamesBuilder.Append(", " + docsToAnalyze[i].Name);
                }

                this.statInfo.HeaderInfo.Title = string.Format(RentaZoResourceManager.Instance.GetString("Project.StatTitleDocument"), docNamesBuilder.ToString());
            }
            else
            {
                throw new InvalidOperationException("Scope is not supported.");
            }

        }
    }
}
