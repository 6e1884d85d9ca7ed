/*
 * Adapts a ServerProjectDocument to IFinancesModel for server projects. Only IsEmpty,
 * IsLTConnected, LTProjectGuid, Origin, ProjectDocument and DeleteProject read the document. The
 * other members return null, false, a default or a fixed value, and their setters and actions do
 * nothing. CloseProject acts through a shared manager, and DeleteProject acts through
 * LTClientCommon.
 */
namespace RentaZo.Project.ServerProject.Finances
{
    using System;
    using System.Collections.Generic;

    using RentaZo.Common.LanguageTerminal;
    using RentaZo.Common.LanguageTerminal.Data;
    using RentaZo.Project.LogicAndData.LanguageTerminal;
    using RentaZo.TranslationEnvironment;

    internal class ServerFinancesModel : IFinancesModel
    {
        private ServerProjectDocument projectDocument;

        public ServerFinancesModel(ServerProjectDocument projectDocument)
        {
            this.projectDocument = projectDocument;
        }

        /// <summary>
        /// Always reports Translation; any value assigned is discarded.
        /// </summary>
        public LTProjectActivities Activity
        {
            get
            {
                return LTProjectActivities.Translation;
            }

            set
            {
            }
        }

        public LTClient Client
        {
            get
            {
                return null;
            }
        }

        public List<RentaZo.CoreStructures.DocumentInfo> Documents
        {
            get
            {
                return null;
            }
        }

        public LTFlatFee FlatFee
        {
            get
            {
                return null;
            }

            set
            {
            }
        }

        /// <summary>
        /// The project counts as empty both when the document list is missing and when it has no
        /// entries.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return this.projectDocument.ServerProjectDetailedInfo.Documents == null || this.projectDocument.ServerProjectDetailedInfo.Documents.Count <= 0;
            }
        }

        public bool IsFrozen
        {
            get
            {
                return false;
            }
        }

        public bool IsLastSynchronizationSuccessful
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// True only when connected-project info exists; LTProjectGuid and DeleteProject rely on
        /// that same info.
        /// </summary>
        public bool IsLTConnected
        {
            get
            {
                return this.projectDocument.ServerProjectDetailedInfo.LTConnectedProjectInfo != null;
            }
        }

        public LTLanguagePair LanguagePair
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Precondition: IsLTConnected is true, because the connected info is dereferenced directly
        /// to read ProjectId.
        /// </summary>
        public Guid LTProjectGuid
        {
            get
            {
                return this.projectDocument.ServerProjectDetailedInfo.LTConnectedProjectInfo.ProjectId;
            }
        }

        public LTConnectedProjectOrigin Origin
        {
            get
            {
                // A project without connected info reports RentaZo (our own server) as its origin.
                if (this.projectDocument.ServerProjectDetailedInfo.LTConnectedProjectInfo == null)
                {
                    return LTConnectedProjectOrigin.RentaZo;
                }

                return this.projectDocument.ServerProjectDetailedInfo.LTConnectedProjectInfo.Origin;
            }
        }

        public LTPricingStrategy PricingStrategy
        {
            get
            {
                return null;
            }

            set
            {
            }
        }

        public ProjectDocumentBase ProjectDocument
        {
            get
            {
                return this.projectDocument;
            }
        }

        /// <summary>
        /// Returns DateTime.MinValue, the default DateTime value; together with
        /// IsLastSynchronizationSuccessful returning false, no synchronization is ever reported.
        /// </summary>
        public DateTime SynchronizationTime
        {
            get
            {
                return default(DateTime);
            }
        }

        /// <summary>
        /// Closes every opened online project through the shared manager, not only the one behind
        /// this model.
        /// </summary>
        public void CloseProject()
        {
            ManageOnlineProjectManager.Instance.CloseAllOpenedOnlineProjects();
        }

        public void DeleteProject()
        {
            // Deletion needs three values: the server project guid, the server URL and the id of
            // the connected LT project.
            Nullable<Guid> serverProjectGuid = this.projectDocument.ServerProjectGuid;
            string serverProjectServerUrl = this.projectDocument.ServerProjectDetailedInfo.ServerUrl;

            // Returns without doing anything when the guid is absent or empty, or when the project
            // is not LT-connected. Guid.Empty.Equals receives the boxed nullable, which compares
            // equal when it holds an empty guid.
            if (!serverProjectGuid.HasValue || Guid.Empty.Equals(serverProjectGuid) || this.projectDocument.ServerProjectDetailedInfo.LTConnectedProjectInfo == null)
            {
                return;
            }

            // Passes the server URL, the server guid and the LT project id, with null as the last
            // argument.
            LTClientCommon.DeleteProject(serverProjectServerUrl, serverProjectGuid.Value, this.projectDocument.ServerProjectDetailedInfo.LTConnectedProjectInfo.ProjectId, null);
        }

        /// <summary>
        /// Delivery, freezing, statistics, quote saving, synchronization and pricing updates are
        /// empty here, and the loaders between them return null.
        /// </summary>
        public void Deliver(IEnumerable<Guid> selectedDocuments)
        {
        }

        public void FreezeOrReanimateProject()
        {
        }

        public Dictionary<Guid, DateTime> GetMostRecentAnalysisReportCreationTimes()
        {
            return null;
        }

        public LTQuote LoadCachedQuote()
        {
            return null;
        }

        public LTDocumentInfo LoadLTDocumentInfoForProject()
        {
            return null;
        }

        public void RunStatistics(Guid[] selectedDocuments)
        {
        }

        public void SaveQuote(LTQuote quote)
        {
        }

        public void Synchronize()
        {
        }

        public void UpdatePricingStrategy()
        {
        }
    }
}
