/*
 * Adapts a locally opened project document to the finances model, reading and writing the Language
 * Terminal connection data held in the project info. Nearly every member first checks whether that
 * connection info exists; when it doesn't, getters return null, None, false, Guid.Empty or the
 * default time, and setters and actions return without doing anything. Setters save the document
 * after each change, and some also send the new value to the project service. The document list
 * comes from a typed cache whose contents are built by the same method that the constructor calls
 * to fill it at first.
 */
using RentaZo.Common;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.LanguageTerminal.Cache;
using RentaZo.Controls.LanguageTerminal.PersistedData;
using RentaZo.Controls.LanguageTerminal.Preferences;
using RentaZo.Controls.LanguageTerminal.ProxyWrappers;
using RentaZo.CoreStructures;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.LogicAndData.LanguageTerminal;
using RentaZo.Project.LogicAndData.RecycleBin;
using RentaZo.TranslationEnvironment;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.TabDocuments.Finances
{
    class LocalFinancesModel : IFinancesModel
    {
        /// <summary>
        /// The project document must be assigned before the cache is filled, because the fill
        /// method reads IsEmpty and the translation infos through it. The cache gets a ready list
        /// at once and also receives the fill method as its updater, so any rebuild uses the same
        /// rules.
        /// </summary>
        public LocalFinancesModel(ProjectDocument projectDocument)
        {
            this.projectDocument = projectDocument;

            List<DocumentInfo> documentCache = null;
            this.updateDocumentCache(ref documentCache);
            this.documentInfoCache = new SimpleTypedCache<List<DocumentInfo>>(documentCache, updater: this.updateDocumentCache);
        }

        public LTProjectActivities Activity
        {
            get
            {
                if (this.projectDocument.ProjectInfo.LTConnectedProjectInfo == null)
                {
                    return LTProjectActivities.None;
                }

                return (this.projectDocument.ProjectInfo.LTConnectedProjectInfo.Activity);
            }
            // The change is saved locally first and then sent to the project service. Without a
            // connection the value is dropped and nothing is uploaded.
            set
            {
                var localInfo = this.projectDocument.ProjectInfo.LTConnectedProjectInfo;
                if (localInfo == null)
                {
                    return;
                }

                localInfo.Activity = value;
                this.projectDocument.AutoSave();
                ProjectServiceWrapper.UploadActivity(localInfo.ProjectId, localInfo.Activity);
            }
        }

        public LTClient Client
        {
            get
            {
                var localInfo = this.projectDocument.ProjectInfo.LTConnectedProjectInfo;
                if (localInfo == null)
                {
                    return null;
                }

                return (localInfo.Client);
            }
        }

        public List<DocumentInfo> Documents
        {
            get
            {
                return (this.documentInfoCache.Data);
            }
        }

        public LTFlatFee FlatFee
        {
            get
            {
                var localInfo = this.projectDocument.ProjectInfo.LTConnectedProjectInfo;
                if (localInfo == null)
                {
                    return null;
                }

                return (localInfo.FlatFee);
            }
            // This setter only saves locally and uploads nothing. The server copy of the fee
            // changes only when UpdatePricingStrategy sends it together with the pricing strategy.
            set
            {
                if (this.projectDocument.ProjectInfo.LTConnectedProjectInfo == null)
                {
                    return;
                }

                this.projectDocument.ProjectInfo.LTConnectedProjectInfo.FlatFee = value;
                this.projectDocument.AutoSave();
            }
        }

        public bool IsEmpty
        {
            get
            {
                // A null list and an empty list both count as empty, so callers need no separate
                // null check.
                return (this.projectDocument.ProjectInfo.TranslationInfos == null
                    || this.projectDocument.ProjectInfo.TranslationInfos.Count <= 0);
            }
        }

        public bool IsFrozen
        {
            get
            {
                var localInfo = this.projectDocument.ProjectInfo.LTConnectedProjectInfo;

                return (localInfo != null && localInfo.IsFrozen);
            }

            // Without a connection the setter does nothing, so a toggle on an unconnected project
            // leaves it as it is.
            private set
            {
                var localInfo = this.projectDocument.ProjectInfo.LTConnectedProjectInfo;
                if (localInfo == null)
                {
                    return;
                }

                localInfo.IsFrozen = value;
                this.projectDocument.SaveDocument(this.projectDocument);
            }
        }

        public bool IsLastSynchronizationSuccessful
        {
            get
            {
                return (this.projectDocument.ProjectInfo.LTConnectedProjectInfo != null
                    && this.projectDocument.ProjectInfo.LTConnectedProjectInfo.LastSyncSucceeded);
            }
        }

        public bool IsLTConnected
        {
            get
            {
                return (this.projectDocument.ProjectInfo.LTConnectedProjectInfo != null);
            }
        }

        public LTLanguagePair LanguagePair
        {
            get
            {
                var localInfo = this.projectDocument.ProjectInfo.LTConnectedProjectInfo;
                if (localInfo == null)
                {
                    return null;
                }

                // The language cache is loaded on every read and searched by the stored language
                // pair id. When no pair has that id, null is returned exactly as for an
                // unconnected project.
                var cache = LTLocalCacheManager.LoadLanguages();
                var result = cache.LanguagePairs.FirstOrDefault(p => p.Id == localInfo.LanguagePairId);
                if (result == null)
                {
                    return null;
                }

                return (result);
            }
        }

        public Guid LTProjectGuid
        {
            get
            {
                var localInfo = this.projectDocument.ProjectInfo.LTConnectedProjectInfo;
                if (localInfo == null)
                {
                    return (Guid.Empty);
                }

                return (localInfo.ProjectId);
            }
        }

        public LTPricingStrategy PricingStrategy
        {
            get
            {
                if (this.projectDocument.ProjectInfo.LTConnectedProjectInfo == null)
                {
                    return null;
                }

                return (this.projectDocument.ProjectInfo.LTConnectedProjectInfo.PricingStrategy);
            }
            // Unlike the other setters, this one saves through SaveDocument and not AutoSave, and
            // it uploads nothing. The new strategy reaches the server only through
            // UpdatePricingStrategy.
            set
            {
                if (this.projectDocument.ProjectInfo.LTConnectedProjectInfo == null)
                {
                    return;
                }

                this.projectDocument.ProjectInfo.LTConnectedProjectInfo.PricingStrategy = value;
                this.projectDocument.SaveDocument(this.projectDocument);
            }
        }

        public ProjectDocumentBase ProjectDocument
        {
            get
            {
                return (this.projectDocument);
            }
        }

        public DateTime SynchronizationTime
        {
            get
            {
                if (this.projectDocument.ProjectInfo.LTConnectedProjectInfo == null)
                {
                    // An unconnected project reports DateTime.MinValue, which callers can't tell
                    // apart from a stored time of that same value.
                    return (default(DateTime));
                }

                return (this.projectDocument.ProjectInfo.LTConnectedProjectInfo.LastSyncTime);
            }
        }

        public void CloseProject()
        {
            RentaZo.Application.RentaZoApp.Instance.CloseCurrentlyOpenProjectAndShowDashboard();
        }

        /// <summary>
        /// The project is archived first and then deleted as an archived item, because the delete
        /// job takes archived items, not registry entries. Each step looks up exactly one match by
        /// the project guid, and Single throws when there are no matches or several. The catch
        /// blocks turn those cases into a silent return, so the later steps never run.
        /// </summary>
        public void DeleteProject()
        {
            var guid = this.projectDocument.ProjectGuid;
            if (guid == null || guid.Equals(Guid.Empty))
            {
                return;
            }

            ProjectAdminInfoBlock projectInfo = null;
            try
            {
                projectInfo = ProjectRegisty.projectList.Single(p => p.CoreInfo.ID.Equals(guid));
            }
            catch
            {
                return;
            }

            if (projectInfo == null)
            {
                return;
            }

            // Archive the project first
            ArchiveProjectController.Archive(new List<ProjectAdminInfoBlock>() { projectInfo }, ThreadParentFormHelper.CurrentThreadsParentForm);

            ArchivedProjectItem archivedProject = null;
            try
            {
                archivedProject = ArchiveProjectController.Instance.ArchivedProjects.Single(a => a.ProjectInfo.CoreInfo.ID.Equals(guid));
            }
            catch
            {
                return;
            }

            if (archivedProject == null)
            {
                return;
            }

            // Now, delete the archived project
            var job = new DeleteProjectsJob(new List<ArchivedProjectItem>() { archivedProject },
                projectInfo.CoreInfo.ServerURL, DeleteProjectsJob.ServerLTConnectionRemovalPolicy.KeepCancelled);
            // This call waits until the progress form closes, so the method returns only after the
            // delete job's form is gone.
            ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose<IGuiContextProgressForm>(job, ThreadParentFormHelper.CurrentThreadsParentForm);
        }

        public void Deliver(IEnumerable<Guid> selectedDocuments)
        {
            // The delivery list keeps the order of the project's translation infos, not the order
            // of the selection. Selected guids that match no document are ignored, and a repeated
            // guid doesn't repeat a document. For example, the selection {B, X, B} with documents
            // A, B, C delivers only B.
            this.projectDocument.DeliverToLanguageTerminal(this.projectDocument.TranslationInfos
                .Where(t => selectedDocuments.Any(s => s == t.DocumentGuid))
                .ToArray(),
                assembleToBilingualAndExport: false);
        }

        public void FreezeOrReanimateProject()
        {
            // The getter reports false when there is no connection, and the setter then returns
            // early, so this call has no effect on an unconnected project.
            this.IsFrozen = !this.IsFrozen;
        }

        public Dictionary<Guid, DateTime> GetMostRecentAnalysisReportCreationTimes()
        {
            return (this.projectDocument.GetMostRecentAnalysisReportCreationTimes());
        }

        public LTQuote LoadCachedQuote()
        {
            var localInfo = this.projectDocument.ProjectInfo.LTConnectedProjectInfo;
            if (localInfo == null)
            {
                return null;
            }

            return (localInfo.Quote);
        }

        public LTDocumentInfo LoadLTDocumentInfoForProject()
        {
            return ProjectDataHelper.LoadDocumentInfoForProject(this.projectDocument.ProjectDirectory);
        }

        public void RunStatistics(Guid[] selectedDocuments)
        {
            // The using block disposes the dialog once the modal ShowDialog call returns.
            using (var form = new StatisticsForm())
            {
                form.SetLocalProjectMode(this.projectDocument);
                form.ShowDialog();
            }
        }

        public void SaveQuote(LTQuote quote)
        {
            var localInfo = this.projectDocument.ProjectInfo.LTConnectedProjectInfo;
            if (localInfo == null)
            {
                return;
            }

            localInfo.Quote = quote;
            this.projectDocument.AutoSave();
        }

        public void Synchronize()
        {
            if (this.projectDocument.ProjectInfo.LTConnectedProjectInfo == null)
            {
                return;
            }

            var job = new LTTrackingProjectSynchronizationJob(this.projectDocument);
            ClientJobExecuter.ExecuteWithProgressForm<IGuiContextProgressForm>(job, this.projectDocument.DocumentControl.ParentForm);
        }

        /// <summary>
        /// Sends the locally stored pricing strategy id and flat fee to the service in a single
        /// call. A project without a pricing strategy sends a null id, because the null-conditional
        /// operator avoids dereferencing it.
        /// </summary>
        public void UpdatePricingStrategy()
        {
            var localInfo = this.projectDocument.ProjectInfo.LTConnectedProjectInfo;
            if (localInfo == null)
            {
                return;
            }

            var projectGuid = localInfo.ProjectId;
            var pricingStrategyGuid = localInfo.PricingStrategy?.Id;
            var flatFee = localInfo.FlatFee;

            ProjectServiceWrapper.UploadPricing(projectGuid, pricingStrategyGuid, flatFee);
        }

        /// <summary>
        /// The list is always replaced, never cleared in place, so a list already handed out keeps
        /// its old contents. An empty project gives an empty list, not null; otherwise there is one
        /// entry per translation info, in the same order.
        /// </summary>
        private void updateDocumentCache(ref List<DocumentInfo> data)
        {
            data = new List<DocumentInfo>();
            if (this.IsEmpty)
            {
                return;
            }

            foreach (var translationInfo in this.projectDocument.ProjectInfo.TranslationInfos)
            {
                data.Add(translationInfo.DocumentInfo);
            }
        }

        private SimpleTypedCache<List<DocumentInfo>> documentInfoCache;
        private ProjectDocument projectDocument;
    }
}
