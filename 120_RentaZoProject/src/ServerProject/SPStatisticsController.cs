/*
 * Runs server-side statistics for a whole server project or for selected documents, then turns the
 * result into a titled report. The instance path is: construct with a document, a scope and
 * options; call ExecuteStatistics, which checks translation memory Import rights and reference
 * document Lookup rights and then calls doExec. When the server job ends, onServerJobFinished
 * stores the StatInfo, sets its title from the scope and refreshes the project's report
 * controller. getProjectScope and getDocumentDivisionGuidsForOldServer turn the same scope into
 * the document selection sent to the server. The static ExecuteStatistics overload only opens the
 * statistics dialog for a project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.Dialogs;
using RentaZo.Security;
using RentaZo.TranslationMemory.Common;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;

namespace RentaZo.Project.ServerProject
{
    internal class SPStatisticsController : SPPreTranslateAndStatisticsControllerBase
    {
        /// <summary>
        /// Null until a non-null server job result arrives in onServerJobFinished; the private
        /// setter keeps it read-only outside the class.
        /// </summary>
        public StatisticsResult.StatInfo StatisticsResult { get; private set; }

        /// <summary>
        /// Stores the options and marks statistics as running before any job starts; the scope
        /// later decides which documents go to the server and how the report title is built.
        /// </summary>
        public SPStatisticsController(ServerProjectDocument serverProjectDoc, Scope scope, StatisticsOptions statisticsOptions)
            : base(serverProjectDoc, scope)
        {
            this.statisticsOptions = statisticsOptions;
            isStatisticsRunning = true;
        }

        /// <summary>
        /// Returns false without starting anything when a project TM lacks the Import right, or
        /// when the user declines to continue past reference documents that lack the Lookup right;
        /// otherwise returns doExec's result.
        /// </summary>
        public bool ExecuteStatistics(Form ownerForm)
        {
            IAuthorizationManager authorizationManager = RemotingObjectFactory.GetAuthorizationManager(serverProjectDocument.ServerProjectDetailedInfo.ServerUrl);
            IServerTranslationMemoryManager tmManager = RemotingObjectFactory.GetServerTranslationMemoryManager(serverProjectDocument.ServerProjectDetailedInfo.ServerUrl);
            // Fetched up front for all project TMs so that TMs failing the rights check below can
            // be looked up by Guid for their names.
            TMServerInfos tmInfos = RentaZo.TranslationMemory.TMFunctions.ListRemoteTMs(serverProjectDocument.ServerURLForServerProject, serverProjectDocument.ServerProjectDetailedInfo.ServerProjectTMs.Select(x => x.Guid).ToArray());

            List<TMGlobalInfo> wrongTms = new List<TMGlobalInfo>();
            foreach (RentaZo.Networking.Common.HeavyResourceInfo hri in serverProjectDocument.ServerProjectDetailedInfo.ServerProjectTMs)
            {
                // Each TM without the Import right is collected. Here its info is read through the
                // GlobalInfos indexer keyed by Guid and the TM resource type, whereas RunChecks
                // uses FindByGuid.
                if (!authorizationManager.HasRight(hri.Guid, TranslationMemoryPCR.Permissions.Import))
                    wrongTms.Add(tmInfos.GlobalInfos[hri.Guid, RentaZo.Common.ResFx.ResourceType.TM]);
            }
            // Any TM problem is a hard stop: the user only gets an OK warning, with each name on
            // its own tab-indented line, e.g. "\n\tTM A\n\tTM B" fills the format placeholder.
            if (wrongTms.Count > 0)
            {
                string wrongTmsStr = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.PreTranslateController.SA.TMRightProblems");
                string tmsCommaSeparated = "";
                foreach (TMGlobalInfo tmInfo in wrongTms)
                {
                    tmsCommaSeparated += "\n\t" + tmInfo.Name;
                }
                MessageBox.Show(ownerForm, string.Format(wrongTmsStr, tmsCommaSeparated), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // Reference documents are checked only after every TM passes; a null list counts as no
            // problems.
            List<CorpusInfo> wrongRDs = ProjectCorpusManager.Instance.CheckPermissions(serverProjectDocument.ServerProjectDetailedInfo.ServerUrl, serverProjectDocument.ServerProjectDetailedInfo.ServerProjectRDs.Select(i => i.Guid).ToList(), CorpusPCR.Permissions.Lookup);
            if (wrongRDs != null && wrongRDs.Count > 0)
            {
                string wrongRDsStr = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.PreTranslateController.RDRightsProblem");
                // Unlike TMs, missing Lookup rights are a soft stop: the names are joined with ",
                // " and any answer other than Yes cancels.
                if (MessageBox.Show(ownerForm, string.Format(wrongRDsStr, string.Join(", ", wrongRDs.Select(ci => ci.Name).ToArray())), AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                {
                    return false;
                }
            }

            return doExec(ownerForm);
        }

        /// <summary>
        /// Separate from the instance path: throws ArgumentNullException for a null document;
        /// otherwise shows the statistics dialog modally in server project mode and disposes it
        /// when it closes.
        /// </summary>
        public static void ExecuteStatistics(Form ownerForm, ServerProjectDocument projectDoc)
        {
            if (projectDoc == null)
                throw new ArgumentNullException("projectDoc");

            using (StatisticsForm sf = new StatisticsForm())
            {
                sf.SetServerProjectMode(projectDoc);
                sf.ShowDialog(ownerForm);
            }
        }

        /// <summary>
        /// Runs the same two checks as the instance ExecuteStatistics but starts no job. Returns
        /// true when both checks pass, or when only reference documents fail and the user accepts
        /// the warning. The TM warning text comes from the StatisticsController resource key, not
        /// the PreTranslateController one.
        /// </summary>
        public bool RunChecks(Form ownerForm)
        {
            List<TMGlobalInfo> wrongTms = new List<TMGlobalInfo>();
            IAuthorizationManager authorizationManager = RemotingObjectFactory.GetAuthorizationManager(serverProjectDocument.ServerURLForServerProject);
            TMServerInfos tmInfos = RentaZo.TranslationMemory.TMFunctions.ListRemoteTMs(serverProjectDocument.ServerURLForServerProject, serverProjectDocument.ServerProjectDetailedInfo.ServerProjectTMs.Select(x => x.Guid).ToArray());
            foreach (RentaZo.Networking.Common.HeavyResourceInfo hri in serverProjectDocument.ServerProjectDetailedInfo.ServerProjectTMs)
            {
                if (!authorizationManager.HasRight(hri.Guid, TranslationMemoryPCR.Permissions.Import))
                    wrongTms.Add(tmInfos.GlobalInfos.FindByGuid(hri.Guid));
            }
            if (wrongTms.Count > 0)
            {
                string wrongTmsStr = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.StatisticsController.SA.TMRightProblems");
                string tmsCommaSeparated = "";
                foreach (TMGlobalInfo tmInfo in wrongTms)
                {
                    tmsCommaSeparated += "\n\t" + tmInfo.Name;
                }
                MessageBox.Show(ownerForm, string.Format(wrongTmsStr, tmsCommaSeparated), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            List<CorpusInfo> wrongRDs = ProjectCorpusManager.Instance.CheckPermissions(serverProjectDocument.ServerProjectDetailedInfo.ServerUrl, serverProjectDocument.ServerProjectDetailedInfo.ServerProjectRDs.Select(i => i.Guid).ToList(), CorpusPCR.Permissions.Lookup);
            if (wrongRDs != null && wrongRDs.Count > 0)
            {
                string wrongRDsStr = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.PreTranslateController.RDRightsProblem");
                if (MessageBox.Show(ownerForm, string.Format(wrongRDsStr, string.Join(", ", wrongRDs.Select(ci => ci.Name).ToArray())), AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                {
                    return false;
                }
            }
        
            return true;
        }

        #region Overriden Members

        /// <summary>
        /// A null result returns early, leaving StatisticsResult as it was and skipping the report
        /// refresh. A scope other than Project or SelectedDocuments throws, but only after
        /// StatisticsResult has been set.
        /// </summary>
        protected override void onServerJobFinished(object serverJobResult)
        {
            if (serverJobResult == null)
                return;


            this.StatisticsResult = (StatisticsResult.StatInfo)serverJobResult;

            if (scope == Scope.Project)
            {
                // For Project scope the project's name is the title's format argument.
                this.StatisticsResult.HeaderInfo.Title = string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.StatTitleProject"), serverProjectDocument.ServerProjectDetailedInfo.Name);
            }
            else if (scope == Scope.SelectedDocuments)
            {
                StringBuilder sb = new StringBuilder();

                // Walks all project documents in order. It adds a document whose own Guid is
                // selected and, separately, each selected division of a divided document, so one
                // document can appear more than once.
                foreach (ServerProjectTranslationDocInfo2 spdi in serverProjectDocument.ServerProjectDetailedInfo.Documents)
                {
                    if (selectedDocOrDivisionNames.Keys.Contains(spdi.DocumentGuid))
                    {
                        // The first entry has no separator and later ones get ", ". A selected
                        // document "Guide" with target "de" gives "[de]Guide".
                        if (sb.Length == 0)
                            sb.Append("[" + spdi.TargetLangCode + "]" + spdi.Name);
                        else
                            sb.Append(", [" + spdi.TargetLangCode + "]" + spdi.Name);
                    }

                    if (spdi.IsDivided)
                    {
                        foreach (DocDivisionInfo2 ddi in spdi.Divisions)
                        {
                            if (selectedDocOrDivisionNames.Keys.Contains(ddi.DivisionGuid))
                            {
                                // Row indexes are shown one-based: a division with FirstRowIndex 0
                                // and LastRowIndex 49 of "Guide" gives "[de] [1-50] Guide".
                                if (sb.Length == 0)
                                    sb.Append("[" + spdi.TargetLangCode + "] [" + (ddi.DynamicInfo.FirstRowIndex + 1).ToString() + "-" + (ddi.DynamicInfo.LastRowIndex + 1).ToString() + "] " + spdi.Name);
                                else
                                    sb.Append(", [" + spdi.TargetLangCode + "] [" + (ddi.DynamicInfo.FirstRowIndex + 1).ToString() + "-" + (ddi.DynamicInfo.LastRowIndex + 1).ToString() + "] " + spdi.Name);
                            }
                        }
                    }
                }

                this.StatisticsResult.HeaderInfo.Title = string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.StatTitleDocument"), sb.ToString());
            }
            else
            {
                throw new InvalidOperationException("Scope is not supported.");
            }

            // Reached only for a non-null result in a supported scope, after the title is set.
            serverProjectDocument.RefreshReportController();            
        }

        /// <summary>
        /// For SelectedDocuments, the selected keys are returned as they stand; they can mix
        /// document and division Guids. For Project, all document Guids are returned, or only those
        /// whose target language matches CurrentTargetLangCode when one is set.
        /// </summary>
        protected override Guid[] getDocumentDivisionGuidsForOldServer()
        {
            if (scope == Scope.SelectedDocuments)
            {
                return selectedDocOrDivisionNames.Keys.ToArray();
            }
            else if (scope == Scope.Project)
            {
                if (serverProjectDocument.CurrentTargetLangCode == null)
                {
                    return serverProjectDocument.ServerProjectDetailedInfo.Documents.GetDocGuids();
                }
                else
                {
                    return serverProjectDocument.ServerProjectDetailedInfo.Documents.FilterDocByTargetLang(serverProjectDocument.CurrentTargetLangCode).GetGuids();
                }
            }
            else
            {
                throw new InvalidOperationException("Scope is not supported.");
            }
        }

        /// <summary>
        /// Builds the same selection as getDocumentDivisionGuidsForOldServer, but as a
        /// ProjectDocumentScope: the selected keys, the whole project when CurrentTargetLangCode is
        /// null, or the project limited to that one target language.
        /// </summary>
        protected override ProjectDocumentScope getProjectScope()
        {
            if (scope == Scope.SelectedDocuments)
            {
                return new ProjectDocumentScope(serverProjectDocument.ServerProjectGuid, selectedDocOrDivisionNames.Keys);
            }
            else if (scope == Scope.Project)
            {
                if (serverProjectDocument.CurrentTargetLangCode == null)
                {                    
                    return new ProjectDocumentScope(serverProjectDocument.ServerProjectGuid);
                }
                else
                {                    
                    return new ProjectDocumentScope(serverProjectDocument.ServerProjectGuid,  new string[] {serverProjectDocument.CurrentTargetLangCode});
                }
            }
            else
            {
                throw new InvalidOperationException("Scope is not supported.");
            }
        }

        #endregion
    }
}
