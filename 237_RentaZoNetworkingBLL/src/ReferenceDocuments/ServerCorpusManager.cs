using System;
using System.Configuration;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Services;
using System.IO;
using RentaZo.Common;
using RentaZo.Common.Threading;
using RentaZo.Common.Utils;
using RentaZo.Common.Application;
using RentaZo.Common.ResFx;
using RentaZo.Common.Job;

using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.ReferenceDocuments.Transport;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.Common.Mediation.Documents;

using RentaZo.Networking.DAL;
using RentaZo.Networking.BLL.ServerProject;
using RentaZo.Networking.BLL.JobManagement;
using RentaZo.Networking.BLL.Security;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerConfig;

using RentaZo.Security;
using RentaZo.Security.Server;

using Server = RentaZo.Security.Server;
using Application = RentaZo.Common.Application;
using NamedSystemLock = Bridarix.Utils.Threading.NamedSystemLock;
using Log = Bridarix.Utils.Log;
using IOHelper = Bridarix.Utils.IOHelper;
using ByteBuffer = Bridarix.Utils.Serialization.ByteBuffer;
using RentaZo.CoreStructures; // CorpusHit, ConcordanceResult/Settings
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Networking.BLL.ReferenceDocuments
{
    /// <summary>Implementation of IServerCorpusManager. This class is a singleton.</summary>
    // the older corpus permissions are pointed at the current CorpusPCR ones: Use at Lookup, Read at View, Add and Update at Edit, Delete at Admin.
    public class ServerCorpusManager : CorpusManagerBase, ITrackingHandler // IServerCorpusManager dropped: it answers another version of 016's contract (the current one takes byte[] parameters and has 19 members this one lacks); the server host that would publish it is not in the first commit
    {
        /// <summary>
        /// Source name passed to the log calls of this class so its entries can be told apart.
        /// </summary>
        private const string sourceForLog = "ServerCorpusManager";
        /// <summary>
        /// Holds one named system lock per published corpus guid. Entries are written when a corpus
        /// is published at startup or through setPublishedStateInternalNoLock. FreeLock is called
        /// on unpublish and at shutdown, but the entry stays in the dictionary and is overwritten
        /// if the corpus is published again.
        /// </summary>
        private Dictionary<Guid, NamedSystemLock> namedSystemLocks = new Dictionary<Guid, NamedSystemLock>();
        /// <summary>
        /// Session state key for the batch lookup session info, so each user session can hold at
        /// most one batch lookup at a time.
        /// </summary>
        private const string sessionStateKeyLookup = "CorpusLookup";
        /// <summary>
        /// Used by getMaxOpenCorpusCount when the "BatchSize" app setting is missing or is not an
        /// integer.
        /// </summary>
        private const int MaxOpenCorpusDefaultCount = 15;

        #region Singleton

        /// <summary>
        /// Created eagerly during type initialization, so the private constructor, which registers
        /// the tracking handler and reads the database, runs the first time the type is touched. An
        /// exception thrown there surfaces to callers as a TypeInitializationException.
        /// </summary>
        private static ServerCorpusManager __instance = new ServerCorpusManager();

        /// <summary>Get singleton instance.</summary>
        public static ServerCorpusManager Instance { get { return __instance; } }

        /// <summary>This method must be overridden to be able to make host singletons work. 
        /// If this method is not overridden by the derived type, a lease management object will be created for any endpoint of this type.</summary>
        /// <returns>Returns null, so the object never expires.</returns>
        public override object InitializeLifetimeService()
        { return null; }

        #endregion

        /// <summary>
        /// <see cref="ITrackingHandler"/>
        /// </summary>
        public void DisconnectedObject(object obj)
        {
            // Remoting calls this for each disconnected object in the app domain. Only
            // DocumentEditHandler instances are acted on: they are disposed. BeginDocumentEditMode
            // gives each such handler a document storage service, so a client that disconnects
            // without closing the handler still has it disposed here.
            DocumentEditHandler edh = obj as DocumentEditHandler;
            if (edh != null)
            {
                // Disposing happens on the remoting thread that reports the disconnect, outside
                // any corpus lock.
                edh.Dispose();
            }
        }

        /// <summary>
        /// <see cref="ITrackingHandler"/>
        /// </summary>
        public void UnmarshaledObject(object obj, ObjRef or)
        {
        }

        /// <summary>
        /// <see cref="ITrackingHandler"/>
        /// </summary>
        public void MarshaledObject(object obj, ObjRef or)
        {
        }

        #region Constructor

        /// <summary>Create new CorpusManager.</summary>
        private ServerCorpusManager()
            : base(true, getMaxOpenCorpusCount())
        {
            // Registers this instance with TrackingServices, so that DisconnectedObject is called
            // whenever a marshaled object is disconnected. Doing this in the private constructor
            // means it happens exactly once, for the singleton.
            TrackingServices.RegisterTrackingHandler(this);
            // Runs after the base constructor, so the local corpus list and the registry used by
            // loadCorpusList already exist.
            loadCorpusList();
        }

        /// <summary>Load the list of corpora and their properties from the database.</summary>
        private void loadCorpusList()
        {
            // The published state lives in the database, not in the local corpus list, so this
            // list decides which corpora start out published.
            List<Guid> pubCorpora = ServerCorpusDAL.ListPublishedCorpora();

            // Each local corpus is cloned and refreshed before its published flag is set from the
            // database list.
            foreach (CorpusInfo ci in GetLocalList(null))
            {
                // The clone is refreshed through GetLocalUpdatedInfo, and the refreshed object
                // replaces it.
                CorpusInfo c = ci.Clone();
                c = GetLocalUpdatedInfo(c);

                //restore published status
                c.IsPublished = pubCorpora.Contains(c.Guid);
                // Each published corpus takes its named lock at startup, just as
                // setPublishedStateInternalNoLock does when a corpus is published later.
                if (c.IsPublished)
                {
                    // Verbose entry naming the corpus and its guid, so startup publishing can be
                    // traced.
                    Log.WriteVerbose(String.Format("Publishing corpus '{0}' ({1}) at server startup.", c.Name, c.Guid), sourceForLog);
                    // The system-wide lock is named by the corpus guid string. Its description
                    // text is the localized message formatted with the corpus name.
                    namedSystemLocks[c.Guid] = NamedSystemLock.AcquireLock(c.Guid.ToString(), String.Format(ResourceUI.GetMessageRT(ResourceUI.Msgs._20_S_is_open, "RD"), c.Name)); // the lock text: the resource lock's "{0} is open" (the older REF_lock_description), the current ExclusionException takes the text alone
                    // Removing each matched guid leaves in pubCorpora, after the loop, only the
                    // guids the database marks as published that have no local corpus.
                    pubCorpora.Remove(c.Guid);
                }
            }

            // Each leftover guid is registered as an invalid placeholder named after its own guid
            // and flagged as published. It also takes a named lock, so the registry still shows
            // the corpus as published.
            foreach (Guid guid in pubCorpora)
            {
                // A warning is logged for each published guid that no longer has a local corpus.
                Log.WriteWarning(String.Format("Corpus with guid '{0}' is published but it no longer exists.", guid), sourceForLog);
                // The placeholder keeps only the guid, the published flag, the invalid flag and a
                // name equal to the guid string.
                CorpusInfo ci = new CorpusInfo();
                ci.Guid = guid;
                ci.IsPublished = true;
                // IsValid false marks the entry as having no usable corpus behind it.
                ci.IsValid = false;
                ci.Name = guid.ToString();
                // AddOrModifyCorpus puts the placeholder into the registry, so later registration
                // checks for this guid succeed.
                CorpusRegisty.AddOrModifyCorpus(ci);
                // Takes the same kind of named lock as a real published corpus.
                namedSystemLocks[ci.Guid] = NamedSystemLock.AcquireLock(ci.Guid.ToString(), String.Format(ResourceUI.GetMessageRT(ResourceUI.Msgs._20_S_is_open, "RD"), ci.Name)); // the lock text: the resource lock's "{0} is open" (the older REF_lock_description), the current ExclusionException takes the text alone
            }
        }

        /// <summary>Release resources.</summary>
        protected override void Dispose(bool disposing)
        {
            // The disposed flag makes repeated Dispose calls do nothing. The named locks are freed
            // before the base class releases its own resources.
            if (disposing && !disposed)
            {
                // The shutdown is logged before any resources are released.
                Log.WriteInfo("ServerCorpusManager is shutting down.", sourceForLog);
                // Frees the named lock of each published corpus.
                releaseAllCorpora();
                // The base class releases its own resources after the locks are freed.
                base.Dispose(disposing);
            }
        }

        /// <summary>Release resources of all corpora at server shutdown.</summary>
        private void releaseAllCorpora()
        {
            // Walks the local list and frees the lock of each corpus flagged as published.
            // Unpublished corpora hold no named lock.
            foreach (CorpusInfo ci in GetLocalList(null))
            {
                //this is just to clean up, it does not need to be exception free

                if (ci.IsPublished)
                {
                    // Frees the lock but leaves its entry in namedSystemLocks.
                    namedSystemLocks[ci.Guid].FreeLock();
                }
            }
        }

        #endregion

        #region IServerCorpusManager Methods

        /// <summary>
        /// <see cref="IServerCorpusManager.GetCorpusInfos(CorpusInfo)"/>
        /// </summary>
        public byte[] GetCorpusInfos(CorpusInfo filter)
        {
            // Returns the corpora that match the filter and that the caller may see, serialized
            // for the client.
            Log.WriteVerbose("GetCorpusInfos called.", sourceForLog, Session.CurrentUserNameForLog);

            // With checkAccessRights true, administrators and project managers get every match and
            // other callers get only the corpora on which they hold the View right. The list holds
            // clones, so the changes made below leave the registry entries untouched.
            List<CorpusInfo> rv = GetCorpusInfosInternal(filter, true);
            // Each clone has its local path cleared and gets the server address and the caller's
            // own permission before it is serialized.
            foreach (CorpusInfo i in rv) { updateCorpusInfoBeforeSendingToClient(i); }

            ByteBuffer bb = new ByteBuffer(84987);
            // The whole list is written into one byte array with ByteBuffer's compact array
            // format.
            byte[] retval = ByteBuffer.CompactSaveArrayAndGetBytes(rv, false);
            return retval;
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.GetCorpusInfos(IEnumerable&lt;Guid&gt;)"/>
        /// </summary>
        public List<CorpusInfo> GetCorpusInfos(IEnumerable<Guid> corpusGuids)
        {
            // Passes checkAccessRights false, so no View right is checked: every registered corpus
            // whose guid appears in corpusGuids is returned. The order follows the registry list,
            // not corpusGuids. Unknown guids are skipped, and a guid given twice still yields one
            // entry. Each match is cloned by GetCorpusInfosInternal before
            // updateCorpusInfoBeforeSendingToClient changes it.
            return
                GetCorpusInfosInternal(null, false)
                .Where(ci => corpusGuids.Contains(ci.Guid))
                .Select(ci => updateCorpusInfoBeforeSendingToClient(ci))
                .ToList();
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.CreateCorpus"/>
        /// </summary>
        public CorpusInfo CreateCorpus(CorpusInfo prototype, ObjectPermissionDetailsCollection permissions)
        {
            // Creates a corpus and publishes it at once. The prototype is changed in place: the
            // server URL is cleared, a new guid is assigned and the path is placed under the
            // configured corpus folder.
            Log.WriteVerbose(string.Format("CreateCorpus called to create corpus '{0}'.", prototype.Name), sourceForLog, Session.CurrentUserNameForLog);

            //Check permissions
            RolePermissionValidator.AssertAnyRole(Role.Admin, Role.ProjectManager); // the older TMAdministrator dropped, 014's roles hold no TM administrator

            //Configure new internal ID
            prototype.ServerURL = null;
            // A fresh guid is always assigned, so any guid the client sent in the prototype is
            // ignored.
            prototype.Guid = Guid.NewGuid();

            //Configure new corpus file path
            prototype.FullPath = getCorpusFolderPath(RentaZo.Common.Application.AppPreferences.Instance.CorpusPath, prototype.Name);

            // getCorpusFolderPath has already rejected names that resolve outside the corpus
            // folder, so no corpus is created for them. After CreateLocal, the new corpus is
            // published under its write lock. If permissions is null,
            // setPublishedStateInternalNoLock grants the default permissions.
            CorpusInfo newInfo = CreateLocal(prototype);
            // The write lock is fetched by the new guid, so publishing cannot overlap other
            // writers on this corpus.
            using (new WriteLockScope(CorpusRegisty.GetLock(newInfo.Guid)))
                setPublishedStateInternalNoLock(newInfo, true, permissions);

            // A clone is prepared for the client, so the cleared path and the added fields do not
            // reach newInfo.
            return updateCorpusInfoBeforeSendingToClient(newInfo.Clone());
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.DeleteCorpus"/>
        /// </summary>
        public void DeleteCorpus(Guid corpusGuid)
        {
            // Deletes a corpus. It checks registration and then the Admin right. Under the write
            // lock a published corpus is unpublished, which removes it from all projects, clears
            // the database flag and frees its named lock. The local delete runs after the write
            // lock is released.
            Log.WriteVerbose(string.Format("DeleteCorpus called to delete corpus '{0}'.", corpusGuid), sourceForLog, Session.CurrentUserNameForLog);

            // Unknown guids fail here with CorpusNotRegistered, before any permission check.
            assertIsRegisteredCorpus(corpusGuid);

            //Check permissions
            AuthorizationManager.AssertRight(corpusGuid, CorpusPCR.Permissions.Admin);

            // Filled by AssertExistsGetLockAndInfo, which throws if the corpus was removed after
            // the registration check.
            CorpusInfo info;
            // The write lock keeps lookups and edits that take the read lock away while the
            // published state changes.
            using (new WriteLockScope(CorpusRegisty.AssertExistsGetLockAndInfo(corpusGuid, out info)))
            {
                // Only published corpora hold a named lock and a database flag that need clearing.
                if (info.IsPublished)
                    //unregister a published corpus
                    setPublishedStateInternalNoLock(info, false, null);
            }

            //Delete named object
            base.DeleteLocal(info);
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.SetPublished"/>
        /// </summary>
        public void SetPublished(Guid corpusGuid, bool published)
        {
            // Publishing needs the Admin or ProjectManager role. Unpublishing needs the Admin
            // right on the corpus itself. Both run under the corpus write lock. Asking for the
            // state the corpus is already in does nothing, and publishing here always passes null
            // permissions, so the defaults are granted.
            Log.WriteVerbose(string.Format("SetPublished called: publish: '{0}', corpus '{1}'.", published, corpusGuid), sourceForLog, Session.CurrentUserNameForLog);
            // Unknown guids fail here, before any permission check.
            assertIsRegisteredCorpus(corpusGuid);

            //Check permissions
            if (published)
                RolePermissionValidator.AssertAnyRole(Role.Admin, Role.ProjectManager); // the older TMAdministrator dropped, 014's roles hold no TM administrator
            else
                AuthorizationManager.AssertRight(corpusGuid, CorpusPCR.Permissions.Admin);

            // Filled with the registry entry, whose IsPublished flag is then updated.
            CorpusInfo info;
            // The write lock is held while the named lock, the database and the flag change.
            using (new WriteLockScope(CorpusRegisty.AssertExistsGetLockAndInfo(corpusGuid, out info)))
                setPublishedStateInternalNoLock(info, published, null);
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.GetUpdatedCorpusInfo"></see>
        /// </summary>
        public CorpusInfo GetUpdatedCorpusInfo(CorpusInfo ci)
        {
            // Only the guid of ci is used. The registry entry is looked up again and refreshed, so
            // the client cannot inject other values. The caller needs the View right.
            Log.WriteVerbose(string.Format("GetUpdatedCorpusInfo called for corpus '{0}'.", ci.Guid), sourceForLog, Session.CurrentUserNameForLog);

            // Unknown guids fail here, before any permission check.
            assertIsRegisteredCorpus(ci.Guid);

            //Check permissions
            AuthorizationManager.AssertRight(ci.Guid, CorpusPCR.Permissions.View);

            //Get data from the registry
            ci = CorpusRegisty.GetCorpusInfo(ci.Guid);

            //Update data
            ci = GetLocalUpdatedInfo(ci);

            // A clone is prepared for the client, so the registry entry keeps its path and fields.
            return updateCorpusInfoBeforeSendingToClient(ci.Clone());
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.ModifyCorpus"></see>
        /// </summary>
        public void ModifyCorpus(CorpusInfo ci)
        {
            // Needs the Admin right. ModifyLocal updates the database and the registry, and its
            // bool result is not passed back to the client.
            Log.WriteVerbose(string.Format("ModifyCorpus called for corpus '{0}'.", ci.Guid), sourceForLog, Session.CurrentUserNameForLog);
            // Unknown guids fail here, before any permission check.
            assertIsRegisteredCorpus(ci.Guid);

            //Check permissions
            AuthorizationManager.AssertRight(ci.Guid, CorpusPCR.Permissions.Admin);

            //Modify the DB and the registry
            base.ModifyLocal(ci);
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.IsUsedInServerProject"></see>
        /// </summary>
        public bool IsUsedInServerProject(Guid corpusGuid)
        {
            // Answered from the project DAL with no registration or permission check.
            return ServerProjectDAL.IsCorpusUsedInProject(corpusGuid);
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.Lookup(CorpusLookupServerInfo[], byte[], byte[], byte[], out Exception[])"/>
        /// </summary>
        public byte[] Lookup(CorpusLookupServerInfo[] lookupServerInfos, byte[] segBytes, byte[] prevSegBytes, byte[] followingSegBytes, out Exception[] lookupExs)
        {
            // Looks up one segment, with its neighbours as context, in each requested corpus. The
            // three segments arrive serialized. A corpus that fails does not fail the call: its
            // exception is returned through lookupExs.
            Log.WriteVerbose(string.Format("Lookup called for corpora '{0}'.", string.Join(",", lookupServerInfos.Select(ls => ls.Guid.ToString()).ToArray())), sourceForLog, Session.CurrentUserNameForLog);

            ByteBuffer bb = new ByteBuffer();

            bb.SetBuffer(segBytes);
            // Each segment is rebuilt from its own byte array through the Segment constructor that
            // reads a ByteBuffer.
            Segment seg = ByteBuffer.CreateAndCompactLoad(segBytes, b => new Segment(b));

            bb.SetBuffer(prevSegBytes);
            Segment prevSeg = ByteBuffer.CreateAndCompactLoad(prevSegBytes, b => new Segment(b));

            bb.SetBuffer(followingSegBytes);
            Segment followingSeg = ByteBuffer.CreateAndCompactLoad(followingSegBytes, b => new Segment(b));

            // Filled by LookupInternal with one exception per failed corpus.
            List<Exception> lookupExsList;
            // The results array is as long as lookupServerInfos. A failed corpus, or one skipped
            // after a cancel, leaves its slot null.
            CorpusSegmentLookupResult[] lookupResults = LookupInternal(lookupServerInfos, seg, prevSeg, followingSeg, out lookupExsList);
            // Holds only the failures, in corpus order, with no index, so the caller matches them
            // to corpora through the null slots of the result.
            lookupExs = lookupExsList.ToArray();

            if (followingSegBytes == null)
                bb = new ByteBuffer(84987);
            else
                bb.Reset();
            // The results, null slots included, are serialized with the flag set to true.
            return ByteBuffer.CompactSaveArrayAndGetBytes(lookupResults, true);
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.BeginBatchLookupBest(CorpusLookupServerInfo[])"/>
        /// </summary>
        public void BeginBatchLookupBest(CorpusLookupServerInfo[] lookupServerInfos)
        {
            // Opens lookup sessions on every requested corpus and stores them in the caller's
            // session until EndBatchLookupBest, so each later BatchLookupBest call reuses them.
            Log.WriteVerbose(string.Format("BeginBatchLookupBest called for corpora '{0}'.", string.Join(",", lookupServerInfos.Select(ls => ls.Guid.ToString()).ToArray())), sourceForLog, Session.CurrentUserNameForLog);

            //connect to session
            Session sess = Session.Current;

            //reset session cancelflag
            sess.CancelFlag = false;

            //clean up earlier batch sessions if needed, begin a new one
            BatchLookupBestSessionInfo bi = null;
            // The catch below disposes a partly created session info when an error occurs.
            try
            {
                // A batch left open in this session is disposed and replaced. This is logged as a
                // warning and not treated as an error.
                if (sess.HasSessionState(sessionStateKeyLookup))
                {
                    // Releases the earlier batch's lookup sessions before new ones are opened.
                    sess.DisposeAndClearSessionState(sessionStateKeyLookup);
                    Log.WriteWarning("There is a corpus batch lookup session in progress when BeginBatchLookupBest is called.", sourceForLog, Session.CurrentUserNameForLog);
                }

                // Checks every corpus for registration, the Lookup right and an index for the
                // language pair, and opens its lookup session. On failure it disposes the sessions
                // it already opened and rethrows, so bi stays null here.
                bi = CreateBatchLookupBestSessionInfo(lookupServerInfos);

                // If storing the state throws, the catch disposes bi, so no lookup session stays
                // open without an owner.
                SessionManager.Instance.SetSessionState(sess, sessionStateKeyLookup, bi);
            }
            catch
            {
                // bi is null when creation itself failed, and creation has then already cleaned
                // up.
                if (bi != null) bi.Dispose();
                throw;
            }
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.BatchLookupBest(byte[], byte[], byte[])"/>
        /// </summary>
        public byte[] BatchLookupBest(byte[] segmentsBytes, byte[] precedingSegmentsBytes, byte[] followingSegmentsBytes)
        {
            // Runs one batch on the sessions stored by BeginBatchLookupBest and returns the
            // reduced best hits for each corpus and segment in a custom binary layout.
            Log.WriteVerbose("BatchLookupBest called.", sourceForLog, Session.CurrentUserNameForLog);

            ByteBuffer bb = new ByteBuffer();

            //set up data
            bb.SetBuffer(segmentsBytes);
            // Each array is rebuilt from its own bytes. The length of segments sets the second
            // dimension of the result.
            Segment[] segments = ByteBuffer.CreateAndCompactLoadArray(segmentsBytes, true, b => new Segment(b));
            bb.SetBuffer(precedingSegmentsBytes);
            Segment[] precedingSegments = ByteBuffer.CreateAndCompactLoadArray(precedingSegmentsBytes, true, b => new Segment(b));
            bb.SetBuffer(followingSegmentsBytes);
            Segment[] followingSegments = ByteBuffer.CreateAndCompactLoadArray(followingSegmentsBytes, true, b => new Segment(b));

            //get session info
            CorpusHit[,][] allAlths;
            // The session identifies which stored batch to use.
            Session sess = Session.Current;
            // Without stored state there are no open sessions to look up with.
            if (!sess.HasSessionState(sessionStateKeyLookup))
                throw new InvalidOperationException("BatchLookupBest is called without first calling BeginBatchLookupBest or batch session timeout has expired.");
            // The lookup runs inside the SessionStateAccess scope, and the state is read through
            // it.
            using (SessionStateAccess ssa = SessionManager.Instance.GetSessionState(sess, sessionStateKeyLookup))
            {
                //do batch lookup
                BatchLookupBestSessionInfo info = ssa.SessionState as BatchLookupBestSessionInfo;
                // Stored state of another type is rejected.
                if (info == null)
                    throw new InvalidOperationException("BatchLookupBest is called but the session does not contain BatchLookupBestSessionInfoContainer");
                // Runs the internal overload, which checks the cancel flag before each corpus.
                allAlths = BatchLookupBest(segments, precedingSegments, followingSegments, info);

                // On cancel, partial results are replaced with an array of the same shape whose
                // cells are all null. For example, with 2 corpora and 3 segments the client gets a
                // 2 by 3 grid and every cell is written as 65535.
                if (sess.CancelFlag)
                {
                    //if op was canceled we can just return an empty array
                    allAlths = new CorpusHit[info.LookupSessions.Length, segments.Length][];
                }
            }
            // A null result is sent back as null instead of a buffer.
            if (allAlths == null)
                return null;

            //build return value
            bb = new ByteBuffer(84987);
            // The layout is the corpus count and the segment count as 2-byte values, then each
            // cell with the corpus in the outer loop and the segment in the inner loop. For 2
            // corpora and 3 segments the header is 2, 3 and six cells follow.
            bb.Write2ByteUint(allAlths.GetLength(0));
            bb.Write2ByteUint(allAlths.GetLength(1));
            // Rows are corpora and columns are segments, in the same order as the header counts.
            for (int i = 0; i < allAlths.GetLength(0); i++)
                for (int j = 0; j < allAlths.GetLength(1); j++)
                {
                    // 65535 marks a null cell. An empty hit array is written as count 0, so the
                    // client can tell a cancelled or skipped cell from one with no hits.
                    if (allAlths[i, j] == null)
                        bb.Write2ByteUint(65535);
                    else
                    {
                        // The hit count comes first, and the hits follow in compact array form.
                        bb.Write2ByteUint(allAlths[i, j].Length);
                        bb.CompactSaveArray(allAlths[i, j], true);
                    }
                }
            // Returns a copy of the raw buffer.
            return bb.GetRawBufferCopy();
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.EndBatchLookupBest"></see>
        /// </summary>
        public void EndBatchLookupBest()
        {
            // Disposes and removes the stored batch state, which BeginBatchLookupBest filled with
            // the open lookup sessions.
            Log.WriteVerbose("EndBatchLookupBest called.", sourceForLog, Session.CurrentUserNameForLog);
            // The state is removed from the current session only.
            SessionManager.Instance.DisposeAndClearSessionState(Session.Current, sessionStateKeyLookup);
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.CancelOperation"/>
        /// </summary>
        public void CancelOperation()
        {
            // Only sets the flag on the caller's session. LookupInternal checks it before each
            // corpus and the internal BatchLookupBest checks it between corpora. Only
            // BeginBatchLookupBest in this class clears it again.
            Log.WriteVerbose("CancelOperation called.", sourceForLog, Session.CurrentUserNameForLog);
            Session.Current.CancelFlag = true;
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.Concordance"/>
        /// </summary>
        public byte[] Concordance(Guid[] corpusGuids, string sourceLang, string targetLang, string[] texts, byte[] settingsBytes)
        {
            // Runs a concordance search for the texts in each corpus, in the order of corpusGuids.
            // Unlike Lookup, a corpus that is not registered or lacks the View right throws and
            // ends the whole call.
            Log.WriteVerbose(string.Format("Concordance called for corpora '{0}'.", string.Join(",", corpusGuids.Select(g => g.ToString()).ToArray())), sourceForLog, Session.CurrentUserNameForLog);

            ByteBuffer bb = new ByteBuffer();
            bb.SetBuffer(settingsBytes);
            // The settings are rebuilt through the ConcordanceSettings constructor that reads a
            // ByteBuffer.
            ConcordanceSettings settings = ByteBuffer.CreateAndCompactLoad(settingsBytes, b => new ConcordanceSettings(b));

            // Returns one result per corpus, at the same index as its guid.
            ConcordanceResult[] results = ConcordanceInternal(corpusGuids, texts, settings, sourceLang, targetLang);

            bb.Reset();
            // The results are serialized with the flag set to true.
            return ByteBuffer.CompactSaveArrayAndGetBytes(results, true);
        }

        #endregion

        #region DataTransfer

        /// <summary>
        /// <see cref="IServerCorpusManager.BeginImportFromZip"></see>
        /// </summary>
        public Guid BeginImportFromZip(Guid corpusGuid, Guid uploadedFileGuid)
        {
            // Starts a job that imports an uploaded zip into the corpus. The read lock is held
            // only while exclusive use is taken and the job is started. Exclusive use then lasts
            // until the job raises ResourceReleased, which calls corpusExclusiveUseEnd.
            assertIsRegisteredCorpus(corpusGuid);

            // Needs the Admin or ProjectManager role; no right on the corpus itself is checked.
            RolePermissionValidator.AssertAnyRole(Role.Admin, Role.ProjectManager); // the older TMAdministrator dropped, 014's roles hold no TM administrator

            //This read-lock is needed so that the we can assure
            //that the corpus is not deleted concurrently by another user 
            //while we get the corpus structures with getCorpusExclusive.
            Guid gID;
            using (new ReadLockScope(CorpusRegisty.AssertExistsGetLockAndInfo(corpusGuid, out CorpusInfo info)))
            {
                // Exclusive use is taken before the importer is created, so the corpus is reserved
                // for the job from the start.
                GetCorpusExclusive(info);
                // The importer reads the uploaded file from job storage, named by the upload guid.
                CorpusBinaryImporterFromZip importer = new CorpusBinaryImporterFromZip(
                    info.Guid, info.FullPath, // the current constructor takes the corpus's guid and folder (and no master job)
                    Path.Combine(ServerJobManager.JobStoragePath, uploadedFileGuid.ToString()), null
                    );
                //return the guid of the started job
                importer.ResourceReleased += new EventHandler(corpusExclusiveUseEnd); // the older DisposeEvent: raised when the job is disposed
                // The job belongs to the caller's session, and its id is returned for progress
                // queries.
                gID = ServerJobManager.Instance.StartJob(importer, Session.Current.SessionKey); // StartJob gives the job id
            }

            // The id is returned after the read lock is released.
            return gID;
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.BeginExportToZip"></see>
        /// </summary>
        public Guid BeginExportToZip(Guid corpusGuid)
        {
            // Starts a job that exports the corpus into job storage as a zip. It takes and
            // releases exclusive use the same way as BeginImportFromZip, but needs the Admin role
            // only.
            assertIsRegisteredCorpus(corpusGuid);

            //check permissions
            RolePermissionValidator.AssertRole(Role.Admin);

            //This read-lock is needed so that the we can assure
            //that the corpus is not deleted concurrently by another user 
            //while we get the corpus structures with getCorpusExclusive.
            Guid gID;
            using (new ReadLockScope(CorpusRegisty.AssertExistsGetLockAndInfo(corpusGuid, out CorpusInfo info)))
            {
                // Exclusive use is taken before the exporter is created.
                GetCorpusExclusive(info);
                // The exporter writes into the job storage folder.
                CorpusBinaryExporterToZip exporter = new CorpusBinaryExporterToZip(
                    info.Guid, info.FullPath, // the current constructor takes the corpus's guid and folder
                    ServerJobManager.JobStoragePath,
                    null
                    );
                //return the guid of the started job
                exporter.ResourceReleased += new EventHandler(corpusExclusiveUseEnd); // the older DisposeEvent: raised when the job is disposed
                // The job belongs to the caller's session, and its id is returned.
                gID = ServerJobManager.Instance.StartJob(exporter, Session.Current.SessionKey); // StartJob gives the job id
            }

            // The id is returned after the read lock is released.
            return gID;
        }

        #endregion

        #region Helper Functions

        /// <summary>
        /// Ends exclusive use of the corpus behind a finished zip import or export job. The corpus
        /// is found through the job's ResourceGuid in the registry. Any other sender throws.
        /// </summary>
        private void corpusExclusiveUseEnd(object sender, EventArgs e)
        {
            // The sender type shows which job kind raised the event.
            if (sender is CorpusBinaryExporterToZip)
                ReleaseCorpusExclusive(CorpusRegisty.GetCorpusInfo(((CorpusBinaryExporterToZip)sender).ResourceGuid)); // the jobs keep the corpus guid, not its info
            else if (sender is CorpusBinaryImporterFromZip)
                ReleaseCorpusExclusive(CorpusRegisty.GetCorpusInfo(((CorpusBinaryImporterFromZip)sender).ResourceGuid));
            else
                throw new ApplicationException(string.Format("ServerCorpusManager.corpusExclusiveUseEnd called, but unknown sender {0}.", sender.ToString()));
        }

        /// <summary>Collect the corpora matching the filter, optionally only those the caller may read.</summary>
        internal List<CorpusInfo> GetCorpusInfosInternal(CorpusInfo filter, bool checkAccessRights)
        {
            // Admins and project managers see every corpus that matches the filter. Other callers
            // see only those on which they hold the View right, checked corpus by corpus. The role
            // is checked before the per-corpus right.
            List<CorpusInfo> result = new List<CorpusInfo>();
            // The filter goes to GetLocalList.
            foreach (CorpusInfo ci in GetLocalList(filter))
            {
                if (checkAccessRights
                    && !RolePermissionValidator.IsInAnyRole(System.Threading.Thread.CurrentPrincipal, Role.Admin, Role.ProjectManager)
                    && !AuthorizationManager.HasRight(ci.Guid, CorpusPCR.Permissions.View))
                    continue;
                // A clone is added, so callers can change the result without touching the
                // registry.
                result.Add(ci.Clone());
            }
            return result;
        }

        /// <summary>Check whether the corpus has an index for the language pair.</summary>
        internal bool HasIndexForLangPairInternal(Guid corpusGuid, string srcLangCode, string trgLangCode, bool monoLingAllowed)
        {
            // The corpus object is used under the read lock so it cannot be deleted during the
            // check. No permission is checked here, so callers check it first.
            CorpusInfo info;
            bool result;
            // Throws if the corpus is not in the registry.
            using (new ReadLockScope(CorpusRegisty.AssertExistsGetLockAndInfo(corpusGuid, out info)))
                result = GetCorpusObject(info).HasIndexForLangPair(srcLangCode, trgLangCode, monoLingAllowed);
            return result;
        }

        /// <summary>Look up one segment in each of the given corpora; errors are collected per corpus.</summary>
        internal CorpusSegmentLookupResult[] LookupInternal(CorpusLookupServerInfo[] lookupServerInfos, Segment segment, Segment precedingSegment, Segment followingSegment, out List<Exception> lookupExceptions)
        {
            // Looks up the segment in each corpus. Failures are logged and collected per corpus,
            // and the loop continues.
            Log.WriteVerbose(string.Format("LookupInternal called for corpora '{0}'.", string.Join(",", lookupServerInfos.Select(ls => ls.Guid.ToString()).ToArray())), sourceForLog, Session.CurrentUserNameForLog);

            // Always a new list, even when nothing fails.
            lookupExceptions = new List<Exception>();
            // Indexed like lookupServerInfos. Failed corpora, and those skipped after a cancel,
            // stay null.
            CorpusSegmentLookupResult[] results = new CorpusSegmentLookupResult[lookupServerInfos.Length];
            for (int i = 0; i < lookupServerInfos.Length; i++)
            {
                // The options on the caller's objects are changed in place.
                CorpusLookupServerInfo lsi = lookupServerInfos[i];
                // Caps MaxHitCount at the server maximum. If the maximum is 20, a request for 50
                // becomes 20, a request for 0 becomes 20 and a request for 5 stays 5.
                if (lsi.Options.MaxHitCount <= 0)
                    lsi.Options.MaxHitCount = ServerConfig.Instance.MaxNumberOfTMHitsReturnedToClient;
                else
                    lsi.Options.MaxHitCount = Math.Min(lsi.Options.MaxHitCount, ServerConfig.Instance.MaxNumberOfTMHitsReturnedToClient);
                // LSC options are dropped when the server turns LSC lookup off.
                if (!ServerConfig.Instance.EnableLSCLookup)
                    lsi.Options.LSCOptions = null;

                try
                {
                    // Checked before each corpus. On cancel, the slots filled so far are returned
                    // and the rest stay null.
                    if (Session.Current.CancelFlag)
                        return results;

                    // Failures here are caught below, so one unregistered corpus, or one without
                    // the View right, does not stop the others.
                    assertIsRegisteredCorpus(lsi.Guid);
                    AuthorizationManager.AssertRight(lsi.Guid, CorpusPCR.Permissions.View);

                    CorpusInfo info;
                    // The read lock keeps the corpus from being deleted during the lookup.
                    using (new ReadLockScope(CorpusRegisty.AssertExistsGetLockAndInfo(lsi.Guid, out info)))
                    {
                        // The corpus object is fetched under the read lock.
                        Corpus corpus = GetCorpusObject(info);
                        // Each call opens its own lookup session and disposes it after the single
                        // lookup.
                        using (Corpus.LookupSession session = corpus.GetLookupSession(lsi.Options))
                            results[i] = session.LookupOne(segment, precedingSegment, followingSegment, null); // no context id
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged with the corpus guid, and the loop goes on to the
                    // next corpus.
                    Log.WriteWarning(string.Format("LookupInternal lookup error in corpus '{0}'.", lsi.Guid), ex, sourceForLog, Session.CurrentUserNameForLog);
                    // It is also kept for the caller.
                    lookupExceptions.Add(ex);
                }
            }
            // Every result slot is returned, including null ones.
            return results;
        }

        /// <summary>Open lookup sessions on all given corpora for a batch operation.</summary>
        internal BatchLookupBestSessionInfo CreateBatchLookupBestSessionInfo(CorpusLookupServerInfo[] lookupServerInfos)
        {
            // sessions and infos grow together, so index i in both arrays refers to the same
            // corpus. The internal BatchLookupBest relies on that.
            List<Corpus.LookupSession> sessions = new List<Corpus.LookupSession>();
            List<CorpusInfo> infos = new List<CorpusInfo>();
            // The catch disposes every session opened so far when a later corpus fails.
            try
            {
                // Each corpus is checked and opened in turn.
                foreach (CorpusLookupServerInfo lsi in lookupServerInfos)
                {
                    // Unknown guids throw and abort the whole batch setup.
                    assertIsRegisteredCorpus(lsi.Guid);
                    // Needs the Lookup right, while LookupInternal asks for View.
                    AuthorizationManager.AssertRight(lsi.Guid, CorpusPCR.Permissions.Lookup);

                    // A nonpositive MaxHitCount becomes 1 here, whereas LookupInternal uses the
                    // server maximum. If the maximum is 20, 0 becomes 1 and 50 becomes 20.
                    if (lsi.Options.MaxHitCount <= 0)
                        lsi.Options.MaxHitCount = 1;
                    else
                        lsi.Options.MaxHitCount = Math.Min(lsi.Options.MaxHitCount, ServerConfig.Instance.MaxNumberOfTMHitsReturnedToClient);
                    // LSC options are dropped when the server turns LSC lookup off.
                    if (!ServerConfig.Instance.EnableLSCLookup)
                        lsi.Options.LSCOptions = null;

                    CorpusInfo info;
                    // The read lock is held only while the session is opened. The session outlives
                    // it, and BatchLookupBest takes the lock again for each call.
                    using (new ReadLockScope(CorpusRegisty.AssertExistsGetLockAndInfo(lsi.Guid, out info)))
                    {
                        Corpus corpus = GetCorpusObject(info);
                        // The language pair is checked once here, so batch calls need not check
                        // it.
                        if (!corpus.HasIndexForLangPair(lsi.Options.SrcLangCode, lsi.Options.TrgLangCode, lsi.Options.PerformMonoLingLookup))
                            throw new InvalidOperationException(string.Format("Corpus {0} does not have index for language pair {1}-{2}.", lsi.Guid, lsi.Options.SrcLangCode, lsi.Options.TrgLangCode));

                        // The session is opened with the adjusted options.
                        sessions.Add(corpus.GetLookupSession(lsi.Options));
                        // The info is stored at the same index as its session.
                        infos.Add(info);
                        Log.WriteVerbose(string.Format("Corpus LookupSession created for batch operation for corpus corpus '{0}'.", info.Guid), sourceForLog, Session.CurrentUserNameForLog);
                    }
                }
                // Ownership of the sessions passes to the session info, which EndBatchLookupBest
                // disposes.
                return new BatchLookupBestSessionInfo(infos.ToArray(), sessions.ToArray());
            }
            catch
            {
                // TryDispose is used, so the original exception is the one rethrown.
                foreach (Corpus.LookupSession session in sessions)
                    session.TryDispose();
                throw;
            }
        }

        /// <summary>Look up the best hits for all segments in all corpora of the batch session.</summary>
        internal CorpusHit[,][] BatchLookupBest(Segment[] segments, Segment[] precedingSegments, Segment[] followingSegments, BatchLookupBestSessionInfo lookupInfo)
        {
            // The exception has no parameter name.
            if (lookupInfo == null) throw new ArgumentNullException();

            // The shape is corpora by segments. Cells of corpora skipped after a cancel stay null.
            CorpusHit[,][] result = new CorpusHit[lookupInfo.LookupSessions.Length, segments.Length][];
            // A call without a session cannot be cancelled.
            Session sess = Session.Current;
            // The cancel flag is checked before each corpus, never in the middle of one.
            for (int i = 0; i < lookupInfo.LookupSessions.Length && (sess == null || !sess.CancelFlag); i++)
            {
                try
                {
                    RWLockSlim rwLock;
                    // False means the corpus left the registry after BeginBatchLookupBest. Its row
                    // gets empty arrays, not nulls, so the client reads count 0 for those cells.
                    if (!CorpusRegisty.TryGetLock(lookupInfo.CorpusInfos[i].Guid, out rwLock))
                    {
                        // Logged as a warning, and the next corpus is processed.
                        Log.WriteWarning(string.Format("BatchLookupBest lookup error: corpus '{0}' has been deleted.", lookupInfo.CorpusInfos[i].Guid), sourceForLog, Session.CurrentUserNameForLog);
                        for (int j = 0; j < segments.Length; j++)
                            result[i, j] = new CorpusHit[0];
                    }
                    else
                    {
                        // The read lock is held for the lookups of this corpus.
                        using (new ReadLockScope(rwLock))
                        {
                            // Passes an array of null context ids, one per segment.
                            CorpusSegmentLookupResult[] lookupResults = lookupInfo.LookupSessions[i].LookupMany(segments, precedingSegments, followingSegments, new string[segments.Length]);
                            for (int j = 0; j < segments.Length; j++)
                            {
                                // Reduces each cell. No hits gives an empty array. If the first
                                // hit rates 100 or more, every leading hit rated 100 or more is
                                // kept. Otherwise only the first hit is kept. For example, rates
                                // 101, 100, 98 keep two hits and rates 97, 90 keep one.
                                CorpusHit[] hits = lookupResults[j].CorpusHits;
                                if (hits.Length == 0)
                                    result[i, j] = hits;
                                else if (hits.First().MatchRate >= 100)
                                    result[i, j] = hits.TakeWhile(hit => hit.MatchRate >= 100).ToArray();
                                else
                                    result[i, j] = new CorpusHit[] { hits.First() };
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Unlike LookupInternal, the error is logged and rethrown, so the whole batch
                    // call fails.
                    Log.WriteWarning(string.Format("BatchLookupBest lookup error in corpus '{0}'.", lookupInfo.CorpusInfos[i].Guid), ex, sourceForLog, Session.CurrentUserNameForLog);
                    throw;
                }
            }
            return result;
        }

        /// <summary>Run a concordance search in each of the given corpora.</summary>
        internal ConcordanceResult[] ConcordanceInternal(Guid[] corpusGuids, string[] texts, ConcordanceSettings settings, string sourceLang, string targetLang)
        {
            // Any failure, whether registration, permission or search, throws and ends the loop.
            Log.WriteVerbose(string.Format("ConcordanceInternal called for corpora '{0}'.", string.Join(",", corpusGuids.Select(g => g.ToString()).ToArray())), sourceForLog, Session.CurrentUserNameForLog);

            // One result per guid, at the same index.
            ConcordanceResult[] results = new ConcordanceResult[corpusGuids.Length];
            // One settings object, built from the language pair, is shared by all corpora.
            CorpusLookupSettings lookupSettings = CorpusLookupSettings.CreateForConcordance(sourceLang, targetLang);
            for (int i = 0; i < corpusGuids.Length; i++)
            {
                assertIsRegisteredCorpus(corpusGuids[i]);
                // Needs the View right on each corpus.
                AuthorizationManager.AssertRight(corpusGuids[i], CorpusPCR.Permissions.View);

                CorpusInfo info;
                // The read lock keeps the corpus in place during the search.
                using (new ReadLockScope(CorpusRegisty.AssertExistsGetLockAndInfo(corpusGuids[i], out info)))
                {
                    // The corpus object is fetched under the read lock.
                    Corpus corpus = GetCorpusObject(info);
                    // A separate session is opened per corpus and disposed after the search.
                    using (Corpus.LookupSession session = corpus.GetLookupSession(lookupSettings))
                        results[i] = session.ConcordanceEx(texts, settings);
                }
            }
            // Every result is returned.
            return results;
        }

        /// <summary>Publish or unpublish a corpus. The caller must hold the corpus write lock.</summary>
        private void setPublishedStateInternalNoLock(CorpusInfo ci, bool published, ObjectPermissionDetailsCollection permissionsRestore)
        {
            // Returns early when the corpus is already in the requested state, so a named lock is
            // never taken twice or freed twice.
            if (ci.IsPublished == published) return;

            // Publishing takes the named lock first, then updates the database. IsPublished
            // changes only if both succeed.
            if (published)
            {
                // The named lock is taken before the database changes. If the transaction fails,
                // the catch frees it again.
                namedSystemLocks[ci.Guid] = NamedSystemLock.AcquireLock(ci.Guid.ToString(), String.Format(ResourceUI.GetMessageRT(ResourceUI.Msgs._20_S_is_open, "RD"), ci.Name)); // the lock text: the resource lock's "{0} is open" (the older REF_lock_description), the current ExclusionException takes the text alone
                // The catch below frees the lock if anything in the transaction throws.
                try
                {
                    // The published flag and the permissions are written in one transaction.
                    using (TransactionAndConnectionScope scope = new TransactionAndConnectionScope())
                    {
                        // Marks the corpus as published in the database.
                        ServerCorpusDAL.SetPublished(ci.Guid);
                        // With restore permissions the given entries are applied. Otherwise the
                        // default permissions are granted.
                        if (permissionsRestore != null)
                            restorePermissionsOnCorpus(ci.Guid, permissionsRestore);
                        else
                            setDefaultPermissionsOnNewCorpus(ci.Guid);
                        // Reached only when both the flag and the permissions were written.
                        scope.CompleteTran();
                    }
                }
                catch
                {
                    // The entry stays in namedSystemLocks after the lock is freed.
                    namedSystemLocks[ci.Guid].FreeLock();
                    // The error reaches the caller with IsPublished unchanged.
                    throw;
                }
            }
            else
            {
                // Unpublishing removes the corpus from all projects and clears the database flag
                // in one transaction, and only then frees the named lock. If the transaction
                // throws, the lock stays held and IsPublished stays true.
                using (TransactionAndConnectionScope scope = new TransactionAndConnectionScope())
                {
                    // Removes the corpus from every project inside the transaction.
                    ServerProjectManager.Instance.RemoveCorpusFromAllProjects(ci.Guid);
                    // Clears the published flag in the database.
                    ServerCorpusDAL.SetUnpublished(ci.Guid);
                    // Commits both steps together.
                    scope.CompleteTran();
                }
                // The lock is freed only after the transaction succeeded.
                namedSystemLocks[ci.Guid].FreeLock();
            }

            // Changes the CorpusInfo passed in, which callers take from the registry or from
            // CreateLocal, so the registry shows the new state.
            ci.IsPublished = published;
        }

        /// <summary>Grant the default permissions on a newly published corpus.</summary>
        private void setDefaultPermissionsOnNewCorpus(Guid corpusGuid)
        {
            // Default permissions: Admin for administrators and project managers, Edit for
            // translators, and Admin for the calling user when there is a session.
            ObjectPermissionDetailsCollection permissions = new ObjectPermissionDetailsCollection();
            permissions.Add(new ObjectPermissionDetails(Sid.BuiltInSids.Administrators, (int)CorpusPCR.Permissions.Admin, null));
            permissions.Add(new ObjectPermissionDetails(Sid.BuiltInSids.ProjectManagers, (int)CorpusPCR.Permissions.Admin, null));
            permissions.Add(new ObjectPermissionDetails(Sid.BuiltInSids.Translators, (int)CorpusPCR.Permissions.Edit, null));
            // Without a session no user entry is added.
            if (Session.Current != null)
                permissions.Add(new ObjectPermissionDetails(new Sid(Session.Current.UserSid), (int)CorpusPCR.Permissions.Admin, null));
            // The caller's rights are not checked here; the public entry points check them
            // beforehand.
            SecurityManager.Instance.UpdateObjectPermissionsNoCallerPermsCheck(corpusGuid, null, permissions);
        }

        /// <summary>Restore the given permissions on a corpus, keeping full rights for the current user.</summary>
        private void restorePermissionsOnCorpus(Guid corpusGuid, ObjectPermissionDetailsCollection permissions)
        {
            // Ensures the calling user keeps an entry on the corpus. The permissions collection
            // passed in is changed in place.
            if (Session.Current != null)
            {
                // An Admin entry is added for the current user only when no entry exists for that
                // user with permission id 1000.
                if (!permissions.OfType<ObjectPermissionDetails>().Any(existing => existing.Sid.Guid == Session.Current.UserSid && existing.PermissionId == 1000))
                    permissions.Add(new ObjectPermissionDetails(new Sid(Session.Current.UserSid), (int)CorpusPCR.Permissions.Admin, null));
            }
            // The caller's rights are not checked here.
            SecurityManager.Instance.UpdateObjectPermissionsNoCallerPermsCheck(corpusGuid, null, permissions);
        }

        /// <summary>Combine the corpus folder and the corpus name; the result must lie inside the corpus folder.</summary>
        private static string getCorpusFolderPath(string baseFolder, string name)
        {
            // Rejects names that resolve outside the corpus folder. With base C:\Corpora, the name
            // Legal gives C:\Corpora\Legal and passes, while ..\x resolves to C:\x and throws. A
            // separator is appended to the base, so C:\CorporaX does not count as inside
            // C:\Corpora. An empty name resolves to the base itself and is rejected too. An empty
            // base means the current directory.
            string path = Path.Combine(baseFolder, name);
            string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // The combined path is resolved to a full path for the check only.
            string fullPath = Path.GetFullPath(path);
            // The check ignores case.
            if (!fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("The corpus name is not a valid folder name.", "name");
            // Returns the combined path, not the full path.
            return path;
        }

        /// <summary>Throw if the corpus is not registered.</summary>
        private void assertIsRegisteredCorpus(Guid guid)
        {
            // An unknown guid gives null from the registry, and a CorpusNotRegistered exception
            // with a localized message id is thrown.
            if (CorpusRegisty.GetCorpusInfo(guid) == null)
                throw new CorpusNotRegistered(guid, ExceptionMessageSources.Transport, ResourceUI.GetMessageIdRT(ResourceUI.Msgs.ProjectFunctions_CorpusNotRegisteredOnPath, "RD"), guid.ToString());
        }

        /// <summary>
        /// <see cref="CorpusManagerBase.isInProjectOrPublished"/>
        /// </summary>
        protected override bool isInProjectOrPublished(CorpusInfo info)
        {
            // Only the published flag is read, under the read lock. Project use is not consulted.
            CorpusInfo ci;
            bool result;
            // Throws if the corpus is not in the registry.
            using (new ReadLockScope(CorpusRegisty.AssertExistsGetLockAndInfo(info.Guid, out ci)))
                result = ci.IsPublished;
            // The flag is returned after the read lock is released.
            return result;
        }

        /// <summary>
        /// <see cref="CorpusManagerBase.HandleError"/>
        /// </summary>
        protected override void HandleError(Exception e, bool isCritical)
        {
            // Only logs the error. Nothing is rethrown, so the base class goes on after the log
            // entry.
            if (isCritical)
                Log.WriteError("Critical corpus managment error.", e);
            else
                Log.WriteError("Non-critical corpus managment error.", e);
        }

        /// <summary>Hide the local path and fill in the server address and the caller's permission.</summary>
        private CorpusInfo updateCorpusInfoBeforeSendingToClient(CorpusInfo ci)
        {
            // Changes and returns the same object. Every caller in this class passes a clone. The
            // permission filled in is the current caller's own.
            ci.FullPath = null;
            // The address clients use to reach this server.
            ci.ServerURL = ServerConfig.Instance.ClientConnectAddressApplied;
            // The caller's own permission on this corpus.
            ci.Permission = SecurityManager.Instance.GetPermissionOfObject(ci.Guid, PCREnum.Corpus);
            return ci;
        }

        /// <summary>Read the maximum number of open corpora from the configuration.</summary>
        private static int getMaxOpenCorpusCount()
        {
            // The "BatchSize" setting becomes the maximum open corpus count given to the base
            // constructor. Empty or non-numeric values fall back to 15. Zero and negative numbers
            // are passed on as they are.
            string value = ConfigurationSettings.AppSettings["BatchSize"];
            int count;
            // int.TryParse rejects values that are not integers.
            if (!string.IsNullOrEmpty(value) && int.TryParse(value, out count))
                return count;
            // Used when the setting is missing or not an integer.
            return MaxOpenCorpusDefaultCount;
        }

        /// <summary>Create a user name provider for the given session.</summary>
        internal IUserNameProvider GetUserNameProviderForSession(Session session)
        {
            // A null session throws with no parameter name.
            if (session == null) throw new ArgumentNullException();
            // The name provider carries the session's user name.
            return new SimpleUserNameProvider(session.UserName);
        }

        #endregion

        #region IServerCorpusManager Methods

        /// <summary>
        /// <see cref="IServerCorpusManager.GetIndexInfo(Guid)"/>
        /// </summary>
        public IndexInfo[] GetIndexInfo(Guid corpusGuid)
        {
            // Returns the index information for a corpus.
            Log.WriteVerbose(string.Format("GetIndexInfo called for corpus '{0}'.", corpusGuid), sourceForLog, Session.CurrentUserNameForLog);
            // Unknown guids fail here, before any permission check.
            assertIsRegisteredCorpus(corpusGuid);

            IndexInfo[] info;
            CorpusInfo ci;
            // The permission is checked inside the read lock. Publishing takes the write lock, so
            // the published flag cannot change between the check and the read.
            using (new ReadLockScope(CorpusRegisty.AssertExistsGetLockAndInfo(corpusGuid, out ci)))
            {
                // A published corpus needs the Admin right on the corpus. An unpublished one needs
                // the Admin role.
                if (ci.IsPublished)
                    AuthorizationManager.AssertRight(corpusGuid, CorpusPCR.Permissions.Admin);
                else
                    RolePermissionValidator.AssertRole(Role.Admin);

                // Read under the read lock.
                info = GetCorpusObject(ci).GetAllIndexInfos();
            }

            // Returned after the read lock is released.
            return info;
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.HasIndexForLangPair(Guid, string, string, bool)"/>
        /// </summary>
        public bool HasIndexForLangPair(Guid corpusGuid, string srcLangCode, string trgLangCode, bool monoLingAllowed)
        {
            // Needs the View right, then delegates to the internal check under the read lock.
            Log.WriteVerbose(string.Format("HasIndexForLangPair called for corpus '{0}'.", corpusGuid), sourceForLog, Session.CurrentUserNameForLog);
            // Unknown guids fail here, before any permission check.
            assertIsRegisteredCorpus(corpusGuid);
            AuthorizationManager.AssertRight(corpusGuid, CorpusPCR.Permissions.View);
            // The internal check runs under the read lock.
            return HasIndexForLangPairInternal(corpusGuid, srcLangCode, trgLangCode, monoLingAllowed);
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.GetIndexingInfoBlock()"/>
        /// </summary>
        public override CorpusManagerIndexingInfo GetIndexingInfoBlock()
        {
            // Needs the Admin role. Returns the base class's indexing info block.
            Log.WriteVerbose("GetIndexingInfoBlock called.", sourceForLog, Session.CurrentUserNameForLog);
            // Callers without the Admin role fail here.
            RolePermissionValidator.AssertRole(Role.Admin);
            // The base class's indexing info block.
            return indexingInfoBlock;
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.ListDocuments(Guid, RefDocFilter)"/>
        /// </summary>
        public byte[] ListDocuments(Guid corpusGuid, RefDocFilter filter)
        {
            // Without the Edit right or the Admin role this returns null instead of throwing. A
            // null filter lists every document.
            Log.WriteVerbose(string.Format("ListDocuments called for corpus '{0}'.", corpusGuid), sourceForLog, Session.CurrentUserNameForLog);
            // Unknown guids fail here, before any permission check.
            assertIsRegisteredCorpus(corpusGuid);

            //Check permissions
            if (!(AuthorizationManager.HasRight(corpusGuid, CorpusPCR.Permissions.Edit) ||
                RolePermissionValidator.IsInRole(Role.Admin)))
                return null;

            CorpusInfo info;
            List<RefDocInfo> refInfo;
            ByteBuffer bb;
            byte[] retval;
            // The read lock keeps the corpus in place while its documents are listed.
            using (new ReadLockScope(CorpusRegisty.AssertExistsGetLockAndInfo(corpusGuid, out info)))
            {
                Corpus corpus = GetCorpusObject(info);
                // A null filter means no filter, so every document is listed.
                if (filter == null)
                    refInfo = corpus.ListDocuments();
                else
                    refInfo = corpus.ListDocuments(filter);
                bb = new ByteBuffer(84987);
                // The list is serialized inside the read lock.
                retval = ByteBuffer.CompactSaveArrayAndGetBytes(refInfo, false);
            }
            return retval;
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.UpdateDocumentInfo(Guid, RefDocInfo)"/>
        /// </summary>
        public void UpdateDocumentInfo(Guid corpusGuid, RefDocInfo rdi)
        {
            // Needs the Admin right. Runs under the write lock, so no reader sees the document
            // info half changed.
            Log.WriteVerbose(string.Format("UpdateDocumentInfo called for corpus '{0}'.", corpusGuid), sourceForLog, Session.CurrentUserNameForLog);
            // Unknown guids fail here, before any permission check.
            assertIsRegisteredCorpus(corpusGuid);

            //Check permissions
            AuthorizationManager.AssertRight(corpusGuid, CorpusPCR.Permissions.Admin);

            CorpusInfo info;
            // The write lock is held while the document info changes.
            using (new WriteLockScope(CorpusRegisty.AssertExistsGetLockAndInfo(corpusGuid, out info)))
            {
                Corpus corpus = GetCorpusObject(info);
                // The corpus object writes the new document info.
                corpus.UpdateDocumentInfo(rdi);
            }
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.RemoveDocuments(Guid, Guid[])"/>
        /// </summary>
        public void RemoveDocuments(Guid corpusGuid, Guid[] documentIds)
        {
            // Removes the given documents. Ids that are not in the corpus are ignored. If any
            // selected document is open for editing, nothing is removed and
            // DeleteExclusionException is thrown.
            Log.WriteVerbose(string.Format("RemoveDocuments called for corpus '{0}'.", corpusGuid), sourceForLog, Session.CurrentUserNameForLog);
            // Unknown guids fail here, before any permission check.
            assertIsRegisteredCorpus(corpusGuid);

            //Check permissions
            AuthorizationManager.AssertRight(corpusGuid, CorpusPCR.Permissions.Admin);

            CorpusInfo info;
            RefDocInfo[] toDel;
            // The write lock keeps BeginDocumentEditMode, which takes the read lock, from opening
            // a document between the check and the removal.
            using (new WriteLockScope(CorpusRegisty.AssertExistsGetLockAndInfo(corpusGuid, out info)))
            {
                Corpus corpus = GetCorpusObject(info);
                List<RefDocInfo> all = corpus.ListDocuments();
                // Each document is matched against documentIds with a linear search.
                toDel = all.Where(d => documentIds.Contains(d.ID)).ToArray();

                // Checked before anything is removed.
                if (corpus.IsAnyOpenForEditing(toDel))
                    throw new Corpus.DeleteExclusionException();

                // Removes the matched documents.
                corpus.RemoveDocuments(toDel);
            }
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.UpdateKeywords(Guid, Guid, List&lt;string&gt;)"/>
        /// </summary>
        public void UpdateKeywords(Guid corpusGuid, Guid docGuid, List<string> keywords)
        {
            // Replaces a document's keywords and keeps its current description. Needs the Edit
            // right and runs under the write lock.
            Log.WriteVerbose(string.Format("UpdateKeywords called for corpus '{0}' doc '{1}'.", corpusGuid, docGuid), sourceForLog, Session.CurrentUserNameForLog);
            // Unknown guids fail here, before any permission check.
            assertIsRegisteredCorpus(corpusGuid);

            //Check permissions
            AuthorizationManager.AssertRight(corpusGuid, CorpusPCR.Permissions.Edit);

            CorpusInfo info;
            using (new WriteLockScope(CorpusRegisty.AssertExistsGetLockAndInfo(corpusGuid, out info)))
            {
                // Instance is this singleton.
                Corpus corpus = Instance.GetCorpusObject(info);

                List<RefDocInfo> all = corpus.ListDocuments();
                // The document is found by id in the corpus's document list.
                RefDocInfo doc = all.Find(d => d.ID == docGuid);
                // An unknown document id throws.
                if (doc == null) throw new ApplicationException("The requested document is not present in the corpus.");

                // The storage service is opened with the caller's user name and disposed when the
                // update ends.
                using (Corpus.LocalDocumentStorageService ss = corpus.GetDocumentStorageService(doc, GetUserNameProviderForSession(Session.Current)))
                {
                    ss.UpdateDocumentInfo(keywords, doc.Description); // the older UpdateKeywords: the current call sets the description too, kept as it is
                }
            }
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.SetAlignmentDocFinished(Guid, Guid, bool)"/>
        /// </summary>
        public void SetAlignmentDocFinished(Guid corpusGuid, Guid docGuid, bool value)
        {
            // Sets the alignment document's finished flag. Needs the Edit right and runs under the
            // write lock.
            Log.WriteVerbose(string.Format("SetAlignmentDocFinished called for corpus '{0}' doc '{1}'.", corpusGuid, docGuid), sourceForLog, Session.CurrentUserNameForLog);
            // Unknown guids fail here, before any permission check.
            assertIsRegisteredCorpus(corpusGuid);

            //Check permissions
            AuthorizationManager.AssertRight(corpusGuid, CorpusPCR.Permissions.Edit);

            CorpusInfo info;
            using (new WriteLockScope(CorpusRegisty.AssertExistsGetLockAndInfo(corpusGuid, out info)))
            {
                // Instance is this singleton.
                Corpus corpus = Instance.GetCorpusObject(info);

                List<RefDocInfo> all = corpus.ListDocuments();
                // The document is found by id in the corpus's document list.
                RefDocInfo doc = all.Find(d => d.ID == docGuid);
                // An unknown document id throws.
                if (doc == null) throw new ApplicationException("The requested document is not present in the corpus.");

                // The storage service is opened with the caller's user name and disposed when the
                // update ends.
                using (Corpus.LocalDocumentStorageService ss = corpus.GetDocumentStorageService(doc, GetUserNameProviderForSession(Session.Current)))
                {
                    ss.SetAlignmentDocFinished(value);
                }
            }
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.BeginGetDocument(Guid, Guid)"/>
        /// </summary>
        public Guid BeginGetDocument(Guid corpusGuid, Guid documentGuid)
        {
            // Checks that the document exists now and starts a job that writes it into job
            // storage. The job takes the read lock again when it runs.
            Log.WriteVerbose(string.Format("RetrieveBinaryDocument called for corpus '{0}' document '{1}'.", corpusGuid, documentGuid), sourceForLog, Session.CurrentUserNameForLog);

            // Unknown guids fail here, before any permission check.
            assertIsRegisteredCorpus(corpusGuid);

            //Check permissions
            AuthorizationManager.AssertRight(corpusGuid, CorpusPCR.Permissions.Edit);

            Guid jobID;
            // The read lock keeps the corpus in place while the document is looked up and the job
            // is started.
            using (new ReadLockScope(CorpusRegisty.AssertExistsGetLockAndInfo(corpusGuid, out CorpusInfo info)))
            {
                // Instance is this singleton.
                Corpus corpus = Instance.GetCorpusObject(info);

                List<RefDocInfo> all = corpus.ListDocuments();
                // The document is found by id in the corpus's document list.
                RefDocInfo rdi = all.Find(doc => doc.ID == documentGuid);
                // An unknown document id throws.
                if (rdi == null) throw new ApplicationException("The requested document is not present in the corpus.");

                //Begin the export job
                DocumentExportJob job = new DocumentExportJob(corpusGuid, rdi);
                // The job belongs to the caller's session.
                jobID = ServerJobManager.Instance.StartJob(job, Session.Current.SessionKey); // StartJob gives the job id
            }

            // The id is returned after the read lock is released.
            return jobID;
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.BeginAddDocument(Guid, Guid)"/>
        /// </summary>
        public Guid BeginAddDocument(Guid corpusGuid, Guid uploadedDataId)
        {
            // Needs the Edit right. No lock is taken here. The job's constructor throws right away
            // if the uploaded file is not in job storage.
            Log.WriteVerbose(string.Format("AddDocument called for corpus '{0}' uploadId '{1}'.", corpusGuid, uploadedDataId), sourceForLog, Session.CurrentUserNameForLog);

            // Unknown guids fail here, before any permission check.
            assertIsRegisteredCorpus(corpusGuid);

            //Check permissions
            AuthorizationManager.AssertRight(corpusGuid, CorpusPCR.Permissions.Edit);

            //Startup the job
            AddDocumentJob job = new AddDocumentJob(corpusGuid, uploadedDataId);
            // Returns the started job's id to the caller.
            return ServerJobManager.Instance.StartJob(job, Session.Current.SessionKey); // StartJob gives the job id
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.BeginDocumentEditMode"/>
        /// </summary>
        public IDocumentEditHandler BeginDocumentEditMode(Guid corpusGuid, Guid documentGuid)
        {
            // Returns a remote handler that edits one document. The handler owns a storage service
            // opened with the session's user name. It is disposed when the handler is disposed or,
            // through DisconnectedObject, when its remoting connection is dropped.
            assertIsRegisteredCorpus(corpusGuid);

            //Check permissions
            AuthorizationManager.AssertRight(corpusGuid, CorpusPCR.Permissions.Edit);

            // The session's user name is given to the storage service.
            Session sess = Session.Current;
            if (sess == null) 
                throw new InvalidOperationException("There must be a valid user session to call this function (must provide username for corpus edit).");

            IDocumentEditHandler retval;
            // The read lock is held only while the handler is created. The handler outlives it.
            using (new ReadLockScope(CorpusRegisty.AssertExistsGetLockAndInfo(corpusGuid, out CorpusInfo info)))
            {
                // Instance is this singleton.
                Corpus corpus = Instance.GetCorpusObject(info);

                List<RefDocInfo> all = corpus.ListDocuments();
                // The document is found by id in the corpus's document list.
                RefDocInfo rdi = all.Find(doc => doc.ID == documentGuid);
                // An unknown document id throws.
                if (rdi == null) throw new ApplicationException("The requested document is not present in the corpus.");

                // The read-only state is looked up by the document's CorpusId. Read-only documents
                // throw DocReadOnlyException.
                if (corpus.GetDocumentReadOnly(rdi.CorpusId))
                    throw new DocReadOnlyException();

                // The service stays open inside the handler and is not disposed here.
                Corpus.LocalDocumentStorageService ss = corpus.GetDocumentStorageService(rdi, GetUserNameProviderForSession(sess));
                // The handler takes over the storage service.
                retval = new DocumentEditHandler(ss);
            }

            // The handler is returned after the read lock is released.
            return retval;
        }

        /// <summary>
        /// <see cref="IServerCorpusManager.BeginExportDocuments(ReferenceDocumentsExportOptions)"/>
        /// </summary>
        public Guid BeginExportDocuments(ReferenceDocumentsExportOptions options)
        {
            // Starts a job that exports the selected documents. Ids in options.DocumentGuids that
            // are not in the corpus are ignored. The matching list is copied inside the read lock
            // before the job is created.
            Log.WriteVerbose(string.Format("BeginExportDocuments called for corpus '{0}'.", options.CorpusGuid), sourceForLog, Session.CurrentUserNameForLog);
            // Unknown guids fail here, before any permission check.
            assertIsRegisteredCorpus(options.CorpusGuid);

            //Check permissions
            AuthorizationManager.AssertRight(options.CorpusGuid, CorpusPCR.Permissions.Edit);
            Guid gID;
            // The read lock is held while the documents are listed and the job is started.
            using (new ReadLockScope(CorpusRegisty.AssertExistsGetLockAndInfo(options.CorpusGuid, out CorpusInfo info)))
            {
                Corpus corpus = GetCorpusObject(info);
                List<RefDocInfo> all = corpus.ListDocuments();
                // Lazy until ToList below, which runs inside the lock.
                IEnumerable<RefDocInfo> filteredDocs = all.Where(doc => options.DocumentGuids.Contains(doc.ID));

                // The job gets the corpus info, the chosen documents and the compression option.
                ExportRefDocJob job = new ExportRefDocJob(info, filteredDocs.ToList(), options.CompressionOption);

                // The job belongs to the caller's session.
                gID = ServerJobManager.Instance.StartJob(job, Session.Current.SessionKey); // StartJob gives the job id
            }

            // The id is returned after the read lock is released.
            return gID;
        }


        /// <summary>
        /// Exports documents into a unique temporary folder through the base job, then packs that
        /// folder's files into a zip named by the job id in job storage.
        /// </summary>
        internal class ExportRefDocJob : ExportReferenceDocsJobBase<INoGuiContext> // the older non-GUI ExportReferenceDocsJob is the current base (its export folder and file name are given to its constructor)
        {
            public ExportRefDocJob(CorpusInfo corpusInfo, List<RefDocInfo> documents, RentaZo.Common.Application.UserApplicationData.CompressionOptions compressionOptions)
                : base(documents, corpusInfo, compressionOptions == RentaZo.Common.Application.UserApplicationData.CompressionOptions.CompressInSingleFile ? XliffExportCompressOptions.CompressInSingleFile : XliffExportCompressOptions.ExportIndividually,
                    IOHelper.GetUniqueSubfolder(Bridarix.Utils.TempPathHelper.GetTempPathC(), ""), Guid.NewGuid().ToString()) // the file name: any unique name, the client names the downloaded file itself
            {
                // The base constructor receives the folder path, and the folder is created here if
                // it does not exist.
                if (!Directory.Exists(exportDirectory)) Directory.CreateDirectory(exportDirectory);
            }

            /// <summary>
            /// Packs the exported files into a zip after the base export has run.
            /// </summary>
            public override void DoJob()
            {
                // The base export writes the files into exportDirectory.
                base.DoJob();

                // The zip is named by this job's id in job storage.
                string zipPath = Path.Combine(ServerJobManager.JobStoragePath, base.JobInfo.JobId.ToString());
                // The zip file is created, or overwritten, with exclusive access.
                using (FileStream fsOut = new FileStream(zipPath, FileMode.Create, FileAccess.Write, FileShare.None))
                using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream zos = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(fsOut))
                {
                    // Only files at the top level of the folder are packed, each under its bare
                    // file name.
                    foreach (FileInfo fi in new DirectoryInfo(exportDirectory).GetFiles())
                    {
                        // Each file gets its own zip entry.
                        zos.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(fi.Name));
                        // Each exported file is opened for reading with exclusive access.
                        using (FileStream fsIn = new FileStream(fi.FullName, FileMode.Open, FileAccess.Read, FileShare.None))
                        {
                            // Copies in 200 KB chunks until Read returns 0.
                            byte[] data = new byte[200 * 1024];
                            int size = 0;
                            // Read returns 0 at the end of the file, which ends the copy.
                            while ((size = fsIn.Read(data, 0, data.Length)) > 0)
                                zos.Write(data, 0, size);
                        }
                    }
                }

                // On success the temporary folder is removed right away. doDispose covers failure
                // and cancel.
                if (Directory.Exists(exportDirectory)) IOHelper.DeleteDirectoryRetry(exportDirectory, true);
            }

            /// <summary>
            /// Removes the temporary folder if it still exists.
            /// </summary>
            protected override void doDispose()
            {
                // A null or empty path, or a folder that is already gone, is skipped.
                if (!string.IsNullOrEmpty(exportDirectory)
                  && Directory.Exists(exportDirectory))
                    IOHelper.DeleteDirectoryRetry(exportDirectory, true);

                // The base class then releases its own resources.
                base.doDispose();
            }

            /// <summary>
            /// The corpus is opened with no user name provider.
            /// </summary>
            protected override CorpusProxy getCorpus(CorpusInfo coprusInfo)
            {
                // Delegates to the singleton's local corpus access.
                return ServerCorpusManager.Instance.GetLocalCorpus(coprusInfo, null);
            }
        }


        /// <summary>
        /// <see cref="IServerCorpusManager.BeginImportDocuments(ReferenceDocumentsImportOptions)"/>
        /// </summary>
        public Guid BeginImportDocuments(ReferenceDocumentsImportOptions options)
        {
            // Needs the Admin right. The write lock is held only while the job is created and
            // started. The import itself runs later in the job.
            Log.WriteVerbose(string.Format("BeginImportDocuments called for corpus '{0}'.", options.CorpusGuid), sourceForLog, Session.CurrentUserNameForLog);
            // Unknown guids fail here, before any permission check.
            assertIsRegisteredCorpus(options.CorpusGuid);

            //Check permissions
            AuthorizationManager.AssertRight(options.CorpusGuid, CorpusPCR.Permissions.Admin);

            CorpusInfo info;
            // The write lock is held while the job is created and started.
            using (new WriteLockScope(CorpusRegisty.AssertExistsGetLockAndInfo(options.CorpusGuid, out info)))
            {
                // The uploaded data is read from job storage under the upload guid.
                ImportRefDocJob job = new ImportRefDocJob(info,
                    Path.Combine(ServerJobManager.JobStoragePath, options.UploadedDataGuid.ToString()));
                // Returns the job id from inside the using block, so the lock is released after
                // StartJob returns.
                return ServerJobManager.Instance.StartJob(job, Session.Current.SessionKey); // StartJob gives the job id
            }
        }

        /// <summary>
        /// Unpacks the uploaded zip into a unique temporary folder, fills the base file list with
        /// the unpacked paths, then runs the base import on them.
        /// </summary>
        private class ImportRefDocJob : ImportReferenceDocsJobBase<INoGuiContext> // the older non-GUI ImportReferenceDocsJob is the current base
        {
            /// <summary>
            /// Path of the uploaded zip in job storage.
            /// </summary>
            private string uploadedDataFile;
            /// <summary>
            /// Set in DoJob, so doDispose finds it null if the job never ran.
            /// </summary>
            private string exportDirectory;
            public ImportRefDocJob(CorpusInfo corpusInfo, string uploadedDataFile)
                : base(corpusInfo, new List<string>())
            {
                // The base list starts empty and is filled in DoJob.
                this.uploadedDataFile = uploadedDataFile;
            }

            /// <summary>
            /// Unpacks the zip and then hands the files to the base import.
            /// </summary>
            public override void DoJob()
            {
                // A new unique folder is taken each time the job runs.
                exportDirectory = IOHelper.GetUniqueSubfolder(Bridarix.Utils.TempPathHelper.GetTempPathC(), "");
                // Created here if it does not exist yet.
                if (!Directory.Exists(exportDirectory)) Directory.CreateDirectory(exportDirectory);

                // Cleared so a repeated run does not list files twice.
                base.fileNames.Clear();
                // The uploaded zip is opened for reading.
                using (FileStream fsInZip = new FileStream(uploadedDataFile, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    // The zip entries are read from the open stream.
                    ICSharpCode.SharpZipLib.Zip.ZipFile zf = new ICSharpCode.SharpZipLib.Zip.ZipFile(fsInZip);

                    foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry ze in zf)
                    {
                        // Checked before each entry. Returning skips the base import, and the
                        // extracted files are removed on dispose.
                        if (base.JobInfo.IsCancelled) return;
                        // Only the file name part of each entry is kept, so every file lands
                        // directly in the temporary folder and writes stay inside it.
                        string fileName = Path.Combine(exportDirectory, Path.GetFileName(ze.Name));
                        // The path is added before the file is written.
                        fileNames.Add(fileName);
                        // The entry is opened for reading and its target file is created.
                        using (Stream zs = zf.GetInputStream(ze))
                        using (FileStream fsOut = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            // Copies in 200 KB chunks until Read returns 0.
                            byte[] data = new byte[200 * 1024];
                            int size = 0;
                            // Read returns 0 at the end of the entry, which ends the copy.
                            while ((size = zs.Read(data, 0, data.Length)) > 0)
                                fsOut.Write(data, 0, size);
                        }
                    }
                }

                // Runs the base import on the files listed in fileNames.
                base.DoJob();
            }

            /// <summary>
            /// Removes the temporary folder and the uploaded zip.
            /// </summary>
            protected override void doDispose()
            {
                // A null or empty path, or a folder that is already gone, is skipped.
                if (!string.IsNullOrEmpty(exportDirectory) && Directory.Exists(exportDirectory))
                    IOHelper.DeleteDirectoryRetry(exportDirectory, true);
                // The uploaded zip is deleted whether the import succeeded, failed or was
                // cancelled.
                if (!string.IsNullOrEmpty(uploadedDataFile) && File.Exists(uploadedDataFile))
                    IOHelper.DeleteFileRetry(uploadedDataFile);

                // The base class then releases its own resources.
                base.doDispose();
            }

            /// <summary>
            /// The corpus is opened with no user name provider.
            /// </summary>
            protected override CorpusProxy getCorpus(CorpusInfo coprusInfo)
            {
                // Delegates to the singleton's local corpus access.
                return ServerCorpusManager.Instance.GetLocalCorpus(coprusInfo, null);
            }

            /// <summary>
            /// Called by the base job to refresh its corpus info.
            /// </summary>
            protected override void updateCorpusInfo() // the current base asks for it: the corpus info from this server's registry
            {
                // The corpus info is refreshed from this server's registry.
                corpusInfo = ServerCorpusManager.Instance.GetLocalUpdatedInfo(corpusInfo);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Exports a reference document into the job storage to be downloaded by the client.
        /// </summary>
        internal class DocumentExportJob : JobBase
        {
            /// <summary>
            /// Identifies the corpus; it is looked up again when the job runs.
            /// </summary>
            private Guid corpusGuid;
            /// <summary>
            /// Document to export, taken from the corpus list when the job was created.
            /// </summary>
            private RefDocInfo docInfo;
            /// <summary>
            /// Path to the exported file to be sent to client.
            /// </summary>
            public string FilePath { get; private set; }

            /// <summary>
            /// Create new job
            /// </summary>
            public DocumentExportJob(
                Guid corpusGuid,
                RefDocInfo docInfo
                )
            {
                // An empty guid is rejected with ArgumentNullException, the same as a null
                // document.
                if (corpusGuid == Guid.Empty || docInfo == null) throw new ArgumentNullException();
                // The corpus guid is kept for the lookup in DoJob.
                this.corpusGuid = corpusGuid;
                // The document info is kept for the export in DoJob.
                this.docInfo = docInfo;
                // The output path is fixed at construction and named by the job's id in job
                // storage.
                this.FilePath = Path.Combine(ServerJobManager.JobStoragePath, JobInfo.JobId.ToString());
            }

            /// <summary>
            /// <see cref="IJob.DoJob"/>
            /// </summary>
            public override void DoJob()
            {
                // Takes the read lock again, because the job runs after BeginGetDocument released
                // its own. If the corpus was deleted in the meantime, this throws.
                using (new ReadLockScope(CorpusRegisty.AssertExistsGetLockAndInfo(corpusGuid, out CorpusInfo info)))
                {
                    // The corpus object is fetched under the read lock.
                    Corpus corpus = ServerCorpusManager.Instance.GetCorpusObject(info);

                    // A binary document is retrieved to a temporary path and moved into place.
                    // File.Move throws if the target file already exists.
                    if (docInfo.DocType == RefDocType.Binary)
                    {
                        // The corpus gives back the temporary path of the retrieved file.
                        string tempStoragePath = corpus.RetrieveBinaryDocument(docInfo);
                        File.Move(tempStoragePath, this.FilePath);
                    }
                    else
                    {
                        // Other document types are rebuilt from their stored rows and preview
                        // folder by RefDocBinaryExporter.
                        using (Corpus.LocalDocumentStorageService storage = corpus.GetDocumentStorageService(docInfo, null)) // no user name: nothing is edited
                        {
                            // The document's stored rows.
                            DocumentRow[] segments = storage.RetrieveDocument();
                            // The preview folder comes from the storage service.
                            string previewFolder = storage.GetPreviewFolder();

                            // The exporter takes the rows, the document info, the preview folder
                            // and the storage's tag definition and external preview info.
                            RefDocBinaryExporter exporter = new RefDocBinaryExporter(
                                segments,
                                docInfo,
                                previewFolder,
                                storage.TagDefinition, storage.ExternalPreviewInfo); // the older FilterConfig: the document's tag definition and external preview
                            // Writes the exported document to FilePath.
                            exporter.Export(this.FilePath);
                        }
                    }
                }
            }

            /// <summary>
            /// <see cref="IJob.UpdateResourceLastUsedTime"/>
            /// </summary>
            public override void UpdateResourceLastUsedTime()
            {
            }
        }

        /// <summary>
        /// Gives the local server access to the corpus management functions through the remoting framework.
        /// </summary>
        public class LocalServerCorpusHelper : MarshalByRefObject, ILocalServerCorpusHelper
        {
            #region Singleton

            /// <summary>
            /// Created eagerly during type initialization, like the manager itself.
            /// </summary>
            private static readonly LocalServerCorpusHelper __instance = new LocalServerCorpusHelper();

            /// <summary>Get the singleton instance.</summary>
            public static LocalServerCorpusHelper Instance { get { return __instance; } }

            /// <summary>Create the helper.</summary>
            public LocalServerCorpusHelper()
            {
            }

            #endregion

            /// <summary>
            /// Prevent endless object lifetime.
            /// </summary>
            public override object InitializeLifetimeService()
            {
                // A null lease means the object never expires.
                return null;
            }

            /// <summary>
            /// <see cref="ILocalServerCorpusHelper.GetLocalList"/>
            /// </summary>
            public List<CorpusInfo> GetLocalList(CorpusInfo filter)
            {
                // None of these methods check permissions. They go straight to the manager's local
                // methods.
                return ServerCorpusManager.Instance.GetLocalList(filter);
            }

            /// <summary>
            /// <see cref="ILocalServerCorpusHelper.GetPinnedCorpusInfos"/>
            /// </summary>
            public List<CorpusInfo> GetPinnedCorpusInfos(CorpusInfo filter)
            {
                // Delegates to the singleton.
                return ServerCorpusManager.Instance.GetPinnedCorpusInfos(filter);
            }


            /// <summary>
            /// <see cref="ILocalServerCorpusHelper.CreateCorpus"/>
            /// </summary>
            public CorpusInfo CreateCorpus(CorpusInfo ci)
            {
                // Creates the corpus locally only. Unlike CreateCorpus, it does not publish it or
                // set permissions.
                return ServerCorpusManager.Instance.CreateLocal(ci);
            }

            /// <summary>
            /// <see cref="ILocalServerCorpusHelper.RegisterCorpus"/>
            /// </summary>
            public bool RegisterCorpus(CorpusInfo ci)
            {
                // Returns false, and changes nothing, if the registry already holds the corpus. No
                // corpus lock is taken.
                if (CorpusRegisty.Contains(ci)) return false;
                // Adds the corpus to the registry.
                CorpusRegisty.AddOrModifyCorpus(ci);
                // True means the corpus was added.
                return true;
            }

            /// <summary>
            /// <see cref="ILocalServerCorpusHelper.UnregisterCorpus"/>
            /// </summary>
            public bool UnregisterCorpus(CorpusInfo ci)
            {
                // The loaded corpus is closed before its registry entry is removed.
                ServerCorpusManager.Instance.localCorpusLoadManager.CloseCorpus(ci);
                // Returns the registry's result for the removal.
                return CorpusRegisty.Remove(ci);
            }

            /// <summary>
            /// <see cref="ILocalServerCorpusHelper.UpdateCorpusInfo"/>
            /// </summary>
            public CorpusInfo UpdateCorpusInfo(CorpusInfo ci)
            {
                // Delegates to the singleton.
                return ServerCorpusManager.Instance.GetLocalUpdatedInfo(ci);
            }

            /// <summary>
            /// <see cref="ILocalServerCorpusHelper.ModifyCorpus"/>
            /// </summary>
            public bool ModifyCorpus(CorpusInfo ci)
            {
                // Passes on ModifyLocal's result.
                return ServerCorpusManager.Instance.ModifyLocal(ci);
            }

            /// <summary>
            /// <see cref="ILocalServerCorpusHelper.DeleteCorpus"/>
            /// </summary>
            public void DeleteCorpus(CorpusInfo ci)
            {
                // Deletes the corpus locally without unpublishing it.
                ServerCorpusManager.Instance.DeleteLocal(ci);
            }

            /// <summary>
            /// <see cref="ILocalServerCorpusHelper.GetCorpus"/>
            /// </summary>
            public CorpusProxy GetCorpus(CorpusInfo ci, IUserNameProvider userNameProvider)
            {
                // Passes the given user name provider to the local corpus.
                return ServerCorpusManager.Instance.GetLocalCorpus(ci, userNameProvider);
            }

            /// <summary>
            /// <see cref="ILocalServerCorpusHelper.GetCorpusExclusive"/>
            /// </summary>
            public void GetCorpusExclusive(CorpusInfo corpusInfo)
            {
                // Takes exclusive use through the singleton.
                ServerCorpusManager.Instance.GetCorpusExclusive(corpusInfo);
            }

            /// <summary>
            /// <see cref="ILocalServerCorpusHelper.ReleaseCorpusExclusive"/>
            /// </summary>
            public void ReleaseCorpusExclusive(CorpusInfo corpusInfo)
            {
                // Ends exclusive use through the singleton.
                ServerCorpusManager.Instance.ReleaseCorpusExclusive(corpusInfo);
            }
        }

        /// <summary>
        /// Contains the data for reference document adding jobs.
        /// </summary>
        internal class AddDocumentJob : JobBase
        {
            /// <summary>
            /// The corpus is looked up again when the job runs.
            /// </summary>
            private Guid corpusGuid;
            /// <summary>
            /// Path of the uploaded file in job storage.
            /// </summary>
            private string uploadedFile;

            /// <summary>
            /// Initialize
            /// </summary>
            public AddDocumentJob(Guid corpusGuid, Guid uploadedDataId)
            {
                // The corpus guid is kept for the lookup in DoJob.
                this.corpusGuid = corpusGuid;

                // The path is built from the upload id in job storage.
                uploadedFile = Path.Combine(ServerJobManager.JobStoragePath, uploadedDataId.ToString());

                // Checked at construction, so BeginAddDocument fails before the job starts.
                if (!File.Exists(uploadedFile))
                    throw new System.ApplicationException("No uploaded document with the specified id is found.");
            }

            /// <summary>
            /// <see cref="IJob.DoJob"/>
            /// </summary>
            public override void DoJob()
            {
                // A unique temporary path per run, into which the importer unpacks the upload.
                string tempPath = Path.Combine(Bridarix.Utils.TempPathHelper.GetTempPathC(), Guid.NewGuid().ToString());
                // The outer finally removes the upload and the temporary path.
                try
                {
                    // Unpacks the upload and exposes the document's type and contents.
                    RefDocBinaryImporter importer = new RefDocBinaryImporter();
                    // The inner finally deletes the importer's binary file.
                    try
                    {
                        // Unpacking happens before the lock is taken, so the read lock covers only
                        // the add.
                        importer.Import(uploadedFile, tempPath);

                        // A read lock is enough here. The add itself goes through the corpus's
                        // DocumentAdder.
                        using (new ReadLockScope(CorpusRegisty.AssertExistsGetLockAndInfo(corpusGuid, out CorpusInfo info)))
                        using (Corpus.DocumentAdder adder = ServerCorpusManager.Instance.GetCorpusObject(info).GetDocumentAdder())
                        {
                            // The add depends on the document type. Monolingual and bilingual
                            // documents also pass the temporary path, tag definition and external
                            // preview. Alignment documents pass only the document. Binary
                            // documents pass the info and the binary file path. Any other type
                            // throws.
                            if (importer.DocInfo.DocType == RefDocType.Monolingual) // the older MonoLing/BiLing and documents are the current RefDocType values and 016's *DocumentCore classes
                                adder.AddDocument(
                                    (MonoLingDocumentCore)importer.Document,
                                    tempPath,
                                    importer.TagDefinition, importer.ExternalPreviewInfo);
                            else if (importer.DocInfo.DocType == RefDocType.Bilingual)
                                adder.AddDocument(
                                    (BiLingDocumentCore)importer.Document,
                                    tempPath,
                                    importer.TagDefinition, importer.ExternalPreviewInfo);
                            else if (importer.DocInfo.DocType == RefDocType.Alignment)
                                adder.AddDocument((AlignmentDocumentCore)importer.Document);
                            else if (importer.DocInfo.DocType == RefDocType.Binary)
                                adder.AddDocument(
                                    importer.DocInfo,
                                    importer.BinaryDocumentPath);
                            else
                                throw new ApplicationException("Unknown document type.");
                        }
                    }
                    finally
                    {
                        // Deletes the extracted binary file after the add, whether it succeeded or
                        // not.
                        if (File.Exists(importer.BinaryDocumentPath)) IOHelper.DeleteFileRetry(importer.BinaryDocumentPath);
                    }
                }
                finally
                {
                    // The upload and the temporary folder are removed whether the add succeeded or
                    // failed, so a failed add cannot be run again with the same upload id.
                    if (File.Exists(uploadedFile)) IOHelper.DeleteFileRetry(uploadedFile);
                    // The temporary folder is deleted with its contents.
                    if (Directory.Exists(tempPath)) IOHelper.DeleteDirectoryRetry(tempPath, true);
                }
            }

            /// <summary>
            /// <see cref="IJob.UpdateResourceLastUsedTime"/>
            /// </summary>
            public override void UpdateResourceLastUsedTime()
            {
            }
        }
#endregion
    }
}
