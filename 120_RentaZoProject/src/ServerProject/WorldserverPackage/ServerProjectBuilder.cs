/*
 * Creates a server project and its termbases and translation memories step by step, recording
 * every resource it creates so the whole set can later be attached to the project or deleted. Set
 * must run first, because it builds the ServerProjectInfo and package options that CreateProject
 * sends to the server; CreateProject then replaces projectInfo with the server's copy. CreateTB
 * and CreateTM publish resources, retrying with a numbered name when the name is taken, and record
 * their guids in createdTBs and createdTMs. Afterwards the caller either calls Finish, which links
 * the recorded resources to the project, or Cleanup, which deletes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Security;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Converters;
using RentaZo.Termbase.Common.Models;
using RentaZo.Termbase.Common.Server;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using ProtoBuf;

namespace RentaZo.Project.ServerProject.WorldserverPackage
{
    public class ServerProjectBuilder
    {
        /// <summary>
        /// Guids of the termbases created by this builder, in creation order; that order sets their
        /// rank in Finish.
        /// </summary>
        private readonly List<Guid> createdTBs = new List<Guid>();
        /// <summary>
        /// Guids of the translation memories created by this builder, in creation order; the first
        /// one becomes master and primary in Finish.
        /// </summary>
        private readonly List<Guid> createdTMs = new List<Guid>();
        private readonly string ServerAddress;
        /// <summary>
        /// Stays null unless Set is called with package creation allowed.
        /// </summary>
        private ServerPackageOptions packageOptions;
        private ChangeTrackingDocumentSettings changeTrackingSettings;
        /// <summary>
        /// Built locally by Set, then replaced in CreateProject by the project info read back from
        /// the server.
        /// </summary>
        private ServerProjectInfo projectInfo;

        public ServerProjectBuilder(string serverAddress)
        {
            ServerAddress = serverAddress;
        }

     
        public ServerProjectInfo ProjectInfo => projectInfo;

     
        /// <summary>
        /// Set must have run, since the request carries projectInfo, packageOptions and the change
        /// tracking settings. The request lists no document changes and carries a new documents
        /// data file id. The method blocks until the server job finishes, then reloads projectInfo
        /// from the server using the project guid in the job result.
        /// </summary>
        public void CreateProject(JobBase embeddingJob)
        {
            var request = new ServerProjectModificationRequest
            {
                DocumentsDataFileId = Guid.NewGuid(),
                DocumentChanges = new List<DocumentChange>(),
                ProjectInfo = projectInfo,
                PackageSettingsChanges = packageOptions,
                TimeZoneInfo = TimeZoneInfo.Local,
                ChangeTrackingSettings = changeTrackingSettings
            };

            Guid serverJobId;

            // Servers at or above the telemetry minimum version get the dedicated package creation
            // type; older servers get the plain add-documents type.
            if (ClientSessionManager.Instance.IsServerVersionMinimum(
                RentaZo.Common.ServerMinVersions.CreateProjectTelemetry,
                ServerAddress))
            {
                serverJobId = RemotingObjectFactory.GetServerProjectManager(ServerAddress)
                .BeginModifyServerProject(
                    projectInfo.Guid, request, ProjectCreationType.CreateUsingWorldServerPackage);
            }
            else
            {
                serverJobId = RemotingObjectFactory
                    .GetServerProjectManager(ServerAddress)
                    .BeginModifyServerProject(
                        projectInfo.Guid, request, ProjectCreationType.AddDocuments);
            }

            // The embedding job is passed in so that the wait runs as part of that job.
            var documentImportResult = ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(
                                           embeddingJob,
                                           ServerAddress, serverJobId, false) as DocumentImportResult;
            projectInfo = RemotingObjectFactory.GetServerProjectManager(ServerAddress)
                .GetServerProjectInfo(documentImportResult.ServerProjectGuid);
        }

        /// <summary>
        /// Only stores state; nothing is sent to the server until CreateProject runs. The project
        /// owner is the user of the current server session, and the deadline is set to the current
        /// UTC time.
        /// </summary>
        public void Set(string projectName,
                              string sourceLang,
                              IEnumerable<string> targetLangs,
                              string description,
                              string projectId,
                              string clientId,
                              string domain,
                              string subject,
                              bool disableMTPlugins,
                              bool disableLocalCopyMTChange,
                              bool disableTBPlugins,
                              bool disableTMPlugins,
                              bool preventDeliveryOnQAError,
                              bool enableCommunication,
                              bool projectAllowPackageCreation,
                              bool projectAllowOverlappingWorkflow,
                              bool projectCanSplitJoin,
                              bool projectIncludeSkeleton,
                              bool projectIncludePreview,
                              bool createOfflineTBTBCheckout,
                              bool checkoutIsDisabled,
                              bool sourceEditingAllowed,
                              bool segmentLockingAllowed,
                              PackageResourceIncludeTypes packageResourceIncludeTypes,
                              ChangeTrackingDocumentSettings changeTrackingSettings)
        {
            this.changeTrackingSettings = changeTrackingSettings;
            projectInfo = new ServerProjectInfo(
                projectName,
                sourceLang,
                targetLangs.ToArray(),
                ClientSessionManager.Instance.GetServerInfo(ServerAddress).UserSid)
                {
                    Description = description,
                    ProjectID = projectId,
                    Domain = domain,
                    Subject = subject,
                    ClientID = clientId,
                    RecordDocumentVersionHistory = true,
                    AllowPackageCreation = projectAllowPackageCreation,
                    AllowOverlappingWorkflow = projectAllowOverlappingWorkflow,
                    Deadline = DateTime.UtcNow,
                    CanSplitJoin = projectCanSplitJoin,
                    CreateOfflineTMTBCopies = createOfflineTBTBCheckout,
                    CheckoutIsDisabled = checkoutIsDisabled,
                    IncludePreview = projectIncludePreview,
                    IncludeSkeleton = projectIncludeSkeleton,
                    EnableComm = enableCommunication,
                    MTPluginsDisabled = disableMTPlugins,
                    DisableLocalCopyMTChange = disableLocalCopyMTChange,
                    TBPluginsDisabled = disableTBPlugins,
                    TMPluginsDisabled = disableTMPlugins,
                    SDLStudioPackageProject = true,
                    PreventDeliveryOnQAError = preventDeliveryOnQAError,
                    StrictSubLangMatching = false,
                    StrictSubLangMatchingLiveDocs = false,
                    StrictSubLangMatchingTM = false,
                    SourceTextEditingIsAllowed = sourceEditingAllowed,
                    SegmentLockingAllowed = segmentLockingAllowed
                };

            // Package options are created only when package creation is allowed; otherwise
            // packageOptions keeps its earlier value.
            if (projectAllowPackageCreation)
            {
                packageOptions = new ServerPackageOptions(
                    packageResourceIncludeTypes.ConvertToServerPackageContentOptions(),
                    ServerPackageUpdateDeliveryOptions.GetDefault());
            }
        }
        
        /// <summary>
        /// Changes the given tbInfo, setting its Guid and possibly its Name, and returns the same
        /// object. On a name clash with assureUniqueName set, a counter is appended to the original
        /// name, so "Terms" becomes "Terms1", then "Terms2". With assureUniqueName false, the clash
        /// exception is rethrown. Any other exception propagates and nothing is recorded.
        /// </summary>
        public TBGlobalInfo CreateTB(TBGlobalInfo tbInfo, bool assureUniqueName = true)
        {
            string basicName = tbInfo.Name;
            int uniqueNameGeneratorInt = 1;

            while (true)
            {
                try
                {
                    var remoteTermbaseManager = RemotingObjectFactory
                        .GetServerTermbaseManager(ServerAddress);
                    tbInfo.Guid = remoteTermbaseManager.CreateAndPublish(tbInfo);
                }
                catch (ResouceAlreadyExistsException)
                {
                    if (!assureUniqueName)
                    {
                        throw;
                    }

                    // basicName is used each time, so each new suffix replaces the previous one
                    // instead of building up to "Terms12".
                    tbInfo.Name = string.Format("{0}{1}", basicName, uniqueNameGeneratorInt++);
                    continue;
                }

                break;
            }

            // The guid is recorded only after a successful create, so Cleanup deletes only
            // resources that exist.
            createdTBs.Add(tbInfo.Guid);
            
            return tbInfo;
        }

        /// <summary>
        /// Uses the same retry-on-clash scheme as CreateTB, with the TM created through
        /// TMFunctions; the given tmInfo is updated and returned.
        /// </summary>
        public TMGlobalInfo CreateTM(TMGlobalInfo tmInfo, TMMetaScheme tmScheme, bool assureUniqueName = true)
        {
            string basicName = tmInfo.Name;
            int uniqueNameGeneratorInt = 1;

            while (true)
            {
                try
                {
                    tmInfo.Guid = TMFunctions.CreateRemoteAndPublish(ServerAddress, tmInfo);
                }
                catch (ResouceAlreadyExistsException)
                {
                    if (!assureUniqueName)
                    {
                        throw;
                    }

                    tmInfo.Name = string.Format("{0}{1}", basicName, uniqueNameGeneratorInt++);
                    continue;
                }

                break;
            }

            createdTMs.Add(tmInfo.Guid);
            return tmInfo;
        }

        /// <summary>
        /// The TM is removed from createdTMs, so Cleanup and Finish do not use its guid.
        /// </summary>
        public void UnregisterTM(TMGlobalInfo tmGlobalInfo)
        {
            // If the server delete throws, the guid stays recorded.
            TMFunctions.DeleteTM(ServerAddress, tmGlobalInfo);
            createdTMs.Remove(tmGlobalInfo.Guid);
        }

        /// <summary>
        /// Rollback the changes.
        /// </summary>
        public void Cleanup()
        {
            // Termbases are deleted first, then translation memories. The recorded lists are not
            // cleared, so a second call repeats the same deletions.
            var remoteTMManager = RemotingObjectFactory.GetServerTermbaseManager(ServerAddress);
            foreach (var tbGuid in createdTBs)
            {
                remoteTMManager.DeleteTB(tbGuid);
            }

            var remoteTermbaseManager =
                RemotingObjectFactory.GetServerTranslationMemoryManager(ServerAddress);

            foreach (var tmGuid in createdTMs)
            {
                remoteTermbaseManager.DeleteTM(tmGuid);
            }
        }

        /// <summary>
        /// Finish the project creation (set importance of TM and TB recources),
        /// and return the guid of the project.
        /// </summary>
        /// <returns>Guid of the created project.</returns>
        public Guid Finish()
        {
            // When nothing was created, no server request is made and the project guid is returned
            // directly.
            if (createdTMs.Any() || createdTBs.Any())
            {
                // Single needs the project to have exactly one target language and throws
                // otherwise; every resource is attached for that language.
                var targetLanguage = projectInfo.TargetLangCodes.Single();
                // The first created TM becomes master and primary. Termbases are ranked by
                // creation order starting at 1, so two termbases get ranks 1 and 2.
                var request = new ServerProjectModificationRequest
                {
                    TMChanges =
                        createdTMs.Select(
                            tm => new HeavyResourceInfo(tm)
                            {
                                LanguageCode = targetLanguage,
                                IsMaster = tm == createdTMs.First(),
                                IsPrimary = tm == createdTMs.First()
                            }).ToArray(),
                    TBChanges =
                        createdTBs.Select(
                            tb => new HeavyResourceInfo(tb) { Rank = createdTBs.IndexOf(tb) + 1, LanguageCode = targetLanguage })
                            .ToArray()
                };

                Guid serverJobId =
                    RemotingObjectFactory.GetServerProjectManager(ServerAddress)
                        .BeginModifyServerProject(projectInfo.Guid, request);

                // Blocks until the server has finished attaching the resources.
                ClientJobManager.Instance.RegisterServerJob(ServerAddress, serverJobId, false);
                ClientJobManager.Instance.WaitForJobToFinish(serverJobId, false, false);
            }

            return projectInfo.Guid;
        }
    }
}
