/*
 * Manages reference-document corpora on the client, sending each operation either to a local
 * on-disk corpus or to a remote server corpus manager, chosen by the corpus URL. Local entries
 * live in a persisted XML list (Registry) guarded by a reader-writer lock, and engine objects are
 * loaded through a shared heavy-resource lifecycle manager that refuses corpora held exclusively.
 * Remote calls exchange byte-buffer encoded corpus infos, and returned infos are stamped with
 * their server URL so later calls go back to the same server. A background indexer thread
 * repeatedly scans local corpora and runs indexing sessions, waking when a corpus raises
 * IndexUpdateNeeded or when its idle wait runs out. Proxy classes give callers one document API:
 * the local proxy wraps the loaded engine object, while the remote proxy caches results, moves
 * documents through server jobs and temp files, and keeps an edit session alive with a timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using Bridarix.Utils.Diagnostics;
using Bridarix.Utils.Serialization;
using Bridarix.Utils.Threading;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.Async;
using RentaZo.Activator.Common;
using RentaZo.Security;
using RentaZo.Common.Application;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.Utils;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;
using ExceptionHandler = RentaZo.Common.Application.ExceptionHandler;
using RentaZo.Common.Job;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.Common.Mediation.Indexing;
using RentaZo.ReferenceDocuments.GUI.CorpusManager;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Languages;
using RentaZo.ReferenceDocuments.GUI.Transport;
using RentaZo.Networking.Common.HeavyResources.LiveDocs.Models;
using RentaZo.Networking.Common.Security;
using RentaZo.ReferenceDocuments.Mappers;
using RentaZo.Utils.Gui.CommonControls;
using ProtoBuf;

namespace RentaZo.ReferenceDocuments.CorpusManager
{
    public static class CorpusFunctions
    {
        /// <summary>
        /// Count of background loads started by LoadCorpus and not yet finished; it is raised
        /// before each task is queued and lowered in the task's finally block, always through
        /// Interlocked, so IsAsynchronousCorpusLoadingInProgress sees a non-zero value while any
        /// load is pending.
        /// </summary>
        private static int corpusLoadingInProgress;
        /// <summary>
        /// Wake-up flag shared by the indexer loop and its callers: Handle_IndexUpdateNeeded and
        /// StopIndexing set it to true to end the indexer's idle wait, and the indexer sets it back
        /// to false after each round of passes.
        /// </summary>
        private static bool workloadAvailable;

        /// <summary>
        /// Always throws; the return type is void only so callers can use it as a statement. The
        /// message is looked up from the UI resources with the "RD" item argument.
        /// </summary>
        public static void ThrowCorpusAlreadyExists()
        {
            var msg = ResourceUI.GetMessageIdRT(ResourceUI.Msgs.AlreadyExists_HF_TB, "RD");
            throw new ResouceAlreadyExistsException(ExceptionMessageSources.Resources, msg, null);
        }

        /// <summary>
        /// Always throws a not-found exception that carries the guid both as data and as the
        /// formatted message argument.
        /// </summary>
        public static void ThrowResourceNotFound(Guid guid)
        {
            throw new ResourceNotFoundException(guid, ExceptionMessageSources.Resources,
                ResourceUI.GetMessageIdRT(ResourceUI.Msgs.ResourceNotFound, "TM"), guid.ToString());
        }

        /// <summary>
        /// Always throws; GetCorpusObject calls this when a registry entry is flagged as not valid,
        /// so a corpus marked corrupt is never opened.
        /// </summary>
        public static void ThrowResourceCorruptException(Guid guid)
        {
            throw new ResourceCorruptException(guid, null, ExceptionMessageSources.Resources,
                ResourceUI.GetMessageIdRT(ResourceUI.Msgs.ResourceCorruptCannotOpen, "AllResources"),
                ResourceUI.GetResourceItemName("RD"), guid.ToString());
        }

        /// <summary>
        /// Always throws; used by GetCorpusObject and GetCorpusExclusive when a corpus is held
        /// exclusively or cannot be unloaded.
        /// </summary>
        public static void ThrowExclusionException(Guid guid)
        {
            throw new CorpusExclusionException(guid, ExceptionMessageSources.Embedded,
                "Corpus.CorpusExclusionException", ResourceUI.GetResourceItemName("RD"), guid.ToString());
        }

        /// <summary>
        /// Returns false without changing anything when the guid is already registered; otherwise
        /// adds the entry and saves the list file.
        /// </summary>
        public static bool RegisterCorpus(CorpusInfo ci)
        {
            return Registry.RegisterCorpus(ci);
        }

        /// <summary>
        /// The corpus is unloaded before its entry is removed, and whether the unload worked is
        /// ignored. The result is the registry's Remove result, which is false, with no file save,
        /// when the entry was not registered.
        /// </summary>
        public static bool UnregisterCorpus(CorpusInfo ci)
        {
            TryToUnloadCorpus(ci.Guid);
            return Registry.Remove(ci);
        }

        public static void UnregisterAllFromServer(string serverUrl)
        {
            // Matches are gathered first and removed in one batch, so the registry file is written
            // once instead of once per corpus.
            List<CorpusInfo> corporaToRemove = new List<CorpusInfo>();

            // A null filter makes GetPinnedList return every non-local registry entry.
            List<CorpusInfo> corpora = GetPinnedList(null);
            foreach (CorpusInfo ci in corpora)
            {
                if (ci.ServerURL.Equals(serverUrl, StringComparison.InvariantCultureIgnoreCase))
                {
                    TryToUnloadCorpus(ci.Guid);
                    corporaToRemove.Add(ci);
                }
            }

            Registry.Remove(corporaToRemove);
        }

        /// <summary>
        /// For the local URL the corpus is created on disk and added to the registry by
        /// createLocal. For a server URL the server creates and publishes it, and the decoded info
        /// is returned without being added to the registry in this method.
        /// </summary>
        public static CorpusInfo CreateAndRegisterCorpus(string url, CorpusInfo ci, ObjectPermissionDetailsCollection permissionsToRestore = null)
        {
            if (Defines.IsMyComputerUrl(url))
            {
                // Permissions only mean something for server corpora, so passing them together
                // with the local URL is rejected before anything is created.
                if (permissionsToRestore is not null)
                {
                    throw new ArgumentException("Corpus is to be created on local machine; permissions are not applicable.");
                }

                return createLocal(ci);
            }

            var createCorpusParams = new CreateCorpusParams
            {
                Permissions = permissionsToRestore,
                CorpusPrototype = ci
            };

            byte[] encodedCreateCorpusParams;
            // The encoding depends on the server version: servers at or above the named minimum
            // receive a protobuf-serialized DTO built by the mapper, and older servers receive the
            // ByteBuffer compact format. The reply is always decoded with ByteBuffer.
            if (ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.EliminateBinaryFormatterPart11_3, url))
            {
                using (var stream = new MemoryStream())
                {
                    Serializer.Serialize(stream, CreateCorpusParamsMapper.ToDto(createCorpusParams));
                    encodedCreateCorpusParams = stream.ToArray();
                }
            }
            else
            {
                encodedCreateCorpusParams = ByteBuffer.CompactSaveAndGetBytes(createCorpusParams);
            }

            var encodedCorpusInfo = GetServerManager(url).CreateAndPublishCorpus(encodedCreateCorpusParams);

            // The decoded info is stamped with the URL it came from, so later calls on it such as
            // GetServerManager(ci.ServerURL) reach the same server.
            var corpusInfo = ByteBuffer.CreateAndCompactLoad<CorpusInfo>(encodedCorpusInfo, (bb) => new CorpusInfo(bb) { ServerURL = url });

            return corpusInfo;
        }

        public static bool IsCorpusRegistered(string path)
        {
            // Looks the path up in the registry under a read lock; the match is done by the
            // collection's path lookup.
            return Registry.ContainsPath(path);
        }

        public static bool IsCorpusRegistered(Guid corpusGuid)
        {
            return Registry.IsRegistered(corpusGuid);
        }

        /// <summary>
        /// Entries whose guid is already registered are filtered out, so existing registry data is
        /// never overwritten here. ToArray runs the filter, and each IsRegistered read lock, before
        /// AddOrModifyCorpora takes the write lock. The method always returns true, and the list
        /// file is written even when every entry was filtered out.
        /// </summary>
        public static bool RegisterCorpora(IEnumerable<CorpusInfo> cis)
        {
            Registry.AddOrModifyCorpora(cis.Where(ci => !Registry.IsRegistered(ci.Guid)).ToArray());
            return true;
        }

        /// <summary>
        /// A local corpus is removed from the registry and its files are deleted. A remote one is
        /// deleted on its server only, and this method leaves any registry entry for it in place.
        /// </summary>
        public static void DeleteCorpus(CorpusInfo ci)
        {
            if (ci.IsLocal())
            {
                deleteLocal(ci);
            }
            else
            {
                GetServerManager(ci.ServerURL).DeleteCorpus(ci.Guid);
            }
        }

        /// <summary>
        /// Order matters: the registry entry is removed, and saved, first. Only if an entry was
        /// really removed is the corpus unloaded and its folder deleted. If the unload fails, the
        /// exclusion exception is raised after the entry is already gone from the saved list.
        /// </summary>
        private static void deleteLocal(CorpusInfo ci)
        {
            if (!ci.IsLocal())
            {
                throw new ArgumentException("Corpus is not local.");
            }

            if (Registry.Remove(ci))
            {
                if (!TryToUnloadCorpus(ci.Guid))
                {
                    throw new CorpusExclusionException(ci.Guid, ExceptionMessageSources.Embedded, "Corpus.CorpusExclusionException", ci.Name);
                }
                Corpus.Delete(ci.Guid, ci.Name, ci.FullPath);
            }
        }

        /// <summary>
        /// Remote changes are sent as the whole ByteBuffer-encoded info and always report true;
        /// local changes go through modifyLocal, which can report false.
        /// </summary>
        public static bool ModifyCorpus(CorpusInfo ci)
        {
            if (ci.IsLocal())
            {
                return modifyLocal(ci);
            }

            GetServerManager(ci.ServerURL).ModifyCorpus(ByteBuffer.CompactSaveAndGetBytes(ci));
            return true;
        }


        /// <summary>
        /// Returns false and writes nothing when none of the compared fields differ from the
        /// registered entry. Otherwise it updates the engine's stored properties, renames the
        /// folder when the name changed, and saves the registry.
        /// </summary>
        private static bool modifyLocal(CorpusInfo ci)
        {
            Registry.AssertExists(ci.Guid);
            CorpusInfo originalCi = Registry.GetCorpusInfo(ci.Guid);

            // The languages check only runs one way: every registered language must appear in the
            // new list. For example, registered {en, de} against new {en, de, fr} still counts as
            // unchanged, while new {en} counts as a change.
            if (originalCi.Client == ci.Client &&
                originalCi.DataVersion == ci.DataVersion &&
                originalCi.Description == ci.Description &&
                originalCi.Domain == ci.Domain &&
                originalCi.Guid.Equals(ci.Guid) &&
                originalCi.Languages.All(x => ci.Languages.Any(y => x.Equals(y))) &&
                originalCi.Name == ci.Name &&
                originalCi.Project == ci.Project &&
                originalCi.ReadOnly == ci.ReadOnly &&
                originalCi.Subject == ci.Subject)
            {
                return false;
            }

            // Index-related data is copied onto the registry's own entry first, so the engine
            // properties built below start from current values.
            originalCi.UpdateIndexRelatedProperties(ci);

            // An entry marked not valid gets only the registry update below, because
            // GetCorpusObject would throw for it.
            if (originalCi.IsValid)
            {
                // Returns the shared loaded instance and throws if the corpus is held exclusively
                // or has a data version other than 3.
                Corpus c = GetCorpusObject(originalCi);
                CorpusProperties pp = new CorpusProperties();

                pp.Client = ci.Client;
                pp.DataVersion = c.Properties.DataVersion; // may have been updated earlier by a call to UpdateIndexRelatedProperties.
                pp.Description = ci.Description;
                pp.Domain = ci.Domain;
                // Guid and Languages come from the engine, not from ci, so this path can never
                // change a corpus's identity or its language set.
                pp.Guid = c.Properties.Guid;
                pp.Languages = c.Properties.Languages;
                pp.Name = ci.Name;
                pp.Project = ci.Project;
                pp.ReadOnly = ci.ReadOnly;
                pp.Subject = ci.Subject;

                c.UpdateProperties(pp);

                // string.Equals is an ordinal, case-sensitive comparison, so a case-only change
                // such as "Docs" to "docs" also renames the folder.
                if (!string.Equals(originalCi.Name, ci.Name))
                {
                    // Renaming takes the corpus exclusively, which unloads it from the lifecycle
                    // manager while the rename runs.
                    RenameCorpus(ci); // this method sets ci.FullPath to the new path.
                    originalCi.FullPath = ci.FullPath;
                }

                // Copies the stored engine properties back so the registry entry matches what the
                // engine now holds.
                originalCi.UpdateMutableProperties(c.Properties);
            }

            // The saved object is the registry's own entry, now updated, not the ci passed in by
            // the caller.
            Registry.AddOrModifyCorpus(originalCi);
            return true;
        }

        /// <summary>
        /// Renaming is only supported for local corpora; any corpus that is not local gets
        /// NotSupportedException.
        /// </summary>
        public static void RenameCorpus(CorpusInfo ci)
        {
            if (ci.IsLocal())
            {
                renameLocal(ci);
            }
            else
            {
                throw new NotSupportedException("Corpus is not local.");
            }
        }

        /// <summary>
        /// Exclusive access blocks GetCorpusObject from loading the corpus during the folder
        /// rename. The finally block releases it even if Rename throws, and ci.FullPath changes
        /// only when Rename returns.
        /// </summary>
        private static void renameLocal(CorpusInfo ci)
        {
            if (!ci.IsLocal())
            {
                throw new ArgumentException("Corpus is not local.");
            }

            GetCorpusExclusive(ci);
            try
            {
                string newFullPath = Corpus.Rename(ci.Guid, ci.FullPath, ci.Name);
                ci.FullPath = newFullPath;
            }
            finally
            {
                ReleaseCorpusExclusive(ci);
            }
        }

        /// <summary>
        /// Creates the corpus on disk and disposes the engine object at once; later access loads it
        /// again through GetCorpusObject. The guid chosen by the engine replaces whatever ci held,
        /// the timestamps are set in UTC, and DataVersion 3 is the value GetCorpusObject requires.
        /// The same ci object is changed, registered and returned.
        /// </summary>
        private static CorpusInfo createLocal(CorpusInfo ci)
        {
            Corpus tempC = Corpus.Create(new CorpusCreateInfo(ci));
            tempC.TryDisposeDirect();
            ci.Guid = tempC.Guid;
            ci.LastModified = ci.LastUsed = DateTime.UtcNow;
            ci.DataVersion = 3;
            Registry.AddOrModifyCorpus(ci);
            return ci;
        }

        /// <summary>
        /// Each corpus is deleted on its own; a failure does not stop the loop, and the failed
        /// corpus's guid and name are recorded in the result. An empty result list means every
        /// deletion succeeded.
        /// </summary>
        public static BatchOperationResultResources DeleteMultipleLocalCorpus(List<CorpusInfo> cis)
        {
            BatchOperationResultResources res = new BatchOperationResultResources();
            foreach(CorpusInfo ci in cis)
            {
                try
                {
                    deleteLocal(ci);
                }
                catch
                {
                    res.ResourceList.Add(ci.Guid, ci.Name);
                }
            }
            return res;
        }

        /// <summary>
        /// Servers at or above the batch-delete version get one request, and the server's own
        /// result object replaces the empty one. Older servers get one delete call per record, and
        /// each failure is recorded with the record's key and name while the loop carries on.
        /// </summary>
        public static BatchOperationResultResources DeleteMulipleRemoteCorpora(string serverURL, Dictionary<Guid, HeavyResourceRecordInfo> remoteRecords)
        {
            bool isServerCapableOfBatchDelete = ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.HeavyResourceBatchDelete, serverURL);

            IServerCorpusManager scm = GetServerManager(serverURL);

            BatchOperationResultResources res = new BatchOperationResultResources();
            if (isServerCapableOfBatchDelete)
            {
                res = scm.DeleteMultipleCorpora(new BatchOperationInputResources()
                {
                    ResourcesGuids = remoteRecords.Keys.ToList()
                });
            }
            else
            {
                foreach (var kvp in remoteRecords)
                {
                    try
                    {
                        scm.DeleteCorpus(kvp.Key);
                    }
                    catch
                    {
                        res.ResourceList.Add(kvp.Key, kvp.Value.Name);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Returns false with result left null when no corpora are given or the folder dialog is
        /// not confirmed with OK. Otherwise a batch export job runs with a progress form that can
        /// be hidden, and on success its Result is cast with as, so result stays null if the job
        /// produced some other type.
        /// </summary>
        public static bool ExportCorporaInBatch(Form ownerForm, IEnumerable<CorpusInfo> corpusInfos, out BatchExportJobBaseResult result, bool deleteAfterExport = false)
        {
            result = null;

            string targetFolderPath = string.Empty;

            if (!corpusInfos.Any())
            {
                return false;
            }

            using (OpenFolderDialog ofd = new OpenFolderDialog())
            {
                if (ofd.ShowDialog(ownerForm) == DialogResult.OK)
                {
                    targetFolderPath = ofd.SelectedPath;
                }
                else
                {
                    return false;
                }
            }

            CorpusBatchExportJob<IGuiContextProgressForm> batchJob = new CorpusBatchExportJob<
                IGuiContextProgressForm>(targetFolderPath, corpusInfos, deleteAfterExport);

            bool success = ClientJobExecuter
                .ExecuteWithHideableProgress(batchJob, ownerForm, true, true);

            if (success)
            {
                result = batchJob.Result as BatchExportJobBaseResult;
            }

            return success;
        }

        /// <summary>
        /// The registry clone is a new list holding the registry's own CorpusInfo objects, so
        /// changes a caller makes to a returned entry also change the registered entry. A null
        /// filter keeps every local entry.
        /// </summary>
        public static List<CorpusInfo> GetLocalList(CorpusListFilter filter = null)
        {
            List<CorpusInfo> l = new List<CorpusInfo>();

            foreach (CorpusInfo ci in Registry.CorpusListThreadSafeClone)
            {
                if (ci.IsLocal())
                {
                    if (filter is null || filter.Matches(ci, null, null))
                    {
                        l.Add(ci);
                    }
                }
            }

            return l;
        }

        /// <summary>
        /// Same as GetLocalList but keeps only entries that are not local, that is, corpora pinned
        /// from servers.
        /// </summary>
        public static List<CorpusInfo> GetPinnedList(CorpusListFilter filter)
        {
            List<CorpusInfo> l = new List<CorpusInfo>();

            foreach (CorpusInfo ci in Registry.CorpusListThreadSafeClone)
            {
                if (!ci.IsLocal())
                {
                    if (filter is null || filter.Matches(ci, null, null))
                    {
                        l.Add(ci);
                    }
                }
            }

            return l;
        }

        /// <summary>
        /// For a remote corpus the returned object can be a newly decoded instance rather than ci,
        /// so callers must use the return value.
        /// </summary>
        public static CorpusInfo GetUptoDateCorpusInfo(CorpusInfo ci, bool supressloginError = false)
        {
            if (ci.IsLocal())
            {
                ci = getLocalUptoDateCorpusInfo(ci);
            }
            else
            {
                ci = getRemoteUptoDateCorpusInfo(ci, supressloginError);
            }

            return ci;
        }

        /// <summary>
        /// The result lists local entries first and remote ones after them, not in input order.
        /// Except uses set semantics, so duplicate remote entries in the input appear at most once.
        /// </summary>
        public static List<CorpusInfo> GetUptoDateCorpusInfos(List<CorpusInfo> corpuses, bool supressloginError = false)
        {

            List<CorpusInfo> localCorpuses = corpuses.Where(c => c.IsLocal()).ToList();
            List<CorpusInfo> remoteCorpuses = corpuses.Except(localCorpuses).ToList();

            localCorpuses = getLocalUptoDateCorpusInfos(localCorpuses);
            remoteCorpuses = getRemoteUptoDateCorpusInfos(remoteCorpuses, supressloginError);

            return localCorpuses.Concat(remoteCorpuses).ToList();
        }

        /// <summary>
        /// Throws if the corpus is not registered. Corrupt data and I/O errors only flag the entry
        /// as not valid, while any other exception is rethrown before the registry is touched.
        /// </summary>
        private static CorpusInfo getLocalUptoDateCorpusInfo(CorpusInfo ci)
        {

            if (!ci.IsLocal())
            {
                throw new ArgumentException("Corpus is not local.");
            }

            Registry.AssertExists(ci.Guid);

            try
            {
                Corpus c = GetCorpusObject(ci);
                // Stored engine properties are applied first, then the index-related values held
                // by the registry copy.
                ci.UpdateMutableProperties(c.Properties);
                CorpusInfo regCI = Registry.GetCorpusInfo(ci.Guid);
                ci.UpdateIndexRelatedProperties(regCI);
            }
            catch (Exception e)
            {
                if (e is ResourceCorruptException || e is IOException)
                {
                    ci.IsValid = false;
                }
                else
                {
                    throw e;
                }
            }

            // Reached on success and on the corrupt or I/O path, so a not-valid flag set above is
            // persisted as well.
            Registry.AddOrModifyCorpus(ci);
            return ci;
        }

        private static List<CorpusInfo> getLocalUptoDateCorpusInfos(List<CorpusInfo> corpuses)
        {
            return corpuses.Select(ci => getLocalUptoDateCorpusInfo(ci)).ToList();
        }

        /// <summary>
        /// With noLoginError the silent remoting behaviour is used and authorization denials are
        /// swallowed; res then stays null and the cached ci is returned unchanged. Without it, the
        /// default server manager is used and every error propagates.
        /// </summary>
        private static CorpusInfo getRemoteUptoDateCorpusInfo(CorpusInfo ci, bool noLoginError)
        {
            string serverURL = ci.ServerURL;
            byte[] res = null;

            if (noLoginError)
            {
                try
                {
                    res = CorpusRemotingObjectFactory.GetServerCorpusManager(ci.ServerURL, RemotingGuiBehavior.SilentWithoutIncreasingFailCount)
                        .GetUpdatedCorpusInfo(ci.Guid);
                }
                catch (Exception ex)
                {
                    // The second test matches the exception type by name, so a denial of that kind
                    // is recognised without this file referencing its type.
                    if (ex is RentaZo.Security.UnAuthorizedAccessException || ex.GetType().Name.Contains("SecurityAccessDeniedException"))
                    {
                        // do nothing, keep cached value
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            else
            {
                res = GetServerManager(ci.ServerURL).GetUpdatedCorpusInfo(ci.Guid);
            }

            // The newly decoded info does not have this server's URL, so the URL captured before
            // the call is put back on it.
            if (res != null)
            {
                ci = ByteBuffer.CreateAndCompactLoad<CorpusInfo>(res, (bb) => new CorpusInfo(bb));
                ci.ServerURL = serverURL;
            }

            // Only entries already in the registry are refreshed there; an unregistered remote
            // corpus is never added by this call.
            if (Registry.IsRegistered(ci.Guid))
            {
                Registry.AddOrModifyCorpus(ci);
            }

            return ci;
        }

        /// <summary>
        /// Corpora are grouped by server URL. Servers at or above the batch version answer one
        /// request per group; older servers are asked once per corpus through
        /// getRemoteUptoDateCorpusInfo. For a batch server whose call was silently denied, nothing
        /// from that group is added, so the returned list can be shorter than the input.
        /// </summary>
        private static List<CorpusInfo> getRemoteUptoDateCorpusInfos(List<CorpusInfo> corpuses, bool noLoginError)
        {
            List<CorpusInfo> retval = new List<CorpusInfo>();
            foreach (var serverGroup in corpuses.GroupBy(ci => ci.ServerURL))
            {
                string serverUrl = serverGroup.Key;

                bool isServerVersionRight = ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.BatchAddRemoveLiveDocs, serverUrl);

                if (isServerVersionRight)
                {
                    byte[] infos = null;

                    if (noLoginError)
                    {
                        try
                        {
                            // One round trip per server: every guid in the group is sent in a
                            // single array.
                            infos = CorpusRemotingObjectFactory.GetServerCorpusManager(serverUrl, RemotingGuiBehavior.SilentWithoutIncreasingFailCount).GetCorpusInfos(serverGroup.Select(ci=>ci.Guid).ToArray());
                        }
                        catch (Exception ex)
                        {
                            if (ex is RentaZo.Security.UnAuthorizedAccessException || ex.GetType().Name.Contains("SecurityAccessDeniedException"))
                            {
                                // do nothing, keep cached value
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }
                    else
                    {
                        // The non-silent path uses GUI remoting behaviour, so login and connection
                        // problems surface to the user and the exception propagates.
                        infos = CorpusRemotingObjectFactory.GetServerCorpusManager(serverUrl, RemotingGuiBehavior.Gui).GetCorpusInfos(serverGroup.Select(ci=>ci.Guid).ToArray());
                    }

                    if (infos != null)
                    {
                        // Every info decoded from the reply is stamped with the URL of the server
                        // it came from.
                        List<CorpusInfo> thisServerCis = ByteBuffer.CreateAndCompactLoadArray<CorpusInfo>(infos, false,(bb) => new CorpusInfo(bb)).ToList();
                        foreach (CorpusInfo ci in thisServerCis)
                        {
                            ci.ServerURL = serverUrl;
                        }
                        retval.AddRange(thisServerCis);
                    }
                }
                else
                {
                    List<CorpusInfo> thisServerCis = serverGroup.Select(ci => getRemoteUptoDateCorpusInfo(ci, noLoginError)).ToList();
                    retval.AddRange(thisServerCis);
                }
            }

            // Cache things
            CorpusInfo[] upToDateRegistredCis = retval.Where(ci => Registry.IsRegistered(ci.Guid)).ToArray();
            // Only entries already registered are written back, and the list file is saved even
            // when there are none.
            Registry.AddOrModifyCorpora(upToDateRegistredCis);

            return retval;
        }

        /// <summary>
        /// Checks run in a fixed order: local only, data version exactly 3, not flagged as corrupt,
        /// not held exclusively. Only then is the shared instance fetched or loaded.
        /// </summary>
        public static Corpus GetCorpusObject(CorpusInfo ci)
        {
            if (!ci.IsLocal())
            {
                throw new ArgumentException("Corpus is not local.");
            }

            if (ci.DataVersion != 3)
            {
                throw new Corpus.CorpusVersionException("Corpus version mismatch.", true);
            }

            if (!ci.IsValid)
            {
                ThrowResourceCorruptException(ci.Guid);
            }

            // The exclusive check uses the same lock as GetCorpusExclusive, so a corpus cannot
            // pass this check while another thread is in the middle of taking it exclusively.
            lock (exclusiveCorpora.SyncRoot)
            {
                if (exclusiveCorpora.Contains(ci.Guid))
                {
                    ThrowExclusionException(ci.Guid);
                }
            }

            // The lifecycle manager keeps one globally shared instance per guid. The factory looks
            // the guid up in the registry again and returns null when the entry is gone or its
            // folder does not exist; otherwise it opens the corpus from that folder.
            var corpus = (Corpus)HrLifecycleManager.Instance.GetLoadedResource_RegisterIfNotRegistered(
                    ci.Guid,
                    g =>
                    {
                        var corpusInfo = Registry.GetCorpusInfo(g);

                        if (corpusInfo is null)
                        {
                            return null;
                        }

                        if (!Directory.Exists(corpusInfo.FullPath))
                        {
                            return null;
                        }

                        return Corpus.Open(corpusInfo.FullPath);
                    },
                    ResourceOwnershipLevel.GloballyShared,
                    ResourceDisposalConditions.ConditionForHeavyResources,
                    HeavyResourceTypes.Corpus);

            // Removing the handler before adding it keeps at most one subscription per corpus,
            // even though this method is called many times for the same instance. The handler is
            // attached only once some index is loaded.
            if (corpus.AnyIndexLoaded())
            {
                corpus.IndexUpdateNeeded -= Handle_IndexUpdateNeeded;
                corpus.IndexUpdateNeeded += Handle_IndexUpdateNeeded;
            }

            return corpus;
        }

        /// <summary>
        /// Local corpora get a proxy over the loaded engine object, which throws here under the
        /// same conditions as GetCorpusObject; remote corpora get a proxy that talks to
        /// ci.ServerURL.
        /// </summary>
        public static CorpusProxy GetCorpus(CorpusInfo ci)
        {
            if (ci.IsLocal())
            {
                return new ClientCorpusProxy(GetCorpusObject(ci), ci, ProjectCorpusManager.Instance.GetUserNameProvider());
            }
            else
            {
                return new RemoteCorpusProxy(ci, ci.ServerURL);
            }
        }

        /// <summary>
        /// Returns the success flag from the lifecycle service's dispose-and-unregister call; false
        /// means the corpus could not be unloaded.
        /// </summary>
        public static bool TryToUnloadCorpus(Guid corpusGuid)
        {
            GlobalHrLifecycleManagerService.TryDisposeUnregisterResourceSafe(corpusGuid, HeavyResourceTypes.Corpus, out var unloadedSuccesfully);
            return unloadedSuccesfully;
        }

        /// <summary>
        /// Loads the corpus in the background without waiting. Exceptions are only logged, with the
        /// caller's function name in the message, and the in-progress counter is lowered in every
        /// case.
        /// </summary>
        public static void LoadCorpus(Guid g, string functionNameForErrorMessageInLog)
        {
            Interlocked.Increment(ref corpusLoadingInProgress);
            Task.Factory.StartNew(
                () =>
                {
                    try
                    {
                        CorpusInfo ci = Registry.GetCorpusInfo(g);
                        GetCorpusObject(ci);
                    }
                    catch (Exception ex)
                    {
                        string errorMessage = String.Format("Corpus loading error occured during {0}(): {1}", functionNameForErrorMessageInLog, ex.Message);

                        Log.WriteError(errorMessage);
                    }
                    finally
                    {
                        Interlocked.Decrement(ref corpusLoadingInProgress);
                    }
                });
        }

        public static bool IsAsynchronousCorpusLoadingInProgress()
        {
            // Adding 0 is an atomic read of the counter.
            return Interlocked.Add(ref corpusLoadingInProgress, 0) != 0;
        }

        /// <summary>
        /// Reads the global index info from the corpus folder on disk and saves the list only when
        /// the indexed entry count or a timestamp differs. For example, an entry with 100 indexed
        /// entries and an index reporting 120 gets 120 and one save; matching values cause no
        /// write.
        /// </summary>
        public static void RefreshInfoFromEngineOnCorpusUnload(Guid corpusGuid)
        {
            CorpusInfo ci = Registry.GetCorpusInfo(corpusGuid);
            if(ci is not null && ci.IsLocal())
            {
                GlobalIndexInfo gii = Corpus.GetGlobalIndexInfo(ci.FullPath);
                if (gii is not null)
                {
                    if (ci.IndexedEntryCount != gii.IndexedEntryCount ||
                        ci.LastModified != gii.LastModified ||
                        ci.LastUsed != gii.LastUsed)
                    {
                        ci.IndexedEntryCount = gii.IndexedEntryCount;
                        ci.LastModified = gii.LastModified;
                        ci.LastUsed = gii.LastUsed;

                        Registry.SaveList();
                    }
                }
            }
        }

       
        /// <summary>
        /// Rejects the local URL; for any other URL the proxy comes from a cache keyed by URL, so
        /// repeated calls for one server reuse the same object.
        /// </summary>
        public static IServerCorpusManager GetServerManager(string url)
        {
            if (Defines.IsMyComputerUrl(url))
                throw new InvalidOperationException("url is local machine");

            return remoteProxy.GetObject(url);
        }

        /// <summary>
        /// Only remote corpora can be checked; the question goes to the server's project manager
        /// for that corpus guid.
        /// </summary>
        public static bool IsRemoteCorpusUsedInServerProject(CorpusInfo ci)
        {
            if (ci.IsLocal())
                throw new InvalidOperationException("Valid for remote corpora only.");

            return RemotingObjectFactory.GetServerProjectManager(ci.ServerURL).IsCorpusUsedInServerProject(ci.Guid);
        }

        public static List<CorpusInfo> GetCorpusInfos(string url, CorpusListFilter filter)
        {
            return getCorpusInfos(url, filter, null);
        }

        public static List<CorpusInfo> GetCorpusInfosForServerConnectedProject(string url, Guid serverProjectGuid, CorpusListFilter filter)
        {
            return getCorpusInfos(url, filter, serverProjectGuid);
        }

        /// <summary>
        /// With no project guid, or a server below the server-to-server version, the unfiltered
        /// server list is returned, so the project guid is then ignored. Every decoded info is
        /// stamped with the URL.
        /// </summary>
        private static List<CorpusInfo> getCorpusInfos(string url, CorpusListFilter filter, Guid? serverProjectGuid)
        {
            if (Defines.IsMyComputerUrl(url))
            {
                return GetLocalList(filter);
            }

            var isServerProjectInfoAvailable = serverProjectGuid.HasValue
                                               && ClientSessionManager.Instance.IsServerVersionMinimum(
                                                   ServerMinVersions.Server2ServerChildServerConnection, url);
            byte[] encodedInfo = isServerProjectInfoAvailable
                                     ? GetServerManager(url).GetCorpusInfosForProject(serverProjectGuid.Value, filter)
                                     : GetServerManager(url).GetCorpusInfos(filter);

            List<CorpusInfo> l = ByteBuffer.CreateAndCompactLoadArray<CorpusInfo>(encodedInfo, false, (bb) => new CorpusInfo(bb)).ToList();
            foreach (CorpusInfo ci in l)
            {
                ci.ServerURL = url;
            }

            return l;
        }

        /// <summary>
        /// Local lookups filter the registry list by guid; remote lookups send all guids in one
        /// call and stamp each returned info with the server URL. Guids that are not found are
        /// simply left out of the result.
        /// </summary>
        public static List<CorpusInfo> GetCorpusInfos(string serverUrl, IList<Guid> corpusGuids)
        {
            if (Defines.IsMyComputerUrl(serverUrl))
            {
                return GetLocalList(null).Where(ci => corpusGuids.Contains(ci.Guid)).ToList();
            }
            byte[] encodedInfo = GetServerManager(serverUrl).GetCorpusInfos(corpusGuids.ToArray());

            List<CorpusInfo> l = ByteBuffer.CreateAndCompactLoadArray<CorpusInfo>(encodedInfo, false, (bb) => new CorpusInfo(bb)).ToList();
            foreach (CorpusInfo ci in l)
            {
                ci.ServerURL = serverUrl;
            }

            return l;
        }

        /// <summary>
        /// Delegates to the application's heavy-resource usage provider; the set holds guids of
        /// local corpora used in projects.
        /// </summary>
        public static HashSet<Guid> GetCorporaUsedInProjects()
        {
            return MQApp.Instance.HeavyResourceUsageProvider.GetCorporaUsedInProjects();
        }

        /// <summary>
        /// The set of used corpora stays null for servers below the console version, so
        /// CorpusInfosWithMetaData receives null rather than an empty set in that case.
        /// </summary>
        public static CorpusInfosWithMetaData GetCorpusInfosWithMetaData(string serverUrl, CorpusListFilter filter, Guid? serverProjectGuid = null)
        {
            var cis = getCorpusInfos(serverUrl, filter, serverProjectGuid);

            HashSet<Guid> corporaUsedInProject = null;

            if (Defines.IsMyComputerUrl(serverUrl))
            {
                corporaUsedInProject = GetCorporaUsedInProjects();
            }
            else if (ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.ResourceConsoleRevamp, serverUrl))
            {
                corporaUsedInProject = GetServerManager(serverUrl).GetCorporaUsedInProject().ToHashSet();
            }

            return new CorpusInfosWithMetaData(cis, corporaUsedInProject);
        }

        /// <summary>
        /// Check, unload and add happen under one lock, so two callers cannot both take the same
        /// corpus. The unload fails while the corpus is still in use, which raises the exclusion
        /// exception. Every success must be paired with ReleaseCorpusExclusive.
        /// </summary>
        public static void GetCorpusExclusive(CorpusInfo corpusInfo)
        {
            lock (exclusiveCorpora.SyncRoot)
            {
                if (exclusiveCorpora.Contains(corpusInfo.Guid))
                {
                    ThrowExclusionException(corpusInfo.Guid);
                }

                if (!TryToUnloadCorpus(corpusInfo.Guid))
                {
                    ThrowExclusionException(corpusInfo.Guid);
                }

                exclusiveCorpora.Add(corpusInfo.Guid);
            }
        }

        /// <summary>
        /// Does not check ownership; removing a guid that is not held is a no-op.
        /// </summary>
        public static void ReleaseCorpusExclusive(CorpusInfo corpusInfo)
        {
            exclusiveCorpora.Remove(corpusInfo.Guid);
        }

        /// <summary>
        /// A plain Thread is a foreground thread by default. Each call starts one more loop, so
        /// calling it twice runs two indexers.
        /// </summary>
        public static void StartIndexerThread()
        {
            Thread indexerThread = new Thread(indexerWorkerThread);
            indexerThread.Start();
        }

        public static void StopIndexing()
        {
            // Setting workloadAvailable ends the indexer's idle wait at once, and the cancel flag
            // makes the loop exit after its current pass.
            workloadAvailable = true;
            cancelIndexerThread = true;

            // Waits up to 10 times 100 ms, about one second, for the indexer to clear
            // workloadAvailable, which it does just before checking the cancel flag. The method
            // returns after that time even if indexing is still running. Nothing in this class
            // clears the cancel flag again.
            int retries = 10;
            while (workloadAvailable)
            {
                Thread.Sleep(100);
                retries--;
                if (retries == 0)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// The arguments are ignored; any corpus needing an index update just wakes the indexer,
        /// which then rescans every local corpus.
        /// </summary>
        public static void Handle_IndexUpdateNeeded(string srcLangMain, string trgLangMain, bool hasExpressItems)
        {
            workloadAvailable = true;
        }

        /// <summary>
        /// The indexer checks this flag at the start of each pass, so work already under way
        /// finishes first.
        /// </summary>
        public static void SuspendIndexing()
        {
            indexingInfoBlock.SuspendIndexingFlag = true;
        }

        public static void ResumeIndexing()
        {
            indexingInfoBlock.SuspendIndexingFlag = false;
        }

        /// <summary>
        /// The same instance the indexer writes progress into, so readers see the last corpus guid
        /// and index number it worked on.
        /// </summary>
        public static CorpusManagerIndexingInfo GetIndexingInfoBlock()
        {
            return indexingInfoBlock;
        }

        private static void indexerWorkerThread()
        {
            // Waits five seconds before the first pass. An exception escaping the work cycle is
            // reported and the thread ends; nothing restarts it.
            Thread.Sleep(5000);
            try
            {
                indexerWorkCycle();
            }
            catch (Exception ex)
            {
                ExceptionHandler.Instance.ProcessException(ex, true);
            }
        }

        private static void indexerWorkCycle()
        {
            // Used to save the registry once, after the first full round of passes.
            bool firstCycle = true;

            while (true)
            {
                List<CorpusInfo> corporaWithWork = new List<CorpusInfo>();

                // Each pass rescans all local corpora, and passes repeat while any corpus still
                // reports work, so the round ends only when nothing is pending, indexing is
                // suspended or a cancel is requested.
                do
                {
                    if (indexingInfoBlock.SuspendIndexingFlag || cancelIndexerThread)
                    {
                        break;
                    }

                    corporaWithWork.Clear();
                    // hasWork is not read-only: it also runs express-queue work and changes
                    // schedule and indexing flags on the registry's own entries.
                    foreach (CorpusInfo ci in GetLocalList(null))
                    {
                        // Corpora whose recorded failures are above the threshold of a counter
                        // built with 3 are skipped until a successful pass resets them.
                        if (!indexingFailureCounter.FailuresAreAboveThreshold(ci.Guid) && hasWork(ci))
                        {
                            corporaWithWork.Add(ci);
                        }
                    }

                    foreach (CorpusInfo ci in corporaWithWork)
                    {
                        try
                        {
                            Corpus corpus = GetCorpusObject(ci);
                            IndexInfo[] indexInfos = corpus.GetAllIndexInfos();
                            for (int i = 0; i < indexInfos.Length; i++)
                            {
                                IndexInfo info = indexInfos[i];
                                // Only buildable indexes with pending entries get a session; each
                                // session does a bounded chunk of work through DoSomeWork, and the
                                // outer passes repeat until the estimates reach zero.
                                if (canBuildIndex(info) && info.OutOfDateEntriesEstimate > 0)
                                {
                                    // Recorded for readers of GetIndexingInfoBlock, so they can
                                    // show what the indexer is working on.
                                    indexingInfoBlock.LastCorpusWorkedOn = ci.Guid;
                                    indexingInfoBlock.LastCorpusIndexNoWorkedOn = i;

                                    // The last argument is false here, a normal session; hasWork
                                    // opens the express-queue sessions with true.
                                    using (Corpus.IndexingSession session = corpus.GetIndexingSession(info.SrcLangMain, info.TrgLangMain, false))
                                    {
                                        try
                                        {
                                            session.DoSomeWork();
                                        }
                                        catch (Exception ex)
                                        {
                                            // Session errors are logged at most once per hour for
                                            // each corpus and language-pair key, with null
                                            // languages written as empty strings, and they do not
                                            // count as corpus failures.
                                            if (indexingErrorLogHelper.ShouldLogNow(string.Format("{0}{1}{2}", ci.Guid, info.SrcLangMain ?? "", info.TrgLangMain ?? "")))
                                            {
                                                Log.WriteError(string.Format("Corpus indexing error (Guid: {0}; Name: {1}; Index source lang: {2}; Index target lang: {3})",
                                                    ci.Guid, ci.Name,
                                                    string.IsNullOrEmpty(info.SrcLangMain) ? "n/a" : info.SrcLangMain,
                                                    string.IsNullOrEmpty(info.TrgLangMain) ? "n/a" : info.TrgLangMain), ex);
                                            }
                                        }
                                    }

                                    // Pause between index sessions.
                                    Thread.Sleep(100);
                                }
                            }

                            // Reached only when no exception left the corpus block, so the failure
                            // count starts over.
                            indexingFailureCounter.ResetIndexingFailures(ci.Guid);
                        }
                        catch (CorpusExclusionException)
                        {
                        }
                        catch (DisposalConcurrencyException)
                        {
                        }
                        catch (Exception ex)
                        {
                            // Only exceptions other than exclusion and disposal races count toward
                            // the failure threshold; those two are skipped silently because the
                            // corpus is held exclusively or is being unloaded.
                            indexingFailureCounter.IncrementIndexingFailures(ci.Guid);
                            if (indexingErrorLogHelper.ShouldLogNow(ci.Guid.ToString()))
                            {
                                Log.WriteError(string.Format("Corpus indexing error (Guid: {0}; Name: {1})", ci.Guid, ci.Name), ex);
                            }
                        }
                    }
                }
                while (corporaWithWork.Count > 0);

                // The first round saves the whole registry, which persists the refreshed
                // timestamps and the flags hasWork changed on the shared entries.
                if (firstCycle)
                {
                    Registry.SaveList();
                    firstCycle = false;
                }

                // Cleared before the cancel check so StopIndexing's wait sees it drop; a signal
                // arriving after this line still ends the idle wait below.
                workloadAvailable = false;

                if (cancelIndexerThread)
                {
                    break;
                }

                // Idle for at most 100 times 100 ms, about ten seconds, then runs another round
                // even without a signal.
                int waitCount = 100;
                while (!workloadAvailable)
                {
                    Thread.Sleep(100);
                    waitCount--;
                    if (waitCount == 0)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Cheap flag checks come first, then the engine is opened. Along the way this also
        /// processes express-queue work, advances due schedules, and suspends or disables indexing
        /// on corpora with nothing pending, all on the entry passed in.
        /// </summary>
        private static bool hasWork(CorpusInfo cinfo)
        {
            if (!cinfo.EnableIndexing)
            {
                return false;
            }

            if (!cinfo.IsValid)
            {
                return false;
            }

            // Contains returns -1 when the corpus is not in the project list, so such corpora are
            // skipped when they are set to index only for projects or published use.
            if (cinfo.IndexOnlyIfProjectOrPublished && ProjectCorpusManager.Instance.ProjectCorpusList.Contains(cinfo) == -1)
            {
                return false;
            }

            try
            {
                Corpus corpus = GetCorpusObject(cinfo);

                foreach (IndexInfo info in corpus.GetAllIndexInfos())
                {
                    // Express-queue work is done right here with an express session, whatever this
                    // method returns, and only when priority indexing is enabled for the corpus.
                    if (canBuildIndex(info) && info.ExpressQueueSize > 0 && cinfo.EnablePriorityIndexing)
                    {
                        using (Corpus.IndexingSession session = corpus.GetIndexingSession(info.SrcLangMain, info.TrgLangMain, true))
                        {
                            session.DoSomeWork();
                        }
                    }
                }

                // When a scheduled corpus is past its next run time, the next time is computed and
                // the suspension lifted, so the loop below can report its pending work.
                if (cinfo.ScheduledIndexUpdate && cinfo.SuspendIndexingUntilNextScheduleEvent && cinfo.IndexingNextScheduleTime < DateTime.UtcNow)
                {
                    cinfo.SetNextScheduledIndexingTime();
                    cinfo.SuspendIndexingUntilNextScheduleEvent = false;
                }

                foreach (IndexInfo info in corpus.GetAllIndexInfos())
                {
                    if (canBuildIndex(info) && info.OutOfDateEntriesEstimate > 0)
                    {
                        // A suspended scheduled corpus skips every pending index, so it reports no
                        // work until its schedule time arrives.
                        if (cinfo.ScheduledIndexUpdate && cinfo.SuspendIndexingUntilNextScheduleEvent)
                        {
                            continue;
                        }

                        return true;
                    }
                }

                // No pending work: the corpus is suspended until its next schedule event. With
                // frequency Never, indexing is turned off completely, so the first check returns
                // false from then on until EnableIndexing is set again.
                if (!cinfo.SuspendIndexingUntilNextScheduleEvent)
                {
                    if (cinfo.IndexUpdateFrequency == UpdateFrequency.Never)
                    {
                        cinfo.EnableIndexing = false;
                    }

                    cinfo.SuspendIndexingUntilNextScheduleEvent = true;
                }
            }
            catch (Exception ex)
            {
                // Exclusive holds and disposal races just mean no work right now; they leave the
                // entry unchanged.
                if (ex is CorpusExclusionException)
                {
                    return false;
                }

                if (ex is DisposalConcurrencyException)
                {
                    return false;
                }

                // Corrupt data or a version mismatch flags the entry as not valid and passes it to
                // ModifyCorpus, so the flag check at the top of this method skips it on later
                // passes.
                bool versionMismatch = ex is Corpus.CorpusVersionException;
                if (ex is ResourceCorruptException || versionMismatch)
                {
                    cinfo.IsValid = false;
                    if (versionMismatch)
                    {
                        cinfo.HasIncorrectVerison = false;
                    }

                    ModifyCorpus(cinfo);
                    return false;
                }

                // Any other error is logged verbose only and treated as no work.
                Log.WriteVerbose("Error while checking if corpus has entries pending index update (hasWork)", ex);
                return false;
            }

            return false;
        }

        /// <summary>
        /// Corrupt indexes and indexes whose source language can only be a target language are
        /// never built.
        /// </summary>
        private static bool canBuildIndex(IndexInfo info)
        {
            if (info.IndexStatus == IndexInfo.IndexStatuses.Corrupt)
            {
                return false;
            }

            if (LanguageData.IsOnlyTarget(info.SrcLangMain))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces the registry's contents from the file without swapping the collection instance.
        /// </summary>
        public static void ReloadRegistry()
        {
            Registry.Reload();
        }

        /// <summary>
        /// Caches one server corpus manager proxy per URL for GetServerManager.
        /// </summary>
        private static RemoteCachedObject<IServerCorpusManager> remoteProxy = new RemoteCachedObject<IServerCorpusManager>("ServerCorpusManager");
        private static bool cancelIndexerThread = false;
        /// <summary>
        /// Shared with callers through GetIndexingInfoBlock; its suspend flag is what
        /// SuspendIndexing and ResumeIndexing set.
        /// </summary>
        private static CorpusManagerIndexingInfo indexingInfoBlock = new CorpusManagerIndexingInfo();
        /// <summary>
        /// Limits indexing error logs to one entry per key per hour.
        /// </summary>
        private static readonly LogLimitedFrequencyHelper<string> indexingErrorLogHelper = new LogLimitedFrequencyHelper<string>(TimeSpan.FromHours(1d));
        /// <summary>
        /// Tracks consecutive indexing failures per corpus guid against a threshold built with 3.
        /// </summary>
        private static readonly IndexingFailureCounter indexingFailureCounter = new IndexingFailureCounter(3);

        /// <summary>
        /// CorpusProxy for a local corpus.
        /// </summary>
        public class ClientCorpusProxy : CorpusProxy
        {
            protected CorpusInfo corpusInfo;
            protected IUserNameProvider userNameProvider;

            /// <summary>
            /// The shared instance from GetCorpusObject; the proxy never disposes it, since the
            /// lifecycle manager owns it.
            /// </summary>
            public Corpus CorpusObject { get; private set; }

            private Guid corpusGuid
            {
                get { return corpusInfo.Guid; }
            }

            internal ClientCorpusProxy(Corpus c, CorpusInfo info, IUserNameProvider userNameProvider)
            {
                CorpusObject = c;
                corpusInfo = info;
                this.userNameProvider = userNameProvider;
            }

            public IndexInfo[] GetAllIndexInfos()
            {
                return CorpusObject.GetAllIndexInfos();
            }

            public bool HasIndexForLangPair(string srcLangCode, string trgLangCode, bool monoLingAllowed)
            {
                return CorpusObject.HasIndexForLangPair(srcLangCode, trgLangCode, monoLingAllowed);
            }

            public List<RefDocInfo> ListDocuments()
            {
                return CorpusObject.ListDocuments(false);
            }

            public List<RefDocInfo> ListDocuments(RefDocFilter filter)
            {
                return CorpusObject.ListDocuments(filter);
            }

            /// <summary>
            /// After removal the corpus info is refreshed through the project corpus manager with
            /// errors suppressed, so counts and timestamps stay current.
            /// </summary>
            public void RemoveDocument(RefDocInfo rdi)
            {
                CorpusObject.RemoveDocument(rdi);
                ProjectCorpusManager.Instance.GetUptoDateCorpusInfo(corpusInfo, true);
            }

            public void RemoveDocuments(RefDocInfo[] rdis)
            {
                CorpusObject.RemoveDocuments(rdis);
                ProjectCorpusManager.Instance.GetUptoDateCorpusInfo(corpusInfo, true);
            }

            /// <summary>
            /// Unlike the remove methods, this does not refresh the corpus info afterwards.
            /// </summary>
            public void UpdateDocumentInfo(RefDocInfo rdi)
            {
                CorpusObject.UpdateDocumentInfo(rdi);
            }

            /// <summary>
            /// Documents added through this adder go straight into the loaded corpus object.
            /// </summary>
            public IDocumentAdder GetDocumentAdder()
            {
                return new LocalDocumentAdder(corpusInfo, CorpusObject);
            }

            public string RetrieveBinaryDocument(RefDocInfo rdi)
            {
                return CorpusObject.RetrieveBinaryDocument(rdi);
            }

            /// <summary>
            /// Binary documents have no row storage; callers get their content as a file through
            /// RetrieveBinaryDocument instead.
            /// </summary>
            public IDocumentStorageService GetDocumentStorageService(RefDocInfo rdi)
            {
                if (rdi.DocType == RefDocType.Binary)
                {
                    throw new InvalidOperationException("Reference document is a binarydocument; storage service not available.");
                }
                return CorpusObject.GetDocumentStorageService(rdi, userNameProvider);
            }

            /// <summary>
            /// Each AddDocument opens and disposes its own engine adder, so every document is
            /// committed by itself. Finish only refreshes the corpus info, and Cancel does nothing,
            /// so documents already added stay in the corpus.
            /// </summary>
            internal class LocalDocumentAdder : IDocumentAdder
            {
                private Corpus corpusObject;
                private CorpusInfo corpusInfo;

                public LocalDocumentAdder(CorpusInfo corpusInfo, Corpus corpusObject)
                {
                    if (corpusObject is null)
                    {
                        throw new ArgumentNullException("corpusObject");
                    }

                    if (corpusInfo is null)
                    {
                        throw new ArgumentNullException("corpusInfo");
                    }

                    this.corpusInfo = corpusInfo;
                    this.corpusObject = corpusObject;
                }

                public void AddDocument(MonoLingDocumentCore document, string previewFilesPath, TagDefinition tagDef, ExternalPreviewInfo externalPreviewInfo)
                {
                    using (Corpus.DocumentAdder adder = corpusObject.GetDocumentAdder())
                    {
                        adder.AddDocument(document, previewFilesPath, tagDef, externalPreviewInfo);
                    }
                }

                public void AddDocument(BiLingDocumentCore document, string previewFilesPath, TagDefinition tagDef, ExternalPreviewInfo externalPreviewInfo)
                {
                    using (Corpus.DocumentAdder adder = corpusObject.GetDocumentAdder())
                    {
                        adder.AddDocument(document, previewFilesPath, tagDef, externalPreviewInfo);
                    }
                }

                public void AddDocument(AlignmentDocumentCore document)
                {
                    using (Corpus.DocumentAdder adder = corpusObject.GetDocumentAdder())
                    {
                        adder.AddDocument(document);
                    }
                }

                public void AddDocument(RefDocInfo binaryRefDocInfo, string fullPathOfFile)
                {
                    using (Corpus.DocumentAdder adder = corpusObject.GetDocumentAdder())
                    {
                        adder.AddDocument(binaryRefDocInfo, fullPathOfFile);
                    }
                }

                public void Finish()
                {
                    ProjectCorpusManager.Instance.GetUptoDateCorpusInfo(corpusInfo, true);
                }

                public void Cancel()
                {
                }
            }
        }

        /// <summary>
        /// Every member takes SyncRoot. SyncRoot is exposed so callers can hold it around a check
        /// and a change, as GetCorpusExclusive does, and because Monitor locks are reentrant,
        /// calling members while already holding it does not deadlock.
        /// </summary>
        private class SynchronizedCollection<T>
        {
            private readonly List<T> items = new List<T>();
            private readonly object syncRoot = new object();

            public int Count
            {
                get
                {
                    lock (this.SyncRoot)
                    {
                        return this.items.Count;
                    }
                }
            }

            public object SyncRoot
            {
                get { return this.syncRoot; }
            }

            public T this[int index]
            {
                get
                {
                    lock (this.SyncRoot)
                    {
                        return this.items[index];
                    }
                }

                set
                {
                    lock (this.SyncRoot)
                    {
                        if (index < 0 || index >= this.items.Count)
                        {
                            throw new ArgumentOutOfRangeException();
                        }

                        this.items[index] = value;
                    }
                }
            }

            public void Add(T item)
            {
                lock (this.SyncRoot)
                {
                    // Inserting at Count appends to the end.
                    int index = this.items.Count;
                    this.items.Insert(index, item);
                }
            }

            public void Clear()
            {
                lock (this.SyncRoot)
                {
                    this.items.Clear();
                }
            }

            public bool Contains(T item)
            {
                lock (this.SyncRoot)
                {
                    return this.items.Contains(item);
                }
            }

            /// <summary>
            /// Removes only the first match and reports whether one was found.
            /// </summary>
            public bool Remove(T item)
            {
                lock (this.SyncRoot)
                {
                    int index = this.items.IndexOf(item);
                    if (index < 0)
                    {
                        return false;
                    }

                    this.items.RemoveAt(index);
                    return true;
                }
            }

            public void RemoveAt(int index)
            {
                lock (this.SyncRoot)
                {
                    if (index < 0 || index >= this.items.Count)
                    {
                        throw new ArgumentOutOfRangeException();
                    }

                    this.items.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Guids of corpora taken by GetCorpusExclusive; GetCorpusObject refuses to load any guid
        /// listed here.
        /// </summary>
        private static readonly SynchronizedCollection<Guid> exclusiveCorpora = new SynchronizedCollection<Guid>();
        /// <summary>
        /// The persisted list of known corpora, local and pinned remote. Every access goes through
        /// collectionLock with a 15 second timeout, and changes are written straight to the XML
        /// file.
        /// </summary>
        internal static class Registry
        {
            public const int LockTimeout = 15000;
            private const string regFileName = "Corpora.xml";
            private static readonly string regFilePath;
            private static readonly CorpusCollection myCorpusCollection = new CorpusCollection();
            private static readonly ReaderWriterLockSlim collectionLock = new ReaderWriterLockSlim();
            /// <summary>
            /// Chooses the per-user application-data folder when multi-user deployment is
            /// impossible, otherwise the common application-data folder, and loads the list when
            /// the class is first used.
            /// </summary>
            static Registry()
            {
                if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.Impossible) // in single-user mode, user profile directory does not change.
                {
                    regFilePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                }
                else
                {
                    regFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                }

                regFilePath = Path.Combine(regFilePath, AppDefines.ClientAppDirName);
                regFilePath = Path.Combine(regFilePath, regFileName);
                loadList();
            }

            public static void Reload()
            {
                loadList();
            }

            /// <summary>
            /// Takes the write lock. An existing file is deserialized with fallback to a default on
            /// error, a missing file gives an empty list, and any other failure is logged and also
            /// gives an empty list.
            /// </summary>
            private static void loadList()
            {
                using (new WriteLockScope(collectionLock, LockTimeout))
                {
                    try
                    {
                        if (SafeSaveLoadFileStream.FileExists(regFilePath))
                        {
                            myCorpusCollection.CorpusList = // Do not replace myCorpusCollection instance with a totally new instance; just change its data.
                                SerializationHelper.DeserializeXMLFallbackToDefaultOnError<List<CorpusInfo>>(regFilePath, true);
                        }
                        else
                        {
                            myCorpusCollection.CorpusList = new List<CorpusInfo>();
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.WriteError("CorpusRegistry.loadList failed.", ex);
                        myCorpusCollection.CorpusList = new List<CorpusInfo>();
                    }
                }
            }

            /// <summary>
            /// Callers must already hold collectionLock; it writes the whole list every time.
            /// </summary>
            private static void saveListNoLock()
            {
                SerializationHelper.SerializeXML(myCorpusCollection.CorpusList, regFilePath);
            }

            /// <summary>
            /// Takes only a read lock, because it reads the list to write the file and does not
            /// change the collection.
            /// </summary>
            public static void SaveList()
            {
                using (new ReadLockScope(collectionLock, LockTimeout))
                {
                    saveListNoLock();
                }
            }

            /// <summary>
            /// Looks the guid up under a read lock; when a loaded or on-disk index has newer counts
            /// or timestamps, the entry is updated in place and the file saved, so even a lookup
            /// can write to disk. Returns null for an unknown guid.
            /// </summary>
            public static CorpusInfo GetCorpusInfo(Guid guid)
            {
                using (new ReadLockScope(collectionLock, LockTimeout))
                {
                    CorpusInfo ci = myCorpusCollection[guid];
                    if (ci is not null && refreshInfoFromLoadedIndexes(ci))
                    {
                        saveListNoLock();
                    }
                    return ci;
                }
            }

            /// <summary>
            /// Returns a thread-safe copy of actual corpus list.
            /// </summary>
            public static List<CorpusInfo> CorpusListThreadSafeClone
            {
                // The list is new but the CorpusInfo objects are the registry's own, each
                // refreshed from loaded indexes first; the file is saved once if any entry
                // changed.
                get
                {
                    using (new ReadLockScope(collectionLock, LockTimeout))
                    {
                        List<CorpusInfo> l = new List<CorpusInfo>();
                        bool needsSave = false;

                        foreach (CorpusInfo ci in myCorpusCollection.CorpusList)
                        {
                            if (refreshInfoFromLoadedIndexes(ci))
                            {
                                needsSave = true;
                            }
                            l.Add(ci);
                        }

                        if (needsSave)
                        {
                            saveListNoLock();
                        }

                        return l;
                    }
                }
            }

            /// <summary>
            /// Returns true only if the indexed entry count or a timestamp was changed. Entries
            /// whose timestamps were never set (MinValue) are read from the engine when loaded, or
            /// from the folder on disk otherwise; entries with timestamps are refreshed only when
            /// the corpus is loaded.
            /// </summary>
            private static bool refreshInfoFromLoadedIndexes(CorpusInfo corpusInfo)
            {
                if (corpusInfo.IsLocal())
                {
                    GlobalIndexInfo gii = null;

                    Corpus c = (Corpus)HrLifecycleManager.Instance.GetDeferredLoadedResourceIfLoaded(corpusInfo.Guid);

                    if (corpusInfo.LastModified == DateTime.MinValue || corpusInfo.LastUsed == DateTime.MinValue)
                    {
                        if (c is null)
                        {
                            gii = Corpus.GetGlobalIndexInfo(corpusInfo.FullPath);
                        }
                        else
                        {
                            try
                            {
                                gii = c.GetGlobalIndexInfo();
                            }
                            catch (Exception ex)
                            {
                                // Any exception from the loaded engine ends the refresh with
                                // false, leaving the entry as it was.
                                if (!(ex is DisposalConcurrencyException || ex is ObjectDisposedException)) // these can be thrown on concurrent access of indexes during disposal
                                    Log.WriteError("Getting IndexInfo array from engine object, unexpected error.");
                                return false;
                            }
                        }
                    }
                    else
                    {
                        if (c is null)
                        {
                            return false;
                        }
                        else
                        {
                            try
                            {
                                gii = c.GetGlobalIndexInfo();
                            }
                            catch (Exception ex)
                            {
                                if (!(ex is DisposalConcurrencyException || ex is ObjectDisposedException))
                                    Log.WriteError("Getting IndexInfo array from engine object, unexpected error.");
                                return false;
                            }
                        }
                    }

                    if (gii is not null)
                    {
                        // For example, an entry showing 500 indexed entries whose index now
                        // reports 520 gets 520 and both timestamps copied, and true is returned so
                        // the caller saves.
                        if (corpusInfo.IndexedEntryCount != gii.IndexedEntryCount ||
                        corpusInfo.LastModified != gii.LastModified ||
                        corpusInfo.LastUsed != gii.LastUsed)
                        {
                            corpusInfo.IndexedEntryCount = gii.IndexedEntryCount;
                            corpusInfo.LastModified = gii.LastModified;
                            corpusInfo.LastUsed = gii.LastUsed;

                            return true;
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// Goes through GetCorpusInfo, so even this check can refresh the entry and save the
            /// file.
            /// </summary>
            public static bool IsRegistered(Guid guid)
            {
                return GetCorpusInfo(guid) is not null;
            }

            /// <summary>
            /// The existence check and the add take the lock separately, one after the other.
            /// </summary>
            public static bool RegisterCorpus(CorpusInfo ci)
            {
                if (IsRegistered(ci.Guid)) return false;

                AddOrModifyCorpus(ci);

                return true;
            }

            /// <summary>
            /// The collection's path lookup returns an index, with a negative value meaning not
            /// found.
            /// </summary>
            public static bool ContainsPath(string path)
            {
                using (new ReadLockScope(collectionLock, LockTimeout))
                {
                    return myCorpusCollection.Contains(path) >= 0;
                }
            }

            /// <summary>
            /// Finds the entry matching info through the collection's lookup, without the refresh
            /// that the guid overload does.
            /// </summary>
            public static CorpusInfo GetCorpusInfo(CorpusInfo info)
            {
                using (new ReadLockScope(collectionLock, LockTimeout))
                {
                    int index = myCorpusCollection.Contains(info);
                    if (index >= 0)
                    {
                        return myCorpusCollection.CorpusList[index];
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            /// <summary>
            /// The file is saved only when an entry was really removed.
            /// </summary>
            public static bool Remove(CorpusInfo info)
            {
                using (new WriteLockScope(collectionLock, LockTimeout))
                {
                    bool res = myCorpusCollection.Remove(info);
                    if (res)
                    {
                        saveListNoLock();
                    }
                    return res;
                }
            }

            /// <summary>
            /// A null or empty input returns false without taking the lock; otherwise all entries
            /// are removed under one write lock and the file saved once if any of them was found.
            /// </summary>
            public static bool Remove(IEnumerable<CorpusInfo> infos)
            {
                if (infos is null || !infos.Any())
                    return false;

                bool res = false;

                using (new WriteLockScope(collectionLock, LockTimeout))
                {                    
                    foreach (var info in infos)
                        res |= myCorpusCollection.Remove(info);

                    if (res)
                        saveListNoLock();

                    return res;
                }
            }

            /// <summary>
            /// The file is written once after the loop, even when infos is empty.
            /// </summary>
            public static bool AddOrModifyCorpora(CorpusInfo[] infos)
            {
                using (new WriteLockScope(collectionLock, LockTimeout))
                {
                    bool b = true;
                    foreach (CorpusInfo info in infos)
                    {
                        b = b && myCorpusCollection.AddOrModifyCorpus(info);
                    }
                    saveListNoLock();
                    return b;
                }
            }

            /// <summary>
            /// Saves after every call, whether the entry was added or updated; the result is the
            /// collection's flag.
            /// </summary>
            public static bool AddOrModifyCorpus(CorpusInfo info)
            {
                using (new WriteLockScope(collectionLock, LockTimeout))
                {
                    bool added = myCorpusCollection.AddOrModifyCorpus(info);
                    saveListNoLock();
                    return added;
                }
            }

            /// <summary>
            /// Checks the raw collection without refreshing and throws the not-registered exception
            /// carrying the guid.
            /// </summary>
            public static void AssertExists(Guid corpusGuid)
            {
                using (new ReadLockScope(collectionLock, LockTimeout))
                {
                    if (myCorpusCollection[corpusGuid] is null)
                    {
                        throw new CorpusNotRegistered(corpusGuid, ExceptionMessageSources.Resources,
                            ResourceUI.GetMessageIdRT(ResourceUI.Msgs.ProjectFunctions_CorpusNotRegisteredOnPath, "RD"),
                            corpusGuid.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// CorpusProxy for Client-Server communication.
        /// </summary>
        public class RemoteCorpusProxy : CorpusProxy
        {
            /// <summary>
            /// Both caches are static, shared by every remote proxy and keyed by corpus guid:
            /// document lists stay valid for 15 seconds and has-index answers for 2 minutes.
            /// </summary>
            private static readonly DocumentListCache documentListCache = new DocumentListCache(new TimeSpan(0, 0, 15));
            private static readonly CorpusHasIndexCache hasIndexCache = new CorpusHasIndexCache(new TimeSpan(0, 2, 0));

            protected CorpusInfo corpusInfo;
            protected string serverUrl;

            private Guid corpusGuid
            {
                get { return corpusInfo.Guid; }
            }

            /// <summary>
            /// Created with GUI remoting behaviour, so connection and login errors are shown to the
            /// user.
            /// </summary>
            protected IServerCorpusManager remotingProxy;

            /// <summary>
            /// Create a CorpusProxy for a remote corpus.
            /// </summary>
            /// <param name="ci">Corpus info object representing the remote corpus.</param>
            /// <param name="serverUrl">Server URL.</param>
            public RemoteCorpusProxy(CorpusInfo ci, string serverUrl)
            {
                if (ci.IsLocal())
                {
                    throw new InvalidOperationException("Corpus is local.");
                }
                corpusInfo = ci;
                this.serverUrl = serverUrl;
                remotingProxy = CorpusRemotingObjectFactory.GetServerCorpusManager(serverUrl, RemotingGuiBehavior.Gui);
            }

            public IndexInfo[] GetAllIndexInfos()
            {
                return remotingProxy.GetIndexInfo(corpusGuid);
            }

            public bool HasIndexForLangPair(string srcLangCode, string trgLangCode, bool monoLingAllowed)
            {
                return HasIndexForLangPair(srcLangCode, trgLangCode, monoLingAllowed, true);
            }

            /// <summary>
            /// A cached answer is keyed on all four values. For example, a call for en to de,
            /// mono-lingual not allowed, within two minutes of the same call makes no server
            /// request; any difference in the pair or flag goes to the server and stores the new
            /// answer.
            /// </summary>
            public bool HasIndexForLangPair(string srcLangCode, string trgLangCode, bool monoLingAllowed, bool useCachedValues)
            {
                if (useCachedValues)
                {
                    bool res;
                    if (!hasIndexCache.TryGet(corpusGuid, srcLangCode, trgLangCode, monoLingAllowed, out res))
                    {
                        res = remotingProxy.HasIndexForLangPair(corpusGuid, srcLangCode, trgLangCode, monoLingAllowed);
                        hasIndexCache.Store(corpusGuid, srcLangCode, trgLangCode, monoLingAllowed, res);
                    }
                    return res;
                }
                else
                {
                    return remotingProxy.HasIndexForLangPair(corpusGuid, srcLangCode, trgLangCode, monoLingAllowed);
                }
            }

            public List<RefDocInfo> ListDocuments()
            {
                return ListDocuments(null);
            }

            public List<RefDocInfo> ListDocuments(RefDocFilter filter)
            {
                List<RefDocInfo> result = null;
                // On a cache miss the list is fetched with a 60 second remoting timeout and a
                // delayed progress form, then decoded and cached for this corpus.
                if (!documentListCache.TryGet(corpusGuid, out result))
                {
                    using (RemotingInvocationContext ric = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.On60))
                    {
                        new DelayedProgressForm().Do(() =>
                        {
                            byte[] encodedFilteredRds = remotingProxy.ListDocuments(corpusGuid, filter);
                            ByteBuffer b = new ByteBuffer(encodedFilteredRds);
                            result = new List<RefDocInfo>(b.CreateAndCompactLoadArray(false, bx => new RefDocInfo(bx)));
                        });
                    }
                    documentListCache.Store(corpusGuid, result);
                }

                return result;
            }

            public void RemoveDocument(RefDocInfo rdi)
            {
                // The cache entry is dropped only after the server call returns, so a failed
                // removal leaves the cached list as it was.
                remotingProxy.RemoveDocuments(corpusGuid, new Guid[1] { rdi.ID });
                documentListCache.Remove(corpusGuid);
            }

            public void RemoveDocuments(RefDocInfo[] rdis)
            {
                remotingProxy.RemoveDocuments(corpusGuid, rdis.Select(r => r.ID).ToArray());
                documentListCache.Remove(corpusGuid);
            }

            /// <summary>
            /// Errors are passed to the exception handler and not rethrown, so callers do not learn
            /// whether the update reached the server.
            /// </summary>
            public void UpdateDocumentInfo(RefDocInfo rdi)
            {
                try
                {
                    remotingProxy.UpdateDocumentInfo(corpusGuid, rdi);
                    documentListCache.Remove(corpusGuid);
                }
                catch (Exception e)
                {
                    ExceptionHandler.Instance.ProcessExceptionWithResId(e, "", true);
                }
            }

            public IDocumentAdder GetDocumentAdder()
            {
                return new DocumentAdder(serverUrl, corpusInfo);
            }

            public string RetrieveBinaryDocument(RefDocInfo rdi)
            {
                return DownloadDocument.DownloadBinaryRefDoc(serverUrl, corpusInfo.Guid, rdi);
            }

            public IDocumentStorageService GetDocumentStorageService(RefDocInfo rdi)
            {
                if (rdi.DocType == RefDocType.Binary)
                {
                    throw new InvalidOperationException("Reference document is a binarydocument; storage service not available.");
                }
                return new StorageService(serverUrl, corpusInfo, rdi);
            }

            /// <summary>
            /// Called by DocumentAdder.Finish so the next ListDocuments fetches a fresh list from
            /// the server.
            /// </summary>
            public static void RemoveCorpusFromCache(Guid corpusGuid)
            {
                documentListCache.Remove(corpusGuid);
            }

            #region DownloadDocument class

            /// <summary>
            /// Runs doDownload on a background worker with a progress form and hands results back
            /// through the instance fields; the constructor is private, so only the two static
            /// download methods create one.
            /// </summary>
            internal class DownloadDocument : AsyncProcessingBase
            {
                private DownloadDocument()
                    : base(Form.ActiveForm)
                { }

                private string serverUrl;
                private Guid corpusGuid;
                private RefDocInfo rdi;
                private string binaryFilePath;
                private DocumentRow[] documentRows;
                private string previewFilesPath;
                private TagDefinition tagDefinition;
                private ExternalPreviewInfo externalPreviewInfo;

                /// <summary>
                /// Returns the path of the downloaded file in a temp folder the caller then owns.
                /// Cancellation is not checked here; a cancelled download returns null because the
                /// path is never set.
                /// </summary>
                public static string DownloadBinaryRefDoc(string serverUrl, Guid corpusGuid, RefDocInfo rdi)
                {
                    if (rdi == null || string.IsNullOrEmpty(serverUrl))
                    {
                        throw new ArgumentNullException();
                    }

                    if (rdi.DocType != RefDocType.Binary)
                    {
                        throw new ArgumentException("Binary reference document expected.");
                    }

                    DownloadDocument dd = new DownloadDocument();
                    dd.serverUrl = serverUrl;
                    dd.rdi = rdi;
                    dd.corpusGuid = corpusGuid;

                    dd.execInBackgroundWithProgress(new SimpleProcessingDelegate(dd.doDownload), RentaZoResourceManager.Instance.GetString("Corpus.DownloadRmeoteDoc.ProgressCaption"));

                    if (dd.hasError)
                    {
                        throw dd.processingException;
                    }

                    return dd.binaryFilePath;
                }

                /// <summary>
                /// Downloads and imports a non-binary document, returning its rows and filling the
                /// preview folder, tag definition and external preview info. A processing error is
                /// rethrown and a cancellation raises ProcessingCancelledException.
                /// </summary>
                public static DocumentRow[] DownloadRefDoc(string serverUrl, Guid corpusGuid, RefDocInfo rdi, out string previewFilesPath, out TagDefinition tagDefinition, out ExternalPreviewInfo externalPreviewInfo)
                {
                    if (rdi == null || String.IsNullOrEmpty(serverUrl))
                    {
                        throw new ArgumentNullException();
                    }

                    if (rdi.DocType == RefDocType.Binary)
                    {
                        throw new ArgumentException("Non-binary reference document expected.");
                    }

                    DownloadDocument dd = new DownloadDocument();
                    dd.serverUrl = serverUrl;
                    dd.rdi = rdi;
                    dd.corpusGuid = corpusGuid;

                    dd.execInBackgroundWithProgress(new SimpleProcessingDelegate(dd.doDownload), RentaZoResourceManager.Instance.GetString("Corpus.DownloadRmeoteDoc.ProgressCaption"));

                    if (dd.hasError)
                    {
                        throw dd.processingException;
                    }

                    if (dd.cancelled)
                    {
                        throw new ProcessingCancelledException();
                    }

                    previewFilesPath = dd.previewFilesPath;
                    tagDefinition = dd.tagDefinition;
                    externalPreviewInfo = dd.externalPreviewInfo;
                    return dd.documentRows;
                }

                /// <summary>
                /// The server first prepares the document as a job; the client registers it, waits
                /// for it, and always ends it. The same job guid then identifies the file to
                /// download into a new temp folder named by a fresh guid.
                /// </summary>
                private void doDownload()
                {
                    IServerCorpusManager scm = CorpusFunctions.GetServerManager(serverUrl);
                    Guid serverJobGuid = scm.BeginGetDocument(corpusGuid, rdi.ID);

                    ClientJobManager.Instance.RegisterServerJob(serverUrl, serverJobGuid, false);
                    try
                    {
                        ClientJobManager.Instance.WaitForJobToFinish(serverJobGuid, false, false);
                    }
                    finally
                    {
                        ClientJobManager.Instance.EndJob(serverJobGuid);
                    }

                    string tempPath = System.IO.Path.Combine(Bridarix.Utils.TempPathHelper.GetTempPathC(), System.Guid.NewGuid().ToString());
                    if (!System.IO.Directory.Exists(tempPath))
                    {
                        System.IO.Directory.CreateDirectory(tempPath);
                    }

                    string fileOnDisk = System.IO.Path.Combine(tempPath, rdi.Name + rdi.OriginalExtension);

                    try
                    {
                        ClientUploaderDownloader.DownloadFile(serverUrl, serverJobGuid, fileOnDisk, null, true);

                        // Cancelled downloads delete the temp folder and leave the result fields
                        // unset.
                        if (cancelled)
                        {
                            CleanupFiles(tempPath);
                            return;
                        }

                        // Binary documents keep the downloaded file and return its path; other
                        // documents are imported into a separate preview folder, after which the
                        // downloaded temp folder is deleted.
                        if (rdi.DocType == RefDocType.Binary)
                        {
                            this.binaryFilePath = fileOnDisk;
                            this.documentRows = null;
                            this.previewFilesPath = null;
                            this.tagDefinition = null;
                            this.externalPreviewInfo = null;
                        }
                        else
                        {
                            RefDocBinaryImporter importer = new RefDocBinaryImporter();
                            previewFilesPath = System.IO.Path.Combine(Bridarix.Utils.TempPathHelper.GetTempPathC(), System.Guid.NewGuid().ToString());
                            importer.Import(fileOnDisk, previewFilesPath);
                            this.documentRows = importer.DocumentRows;
                            this.tagDefinition = importer.TagDefinition;
                            this.externalPreviewInfo = importer.ExternalPreviewInfo;
                            this.binaryFilePath = null;

                            if (System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(tempPath)))
                            {
                                IOHelper.DeleteDirectoryRetry(tempPath, true);
                            }
                        }
                    }
                    catch
                    {
                        // On any failure the temp folder and any preview folder already made are
                        // deleted before the exception goes on.
                        CleanupFiles(tempPath);
                        throw;
                    }
                }

                private void CleanupFiles(string temppath)
                {
                    if (System.IO.Directory.Exists(temppath))
                    {
                        IOHelper.DeleteDirectoryRetry(temppath, true);
                    }

                    if (previewFilesPath is not null)
                    {
                        if (System.IO.Directory.Exists(previewFilesPath))
                        {
                            IOHelper.DeleteDirectoryRetry(previewFilesPath, true);
                        }
                    }

                }
            }

            #endregion

            #region DocumentListCache

            /// <summary>
            /// Entries expire only when read: a stale entry stays in the dictionary until it is
            /// overwritten or removed. All access locks on the dictionary's SyncRoot.
            /// </summary>
            private class DocumentListCache
            {
                private struct CachedDocList
                {
                    public DateTime Timestamp;
                    public List<RefDocInfo> DocList;
                }

                private Dictionary<Guid, CachedDocList> _cache = new Dictionary<Guid, CachedDocList>();
                private readonly TimeSpan cacheValid;

                public DocumentListCache(TimeSpan entryValidityTimeSpan)
                {
                    this.cacheValid = entryValidityTimeSpan;
                }

                public bool TryGet(Guid corpusGuid, out List<RefDocInfo> value)
                {
                    lock (((ICollection)_cache).SyncRoot)
                    {
                        value = null;

                        if (!_cache.ContainsKey(corpusGuid))
                        {
                            return false;
                        }

                        CachedDocList cv = _cache[corpusGuid];
                        // For example, with the 15 second lifetime, an entry stored at time t is
                        // returned until t plus 15 s and treated as a miss from then on.
                        if ((DateTime.UtcNow - cv.Timestamp) > this.cacheValid)
                        {
                            return false;
                        }

                        value = cv.DocList;
                        return true;
                    }
                }

                public void Store(Guid corpusGuid, List<RefDocInfo> value)
                {
                    lock (((ICollection)_cache).SyncRoot)
                    {
                        _cache[corpusGuid] = new CachedDocList
                        {
                            DocList = value,
                            Timestamp = DateTime.UtcNow
                        };
                    }
                }

                public void Remove(Guid corpusGuid)
                {
                    lock (((ICollection)_cache).SyncRoot)
                    {
                        _cache.Remove(corpusGuid);
                    }
                }
            }

            #endregion

            #region DocumentAdder class

            /// <summary>
            /// Each AddDocument exports the document to a temp file, uploads it, and waits for a
            /// server job to add it. exportedFilePaths holds temp files not yet uploaded, so Cancel
            /// or Dispose can delete what is left.
            /// </summary>
            internal class DocumentAdder : IDocumentAdder, IDisposable
            {
                private IServerCorpusManager remotingProxy;

                public DocumentAdder(string serverUrl, CorpusInfo corpusInfo)
                {
                    if (String.IsNullOrEmpty(serverUrl))
                    {
                        throw new ArgumentNullException();
                    }
                    this.serverUrl = serverUrl;

                    this.remotingProxy = CorpusRemotingObjectFactory.GetServerCorpusManager(serverUrl, RemotingGuiBehavior.Gui);
                    this.corpusInfo = corpusInfo;
                    this.exportedFilePaths = new List<string>();
                }

                private string serverUrl;
                /// <summary>
                /// Asks the session manager for the server version on every access; the result
                /// decides the export format option.
                /// </summary>
                private bool ExportWithSkipByteRegion
                {
                    get
                    {
                        return Security.ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.RentaZo103, serverUrl);
                    }
                }
                private CorpusInfo corpusInfo;
                private List<string> exportedFilePaths;

                public void AddDocument(MonoLingDocumentCore document, string previewFilePath, TagDefinition tagdef, ExternalPreviewInfo externalPreviewInfo)
                {
                    string tempFile = Bridarix.Utils.TempPathHelper.GetTempFileNameC();
                    this.exportedFilePaths.Add(tempFile);

                    using (FileStream tempStream = new FileStream(tempFile, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                    {
                        RefDocBinaryExporter refDocExporter = new RefDocBinaryExporter(document, previewFilePath, tagdef, externalPreviewInfo);
                        refDocExporter.Export(tempStream, ExportWithSkipByteRegion);
                    }

                    this.importFileOnServer(tempFile);
                }

                public void AddDocument(BiLingDocumentCore document, string previewFilePath, TagDefinition tagdef, ExternalPreviewInfo externalPreviewInfo)
                {
                    string tempFile = Bridarix.Utils.TempPathHelper.GetTempFileNameC();
                    this.exportedFilePaths.Add(tempFile);

                    using (FileStream tempStream = new FileStream(tempFile, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                    {
                        RefDocBinaryExporter refDocExporter = new RefDocBinaryExporter(document, previewFilePath, tagdef, externalPreviewInfo);
                        refDocExporter.Export(tempStream, ExportWithSkipByteRegion);
                    }

                    this.importFileOnServer(tempFile);
                }

                public void AddDocument(AlignmentDocumentCore document)
                {
                    string tempFile = Bridarix.Utils.TempPathHelper.GetTempFileNameC();
                    this.exportedFilePaths.Add(tempFile);

                    using (FileStream tempStream = new FileStream(tempFile, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                    {
                        RefDocBinaryExporter refDocExporter = new RefDocBinaryExporter(document, null, null, null);
                        refDocExporter.Export(tempStream, ExportWithSkipByteRegion);
                    }

                    this.importFileOnServer(tempFile);
                }

                public void AddDocument(RefDocInfo binaryRefDocInfo, string fullPathOfFile)
                {
                    string tempFile = Bridarix.Utils.TempPathHelper.GetTempFileNameC();
                    this.exportedFilePaths.Add(tempFile);

                    using (FileStream tempStream = new FileStream(tempFile, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                    {
                        RefDocBinaryExporter refDocExporter = new RefDocBinaryExporter(binaryRefDocInfo, fullPathOfFile);
                        refDocExporter.Export(tempStream, ExportWithSkipByteRegion);
                    }

                    this.importFileOnServer(tempFile);
                }

                public void Finish()
                {
                    // Drops the cached document list first so the corpus-info refresh and the next
                    // listing see the new documents.
                    CorpusFunctions.RemoteCorpusProxy.RemoveCorpusFromCache(this.corpusInfo.Guid);
                    ProjectCorpusManager.Instance.GetUptoDateCorpusInfo(this.corpusInfo, true);
                }

                public void Cancel()
                {
                    this.cleanupFiles();
                }

                // Transfers the file to a server.
                private void importFileOnServer(string exportedFilePath)
                {
                    // The path must still exist on disk; a temp file that has disappeared stops
                    // the import with an exception.
                    if (!System.IO.File.Exists(exportedFilePath))
                    {
                        throw new ApplicationException("One of the temporary files created by rentaZo is missing. Import cancelled.");
                    }

                    // A new guid names the upload on the server and is then passed to the add job
                    // to point at that file.
                    Guid fileId = Guid.NewGuid();

                    ClientUploaderDownloader.UploadFile(this.serverUrl, fileId, exportedFilePath, null, true);

                    // The temp file is deleted and dropped from the list right after the upload,
                    // before the add job starts, so a failing job leaves no local temp file
                    // behind.
                    IOHelper.DeleteFileRetry(exportedFilePath);
                    this.exportedFilePaths.Remove(exportedFilePath);

                    Guid serverJobGuid = this.remotingProxy.BeginAddDocument(this.corpusInfo.Guid, fileId);

                    ClientJobManager.Instance.RegisterServerJob(serverUrl, serverJobGuid, false);
                    try
                    {
                        ClientJobManager.Instance.WaitForJobToFinish(serverJobGuid, false, false);
                    }
                    finally
                    {
                        ClientJobManager.Instance.EndJob(serverJobGuid);
                    }
                }

                /// <summary>
                /// Deletes each remaining temp file; a failure is logged as a warning and the loop
                /// goes on.
                /// </summary>
                private void cleanupFiles()
                {
                    foreach (string p in this.exportedFilePaths)
                    {
                        try
                        {
                            if (System.IO.File.Exists(p))
                            {
                                IOHelper.DeleteFileRetry(p);
                            }
                        }
                        catch (Exception e)
                        {
                            Log.WriteWarning(string.Format("RemoteCorpusProxy.DocumentAdder cannot delete temp file ({0}).", p), e);
                        }
                    }
                }

                public void Dispose()
                {
                    cleanupFiles();
                }

            }
            #endregion

            /// <summary>
            /// Holds a server edit session id; Dispose ends the session on the server, and the two
            /// begin and end methods of the older protocol always throw.
            /// </summary>
            private class RemoteDocumentEditHandler : IDocumentEditHandler, IDisposable
            {
                readonly Guid editSessionId;
                readonly IServerCorpusManager serverCorpusManager;

                public RemoteDocumentEditHandler(IServerCorpusManager serverCorpusManager, Guid editSessionId)
                {
                    this.serverCorpusManager = serverCorpusManager;
                    this.editSessionId = editSessionId;
                }

                public void Dispose()
                {
                    // end edit session
                    this.serverCorpusManager.EndDocumentEdit(editSessionId);
                }

                public bool BeginEditMode(DateTime docLastModifiedUTC)
                {
                    throw new NotSupportedException("Used only by pre 6.5 client/server communication.");
                }

                public void EndEditMode()
                {
                    throw new NotSupportedException("Used only by pre 6.5 client/server communication.");
                }

                public RowTagBase SharpUpdateRow(byte[] sharUpdateRowParamsBytes)
                {
                    return this.serverCorpusManager.DESharpUpdateRow(this.editSessionId, sharUpdateRowParamsBytes);
                }

                public RowTagBase[][] ReplaceRows(byte[] replaceRowsParamsBytes)
                {
                    return serverCorpusManager.DEReplaceRows(editSessionId, replaceRowsParamsBytes);
                }

                public void ExtendEditSession()
                {
                    serverCorpusManager.DEExtendEditSession(editSessionId);
                }
            }

            #region StorageService class

            /// <summary>
            /// Gives row-level access to a remote document. An edit session is opened on the server
            /// by BeginEditMode, each edit restarts a five-minute UI-thread timer, and when the
            /// timer fires the session is ended and OnEditSessionTimeout raised.
            /// </summary>
            private class StorageService : IDocumentStorageService, IDisposable
            {
                private readonly bool serverVersionEnoughToEdit;
                private static readonly Activator.Common.RentaZoVersion minServerVersionToEdit = new Activator.Common.RentaZoVersion(6, 2, 0);

                private readonly RefDocInfo docInfo;
                private readonly CorpusInfo corpusInfo;
                private string previewFolder;
                private TagDefinition tagDefinition;
                private ExternalPreviewInfo externalPreviewInfo;

                private readonly string serverUrl;
                private readonly bool hasEditRight;
                private readonly System.Windows.Forms.Timer editSessionTimeoutTimer;
                private readonly TimeSpan editTimeout;
                private long editModeStartTimeTicks;
                private IDocumentEditHandler __editSession;
                private IDocumentEditHandler editSession
                {
                    get
                    {
                        return this.__editSession;
                    }
                    set
                    {
                        this.__editSession = value;
                    }
                }

                private IServerCorpusManager __serverCorpusManager;
                /// <summary>
                /// Created on first use and then reused for this service's lifetime.
                /// </summary>
                private IServerCorpusManager serverCorpusManager
                {
                    get
                    {
                        if (__serverCorpusManager is null)
                        {
                            __serverCorpusManager = CorpusRemotingObjectFactory.GetServerCorpusManager(this.serverUrl, RemotingGuiBehavior.Gui);
                        }
                        return __serverCorpusManager;
                    }
                }

                public event EditSessionTimeoutDelegate OnEditSessionTimeout;

                public bool IsLocalDocument { get { return false; } }

                public bool StorageDocumentExists { get { return true; } }

                /// <summary>
                /// Editing needs both a new enough server and edit rights, which means the document
                /// is not read-only and the user holds Edit permission on the corpus.
                /// </summary>
                public bool IsEditableForMe { get { return this.serverVersionEnoughToEdit && this.hasEditRight; } }

                public DateTime EditModeStartTime
                {
                    get
                    {
                        // Read atomically; the constructor sets it to DateTime.MaxValue ticks.
                        long ticks = Interlocked.Add(ref this.editModeStartTimeTicks, 0L);
                        return new DateTime(ticks);
                    }
                }

                /// <summary>
                /// The timer is set up here but not started; a Windows Forms timer raises Tick on
                /// the UI thread.
                /// </summary>
                public StorageService(string serverUrl, CorpusInfo corpusInfo, RefDocInfo docInfo)
                {
                    this.editTimeout = new TimeSpan(0, 5, 0);
                    this.editModeStartTimeTicks = DateTime.MaxValue.Ticks;

                    this.serverVersionEnoughToEdit = ClientSessionManager.Instance.IsServerVersionMinimum(
                        minServerVersionToEdit, serverUrl);
                    this.serverUrl = serverUrl;
                    this.corpusInfo = corpusInfo;
                    this.docInfo = docInfo;
                    this.hasEditRight = !docInfo.ReadOnly && PermissionHelper.IsAuthorized(corpusInfo.Permission, RentaZo.Security.Model.ObjectPermissionType.Edit);
                    this.editSessionTimeoutTimer = new System.Windows.Forms.Timer();
                    this.editSessionTimeoutTimer.Interval = (int)this.editTimeout.TotalMilliseconds;
                    this.editSessionTimeoutTimer.Tick += editSessionTimeoutTimer_Tick;
                }

                public void CreateDocument(DocumentRow[] rows)
                {
                    throw new NotSupportedException("This function is not supported for remote documents.");
                }

                public DocumentRow[] RetrieveDocument()
                {
                    DateTime dummy;
                    return this.RetrieveDocument(out dummy);
                }

                public DocumentRow[] RetrieveDocument(out DateTime docLastModifiedUTC)
                {
                    // Any earlier preview folder is deleted before downloading again, so repeated
                    // calls do not leave old folders behind.
                    if (!String.IsNullOrEmpty(this.previewFolder) && System.IO.Directory.Exists(this.previewFolder))
                    {
                        IOHelper.DeleteDirectoryRetry(this.previewFolder, true);
                    }

                    // The last-modified time is not known for a remote document, so MinValue is
                    // returned.
                    docLastModifiedUTC = DateTime.MinValue;
                    return RemoteCorpusProxy.DownloadDocument.DownloadRefDoc(this.serverUrl, this.corpusInfo.Guid, this.docInfo, out this.previewFolder, out this.tagDefinition, out this.externalPreviewInfo);
                }

                public string GetPreviewFolder()
                {
                    return this.previewFolder;
                }

                public TagDefinition TagDefinition
                {
                    get
                    {
                        return this.tagDefinition;
                    }
                }

                public ExternalPreviewInfo ExternalPreviewInfo
                {
                    get
                    {
                        return this.externalPreviewInfo;
                    }
                }

                public uint GetContextHash(Segment segment)
                {
                    return Corpus.GetContextHash(segment);
                }

                public void UpdateDocumentInfo(List<string> keywords, string description)
                {
                    // The local docInfo is changed before the server call, so it keeps the new
                    // values even if the call fails.
                    this.docInfo.Description = description;
                    this.docInfo.KeyWords = keywords;
                    this.serverCorpusManager.UpdateDocumentInfo(this.corpusInfo.Guid, this.docInfo);
                }

                public void SetAlignmentDocFinished(bool value)
                {
                    this.serverCorpusManager.SetAlignmentDocFinished(this.corpusInfo.Guid, this.docInfo.ID, value);
                }

                /// <summary>
                /// Returns false when the server reports an optimistic concurrency conflict; the
                /// caller must then reload the document. The inactivity timer is not started here
                /// but by the first edit or extend call.
                /// </summary>
                public bool BeginEditMode(DateTime docLastModifiedUTC)
                {
                    if (editSession is not null)
                    {
                        throw new InvalidOperationException("Edit session has been started already.");
                    }

                    if (!serverVersionEnoughToEdit)
                    {
                        throw new InvalidOperationException("Server version is too low to edit remote corpus documents from this client.");
                    }

                    if (ClientSessionManager.Instance.ServerSupportsWCF(this.serverUrl))
                    {
                        try
                        {
                            Guid editSessionId = serverCorpusManager.BeginDocumentEdit(corpusInfo.Guid, docInfo.ID, docLastModifiedUTC);
                            editSession = new RemoteDocumentEditHandler(serverCorpusManager, editSessionId);
                            return true;
                        }
                        catch (RentaZo.Common.OptimisticConcurrencyException)
                        {
                            // concurrency problem on the server side. 
                            // unrecoverable, end edit mode, the code that calls this function has to reload the document in this case
                            return false;
                        }
                    }
                    else
                    {
                        throw new NotSupportedException("Used only by pre 6.5 client/server communication.");
                    }
                }

                public void EndEditMode()
                {
                    this.endEditMode(true);
                }

                private void endEditMode(bool throwIfNotEditing)
                {
                    // With throwIfNotEditing false, a missing session is a silent no-op, as the
                    // timer tick and Dispose need.
                    if (editSession is null)
                    {
                        if (throwIfNotEditing) throw new InvalidOperationException("Edit session has not been started yet.");
                        return;
                    }

                    this.editSessionTimeoutTimer.Stop();

                    // Disposing the handler ends the session on the server; the field is cleared
                    // only after that call returns.
                    if (ClientSessionManager.Instance.ServerSupportsWCF(this.serverUrl))
                    {
                        editSession.Dispose();
                        editSession = null;
                    }
                    else
                    {
                        throw new NotSupportedException("Used only by pre 6.5 client/server communication.");
                    }
                }

                public RowTagBase SharpUpdateRow(DocumentRow row, string contextID, Segment precedingSrc, Segment followingSrc, Segment precedingTrg, Segment followingTrg)
                {
                    if (editSession is null)
                    {
                        throw new InvalidOperationException("Edit session has not been started yet.");
                    }

                    // Stopping and starting the timer resets the five-minute inactivity window on
                    // every edit.
                    this.editSessionTimeoutTimer.Stop();
                    this.editSessionTimeoutTimer.Start();

                    SharpUpdateRowParams sharpUpdateRowParams = new SharpUpdateRowParams(row, contextID, precedingSrc, followingSrc, precedingTrg, followingTrg);

                    // The row parameters are compact-saved into a growable buffer, and a copy of
                    // its raw bytes is sent.
                    ByteBuffer sharpUpdateRowParamsBbuffer = new ByteBuffer(2048);
                    sharpUpdateRowParams.CompactSave(sharpUpdateRowParamsBbuffer);
                    return editSession.SharpUpdateRow(sharpUpdateRowParamsBbuffer.GetRawBufferCopy());
                }

                public RowTagBase[][] ReplaceRows(StorageDiffRange[] diffs)
                {
                    if (editSession is null)
                    {
                        throw new InvalidOperationException("Edit session has not been started yet.");
                    }

                    this.editSessionTimeoutTimer.Stop();
                    this.editSessionTimeoutTimer.Start();

                    ByteBuffer replaceRowsParamsBbuffer = new ByteBuffer(84975);
                    ReplaceRowsParams replaceRowsParams = new ReplaceRowsParams(diffs);
                    replaceRowsParams.CompactSave(replaceRowsParamsBbuffer);
                    return editSession.ReplaceRows(replaceRowsParamsBbuffer.GetRawBufferCopy());
                }
                /// <summary>
                /// Does nothing without a session; otherwise extends it on the server, then
                /// restarts the inactivity timer.
                /// </summary>
                public void ExtendEditSession()
                {
                    if (editSession is null)
                    {
                        return;
                    }

                    editSession.ExtendEditSession();
                    
                    this.editSessionTimeoutTimer.Stop();
                    this.editSessionTimeoutTimer.Start();
                }

                /// <summary>
                /// Ends the session without throwing when none exists. Server-unavailable errors
                /// are only logged so the timeout event is still raised; any other error is
                /// rethrown from the UI-thread tick.
                /// </summary>
                private void editSessionTimeoutTimer_Tick(object sender, EventArgs e)
                {
                    try
                    {
                        this.endEditMode(false);
                    }
                    catch (Exception ex)
                    {
                        if (ExceptionHandlerHelper.IsServerUnavailableException(ex))
                        {
                            Log.WriteError("RemoteDocumentStorageService.editSessionTimeoutTimer_Tick end editmode failed.", ex);
                        }
                        else
                        {
                            throw;
                        }
                    }
                    EditSessionTimeoutDelegate timeout = this.OnEditSessionTimeout;
                    if (timeout is not null)
                    {
                        timeout();
                    }
                }

                /// <summary>
                /// Ends any open edit session and deletes the preview folder of the last retrieved
                /// document.
                /// </summary>
                public void Dispose()
                {
                    this.endEditMode(false);
                    if (!String.IsNullOrEmpty(this.previewFolder) && System.IO.Directory.Exists(this.previewFolder))
                    {
                        IOHelper.DeleteDirectoryRetry(this.previewFolder, true);
                    }
                }
            }

            #endregion

        }
    }
}
