/*
 * Keeps track of the corpora attached to the current project and sends lookups to one local
 * handler plus one remote handler per server URL. SetProjectParams and the add and remove methods
 * change the corpus collection and then call refreshHandlerTable. That method groups the corpora
 * by server URL, waits for running async work, and creates, keeps or stops handlers so each one
 * holds its group's corpus list. Lookup, batch and concordance calls query the local handler first
 * and then the remote handlers, merging their results. Events from the async handlers are passed
 * on as HitReady, LookupStarted, LookupEnded and LookupError. A single lazily created instance is
 * exposed, and tests can replace it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Project;
using RentaZo.Common.Security;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Security;
using RentaZo.Security.Client;
using static RentaZo.Security.CorpusPCR;
using RentaZo.TranslationEnvironment;
using RentaZo.Common.Application;
using RentaZo.ReferenceDocuments.Common.Mediation.Documents;
using System.Linq;
using RentaZo.ReferenceDocuments;
using System.Threading.Tasks;
using RentaZo.Common.Async;
using RentaZo.Controls.Application.GlobalSettings;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common.Activation;
using Segment = RentaZo.CoreStructures.Segment;
using AppPreferences = RentaZo.Controls.Application.GlobalSettings.AppPreferences;

namespace RentaZo.ReferenceDocuments.CorpusManager {

   public class ProjectCorpusManager : IProjectCorpusManager, IDisposable {
      /// <summary>
      /// ExecutionAndPublication makes the private constructor run at most once, even when several
      /// threads ask for the instance at the same time.
      /// </summary>
      private static readonly LazyEx<ProjectCorpusManager> _lazyInstance = new LazyEx<ProjectCorpusManager>(() => new ProjectCorpusManager(), LazyThreadSafetyMode.ExecutionAndPublication);
      /// <summary>
      /// A test instance set through SetInstanceForTesting takes precedence; the lazy singleton is
      /// created only when no test instance is set.
      /// </summary>
      public static IProjectCorpusManager Instance => _testInstance ?? _lazyInstance.Value;

      private static IProjectCorpusManager _testInstance = null;

      internal static void SetInstanceForTesting(IProjectCorpusManager instance) => _testInstance = instance;
      /// <summary>
      /// Works on the lazy wrapper directly, so it ignores any test instance.
      /// </summary>
      public static Task EnsureCreatedAsync() => _lazyInstance.EnsureCreatedSafeAsync();

      /// <summary>
      /// Holds the current project's corpora. SetProjectParams replaces it as a whole; the add and
      /// remove methods change it in place.
      /// </summary>
      private CorpusCollection projectCorpusInfoList = new CorpusCollection();
      /// <summary>
      /// Holds one handler per distinct non-empty server URL in the project. updateRemoteHandlers
      /// replaces the collection after each refresh.
      /// </summary>
      private RemoteHandlerCollection remoteHandlers = new RemoteHandlerCollection();
      /// <summary>
      /// Null whenever the project has no corpus under the empty URL key; see updateLocalHandler.
      /// </summary>
      private LocalHandler localHandler = null;


      // to ease up dictionary handling only the server NAME is used as a key not the username/password.
      Dictionary<string, List<CorpusInfo>> ProjectCorpusByURLTable = null;
      /// <summary>
      /// The add and remove methods compare their projectID against this and do nothing on a
      /// mismatch. ProjectDisconnected sets it to Guid.Empty.
      /// </summary>
      Guid currentProjectID;
      CorpusSettingsManager corpusSettingsManager;
      IUserNameProvider userNameProvider = null;
      /// <summary>
      /// Copied into the caller's lookup settings at the start of every single, async and batch
      /// lookup.
      /// </summary>
      bool strictSubLangMatchingLiveDocs = false;
      /// <summary>
      /// Set by BeginBatchLookupBest and cleared by EndBatchLookupBest. BatchLookupBest uses it to
      /// work out how many corpus rows to expect.
      /// </summary>
      CorpusFilter[] corpusFilterInActiveBatchLookup = null;

      private ProjectCorpusManager() {
         // Makes sure the corpus folder exists before any corpus is loaded; CreateDirectory also
         // creates any missing parent folders.
         if (!System.IO.Directory.Exists(AppPreferences.Instance.CorpusPath)) {
            System.IO.Directory.CreateDirectory(AppPreferences.Instance.CorpusPath);
         }
      }


      ~ProjectCorpusManager() {
         // The finalizer passes false, so the handlers and indexing are only stopped by an
         // explicit Dispose and never from the finalizer thread.
         Dispose(false);
      }

      public void Dispose() {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      private bool disposed = false;
      /// <summary>
      /// Only the first call with disposing true does work. A later call, or a finalizer call,
      /// finds disposed already set and returns.
      /// </summary>
      private void Dispose(bool disposing) {
         if (!disposed) {
            if (disposing) {
               stopHandlers();
               CorpusFunctions.StopIndexing();
            }
         }
         disposed = true;
      }

      public CorpusSettingsManager CorpusSettingsManager => corpusSettingsManager;

      public void SetProjectParams(
         Guid projectID, CorpusCollection projectInfos, CorpusSettingsManager corpusSettingsManager, 
         IUserNameProvider projectUserNameProvider, bool strictSubLangMatchingLiveDocs) {

         // Both set differences are taken before projectCorpusInfoList is replaced, because the
         // old list is lost afterwards. Example: old {A,B} and new {B,C} give oldGuids {A} and
         // newGuids {C}, so B is neither unloaded nor reloaded.
         var oldGuids = projectCorpusInfoList.GetGuids().Except(projectInfos.GetGuids()).ToArray();
         var newGuids = projectInfos.GetGuids().Except(projectCorpusInfoList.GetGuids()).ToArray();

         userNameProvider = projectUserNameProvider;
         currentProjectID = projectID;
         projectCorpusInfoList = projectInfos;
         this.corpusSettingsManager = corpusSettingsManager;
         this.strictSubLangMatchingLiveDocs = strictSubLangMatchingLiveDocs;

         // Every corpus that is no longer in the project gets an unload attempt, whether it is
         // local or remote.
         foreach (var g in oldGuids) {
            CorpusFunctions.TryToUnloadCorpus(g);
         }

         foreach (var g in newGuids) {
            // Only local corpora are loaded here; remote corpora are served through their server's
            // handler.
            if (projectCorpusInfoList[g].IsLocal()) {
               CorpusFunctions.LoadCorpus(g, "SetProjectParams");
            }
         }
         // Runs after the new list is in place, so the handlers are rebuilt from the new project's
         // corpora.
         refreshHandlerTable();
      }

      public void ProjectDisconnected() {
         // Treats a disconnect as switching to an empty project. Every previous corpus is
         // unloaded, the table becomes empty, so all handlers are torn down, and the settings
         // manager and user name provider become null.
         SetProjectParams(Guid.Empty, new CorpusCollection(), null, null, false);
      }


      public event EventHandler ProjectInfoListChanged;


      // Used in TM window and Concordance:
      public bool AddCorpusToProject(Guid projectID, CorpusInfo ci) {
         // It's from the Concordance window where the user can browse through
         // all the available Corpora, but only the current project's corpora
         // are used (effectively in the background!)
         if (currentProjectID != projectID) {
            return false;
         }

         // Gets fresh info from CorpusFunctions before adding it. If the corpus is already in the
         // project, the project's entry is updated as well.
         ci = GetUptoDateCorpusInfo(ci, false);

         projectCorpusInfoList.CorpusList.Add(ci);
         if (!ci.IsLocal()) {
            try {
               // Only remote corpora need their permission refreshed from the server. A server
               // communication error is swallowed, so the corpus is still added. Any other
               // exception propagates before the handlers are refreshed and before the event is
               // raised.
               ClientPermissionHelper.UpdatePermissionOfPermissionSource(ci, ci.ServerURL, PCREnum.Corpus);
            } catch (Exception exc) {
               if (!RentaZo.Common.Application.ExceptionHandlerHelper.IsServerCommunicationError(exc, true, false)) {
                  throw;
               }
            }
         }

         // A local corpus is loaded only after the permission step, so it is not loaded when that
         // step throws.
         if (ci.IsLocal()) {
            CorpusFunctions.LoadCorpus(ci.Guid, "AddCorpusToProject");
         }

         // The handlers are refreshed before subscribers are notified, so listeners see handlers
         // that already match the new list.
         refreshHandlerTable();

         ProjectInfoListChanged?.Invoke(this, null);

         return true;
      }

      public bool AddCorpusesToProject(Guid projectID, List<CorpusInfo> corpuses) {
         // It's from the Concordance window where the user can browse through
         // all the available Corpora, but only the current project's corpora
         // are used (effectively in the background!)
         if (currentProjectID != projectID) {
            return false;
         }

         // The whole batch is refreshed in one call before it is appended to the project list.
         corpuses = GetUptoDateCorpusInfos(corpuses, false);

         projectCorpusInfoList.CorpusList.AddRange(corpuses);


         var localCorpusInfos = corpuses.Where(ci => ci.IsLocal()).ToList();
         // Any corpus that is not local is treated as remote.
         var remoteCorpusInfos = corpuses.Except(localCorpusInfos).ToList();

         // Grouping by ServerURL means one permission request per server. The callback writes each
         // returned permission into the project's entry for that guid. Communication errors skip
         // only that server.
         foreach (var group in remoteCorpusInfos.GroupBy(ci => ci.ServerURL)) {
            var sUrl = group.Key;
            try {
               ClientPermissionHelper.UpdatePermissionsOfPermissionSources(group, sUrl, delegate (Guid guid, int permission) {
                  projectCorpusInfoList[guid].Permission = permission;
               }, PCREnum.Corpus);
            } catch (Exception exc) {
               if (!RentaZo.Common.Application.ExceptionHandlerHelper.IsServerCommunicationError(exc, true, false)) {
                  throw;
               }
            }
         }

         foreach (var ci in localCorpusInfos) {
            CorpusFunctions.LoadCorpus(ci.Guid, "AddCorpusToProject");
         }

         refreshHandlerTable();

         ProjectInfoListChanged?.Invoke(this, null);
         return true;
      }

      public bool RemoveCorpusFromProject(Guid projectID, CorpusInfo ci) {
         // It's from the Concordance window where the user can browse through
         // all the available Corpora, but only the current project's corpora
         // are used (effectively in the background!)
         if (currentProjectID != projectID) {
            return false;
         }

         // Contains returns a negative value when the corpus is absent; in that case the method
         // returns false and raises no event.
         if (projectCorpusInfoList.Contains(ci) < 0) {
            return false;
         }

         projectCorpusInfoList.Remove(ci);
         refreshHandlerTable();

         ProjectInfoListChanged?.Invoke(this, null);

         // The settings manager is told about the removal after the handlers and the listeners
         // have been updated.
         corpusSettingsManager.OnCorpusRemovedFromProject(ci.Guid);

         return true;
      }

      /// <summary>
      /// Corpora that are not in the project are skipped. The refresh, the event and the settings
      /// notification still run even when nothing was removed, and then an empty guid array is
      /// passed.
      /// </summary>
      public void RemoveCorpusesFromProject(Guid projectID, List<CorpusInfo> corpusInfos) {
         if (currentProjectID != projectID) {
            return;
         }

         var removedCorpusInfos = new List<CorpusInfo>();

         foreach (CorpusInfo ci in corpusInfos) {
            if (projectCorpusInfoList.Contains(ci) >= 0) {
               projectCorpusInfoList.Remove(ci);
               removedCorpusInfos.Add(ci);
            }
         }

         refreshHandlerTable();

         ProjectInfoListChanged?.Invoke(this, null);

         corpusSettingsManager.OnCorpusesRemovedFromProject(removedCorpusInfos.Select(ci => ci.Guid).ToArray());
      }

      public CorpusCollection ProjectCorpusList => projectCorpusInfoList;

      public bool IsPartOfCurrentProject(CorpusInfo ci) {
         return (projectCorpusInfoList.Contains(ci) >= 0);
      }


      private void refreshHandlerTable() {
         // The table is rebuilt from scratch each time. A null ServerURL is stored under the empty
         // key, which updateLocalHandler treats as the local group.
         ProjectCorpusByURLTable = new Dictionary<string, List<CorpusInfo>>();
         foreach (CorpusInfo ci in projectCorpusInfoList.CorpusList) {
            string serverURL = ci.ServerURL ?? "";
            if (!ProjectCorpusByURLTable.ContainsKey(serverURL)) {
               ProjectCorpusByURLTable.Add(serverURL, new List<CorpusInfo>());
            }

            List<CorpusInfo> infoList = ProjectCorpusByURLTable[serverURL];
            infoList.Add(ci);
         }

         // Waits for running async lookups to finish, pumping Windows messages, so no handler is
         // stopped or given a new corpus list in the middle of a lookup.
         WaitForAsyncProcessingToEnd(true);

         updateLocalHandler();
         updateRemoteHandlers();
      }

      
      public void UpdateProjectRemotePermissions(bool dontThrow) {
         // With dontThrow false, the first failing server stops the loop and later handlers keep
         // their old permissions. With dontThrow true, every failure is ignored and the loop
         // continues.
         foreach (RemoteHandler rh in remoteHandlers) {
            try {
               ClientPermissionHelper.UpdatePermissionsOfPermissionSources(rh.CorpusInfoList, rh.Url, delegate (Guid guid, int permission) {
                  projectCorpusInfoList[guid].Permission = permission;
               }, PCREnum.Corpus);
            } catch {
               if (!dontThrow) {
                  throw;
               }
            }
         }
      }


      /// <summary>
      /// Refreshes remote permissions first, which throws on failure, and then returns the remote
      /// corpora whose permission does not cover requiredPermission. Local corpora are never
      /// returned.
      /// </summary>
      public List<CorpusInfo> CheckPermissionsProject(Permissions requiredPermission) {
         UpdateProjectRemotePermissions(false);
         var result = new List<CorpusInfo>();
         foreach (CorpusInfo ci in projectCorpusInfoList.CorpusList) {
            if (!ci.IsLocal() && !PermissionHelper.IsAuthorized(ci.Permission, (int)requiredPermission)) {
               result.Add(ci);
            }
         }
         return result;
      }

      public List<CorpusInfo> CheckPermissions(string serverUrl, IList<Guid> corpusGuids, Permissions requiredPermission) {
         // The authorization manager is resolved for this server URL through the DI container, and
         // its remoting GUI behaviour is set to blocking.
         var factory = RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider.GetService<IRemotingObjectFactory>();
         var authManager = factory.GetAuthorizationManager(serverUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.Blocking);
         // The cast selects the LINQ ToArray extension for the IList argument.
         var guidArr = ((IEnumerable<Guid>)corpusGuids).ToArray();
         var cis = CorpusFunctions.GetCorpusInfos(serverUrl, corpusGuids);

         var permissions = authManager.ListPermissionOfObjects(guidArr, PCREnum.Corpus);

         var result = new List<CorpusInfo>();
         // Permissions are read by position, so entry i belongs to guidArr[i]. A GUID that the
         // server's corpus infos do not include is skipped.
         for (int i = 0; i < permissions.Length; ++i) {
            if (!PermissionHelper.IsAuthorized(permissions[i], (int)requiredPermission)) {
               var found = cis.Find(ci => ci.Guid == guidArr[i]);
               if (found != null)
                  result.Add(found);
            }
         }
         return result;
      }

      /// <summary>
      /// Returns the corpora that can serve the given language pair. Invalid infos are skipped
      /// without notice. Corpora that throw ResourceNotFoundException are left out and their names
      /// are added to missingCorpora. The rest are kept only if they have an index for the pair, or
      /// a monolingual one when PerformMonoLingLookup is set.
      /// </summary>
      public static List<CorpusInfo> FilterCorpusInfosForLookup(IEnumerable<CorpusInfo> corpusInfoList, CorpusLookupSettings settings,
         out List<string> missingCorpora) {
         var result = new List<CorpusInfo>();
         missingCorpora = new List<string>();
         foreach (CorpusInfo ci in corpusInfoList) {
            if (!ci.IsValid) { continue; }
            try {
               var corpus = CorpusFunctions.GetCorpus(ci);
               if (corpus.HasIndexForLangPair(settings.SrcLangCode, settings.TrgLangCode, settings.PerformMonoLingLookup)) {
                  result.Add(ci);
               }
            } catch (ResourceNotFoundException) {
               missingCorpora.Add(ci.Name);
            }
         }
         return result;
      }

      public IUserNameProvider GetUserNameProvider() {
         // Falls back to the Windows login name when no project provider is set, for example after
         // ProjectDisconnected.
         return userNameProvider ?? new SimpleUserNameProvider(SystemInformation.UserName);
      }

      public CorpusInfo GetUptoDateCorpusInfo(CorpusInfo ci, bool noLoginError) {
         ci = CorpusFunctions.GetUptoDateCorpusInfo(ci, noLoginError);

         // The refreshed info replaces the project's copy only if the corpus is already in the
         // project; otherwise it is returned without being added.
         if (ProjectCorpusList.Contains(ci) > -1) {
            ProjectCorpusList.AddOrModifyCorpus(ci);
         }
         return ci;
      }


      public List<CorpusInfo> GetUptoDateCorpusInfos(List<CorpusInfo> corpuses, bool noLoginError) {
         corpuses = CorpusFunctions.GetUptoDateCorpusInfos(corpuses, noLoginError);

         foreach (CorpusInfo ci in corpuses) {
            if (ProjectCorpusList.Contains(ci) > -1) {
               ProjectCorpusList.AddOrModifyCorpus(ci);
            }
         }

         return corpuses;
      }

      public CorpusSegmentLookupResult Lookup(Segment segment, Segment precedingSegment, Segment followingSegment, string contextID, CorpusLookupSettings settings,
         CorpusFilter[] corpusFilter = null) {
         // This changes the caller's settings object, so the project's sub-language rule also
         // applies to any later use of that object.
         settings.StrictSubLangMatching = strictSubLangMatchingLiveDocs;
         List<CorpusHit> corpusHits = new List<CorpusHit>();
         List<LSCHit> lscHits = new List<LSCHit>();

         CorpusSegmentLookupResult temp;
         // The local hits come first and then each remote handler's hits. Null results are
         // skipped, so the result always has arrays, which are empty when no handler returns
         // anything.
         if (localHandler != null) {
            temp = localHandler.Lookup(segment, precedingSegment, followingSegment, contextID, settings, corpusFilter);

            if (temp != null) {
               corpusHits.AddRange(temp.CorpusHits);
               lscHits.AddRange(temp.LSCHits);
            }
         }

         // Remote handlers are queried only when the corpora server auth code equals the networked
         // edition; otherwise only local corpora are searched.
         if (ActivationHandler.GetAuthCode(ProductId.CorporaServer) == (int)ClickOnceEdition.Networked) {
            foreach (RemoteHandler rh in remoteHandlers) {
               temp = rh.Lookup(segment, precedingSegment, followingSegment, contextID, settings, corpusFilter);

               if (temp != null) {
                  corpusHits.AddRange(temp.CorpusHits);
                  lscHits.AddRange(temp.LSCHits);
               }
            }
         }

         temp = new CorpusSegmentLookupResult();
         temp.CorpusHits = corpusHits.ToArray();
         temp.LSCHits = lscHits.ToArray();

         return temp;
      }

      public bool AsyncLookup(Segment segment, Segment precedingSegment, Segment followingSegment, string contextID, int lookupSessionId,
         CorpusLookupSettings settings) {
         // cancel any running lookup
         CancelOperation(false);
         settings.StrictSubLangMatching = strictSubLangMatchingLiveDocs;

         // Returns false only when there is no local handler and no remote handler. Otherwise it
         // starts the lookups and returns true, and the results arrive later through HitReady.
         if (localHandler == null) {
            if (remoteHandlers == null || remoteHandlers.Count == 0) {
               return false;
            }
         }

         if (localHandler != null) {
            localHandler.AsyncLookup(segment, precedingSegment, followingSegment, contextID, lookupSessionId, settings);
         }

         if (ActivationHandler.GetAuthCode(ProductId.CorporaServer) == (int)ClickOnceEdition.Networked) {
            foreach (RemoteHandler rh in remoteHandlers) {
               rh.AsyncLookup(segment, precedingSegment, followingSegment, contextID, lookupSessionId, settings);
            }
         }

         return true;
      }

      /// <summary>
      /// Unlike the other query paths, this overload asks remote handlers without the
      /// networked-edition check and lets any handler exception reach the caller.
      /// </summary>
      public List<ConcordanceResult> Concordance(string[] texts, string sourceLang, string targetLang, ConcordanceSettings settings) {
         if (string.IsNullOrEmpty(sourceLang) || string.IsNullOrEmpty(targetLang)) {
            throw new ArgumentNullException("Source and target languages must be specified.");
         }

         List<ConcordanceResult> results = new List<ConcordanceResult>();

         if (localHandler != null) {
            List<ConcordanceResult> rr = localHandler.Concordance(texts, settings, sourceLang, targetLang);
            if (rr != null) {
               results.AddRange(rr);
            }
         }

         foreach (RemoteHandler rh in remoteHandlers) {
            List<ConcordanceResult> rr = rh.Concordance(texts, settings, sourceLang, targetLang);
            if (rr != null) {
               results.AddRange(rr);
            }
         }

         return results;
      }

      /// <summary>
      /// Starts a batch session on every active handler. The filter is stored last, and
      /// BatchLookupBest later uses it to count the expected corpus rows.
      /// </summary>
      public void BeginBatchLookupBest(CorpusLookupSettings options, CorpusFilter[] corpusFilter = null) {
         if (string.IsNullOrEmpty(options.SrcLangCode) || string.IsNullOrEmpty(options.TrgLangCode)) {
            throw new ArgumentNullException("The languages must be specified.");
         }

         options.StrictSubLangMatching = strictSubLangMatchingLiveDocs;

         if (localHandler != null) {
            localHandler.BeginBatchLookupBest(options, corpusFilter);
         }

         if (ActivationHandler.GetAuthCode(ProductId.CorporaServer) == (int)ClickOnceEdition.Networked) {
            foreach (RemoteHandler rh in remoteHandlers) {
               rh.BeginBatchLookupBest(options, corpusFilter);
            }
         }

         corpusFilterInActiveBatchLookup = corpusFilter;
      }

      public void EndBatchLookupBest() {
         // The filter is cleared before the handlers end their sessions.
         corpusFilterInActiveBatchLookup = null;

         if (localHandler != null) {
            localHandler.EndBatchLookupBest();
         }

         if (ActivationHandler.GetAuthCode(ProductId.CorporaServer) == (int)ClickOnceEdition.Networked) {
            foreach (RemoteHandler rh in remoteHandlers) {
               rh.EndBatchLookupBest();
            }
         }
      }


      /// <summary>
      /// Counts the rows a batch lookup should produce. A filter, when given, keeps a corpus only
      /// if some entry matches its guid and the target language. A local corpus counts if it has an
      /// index for the pair, and a missing one is skipped. A remote corpus counts only if its
      /// handler's batch session is valid and it has an index.
      /// </summary>
      private int countProjectCorporaInInfoCollForLang(string sourceLangCode, string targetLangCode,
         CorpusFilter[] corpusFilter) {
         int index = 0;
         foreach (CorpusInfo ci in projectCorpusInfoList.CorpusList) {
            if (corpusFilter != null && !corpusFilter.Any(c => c.MatchesFilter(ci.Guid, targetLangCode))) {
               continue;
            }
            if (ci.IsLocal()) {
               try {
                  CorpusProxy corpus = CorpusFunctions.GetCorpus(ci);
                  if (corpus.HasIndexForLangPair(sourceLangCode, targetLangCode, false)) {
                     ++index;
                  }
               } catch (ResourceNotFoundException) {
               }
            } else {
               // SingleOrDefault expects at most one handler to list the corpus; with one handler
               // per URL, a guid appears under a single server.
               RemoteHandler handler = remoteHandlers.SingleOrDefault(h => h.CorpusInfoList.Any(c => c.Guid.Equals(ci.Guid)));
               if (handler != null && handler.CurrentBatchSessionValid 
                     && CorpusFunctions.GetCorpus(ci).HasIndexForLangPair(sourceLangCode, targetLangCode, false)) {
                  ++index;
               }
            }
         }
         return index;
      }

      /// <summary>
      /// Returns a corpora-by-segments grid whose cells are hit arrays. The handlers' blocks are
      /// stacked row by row: the local block first, then each remote handler with a valid session.
      /// Example: with 3 segments, a local result holding 6 cells gives 2 rows (0–1) and a remote
      /// result holding 3 cells gives row 2.
      /// </summary>
      public CorpusHit[,][] BatchLookupBest(Segment[] segments, Segment[] precedingSegments, Segment[] followingSegments,
         string[] contextIDs, CorpusLookupSettings options) {
         if (options.SrcLangCode == null || options.TrgLangCode == null) {
            throw new ArgumentNullException("The language pair of the query must be specified.");
         }

         int numberOfCorpora = countProjectCorporaInInfoCollForLang(options.SrcLangCode, options.TrgLangCode,
         corpusFilterInActiveBatchLookup);
         CorpusHit[,][] allHits = new CorpusHit[numberOfCorpora, segments.Length][];
         // With no matching corpora, the result is an empty grid with 0 rows and one column per
         // segment.
         if (numberOfCorpora == 0) {
            return allHits;
         }

         CorpusHit[,][] hits;
         int indexOfAllCorpora = 0;
         if (segments.Length == 0) {
            return allHits;
         }


         if (localHandler != null) {
            hits = localHandler.BatchLookupBest(segments, precedingSegments, followingSegments, contextIDs, options);

            // Length of a two-dimensional array counts every cell, so dividing by the segment
            // count gives the number of corpus rows this handler returned.
            int corpusCountOfHandler = segments.Length == 0 ? 0 : hits.Length / segments.Length;
            allHits = this.GetAllBestHits(segments, options, hits, allHits, indexOfAllCorpora,
               corpusCountOfHandler);
            indexOfAllCorpora += corpusCountOfHandler;
         }

         if (ActivationHandler.GetAuthCode(ProductId.CorporaServer) == (int)ClickOnceEdition.Networked) {
            foreach (RemoteHandler rh in remoteHandlers) {
               // session might be invalid if the login to remote corpus is failed.
               if (rh.CurrentBatchSessionValid) {
                  hits = rh.BatchLookupBest(segments, precedingSegments, followingSegments, contextIDs, options);
                  int corpusCountOfHandler = segments.Length == 0 ? 0 : hits.Length / segments.Length;
                  allHits = this.GetAllBestHits(segments, options, hits, allHits, indexOfAllCorpora,
                     corpusCountOfHandler);

                  indexOfAllCorpora += corpusCountOfHandler;
               }
            }
         }

         // The corpora are counted again after the lookups. If the rows actually filled differ
         // from that count, an exception is thrown instead of returning a misaligned grid.
         if (indexOfAllCorpora !=
            countProjectCorporaInInfoCollForLang(options.SrcLangCode, options.TrgLangCode, corpusFilterInActiveBatchLookup)) {
            throw new ApplicationException("BatchLookupBest array dimension miscmatch.");
         }

         return allHits;
      }

      /// <summary>
      /// Copies one handler's block into allHits starting at row indexOfAllCorpora and returns the
      /// same array instance it was given.
      /// </summary>
      private CorpusHit[,][] GetAllBestHits(Segment[] segments, CorpusLookupSettings options, CorpusHit[,][] hits,
         CorpusHit[,][] allHits, int indexOfAllCorpora, int corpusCountOfHandler) {
         for (int i = 0; i < corpusCountOfHandler; i++) {
            for (int j = 0; j < segments.Length; j++) {
               allHits[indexOfAllCorpora + i, j] = hits[i, j];
            }
         }

         return allHits;
      }



      public event CorpusHitDelegate HitReady;
      public event EventHandler LookupStarted;
      public event CorpusLookupEndedDelegate LookupEnded;
      public event AsyncLookupHandlerBase.ProcessingErrorDelegate LookupError;

      /// <summary>
      /// Set by onLookupStarted and cleared by onLookupEnded, which run from the handlers'
      /// processing events.
      /// </summary>
      bool isAsyncLookupInProgress = false;
      public bool IsAsyncLookupInProgress { get { return isAsyncLookupInProgress; } }

      public void WaitForAsyncProcessingToEnd(bool processWindowsMessages) {
         try {
            // The wait cursor is restored in finally, so it is reset even when a wait throws.
            Cursor.Current = Cursors.WaitCursor;

            if (localHandler != null) {
               localHandler.WaitForProcessingEnd(processWindowsMessages);
            }

            // The remote handlers are waited on only in the networked edition and only if the
            // collection exists.
            if (ActivationHandler.GetAuthCode(ProductId.CorporaServer) == (int)ClickOnceEdition.Networked
               && remoteHandlers != null) {
               foreach (RemoteHandler rh in remoteHandlers) {
                  rh.WaitForProcessingEnd(processWindowsMessages);
               }
            }
         } finally {
            Cursor.Current = Cursors.Default;
         }
      }


      public bool HasActiveCorpus {
         get {
            // True when any handler exists. It does not look at the edition, so remote handlers
            // count even when lookups would skip them.
            return localHandler != null || (remoteHandlers != null && remoteHandlers.Count > 0);
         }
      }



      public void CancelOperation(bool longOperation) {
         if (localHandler != null) {
            localHandler.Cancel(longOperation);
         }

         if (ActivationHandler.GetAuthCode(ProductId.CorporaServer) == (int)ClickOnceEdition.Networked) {
            foreach (RemoteHandler rh in remoteHandlers) {
               rh.Cancel(longOperation);
            }
         }
      }


      /// <summary>
      /// Returns the right CorpusHandler for use with a given Corpus.
      /// </summary>
      /// <param name="info">The CorpusInfo object representing the Corpus in question</param>
      private CorpusHandler getHandler(CorpusInfo info, string actionName) {
         if (info == null) {
            throw new ArgumentNullException("info", actionName);
         }

         // A local corpus maps to the single local handler; a remote corpus maps to the handler
         // registered for its ServerURL. If either is missing, an exception is thrown that
         // includes actionName.
         if (info.IsLocal()) { // Corpus is local                
            if (localHandler == null) {
               throw new ApplicationException(actionName + " is called for a local Corpus and localHandler is null.");
            }
            return localHandler;
         } else {
            RemoteHandler rh = remoteHandlers.FindByUrl(info.ServerURL);
            if (rh == null) {
               throw new ApplicationException(actionName + ": Handler for remote server not found.");
            }
            return rh;
         }

      }


      /// <summary>
      /// This method can be used to signal the Lookup process has started.
      /// </summary>
      private void onLookupStarted() {
         // The flag is set before subscribers run, so IsAsyncLookupInProgress is already true
         // inside a LookupStarted handler.
         this.isAsyncLookupInProgress = true;
         EventHandler temp = LookupStarted;
         if (temp != null) {
            temp(this, null);
         }
      }

      /// <summary>
      /// This method can be used to signal the Lookup process has ended.
      /// </summary>
      private void onLookupEnded(int lookupSessionId) {
         this.isAsyncLookupInProgress = false;
         if (this.LookupEnded != null)
            LookupEnded(lookupSessionId);
      }

      private void onLookupError(Exception e) {
         AsyncLookupHandlerBase.ProcessingErrorDelegate temp = LookupError;
         if (temp != null) {
            temp(e);
         }
      }

      /// <summary>
      /// This method can be used to signal that there's a new hit ready.
      /// </summary>
      /// <param name="text">The original text that produced this hit.</param>
      /// <param name="hits">An array of hits which belong to the given text.</param>
      private void onHitReady(Segment text, CorpusHit[] hits, LSCHit[] lscHits, int lookupSessionId) {
         // Copying the delegate first means a subscriber leaving between the null check and the
         // call cannot cause a null invocation.
         CorpusHitDelegate temp = HitReady;
         if (temp != null) {
            temp(text, hits, lscHits, lookupSessionId);
         }
      }

      /// <summary>
      /// Creates and starts the local handler when local corpora appear, and stops it, unsubscribes
      /// and disposes it when they are gone. Otherwise the existing handler is kept.
      /// </summary>
      private void updateLocalHandler() {
         int localCorpusCount = 0;
         if (ProjectCorpusByURLTable.ContainsKey("")) {
            localCorpusCount = ProjectCorpusByURLTable[""].Count;
         }

         if (localHandler == null && localCorpusCount != 0) {
            localHandler = new LocalHandler();
            localHandler.ResultReady += asyncLookupHandler_ResultReady;
            localHandler.ProcessingStarted += asyncLookupHandler_ProcessingStarted;
            localHandler.ProcessingEnded += asyncLookupHandler_ProcessingEnded;
            localHandler.ProcessingError += asyncLookupHandler_LookupError;

            localHandler.Start();
         } else if (localHandler != null && localCorpusCount == 0) {
            localHandler.Stop();

            localHandler.ResultReady -= asyncLookupHandler_ResultReady;
            localHandler.ProcessingStarted -= asyncLookupHandler_ProcessingStarted;
            localHandler.ProcessingEnded -= asyncLookupHandler_ProcessingEnded;
            localHandler.ProcessingError -= asyncLookupHandler_LookupError;
            localHandler.Dispose();

            localHandler = null;
         }

         if (localHandler != null) {
            // Reaching this line with a handler means the local count was non-zero, so the empty
            // key is present in the table.
            localHandler.SetCorpusList(ProjectCorpusByURLTable[""]);
         }
      }

      // URL and User for each remote handler.
      private void updateRemoteHandlers() {
         // the keys are the URLs
         // copy the RH before change.
         RemoteHandlerCollection oldRemoteHandlers = new RemoteHandlerCollection();
         // A handler whose URL is still a key is kept. Every other handler is unsubscribed before
         // it is stopped and disposed, so no late event reaches this manager. Example: handlers
         // for X and Y with keys "", Y and Z remove X, keep Y and later create Z.
         foreach (RemoteHandler rh in remoteHandlers) {
            if (ProjectCorpusByURLTable.ContainsKey(rh.Url)) {
               oldRemoteHandlers.Add(rh);
            } else {
               rh.ResultReady -= asyncLookupHandler_ResultReady;
               rh.ProcessingStarted -= asyncLookupHandler_ProcessingStarted;
               rh.ProcessingEnded -= asyncLookupHandler_ProcessingEnded;
               rh.ProcessingError -= asyncLookupHandler_LookupError;

               rh.Stop();
               rh.Dispose();
            }
         }

         // add the new RHs
         foreach (string serverUrl in ProjectCorpusByURLTable.Keys) {
            // The empty key is the local group, which is handled by updateLocalHandler.
            if (serverUrl == "") { continue; }

            RemoteHandler rh = oldRemoteHandlers.FindByUrl(serverUrl);

            if (rh == null) {
               rh = new RemoteHandler(serverUrl);
               rh.ResultReady += asyncLookupHandler_ResultReady;
               rh.ProcessingStarted += asyncLookupHandler_ProcessingStarted;
               rh.ProcessingEnded += asyncLookupHandler_ProcessingEnded;
               rh.ProcessingError += asyncLookupHandler_LookupError;

               oldRemoteHandlers.Add(rh);

               rh.Start();
            }
         }

         // set actual corpus list for all RHs
         foreach (RemoteHandler rh in oldRemoteHandlers) {
            // Each handler collected here has its URL in the table: the kept ones were checked
            // above, and the new ones were created from the keys. So the indexer cannot miss.
            rh.SetCorpusList(ProjectCorpusByURLTable[rh.Url]);
         }

         remoteHandlers = oldRemoteHandlers;
      }

      /// <summary>
      /// The handlers pass the corpus hits at index 0 and the LSCHit array at index 1.
      /// </summary>
      private void asyncLookupHandler_ResultReady(Segment text, object[] result, int lookupSessionId) {
         CorpusHit[] hits = (CorpusHit[])result[0];
         LSCHit[] lscHits = (LSCHit[])result[1];
         onHitReady(text, hits, lscHits, lookupSessionId);
      }

      private void asyncLookupHandler_ProcessingStarted(object sender, EventArgs e) {
         int countProcessingHandlers = 0;

         // The busy handlers are counted under the lock shared with the handlers' processing flag.
         // LookupStarted is raised only when the count is exactly one, so a handler that starts
         // while another is busy (count 2) raises nothing.
         lock (AsyncLookupHandlerBase.SyncRootForProcessingFlag) {
            if (localHandler != null && localHandler.IsProcessing()) {
               ++countProcessingHandlers;
            }

            if (ActivationHandler.GetAuthCode(ProductId.CorporaServer) == (int)ClickOnceEdition.Networked) {
               foreach (RemoteHandler rh in remoteHandlers) {
                  if (rh.IsProcessing()) {
                     ++countProcessingHandlers;
                  }
               }
            }
         }

         if (countProcessingHandlers == 1) {
            onLookupStarted();
         }
      }

      private void asyncLookupHandler_ProcessingEnded(int lookupSessionId) {
         // Returns while any handler is still processing, so LookupEnded is raised once, by the
         // last handler to finish, with that handler's session id.
         lock (AsyncLookupHandlerBase.SyncRootForProcessingFlag) {
            if (localHandler != null && localHandler.IsProcessing()) {
               return;
            }

            if (ActivationHandler.GetAuthCode(ProductId.CorporaServer) == (int)ClickOnceEdition.Networked) {
               foreach (RemoteHandler rh in remoteHandlers) {
                  if (rh.IsProcessing()) {
                     return;
                  }
               }
            }
         }

         onLookupEnded(lookupSessionId);
      }

      private void asyncLookupHandler_LookupError(Exception e) {
         onLookupError(e);
      }

      protected void stopHandlers() {
         // Cancelling first and then emptying the table makes both update calls tear down every
         // handler.
         CancelOperation(false);

         ProjectCorpusByURLTable = new Dictionary<string, List<CorpusInfo>>();

         updateLocalHandler();
         updateRemoteHandlers();
      }

      private void logHandlers() {
         // Writes the current handlers to the verbose log.
         Log.WriteVerbose(String.Format("The new async corpus lookup handlers are the following:\n Local: {0}\n Remote: {1}",
            localHandler == null ? "null" : localHandler.ToString(), remoteHandlers.ToString()
            ));
      }


      /// <summary>
      /// Differs from the other Concordance overload: a remote failure is logged and collected into
      /// exceptions while the remaining servers are still queried. Remote handlers run only in the
      /// networked edition, and a local failure still propagates.
      /// </summary>
      public List<ConcordanceResult> Concordance(string[] texts, ConcordanceSettings settings, string sourceLang, string targetLang,
         out Exception[] exceptions) {
         List<ConcordanceResult> results = new List<ConcordanceResult>();
         List<Exception> exs = new List<Exception>();

         if (localHandler != null) {
            results.AddRange(localHandler.Concordance(texts, settings, sourceLang, targetLang));
         }

         if (ActivationHandler.GetAuthCode(ProductId.CorporaServer) == (int)ClickOnceEdition.Networked) {
            foreach (RemoteHandler rh in remoteHandlers) {
               try {
                  results.AddRange(rh.Concordance(texts, settings, sourceLang, targetLang));
               } catch (Exception exc) {
                  Log.WriteError("Corpus Concordance failed.", exc);
                  exs.Add(exc);
               }
            }
         }

         exceptions = exs.ToArray();
         return results;
      }

   }
}
