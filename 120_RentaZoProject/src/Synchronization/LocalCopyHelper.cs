/*
 * Checks whether a local copy project is behind its server project, and downloads the parameters
 * needed to import a server project. The change check lists the local documents, sends the server
 * the newest timestamp they hold, the known document GUIDs and the resource list timestamp, then
 * combines the four change flags in the reply. The import download picks one of two remote calls
 * by server version. For the newer call, term base assignments go through convertTBSynchInfos,
 * which may expand them per target language.
 */
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Async;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.DocumentSync;
using RentaZo.Networking.Common.ServerProject.ProjectSync;
using RentaZo.Project.TabDocuments;
using RentaZo.Security;
using RentaZo.Translation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.Project.Synchronization
{
    class LocalCopyHelper
    {
        /// <param name="projectDocument">must be local copy</param>
        public static bool ConnectServerCheckForChanges(ProjectDocument projectDocument, IWin32Window ownerForm)
        {
            // Any other project is rejected before the server is contacted.
            if (!projectDocument.IsLocalCopyProject)
            {
                throw new InvalidOperationException();
            }

            // Runs before the version check and the remote call, which all use the same server
            // name.
            ClientSessionManager.Instance.ValidateAndGetUserSession(projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName);

            if (!ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(7, 0, 0), projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName))
            {
                // Reports changes for any server older than 7.0.0 without sending it a request.
                return true; //due to protocol changes in v7 we cannot communicate with lower epks
            }

            // Set inside the delegate and read after ExecuteAsyncWithDelayedProgressForm returns,
            // so the result relies on that call having run the delegate to its end.
            bool hasChanges = false;

            AsyncHelper.ExecuteAsyncWithDelayedProgressForm(delegate
            {
                List<RentaZo.Translation.DocumentBasicInfo> docInfos = projectDocument.StorageService.ListDocumentBasicProperties();

                //Workaround for KGTFS-1770... if client doesn't have server timestamp for any of their docs, force synch.
                if (docInfos.Any(d => d.ServerTimestamp == null))
                {
                    // One document without a server timestamp is enough, and the server request is
                    // skipped.
                    hasChanges = true;
                    return;
                }
                // Reached only when every document has a timestamp, and only the newest is sent:
                // documents stamped 10, 12 and 15 send 15 as DocumentServerTimestamp.
                var latestTimestamp = docInfos.Max(d => d.ServerTimestamp);

                BeforeSyncRequest beforeSyncRequest = new BeforeSyncRequest(projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid);
                // The known GUIDs come from TranslationInfos, not from the storage listing above.
                beforeSyncRequest.DocumentsKnownByClient = projectDocument.TranslationInfos.Select(x => x.DocumentGuid).ToArray();
                beforeSyncRequest.CheckNewDocs = beforeSyncRequest.CheckRemovedDocs = true;
                beforeSyncRequest.CheckDocUpdates = true;
                beforeSyncRequest.DocumentServerTimestamp = latestTimestamp;

                var rlStamp = projectDocument.ProjectInfo.ServerProjectConnectInfo.ResourceListChangeServerTimestamp;
                // With no stored resource list timestamp, the resource list check is switched off
                // in the request.
                if (rlStamp == null)
                {
                    beforeSyncRequest.CheckResourceListChanges = false;
                }
                else
                {
                    beforeSyncRequest.CheckResourceListChanges = true;
                    beforeSyncRequest.ResourceListServerTimestamp = rlStamp;
                }

                var serverDocumentManager = RemotingObjectFactory.GetServerDocumentManager(projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName);
                // The request is serialized with CompactSaveAndGetBytes, and the reply is decoded
                // with the matching CreateAndCompactLoad.
                byte[] responseBytes = serverDocumentManager.CheckBeforeSynchronization(Bridarix.Utils.Serialization.ByteBuffer.CompactSaveAndGetBytes(beforeSyncRequest));

                BeforeSyncResponse response = Bridarix.Utils.Serialization.ByteBuffer.CreateAndCompactLoad(responseBytes, b => new BeforeSyncResponse(b));
                hasChanges = response.HasDocumentChanges || response.HasNewDocuments || response.HasRemovedDocuments || response.HasResourceListChanges;

            }, ownerForm, null);

            return hasChanges;
        }

        /// <summary>
        /// Builds ServerProjectImportParams from one remote call. Servers at 7.8.100 or later use
        /// GetProjectImportInfo, and older servers use GetProjectDetailedInfo2.
        /// </summary>
        public static ServerProjectImportParams DownloadProjectImportParams(string serverAddress, Guid serverProjectId)
        {
            ServerProjectImportParams importParam = null;
            RentaZoVersion serverVersion = ClientSessionManager.Instance.GetServerVersion(serverAddress);
            bool isNewServer = serverVersion.IsVersionMinimum(new RentaZoVersion(7, 8, 100));

            // Both calls run inside a VeryLong timeout context, which ends when the using block is
            // left.
            var serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverAddress, RemotingGuiBehavior.Silent);
            using (RentaZo.Common.Remoting.RemotingInvocationContext riq = new RentaZo.Common.Remoting.RemotingInvocationContext(RentaZo.Common.Remoting.RemotingInvocationContext.TimeOutEnum.VeryLong))
            {
                if (isNewServer)
                {
                    // This reply carries one ResourceInfo instead of separate lists, and it also
                    // fills WeightConfig, which the older branch leaves unset.
                    ServerProjectImportInfo importInfo = serverProjectManager.GetProjectImportInfo(serverProjectId);

                    importParam = new ServerProjectImportParams(new ServerProjectImportParams.Data
                    {
                        ChangeTrackingSettings = importInfo.ChangeTrackingSettings,
                        ResourceLastChangeServerTimestamp = importInfo.ResourceLastChangeTime,
                        ServerAddress = serverAddress,
                        ServerProjectInfo = importInfo.ServerProjectInfo,
                        ServerProjectResourceInfo = convertTBSynchInfos(serverVersion, importInfo.ResourceInfo, importInfo.ServerProjectInfo.TargetLangCodes),
                        TMMetaDefaultValues = importInfo.TMMetaDefaultValues,
                        WeightConfig = importInfo.WeightConfig
                    });
                }
                else
                {
                    // The older reply's TMs, TBs, RDs and Resources map onto separate fields, and
                    // ServerProjectResourceInfo stays unset.
                    ServerProjectDetailedInfo detailedInfo = serverProjectManager.GetProjectDetailedInfo2(serverProjectId);

                    importParam = new ServerProjectImportParams(new ServerProjectImportParams.Data
                    {
                        ChangeTrackingSettings = detailedInfo.ChangeTrackingSettings,
                        CorpusInfo = detailedInfo.RDs,
                        LightResourceInfo = detailedInfo.Resources,
                        ResourceLastChangeServerTimestamp = detailedInfo.ResourceLastChangedTimestamp,
                        ServerAddress = serverAddress,
                        ServerProjectInfo = detailedInfo.ServerProjectInfo,
                        TermBaseInfo = detailedInfo.TBs,
                        TMMetaDefaultValues = detailedInfo.TMMetaDefaultValues,
                        TranslationMemoryInfo = detailedInfo.TMs
                    });
                }
            }

            return importParam;
        }

        /// <summary>
        /// Returns resourceInfo unchanged if it has no term base list or the server supports
        /// language-level assignments. Otherwise each assignment is copied once per project target
        /// language: 2 assignments and 3 languages give 6 entries, differing only in
        /// TargetLanguage. With no target languages the list becomes empty.
        /// </summary>
        private static ServerProjectResourceSyncInfo convertTBSynchInfos(RentaZoVersion serverVersion, ServerProjectResourceSyncInfo resourceInfo, string[] projectTargetLanguages)
        {
            //we may receive an incompatible synch info data (<=6.1.3 style TB assignment data) that may cause issues with the inserting of the new local copy assignments.
            //so we'll convert the data ourselves

            //assignments are null if new device is synchronizing with an older server
            //older servers don't have project->language level TB assignments
            if (resourceInfo.TermBases == null || serverVersion.IsVersionMinimum(ServerMinVersions.LanguageLevelTBAssignmentToProject))
            {
                return resourceInfo;
            }

            List<ServerProjectTermBaseSyncInfo> tbAssignmentSyncInfos = new List<ServerProjectTermBaseSyncInfo>();

            foreach (var tbAssignment in resourceInfo.TermBases)
            {
                foreach (string targetLanguage in projectTargetLanguages)
                {
                    tbAssignmentSyncInfos.Add(new ServerProjectTermBaseSyncInfo
                    {
                        FilterId = tbAssignment.FilterId,
                        GlobalInfo = tbAssignment.GlobalInfo,
                        IsPrimary = tbAssignment.IsPrimary,
                        IsPublished = tbAssignment.IsPublished,
                        Rank = tbAssignment.Rank,
                        TargetLanguage = targetLanguage,
                        ExcludeFromQA = tbAssignment.ExcludeFromQA
                    });
                }
            }

            resourceInfo.TermBases = tbAssignmentSyncInfos;
            return resourceInfo;
        }
    }
}
