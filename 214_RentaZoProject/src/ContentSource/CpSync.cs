/*
 * Synchronises a project with a content source connection in three stages.
 * PrepareAndGetConnectionHeaderInfo fetches the connection's content listing and stores it in
 * contentInfo. Process and GetSimulationResult both read contentInfo, so that call must come
 * first. Process compares the listing with the client's documents and downloads every new or
 * changed content into a private temp folder. It then returns the pruned actions as the
 * namespace-level DocActions, together with the content IDs that did not download.
 * GetSimulationResult makes the same comparison without downloading, and Cleanup deletes the temp
 * folder once the caller no longer needs the downloaded files.
 */
namespace RentaZo.Project.ContentSource {
	using System.Linq;
	using RentaZo.Networking.Common.ServerProject;
    using System.Collections.Generic;
    using System.IO;
    using System;
    using RentaZo.Common;
    using System.Web.Services.Protocols;
    using Bridarix.Utils;
    using System.IO.Abstractions;

    public class CpSync {
        private IContentService contentService;
        private IFileManagerService fileManagerService;
        private IProgressContext progressContext;
        private Guid connectionGuid;
        private VersionedDocLangWithGuidInfo[] docsOnClient;
        private string authId;
        /// <summary>
        /// Document GUIDs passed to ContentSyncCompareHelper.GetDocActions with every comparison,
        /// so both Process and GetSimulationResult honour them.
        /// </summary>
        private List<Guid> documentsToSkipFromReimport;
        private Guid projectGuid;
        private string projectName;
        /// <summary>
        /// Null until PrepareAndGetConnectionHeaderInfo runs. Its Content list is the server side
        /// of every comparison in this class.
        /// </summary>
        private ConnectionContentInfo contentInfo;
        /// <summary>
        /// Content IDs that were queued for download but did not arrive, one list for new and one
        /// for changed content. Both are recreated on each download pass, so they hold values only
        /// after Process.
        /// </summary>
        private List<string> notDownloadedImportableDocuments;
        private List<string> notDownloadedReimportableDocuments;
        private string callbackUrl;
        private bool isServerProject;
        /// <summary>
        /// Random per-instance folder under the temp path. Every download lands here, and Cleanup
        /// deletes it recursively.
        /// </summary>
        private string tempDir;
        /// <summary>
        /// Windows extended-length path prefix, which lets tempDir and the paths built from it
        /// exceed the usual MAX_PATH limit.
        /// </summary>
        private const String extendedPathPrefix = "\\\\?\\";

        /// <summary>
        /// Public constructor that supplies the real file system from System.IO.Abstractions.
        /// </summary>
        public CpSync(IContentService contentService, IFileManagerService fileManagerService, IProgressContext progressContext, Guid connectionGuid, VersionedDocLangWithGuidInfo[] docsOnClient, string authId, List<Guid> documentsToSkipFromReimport, Guid projectGuid, string projectName, string callbackUrl, bool isServerProject) : this(new FileSystem(), contentService, fileManagerService, progressContext, connectionGuid, docsOnClient, authId, documentsToSkipFromReimport, projectGuid, projectName, callbackUrl, isServerProject) {
        }

        /// <summary>
        /// Creates the temp folder immediately, so each instance owns a folder that only Cleanup
        /// removes. The injected fileSystem is used here only for that creation.
        /// </summary>
        protected internal CpSync(IFileSystem fileSystem, IContentService contentService, IFileManagerService fileManagerService, IProgressContext progressContext, Guid connectionGuid, VersionedDocLangWithGuidInfo[] docsOnClient, string authId, List<Guid> documentsToSkipFromReimport, Guid projectGuid, string projectName, string callbackUrl, bool isServerProject) {
            this.connectionGuid = connectionGuid;
            this.contentService = contentService;
            this.progressContext = progressContext;
            this.fileManagerService = fileManagerService;
            this.docsOnClient = docsOnClient;
            this.authId = authId;
            this.documentsToSkipFromReimport = documentsToSkipFromReimport;
            this.projectGuid = projectGuid;
            this.projectName = projectName;
            this.callbackUrl = callbackUrl;
            this.isServerProject = isServerProject;
            this.tempDir = extendedPathPrefix + Path.Combine(TempPathHelper.GetTempPathC(), Path.GetRandomFileName());
            fileSystem.Directory.CreateDirectory(tempDir);
        }
    
        public ConnectionHeaderInfo PrepareAndGetConnectionHeaderInfo() {
            GetConnectionContentInfoRequest request = new GetConnectionContentInfoRequest() {
                ConnectionGuid = this.connectionGuid,
                ProjectGuid = this.projectGuid,
                ProjectName = this.projectName,
                CallbackUrl = this.callbackUrl
            };

            // The full result is cached for Process and GetSimulationResult. The returned header
            // copies only its descriptive and filter fields.
            this.contentInfo = this.contentService.GetConnectionContentInfo(request, this.isServerProject, this.authId);

            return new ConnectionHeaderInfo() {
                Name = this.contentInfo.Name,
                Description = this.contentInfo.Description,
                TargetLangsInProject = this.contentInfo.TargetLangsInProject,
                UpdateMethod = this.contentInfo.UpdateMethod,
                FilterConfigXML = this.contentInfo.FilterConfigXML,
                FilterConfigVersion = this.contentInfo.FilterConfigVersion
            };
        }

        public CpSyncResult Process() {
            // da is the nested CpSync.DocActions. The download step below reassigns its arrays in
            // place, and Process reads the pruned version afterwards.
            DocActions da = ContentSyncCompareHelper.GetDocActions(contentInfo.Content, docsOnClient, documentsToSkipFromReimport);
            // Union removes duplicates, so an ID that is both new and changed is downloaded once.
            // For example, new {A,B} and changed {B,C} give A,B,C, which keeps map.Add from seeing
            // B twice.
            string[] newAndChangedContents = da.NewContent.Select(c => c.ContentId).Union(da.ChangedContent.Select(c => c.ContentId)).ToArray();

            //Download the changed and new contents
            ContentMap contentMap = this.DowloadRemoteContents(this.connectionGuid, da, contentInfo.Content, docsOnClient, newAndChangedContents);

            // Built after the download so it sees the pruned arrays. Failed and cancelled IDs were
            // removed from da, so every remaining ID is in contentMap; GetByContentId would throw
            // on a missing one.
            RentaZo.Project.ContentSource.DocActions contentSourceDocActions = new RentaZo.Project.ContentSource.DocActions(da.RemovableDocs,
               da.NewContent.Select(nc => new RentaZo.Project.ContentSource.NewContentInfo(contentMap.GetByContentId(nc.ContentId), nc.TargetLangCodes)).ToArray(),
               da.ChangedContent.Select(nc => new RentaZo.Project.ContentSource.ChangedContentInfo(contentMap.GetByContentId(nc.ContentId), nc.DocumentGuids, nc.TargetLangCodes)).ToArray(),
               da.SkippedDocs);

            return new CpSyncResult(contentSourceDocActions, notDownloadedImportableDocuments, notDownloadedReimportableDocuments);
        }

        /// <summary>
        /// Dry run that makes the same comparison as Process and keys the result by display name.
        /// Single throws unless exactly one listed content has the ID, and ToDictionary throws if
        /// two new, or two changed, contents share a name.
        /// </summary>
        internal SimulationResult GetSimulationResult() {
            DocActions da = ContentSyncCompareHelper.GetDocActions(contentInfo.Content, docsOnClient, documentsToSkipFromReimport);
            var result = new SimulationResult() {
                NewContent = da.NewContent.ToDictionary(nc => contentInfo.Content.Single(c => c.ContentId.Equals(nc.ContentId)).Name, nc => nc.TargetLangCodes.ToList()),
                ChangedContent = da.ChangedContent.ToDictionary(cc => contentInfo.Content.Single(c => c.ContentId.Equals(cc.ContentId)).Name, cc => cc.TargetLangCodes.ToList()),
                RemovableDocGuids = da.RemovableDocs.ToList()
            };
            return result;
        }

        /// <summary>
        /// The recursive delete also removes the files whose paths Process returned, so call this
        /// only after those files have been consumed. A failure is logged, not thrown.
        /// </summary>
        public void Cleanup() {
            try {
                Directory.Delete(tempDir, true);
            } catch (Exception ex) {
                LogError("Failed to delete temp folder.", ex);
            }
        }

        /// <summary>
        /// Downloads each ID and moves the file to a random name in tempDir. Both not-downloaded
        /// lists start full and lose an ID only on success, so IDs rejected by the length check, a
        /// not-found fault or a cancel stay listed. The actions object is mutated: failed IDs go
        /// through HandleDowloadRemoteContentError, and a cancel strips everything not yet
        /// downloaded.
        /// </summary>
        private ContentMap DowloadRemoteContents(Guid connGuid, DocActions actions, IEnumerable<ContentLangInfo> contentOnServer, IEnumerable<VersionedDocLangWithGuidInfo> docsOnClient, string[] contentIds) {
            progressContext.StatusNewPhase(string.Format(RentaZoResourceManager.Instance.GetString("UpdateFromContentSource.GettingContentFromSource"), contentIds.Length));
            // One progress unit per content ID to fetch.
            progressContext.MaxGlobalProgress = contentIds.Length;

            ContentMap map = new ContentMap();
            this.notDownloadedImportableDocuments = new List<string>();
            this.notDownloadedReimportableDocuments = new List<string>();

            foreach(var c in actions.NewContent) {
                notDownloadedImportableDocuments.Add(c.ContentId);
			}

            foreach (var c in actions.ChangedContent) {
                notDownloadedReimportableDocuments.Add(c.ContentId);
            }
            
            foreach (var contentId in contentIds) {
                // Checked before each item, so the item already in progress finishes before the
                // loop stops.
                if (progressContext.IsCancelled) {
                    // On cancel the contents not yet downloaded are dropped from the actions and
                    // the partial map is returned; they stay in the not-downloaded lists.
                    actions.NewContent = actions.NewContent.Where(c => !notDownloadedImportableDocuments.Contains(c.ContentId)).ToArray();
                    actions.ChangedContent = actions.ChangedContent.Where(c => !notDownloadedReimportableDocuments.Contains(c.ContentId)).ToArray();
                    break;
                }

                // IDs longer than 200 characters are not fetched and are handled the same way as
                // content missing on the server.
                if (contentId.Length > 200) {
                    HandleDowloadRemoteContentError(contentId, "Filename of a document coming from CP server exceeds the maximum length of 200 characters", actions, docsOnClient);
                    continue;
                }

                // Throws if the server listing has zero entries, or more than one, for this ID.
                ContentLangInfo contentInfo = contentOnServer.Single(c => c.ContentId == contentId);
                ExportResultInfo exportResult;
                string docName, remotePath, tempPath, reason;

                try {
                    // The export result supplies the FileGuid used for the download, and its
                    // Version, rather than the listed one, is what goes into the map.
                    exportResult = this.contentService.ExportContent(connGuid, this.projectGuid, contentId, contentInfo.Version, this.isServerProject, this.authId);
                    docName = IOHelper.GetValidFileName(contentInfo.Name);
                    // The download name is the sanitised name, a dot, then the file GUID. For
                    // example, Report.docx becomes Report.docx.<guid> if sanitising leaves it
                    // unchanged, so equal names cannot collide.
                    remotePath = this.GetLocalDocPath(exportResult.FileGuid, docName);
                    this.DownloadFile(exportResult.FileGuid, remotePath);

                    //copy the doc to the temp folder with a random name 
                    tempPath = IOHelper.GetShortRandomFilePathInDir(tempDir) + Path.GetExtension(contentInfo.Name);
                    // Strips the extended-length prefix, so the path moved to and stored in the
                    // map is a plain path.
                    if (tempPath.StartsWith(extendedPathPrefix, StringComparison.InvariantCultureIgnoreCase)) {
                        tempPath = tempPath.Remove(0, extendedPathPrefix.Length);
                    }
                    File.Move(remotePath, tempPath);

                    // map.Add throws on a repeated key, and Process passes de-duplicated IDs, so
                    // each ID is added once.
                    map.Add(contentId, new ContentInfo(contentId, exportResult.Version, contentInfo.Name, tempPath, exportResult.FilterConfig, exportResult.ImportEmbeddedObjects, exportResult.ImportEmbeddedImages ));

                    // Leaving the lists marks the ID as downloaded. The cancel branch above keeps
                    // in actions only IDs that are no longer listed.
                    if (notDownloadedImportableDocuments.Contains(contentId)) {
                        notDownloadedImportableDocuments.Remove(contentId);
                    }

                    if (notDownloadedReimportableDocuments.Contains(contentId)) {
                        notDownloadedReimportableDocuments.Remove(contentId);
                    }
                } catch (SoapException ex) {
                    // Only the two fault codes meaning the content is gone are absorbed: the item
                    // is dropped and the loop goes on. Any other SOAP fault propagates and ends
                    // the whole download.
                    string exName = ex.Code.Name;
                    if (exName == "ContentFault+NotFound" || exName == "ContentFault+NotIncluded") {
                        reason = "Content not found on server, probably has been exluded or deleted during the process. ContentId " + contentId;
                        HandleDowloadRemoteContentError(contentId, reason, actions, docsOnClient);
                    } else {
                        throw;
                    }
                    
                }
                progressContext.CurrentGlobalProgress++;
            }
            return map;
        }

        /// <summary>
        /// Removes one failed content from the actions. New content is simply dropped. Changed
        /// content is dropped too, and every client document linked to that ID is added to
        /// RemovableDocs. Except relies on the Equals overrides of the info classes, and
        /// SingleOrDefault throws if two changed entries share the ID.
        /// </summary>
        private void HandleDowloadRemoteContentError(string contentId, string errorReason, DocActions actions, IEnumerable<VersionedDocLangWithGuidInfo> docsOnClient) {
            LogVerbose(errorReason);
            var newContentsToRemove = actions.NewContent.Where(c => c.ContentId == contentId);
            actions.NewContent = actions.NewContent.Except(newContentsToRemove).ToArray();

            var changedContentsToRemove = actions.ChangedContent.SingleOrDefault(c => c.ContentId == contentId);
            if (changedContentsToRemove != null) {
                actions.RemovableDocs = actions.RemovableDocs.Union(docsOnClient.Where(d => d.ContentId == contentId).Select(c => c.DocumentGuid)).ToArray();
                actions.ChangedContent = actions.ChangedContent.Except(new ChangedContentInfo[] { changedContentsToRemove }).ToArray();
            }
        }

        /// <summary>
        /// Download target inside tempDir, named docName followed by a dot and the file GUID.
        /// </summary>
        private string GetLocalDocPath(Guid fileGuid, string docName) {
            string fileName = string.Format("{0}.{1}", docName, fileGuid);
            return Path.Combine(this.tempDir, fileName);
        }

        private void DownloadFile(Guid fileGuid, string localDocPath) {
            FileManager.DownloadFileToPath(this.fileManagerService, this.progressContext, fileGuid, localDocPath);
        }

        /// <summary>
        /// Virtual, as is LogVerbose, so a derived class can redirect logging.
        /// </summary>
        protected virtual void LogError(string message, Exception ex) {
            Log.WriteError(message, ex);
        }

        protected virtual void LogVerbose(string message) {
            Log.WriteVerbose(message);
        }

        /// <summary>
        /// Maps each content ID to its downloaded ContentInfo. Add throws on a duplicate ID, and
        /// GetByContentId throws KeyNotFoundException for an unknown one.
        /// </summary>
        private class ContentMap {
            private Dictionary<string, ContentInfo> contentMap = new Dictionary<string, ContentInfo>();

            public void Add(string contentId, ContentInfo contentInfo) {
                this.contentMap.Add(contentId, contentInfo);
            }

            public ContentInfo GetByContentId(string contentId) {
                return this.contentMap[contentId];
            }

            public IEnumerable<ContentInfo> ContentInfos {
                get {
                    return this.contentMap.Values;
                }
            }
        }

        /// <summary>
        /// Mutable working form of the comparison result. The download code reassigns its arrays in
        /// place, and Process then copies it into the namespace-level DocActions.
        /// </summary>
        public class DocActions {
            public Guid[] RemovableDocs;
            public NewContentInfo[] NewContent;
            public ChangedContentInfo[] ChangedContent;
            public Guid[] SkippedDocs;

            public DocActions(Guid[] removableDocs, NewContentInfo[] newContent, ChangedContentInfo[] changedContent, Guid[] skippedDocs) {
                RemovableDocs = removableDocs;
                NewContent = newContent;
                ChangedContent = changedContent;
                SkippedDocs = skippedDocs;
            }
        }

        public class NewContentInfo : IEquatable<NewContentInfo> {
            public readonly string ContentId;
            public readonly string[] TargetLangCodes;

            public NewContentInfo(string contentId, string[] targetLangCodes) {
                this.ContentId = contentId;
                this.TargetLangCodes = targetLangCodes;
            }

            /// <summary>
            /// Equal when the content IDs match and the language codes hold the same values in any
            /// order. For example, [de, fr] equals [fr, de], but [de, de] does not equal [de].
            /// </summary>
            public bool Equals(NewContentInfo other) {
                if (this.ContentId == other.ContentId) {
                    return this.TargetLangCodes.OrderBy(i => i).SequenceEqual(other.TargetLangCodes.OrderBy(i => i));
                } else {
                    return false;
                }
            }

            public override bool Equals(object obj) {
                return this.Equals(obj as NewContentInfo);
            }

            /// <summary>
            /// Hashes only ContentId, which stays consistent with Equals because equal instances
            /// always share the ID.
            /// </summary>
            public override int GetHashCode() {
                return ContentId.GetHashCode();
            }

            public override string ToString() {
                return string.Format("ContentId: {0}, TargetLangCodes: {1}", ContentId, string.Join(",", TargetLangCodes));
            }
        }

        public class ChangedContentInfo : IEquatable<ChangedContentInfo> {
            public readonly string ContentId;
            public readonly Guid[] DocumentGuids;
            public readonly string[] TargetLangCodes;

            public ChangedContentInfo(string contentId, Guid[] documentGuids, string[] targetLangCodes) {
                this.ContentId = contentId;
                this.DocumentGuids = documentGuids;
                this.TargetLangCodes = targetLangCodes;
            }

            /// <summary>
            /// Equal only if the content ID matches and both the document GUIDs and the language
            /// codes match as sorted sequences, so order is ignored but counts are not.
            /// </summary>
            public bool Equals(ChangedContentInfo other) {
                if (this.ContentId == other.ContentId) {
                    if (this.DocumentGuids.OrderBy(i => i).SequenceEqual(other.DocumentGuids.OrderBy(i => i))) {
                        return this.TargetLangCodes.OrderBy(i => i).SequenceEqual(other.TargetLangCodes.OrderBy(i => i));
                    }
                }

                return false;
            }

            public override bool Equals(object obj) {
                return this.Equals(obj as ChangedContentInfo);
            }

            public override int GetHashCode() {
                return ContentId.GetHashCode();
            }

            public override string ToString() {
                return string.Format("ContentId: {0}, DocumentGuids: {1}, TargetLangCodes: {2}",
                    ContentId, string.Join(",", DocumentGuids.Select(g => g.ToString()).ToArray()), string.Join(",", TargetLangCodes.Select(l => l.ToString()).ToArray()));
            }
        }
    }

    /// <summary>
    /// Output of Process. Actions point at files in the temp folder, and the two lists name content
    /// IDs that were queued but not downloaded.
    /// </summary>
    public class CpSyncResult {
        public readonly DocActions Actions;
        public readonly List<string> NotDownloadedImportableDocuments;
        public readonly List<string> NotDownloadedReimportableDocuments;
        public CpSyncResult(DocActions actions, List<string> notDownloadedImportableDocuments, List<string> notDownloadedReimportableDocuments) {
            Actions = actions;
            NotDownloadedImportableDocuments = notDownloadedImportableDocuments;
            NotDownloadedReimportableDocuments = notDownloadedReimportableDocuments;
        }
    }

    public struct CpVersionedDocInfo {
        public readonly string ContentId;
        public readonly string Version;

        public CpVersionedDocInfo(string contentId, string version) {
            this.ContentId = contentId;
            this.Version = version;
        }
    }

}
