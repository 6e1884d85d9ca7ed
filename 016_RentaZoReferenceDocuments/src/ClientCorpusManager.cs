namespace RentaZo.ReferenceDocuments
{
	using System;
	using System.Text;
	using System.Collections;
	using System.Collections.Generic;
	using System.Windows.Forms;
	
	using RentaZo.Common;
	using RentaZo.Common.Application;
    using RentaZo.Common.Security;
	using RentaZo.Common.Remoting;
	using System.Linq; // was RentaZo.Common.ExtensionMethods, in no part: Where/ToList/ToArray
	using RentaZo.Networking.Common.Security;

	using RentaZo.Security;
	using static RentaZo.Security.CorpusPCR;

	using RentaZo.ReferenceDocuments.Common;
	using RentaZo.CoreStructures; // CorpusHit, LSCHit, ConcordanceResult/Settings, Segment
	using Segment = RentaZo.CoreStructures.Segment;
	using AppStartupController = Bridarix.Utils.Application.AppStartupController;
	using ByteBuffer = Bridarix.Utils.Serialization.ByteBuffer;
	using RentaZo.Security.Client; // ClientPermissionHelper: the older PermissionHelper's update calls
	using MessageBoxEx = RentaZo.Security.Client.MessageBoxExForClientSessionManager; // as 158's ShareCorpusOnServerController
	using RentaZo.ReferenceDocuments.CorpusManager;
	using RentaZo.Common.Activation;

	using Log = Bridarix.Utils.Log;
	using ActiveObjectBase = RentaZo.TranslationEnvironment.AsyncLookupHandlerBase; // the lookup handlers' base now
	using ExclusionException = Bridarix.Utils.Threading.ExclusionException;
    using RentaZo.Activator.Common;
    using RentaZo.TranslationEnvironment;
    using System.Diagnostics;
    using Belikov.GenuineChannels.GenuineExceptions;
    using RentaZo.ReferenceDocuments.Common.Mediation.Documents;
    using RentaZo.Common.Utils;

    /// <summary>
	/// Manages corpus processing and caching. Attempts to 
	/// only download corpus hits only if they are not given, or
	/// refresh downloads if not recent enough or too smallish to have
	/// enough hits.
	/// </summary>
	public class ClientCorpusManager : CorpusManagerBase
	{
		private static ClientCorpusManager __instance;

		public static ClientCorpusManager Instance
		{
            get
            {
                // The instance is created lazily with no lock, so the first access is expected on
                // a single thread.
                if (__instance == null)
                {
                    __instance = new ClientCorpusManager();
                }
                return ClientCorpusManager.__instance;
            }
		}

		private Guid currentProjectID = Guid.Empty;
		private CorpusCollection projectCorpusInfoList = new CorpusCollection();

		/// <summary>
		/// One cached proxy is kept per server URL, and GetServerManager resolves it.
		/// </summary>
		RemoteCachedObject<IServerCorpusManager> remoteProxy = new RemoteCachedObject<IServerCorpusManager>("ServerCorpusManager");
		private Dictionary<string, List<CorpusInfo>> ProjectCorpusByURLTable;
		private CorpusSettingsManager corpusSettingsManager;
		private IUserNameProvider userNameProvider;

		private LocalHandler localHandler;
		private RemoteHandlerCollection remoteHandlers = new RemoteHandlerCollection();

        protected ClientCorpusManager()
            : base(!AppStartupController.Instance.IsServerRunning(), 7)
        {
            // The constructor refuses to run in the server process. The base class receives true
            // when no local server is running.
            if (IsRentaZoServer.IsServer)
                throw new InvalidOperationException("ClientCorpusManager must not be used in the server. Move common codebase to parent class.");
            // The running state is recorded once here, and LocalServerManagement compares every
            // later check against it.
            isServerRunningAtStartup = AppStartupController.Instance.IsServerRunning();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                stopHandlers();
            }
            base.Dispose(disposing);
        }
        
        private bool isServerRunningAtStartup = false; // Server state at the time of first CorpusManager request. The client cannot start while the server is running anyway.

        bool isServerVersionDetemined = false;
        bool isServer45 = false;

        internal bool LocalServerManagement
        {
            get
            {
                if (AppStartupController.Instance == null) // was SetupHelper.IsRentaZoServerInstalledCached() (in no part): the current controller checks the server's installation in IsServerRunning
                    return false;

                // A change in the local server's running state after client startup is reported as
                // an error that requires a restart, because the choice between local-server
                // management and in-process management is fixed from the state at startup.
                if (!isServerRunningAtStartup && AppStartupController.Instance.IsServerRunning())
                    throw new ClientNeedRestartForResFx(ExceptionMessageSources.ModuleResources, "Application.Startup.ServerStartedAfterClient", new string[0]);
                if (isServerRunningAtStartup && !AppStartupController.Instance.IsServerRunning())
                    throw new ClientNeedRestartForResFx(ExceptionMessageSources.ModuleResources, "Application.Startup.ServerStoppedWhileClientIsRunning", new string[0]);

                if (!AppStartupController.Instance.IsServerRunning())
                    return false;

                // The server version is determined once and cached. Later calls return the cached
                // result without contacting the server.
                if (isServerVersionDetemined)
                    return isServer45;
                //-- Otherwise, determine whether server is version 4.5 or later.

                ClientSessionManager.Instance.ValidateAndGetUserSession("localhost");
                isServer45 = ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(4, 5, 0), "localhost");
                isServerVersionDetemined = true;
                return isServer45;
            }
        }

        object serverCourpusHelperLock = new object();

        ILocalServerCorpusHelper __serverCorpusHelper = null;
        private ILocalServerCorpusHelper localServerHelper
        {
            get
            {
                // The proxy is created lazily and only once, even when several threads ask for it
                // at the same time.
                lock (serverCourpusHelperLock)
                {
                    if (__serverCorpusHelper == null)
                        __serverCorpusHelper = RemotingClientHelper.Instance.GetObject<ILocalServerCorpusHelper>("localhost", "LocalServerCorpusHelper");
                }
                return __serverCorpusHelper;
            }
        }

		// =======================
		// Corpus management
		// =======================

		// Returns a list of all corpora MS knows about, which are accessible to the user.
		public List<CorpusInfo> GetCorpusInfos(string url, CorpusInfo filter)
		{
            if (isMyComputerUrl(url))
                return GetLocalList(filter);
            
            byte[] resultBytes = GetServerManager(url).GetCorpusInfos(filter.ToListFilter());
			ByteBuffer bb = new ByteBuffer(resultBytes);
            // The server returns the corpus infos serialized in a byte array. The lengths are
            // stored in two bytes, and the array is loaded into a list.
            List<CorpusInfo> result = new List<CorpusInfo>(ByteBuffer.CreateAndCompactLoadArray<CorpusInfo>(resultBytes, false, b => new CorpusInfo(b)));
			// Infos from the server are stamped with the requested URL, because later calls route
			// by ServerURL.
			foreach (CorpusInfo info in result)
				info.ServerURL = url;
			return result;
		}

        public List<CorpusInfo> GetCorpusInfos(string serverUrl, IList<Guid> corpusGuids)
        {
            if (isMyComputerUrl(serverUrl))
            {
                // Get all local infos, then return those that match the requested GUIDs.
                return GetLocalList(null).Where(ci => corpusGuids.Contains(ci.Guid)).ToList();
            }
            else
            {
                // Get infos from server.
                List<CorpusInfo> result = ByteBuffer.CreateAndCompactLoadArray<CorpusInfo>(GetServerManager(serverUrl).GetCorpusInfos(corpusGuids.ToArray()), false, b => new CorpusInfo(b)).ToList();
                foreach (CorpusInfo info in result)
                    info.ServerURL = serverUrl;
                return result;
            }
        }
        public List<CorpusInfo> GetLocalList(CorpusInfo filter)
        {
            if (this.LocalServerManagement)
                return localServerHelper.GetLocalList(filter);
            else
                return base.GetLocalList(filter);
        }

        /// <summary>
        /// Gets the list of pinned corpora for the user.
        /// </summary>
        public List<CorpusInfo> GetPinnedCorpusInfos(CorpusInfo filter)
        {
            if (this.LocalServerManagement)
                return localServerHelper.GetPinnedCorpusInfos(filter);
            else
                return base.GetPinnedCorpusInfos(filter);
        }

		/// <summary>
		/// Dear CorpusManager: please update my metadata.
		/// </summary>
		/// <param name="ci">Valid CorpusInfo that identifies an existing corpus.</param>
		/// <returns>The info of the corpus from the server.</returns>
		public CorpusInfo UpdateCorpusInfo(CorpusInfo ci, bool noLoginError)
		{
			if (ci.IsLocal())
			{
				// the request is to be sent to the local corpus manager
				if (LocalServerManagement)
					ci = this.localServerHelper.UpdateCorpusInfo(ci);
				else
				{
					ci = GetLocalUpdatedInfo(ci);
					// Contains returns an index, and -1 means the corpus is not in the project.
					// The project copy is refreshed only if the corpus is already there.
					if (ProjectCorpusList.Contains(ci) > -1)
						ProjectCorpusList.AddOrModifyCorpus(ci);
				}
			}
			else
			{
                // The URL is saved before the call and restored afterwards, because the updated
                // info may come back without a ServerURL, and that would make it look local.
                string url = ci.ServerURL; // UpdatedCorpusInfo could be with null or empty ServerURL -- keep the original.
				if (noLoginError)
					ci = ByteBuffer.CreateAndCompactLoad<CorpusInfo>(RemotingClientHelper.Instance.GetObject<IServerCorpusManager>(ci.ServerURL, "ServerCorpusManager", RemotingGuiBehavior.Silent).GetUpdatedCorpusInfo(ci.Guid), b => new CorpusInfo(b));
				else
					ci = ByteBuffer.CreateAndCompactLoad<CorpusInfo>(this.GetServerManager(ci.ServerURL).GetUpdatedCorpusInfo(ci.Guid), b => new CorpusInfo(b));
                ci.ServerURL = url;
                // Entries are only refreshed, never added, so updating a corpus does not register
                // it.
                if (CorpusRegisty.Contains(ci))
					CorpusRegisty.AddOrModifyCorpus(ci);
				if (ProjectCorpusList.Contains(ci) > -1)
					ProjectCorpusList.AddOrModifyCorpus(ci);
			}

			return ci;
		}

		/// <summary>
		/// Actually creates a new corpus. The new corpus is returned.
		/// If a corpus is created on the server, its settings also need to be saved to client later.
		/// </summary>
		public CorpusInfo CreateCorpus(string url, CorpusInfo ci)
		{
            return CreateCorpus(url, ci, null);
		}

        /// <summary>
        /// Actually creates a new corpus. The new corpus is returned.
        /// If a corpus is created on the server, its settings also need to be saved to client later.
        /// </summary>
        /// <param name="permissionsToRestore">If non-null, permission on the new corpus are restored as given. Only for non-local corpora.</param>
        public CorpusInfo CreateCorpus(string url, CorpusInfo ci, ObjectPermissionDetailsCollection permissionsToRestore)
        {
            if (isMyComputerUrl(url))
            {
                // Restoring permissions applies only to server corpora, so passing permissions for
                // a local corpus is rejected.
                if (permissionsToRestore != null)
                    throw new ArgumentException("Corpus is to be created on local machine; permissions are not applicable.");

                // create a new local corpus; use the service to avoid access problems
                if (LocalServerManagement)
                    return localServerHelper.CreateCorpus(ci);
                else
                    return CreateLocal(ci);
            }
            else
            {
                // create a remote corpus through the web service
                return CorpusFunctions.CreateAndRegisterCorpus(url, ci, permissionsToRestore); // was the older IServerCorpusManager.CreateCorpus: its remote branch sends the same request (CreateAndPublishCorpus)
            }
        }

		// Registry management ==================================================
		public bool IsCorpusRegistered(string path)
		{
			return CorpusRegisty.Contains(path);
		}

		public bool RegisterCorpus(CorpusInfo ci)
		{
			// When the local server manages corpora, registration is delegated to it and this
			// process's registry is not touched.
			if (LocalServerManagement)
				return this.localServerHelper.RegisterCorpus(ci);

			if (CorpusRegisty.Contains(ci))
				return false;
			
			CorpusRegisty.AddOrModifyCorpus(ci);

			return true;
		}

		public bool UnregisterCorpus(CorpusInfo ci)
		{
			if (LocalServerManagement)
				return this.localServerHelper.UnregisterCorpus(ci);

			// The local corpus is closed before it is removed from the registry, so no open
			// instance outlives its registration.
			this.localCorpusLoadManager.CloseCorpus(ci);
			return CorpusRegisty.Remove(ci);
		}

		// Corpus ops ==================================================

		public bool ModifyCorpus(CorpusInfo ci)
		{
			if (ci.IsLocal())
			{
				if (LocalServerManagement)
					return this.localServerHelper.ModifyCorpus(ci);
				else
					return ModifyLocal(ci);
			}
			else
			{
				this.GetServerManager(ci.ServerURL).ModifyCorpus(ByteBuffer.CompactSaveAndGetBytes(ci));
				return true;
			}
		}

		public void DeleteCorpus(CorpusInfo ci)
		{
			if (ci.IsLocal())
			{
				if (LocalServerManagement)
					this.localServerHelper.DeleteCorpus(ci);
				else
					DeleteLocal(ci);
			}
			else
				GetServerManager(ci.ServerURL).DeleteCorpus(ci.Guid);
		}

		public bool IsRemoteCorpusUsedInServerProject(CorpusInfo ci)
		{
			if (ci.IsLocal())
				throw new InvalidOperationException("Valid for remote corpora only.");
			return GetServerManager(ci.ServerURL).GetCorporaUsedInProject().Contains(ci.Guid); // was IsUsedInServerProject
		}

		// =============================================
		// Corpus access ===============================

        /// <summary>
        /// Gets a corpus proxy for queries. An empty CorpusInfo means the current corpus.
        /// </summary>
        public CorpusProxy GetCorpus(CorpusInfo ci)
        {
            if (!ci.IsLocal())
                return new CorpusFunctions.RemoteCorpusProxy(ci, ci.ServerURL); // was the older CorpusProxy.CreateRemote
            else
            {
                if (LocalServerManagement)
                    return localServerHelper.GetCorpus(ci, ClientCorpusManager.Instance.GetUserNameProvider());
                else
                    return GetLocalCorpus(ci, ClientCorpusManager.Instance.GetUserNameProvider());
            }
        }

        public override void GetCorpusExclusive(CorpusInfo corpusInfo)
        {
            if (LocalServerManagement)
                localServerHelper.GetCorpusExclusive(corpusInfo);
            else
                base.GetCorpusExclusive(corpusInfo);
        }

        public override void ReleaseCorpusExclusive(CorpusInfo corpusInfo)
        {
            if (LocalServerManagement)
                localServerHelper.ReleaseCorpusExclusive(corpusInfo);
            else
                base.ReleaseCorpusExclusive(corpusInfo);
        }

        // time to take care of the asynchronous stuff
		// ======================= =============== =

		/// <summary>
		/// Call this for any open or create project, to tell CorpusManager which are the
		/// related corpora.
		/// </summary>
		public void SetProjectParams(Guid projectID, CorpusCollection projectInfos, CorpusSettingsManager corpusSettingsManager, IUserNameProvider projectUserNameProvider, bool noThrow, bool noRemoteLogin)
		{
			userNameProvider = projectUserNameProvider;

			this.currentProjectID = projectID;
			this.projectCorpusInfoList = projectInfos;
			this.corpusSettingsManager = corpusSettingsManager;
			// Each valid project corpus is replaced by its refreshed info, in place, so the order
			// stays the same.
			for (int i = 0; i < projectCorpusInfoList.CorpusList.Count; i++)
			{
				CorpusInfo info = projectCorpusInfoList.CorpusList[i];
                if (info.IsValid)
                {
                    try
                    {
                        CorpusInfo ci = UpdateCorpusInfo(info, noRemoteLogin);
                        projectCorpusInfoList.CorpusList[i] = ci;
                    }
                    catch (Exception ex)
                    {
                        if (ex is CorpusNotRegistered)
                        {
                            // A corpus that is no longer registered is dropped from the project.
                            // With noThrow the user is told, otherwise the exception is rethrown.
                            projectCorpusInfoList.Remove(info);
                            i--;
                            if (noThrow)
                            {
                                MessageBoxEx.ShowInvokeMainForm(string.Format(RentaZoResourceManager.Instance.GetString("Project.Open.FailedToLoadCorpus"), info.Name, ex.Message), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                            else
                            {
                                throw;
                            }
                        }
                        else
                        {
                            if (noThrow)
                            {
                                // With noThrow, connectivity and authentication failures are
                                // ignored silently, and only other exceptions reach the exception
                                // handler. The corpus stays in the list with its old info.
                                bool unexpected = !(ex is CanNotConnectToRemoteHost
                                    || ex is ClientDidNotReconnectWithinTimeOut
                                    || ex is NotAuthenticatedSecurityException
                                    || ex is ServerDidNotReply
                                    || ex is System.Net.WebException);
                                if (unexpected)
                                {
                                    ExceptionHandler.Instance.Process(ex);
                                }
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }
                }
			}
			// The handlers are rebuilt from the final list, which already reflects any removed
			// corpora.
			refreshHandlerTable();
		}

		public void ProjectDisconnected()
		{
			// Clearing the project list drops every handler. Neither throwing nor remote login is
			// allowed during disconnect.
			SetProjectParams(Guid.Empty, new CorpusCollection(), null, null, true, true);
		}

        public event EventHandler ProjectInfoListChanged;

		/// <summary>
		/// Adds a registered corpus to a project. If necessary, modifies settings - such as remote to local or the other way around.
		/// </summary>
		/// <param name="projectID">The project, needing the corpus.</param>
		/// <param name="ci">Corpus information.</param>
		/// <returns>If the operation is successful; it fails if the project is different (e.g. if project has been closed.)</returns>
		public bool AddCorpusToProject(Guid projectID, CorpusInfo ci)
		{
			// A request for a project that is no longer current is ignored and false is returned.
			if (currentProjectID != projectID)
				return false; // not active any more;

			ci = UpdateCorpusInfo(ci, false);

            // When the local server manages corpora, a published corpus cannot be added.
            if (LocalServerManagement && ci.IsPublished)
                throw new ExclusionException(ci.Name);

            projectCorpusInfoList.CorpusList.Add(ci);
			
			// make it match to the server, do NOT save the result because we don't want anything to change
			if (!ci.IsLocal())
			{
				try
				{
                    ClientPermissionHelper.UpdatePermissionOfPermissionSource(ci, ci.ServerURL, PCREnum.Corpus);
                    CorpusRegisty.AddOrModifyCorpus(ci); 
                }
				catch (Exception ex)
				{
					// Failure to refresh permissions because of connectivity or authentication is
					// tolerated. The corpus is still added, with its earlier permission.
					bool unexpected = !(ex is CanNotConnectToRemoteHost
						|| ex is ClientDidNotReconnectWithinTimeOut
						|| ex is NotAuthenticatedSecurityException
						|| ex is ServerDidNotReply 
                        || ex is System.Net.WebException);
					if (unexpected)
						throw;
				}
			}

			refreshHandlerTable();
            ProjectInfoListChanged?.Invoke(this, null);
			
			return true;
		}

		public bool RemoveCorpusFromProject(Guid projectID, CorpusInfo ci)
		{
			if (currentProjectID != projectID)
				return false; // not active any more;

			if (projectCorpusInfoList.Contains(ci) < 0)
				return false;

			projectCorpusInfoList.Remove(ci);

			refreshHandlerTable();
            ProjectInfoListChanged?.Invoke(this, null);

			// Settings cleanup runs after the handlers are rebuilt. It requires a settings
			// manager, which ProjectDisconnected sets to null.
			corpusSettingsManager.OnCorpusRemovedFromProject(ci.Guid);

			return true;
		}

		public CorpusCollection ProjectCorpusList
		{
			get
			{
				return projectCorpusInfoList;
			}
		}

		public bool IsPartOfCurrentProject(CorpusInfo ci)
		{
			return projectCorpusInfoList.Contains(ci) >= 0;
		}

		// =======================
		// async lookup ==========

		private void refreshHandlerTable()
		{
			this.ProjectCorpusByURLTable = new Dictionary<string, List<CorpusInfo>>();
			foreach (CorpusInfo ci in projectCorpusInfoList.CorpusList)
			{
				// Appending "" turns a null ServerURL into the empty key, so null and empty URLs
				// land in the same local group. updateLocalHandler and updateRemoteHandlers both
				// rely on "" meaning local.
				string key = ci.ServerURL + ""; // null will be "", the key to the local
				if (!ProjectCorpusByURLTable.ContainsKey(key))
				{
					ProjectCorpusByURLTable.Add(key, new List<CorpusInfo>());
				}
				List<CorpusInfo> infos = ProjectCorpusByURLTable[key];
				infos.Add(ci);
			}

			// Running lookups are waited out before the handlers are rebuilt, so a handler is not
			// stopped or given a new corpus list while it is processing. With true, Windows
			// messages keep being processed during the wait.
			WaitForAsyncProcessingToEnd(true);
            updateLocalHandler();
			updateRemoteHandlers();
		}

        public void UpdateProjectRemotePermissions(bool dontThrow)
        {
            Action<Guid, int> setter = null; // was PermissionHelper.SetPermissionDelegate
            foreach (RemoteHandler handler in remoteHandlers)
            {
                try
                {
                    var infos = handler.CorpusInfoList;
                    string url = handler.Url;
                    if (setter == null)
                        // Store permissions in the project-related corpora -- count on them, but a .mqproj saved on server does not have such corpus metadata.
                        setter = (id, permission) => projectCorpusInfoList[id].Permission = permission;
               
                    ClientPermissionHelper.UpdatePermissionsOfPermissionSources(infos, url, setter, PCREnum.Corpus);
                    foreach (CorpusInfo info in handler.CorpusInfoList)
                        CorpusRegisty.AddOrModifyCorpus(info);
                }
                catch { if (!dontThrow) throw; }
            }
        }

        /// <summary>
        /// Gets the info of corpora that don't have the required permission.
        /// </summary>
        public List<CorpusInfo> CheckPermissionsProject(Permissions requiredPermission)
        {
            // Permissions are refreshed first, with errors thrown, so the check below uses current
            // values. Local corpora are never reported.
            UpdateProjectRemotePermissions(false);

            List<CorpusInfo> aclNotRelated = new List<CorpusInfo>();
            foreach (CorpusInfo ci in projectCorpusInfoList.CorpusList)
            {
                if (!ci.IsLocal())
                {
                    if (!PermissionHelper.IsAuthorized(ci.Permission, (int)requiredPermission))
                        aclNotRelated.Add(ci);
                }
            }
            return aclNotRelated;
        }

        /// <summary>
        /// Gets the info of corpora available on server that don't have the required permission.
        /// </summary>
        public List<CorpusInfo> CheckPermissions(string serverUrl, IList<Guid> corpusGuids, Permissions requiredPermission)
        {
            IAuthorizationManager manager = (IAuthorizationManager)RemotingClientHelper.Instance.GetObject(typeof(IAuthorizationManager), serverUrl, "SecurityManager");

            Guid[] corpusGuidsA = corpusGuids.ToArray();
            List<CorpusInfo> corpusInfoList = GetCorpusInfos(serverUrl, corpusGuids); // Dear ClientManager: please list available corpora on that server.
            int[] permissions = manager.ListPermissionOfObjects(corpusGuidsA, PCREnum.Corpus);
            List<CorpusInfo> aclNotRelated = new List<CorpusInfo>();
            // The permissions array is assumed to line up index by index with the requested GUIDs.
            // Find returns null when a GUID is missing from the info list, and such entries are
            // skipped.
            for (int i = 0; i < permissions.Length; i++)
            {
                if (!PermissionHelper.IsAuthorized(permissions[i], (int)requiredPermission))
                {
                    CorpusInfo found = corpusInfoList.Find(ci => ci.Guid == corpusGuidsA[i]);
                    if (found != null)
                        aclNotRelated.Add(found);
                }
            }
            return aclNotRelated;
        }

        public CorpusSegmentLookupResult Lookup(Segment segment, Segment precedingSegment, Segment followingSegment, CorpusLookupSettings settings)
        {

            CorpusSegmentLookupResult lr;
            List<CorpusHit> hits = new List<CorpusHit>();
            List<LSCHit> lscHits = new List<LSCHit>();
            if (localHandler != null)
            {
                lr = localHandler.Lookup(segment, precedingSegment, followingSegment, null, settings, null); // no context id, no corpus filter
                if (lr != null)
                {
                    hits.AddRange(lr.CorpusHits);
                    lscHits.AddRange(lr.LSCHits);
                }
            }
            // Remote corpora take part in lookups only when authorization code 103 is 1. The same
            // check guards every remote loop in this class.
            if (ActivationHandler.GetAuthCode(103) == 1)
            foreach (RemoteHandler handler in remoteHandlers)
            {
                lr = handler.Lookup(segment, precedingSegment, followingSegment, null, settings, null);
                if (lr != null)
                {
                    hits.AddRange(lr.CorpusHits);
                    lscHits.AddRange(lr.LSCHits);
                }
            }
            lr = new CorpusSegmentLookupResult();
            lr.CorpusHits = hits.ToArray();
            lr.LSCHits = lscHits.ToArray();
            return lr;
        }

		public bool AsyncLookup(Segment segment, Segment precedingSegment, Segment followingSegment, int lookupSessionId, CorpusLookupSettings settings) 
		{
			// Earlier lookups are cancelled but allowed to finish their callbacks, and the
			// handlers skip the stale ones.
			CancelOperation(false); // previous operations should finish their invokations. But they will be skipped by active objects.

			// All handlers receive one clone, so later edits to the caller's segment do not affect
			// the asynchronous lookups.
			Segment segmentForLookup = segment; // the current Segment is not changed in place: no copy (was segment.Clone())

			if (localHandler == null)
			{
				if (remoteHandlers == null || remoteHandlers.Count == 0)
					return false;
			}

			// Fire the async lookups
			if (localHandler != null)
			{
                localHandler.AsyncLookup(segmentForLookup, precedingSegment, followingSegment, null, lookupSessionId, settings);
			}

            if (ActivationHandler.GetAuthCode(103) == 1)
			foreach (RemoteHandler handler in remoteHandlers)
                handler.AsyncLookup(segmentForLookup, precedingSegment, followingSegment, null, lookupSessionId, settings);

			return true;
		}

		private void asyncLookupHandler_ResultReady(Segment text, object[] result, int lookupSessionId)
		{
			CorpusHit[] hits = (CorpusHit[]) result[0];
			LSCHit[] lscHits = (LSCHit[]) result[1];

			onHitReady(text, hits, lscHits, lookupSessionId);
		}

		private void asyncLookupHandler_ProcessingStarted(object sender, EventArgs e)
		{
			int count = 0;

			// precise calculation
			lock(ActiveObjectBase.SyncRootForProcessingFlag)
			{
				if (localHandler != null && localHandler.IsProcessing())
					count++;
				if (ActivationHandler.GetAuthCode(103) == 1)
                foreach (RemoteHandler handler in remoteHandlers)
				{
					if (handler.IsProcessing())
						count++;
				}
			}

			// Only the first handler to start raises LookupStarted. The count is taken under the
			// shared processing lock so that handlers starting together do not both see 1.
			if (count == 1)
			{
				onLookupStarted();
			}
		}

		private void asyncLookupHandler_ProcessingEnded(int lookupSessionId)
		{
			// precise calculation
			lock(ActiveObjectBase.SyncRootForProcessingFlag)
			{
				// LookupEnded is raised only when the last busy handler finishes. Any handler
				// still processing suppresses it.
				if (localHandler != null && localHandler.IsProcessing())
					return;
				if (ActivationHandler.GetAuthCode(103) == 1)
                foreach (RemoteHandler handler in remoteHandlers)
				{
					if (handler.IsProcessing())
						return;
				}
			}

			onLookupEnded(lookupSessionId);
		}

		private void asyncLookupHandler_LookupError(Exception e)
		{
			onLookupError(e);
		}

		// Thread start/stop
		protected void stopHandlers()
		{
			CancelOperation(false);

			ProjectCorpusByURLTable = new Dictionary<string, List<CorpusInfo>>();
            updateLocalHandler();
			updateRemoteHandlers();
		}

		private void logHandlers()
		{
			Log.WriteVerbose(string.Format(
				"The new async corpus lookup handlers are the following:\n Local: {0}\n Remote: {1}",
				localHandler == null ? "null" : localHandler.ToString(), remoteHandlers.ToString()
				));
		}

		// ===============================================================================

		// aux functions for the corpus manager
		// =================================

		public CorpusSettingsManager CorpusSettingsManager
		{
			get
			{
				return this.corpusSettingsManager;
			}
		}

		// impls
		protected override bool isInProjectOrPublished(CorpusInfo info)
		{
            return ProjectCorpusList.Contains(info) >= 0;
		}

        private bool isMyComputerUrl(string url)
        {
            // An empty or null URL counts as the local machine, because a ServerURL may not yet be
            // set on an info.
            return (url == "local client" || string.IsNullOrEmpty(url));
            // As of version 4.3, ci's ServerURLs do not obtain value until they're used. Thus, use string.IsNullOrEmpty.
        }


		public IServerCorpusManager GetServerManager(string url)
		{
            // Local URLs have no server manager, so callers have to route them to the local path
            // first.
            if (isMyComputerUrl(url))
                throw new InvalidOperationException("url is local machine");
			return remoteProxy.GetObject(url);
		}

        /// <summary>
        /// Filters the specified list of CorpusInfo for lookup, by removing corpora without correct language index.
        /// </summary>
        /// <param name="corpusInfoList">The list of CorpusInfos to be filtered must have been evaluated from the database, otherwise all corpora are removed from the list.</param>
        /// <param name="settings">The lookup settings that define the language pair.</param>
        public static List<CorpusInfo> FilterCorpusInfosForLookup(IEnumerable<CorpusInfo> corpusInfoList, CorpusLookupSettings settings)
        {
            List<CorpusInfo> result = new List<CorpusInfo>();
            foreach (CorpusInfo oneCorpusInfo in corpusInfoList)
            {
                // Each corpus is opened through GetCorpus to check its index. Invalid infos are
                // skipped without being opened.
                if (oneCorpusInfo.IsValid && Instance.GetCorpus(oneCorpusInfo).HasIndexForLangPair(settings.SrcLangCode, settings.TrgLangCode, settings.PerformMonoLingLookup))
                    result.Add(oneCorpusInfo);
            }
            return result;
        }

        public IUserNameProvider GetUserNameProvider()
        {
            // Without a project provider, the Windows user name is used.
            if (userNameProvider == null)
                return new SimpleUserNameProvider(SystemInformation.UserName);
            else
                return userNameProvider;
        }

        /// <summary>
        /// Je default implementáció a CorpusManagerBase.HandleError()-hoz.
        /// </summary>
        protected override void HandleError(Exception e, bool isCritical)
        {
            ExceptionHandler.Instance.ProcessException(e, "Corpus management", isCritical);
        }

        internal static bool IsServerUnavailableException(Exception ex)
        {
            return ex is ServerDidNotReply
                || ex is System.Net.WebException
                || ex is RemoteHostDoesNotRespond
                || ex is DestinationIsUnreachable;
        }

        /// <summary>
        /// Performs concordance search on the current project corpora.
        /// </summary>
        /// <param name="texts">The string to look up; may contain the following wild-cards: *, ?, | (And space between two terms.)</param>
        /// <param name="settings">The concordance settings.</param>
        /// <param name="sourceLang">The language of the source text to be looked up; optional.</param>
        /// <param name="targetLang">The language of the target text to be looked up; optional.</param>
        /// <returns>Not null.</returns>
        public List<ConcordanceResult> Concordance(string[] texts, ConcordanceSettings settings, string sourceLang, string targetLang)
        {
            List<ConcordanceResult> results = new List<ConcordanceResult>();

            if (localHandler != null)
            {
                results.AddRange(localHandler.Concordance(texts, settings, sourceLang, targetLang));
            }

            if (ActivationHandler.GetAuthCode(103) == 1)
            foreach (RemoteHandler handler in remoteHandlers)
            {
                results.AddRange(handler.Concordance(texts, settings, sourceLang, targetLang));
            }
            return results;
        }

        public List<ConcordanceResult> Concordance(string[] texts, string sourceLang, string targetLang, ConcordanceSettings settings)
        {
            // This overload requires both languages, unlike the one above, and its remote loop has
            // no authorization check.
            if (string.IsNullOrEmpty(sourceLang) || string.IsNullOrEmpty(targetLang))
                throw new ArgumentNullException("Source and target languages must be specified.");

            List<ConcordanceResult> results = new List<ConcordanceResult>();
            List<ConcordanceResult> local;

            if (localHandler != null)
            {
                local = localHandler.Concordance(texts, settings, sourceLang, targetLang);
                if (local != null)
                    results.AddRange(local);
            }

            // Remote results are collected from every handler regardless of code 103.
            foreach (RemoteHandler handler in remoteHandlers)
            {
                List<ConcordanceResult> remote = handler.Concordance(texts, settings, sourceLang, targetLang);
                if (remote != null)
                    results.AddRange(remote);
            }
            return results;
        }

        // BATCH Lookup best
        public void BeginBatchLookupBest(CorpusLookupSettings options)
        {
            if (string.IsNullOrEmpty(options.SrcLangCode) || string.IsNullOrEmpty(options.TrgLangCode))
                throw new ArgumentNullException("The languages must be specified.");

            if (localHandler != null)
                localHandler.BeginBatchLookupBest(options);

            if (ActivationHandler.GetAuthCode(103) == 1)
            foreach (RemoteHandler handler in remoteHandlers)
                handler.BeginBatchLookupBest(options);
        }

        public void EndBatchLookupBest()
        {
            if (localHandler != null)
                localHandler.EndBatchLookupBest();

            if (ActivationHandler.GetAuthCode(103) == 1)
            foreach (RemoteHandler handler in remoteHandlers)
                handler.EndBatchLookupBest();
        }

        private int countProjectCorporaInInfoCollForLang(string sourceLangCode, string targetLangCode)
        {
            int count = 0;
            // count non-null records in response
            foreach (CorpusInfo oneCorpusInfo in projectCorpusInfoList.CorpusList)
            {
                if (GetCorpus(oneCorpusInfo).HasIndexForLangPair(sourceLangCode, targetLangCode, false))
                    count++;
            }

            return count;
        }

        public CorpusHit[,][] BatchLookupBest(Segment[] segments, Segment[] precedingSegments, Segment[] followingSegments, CorpusLookupSettings options)
        {
            // Only null is rejected here, while empty codes are accepted. BeginBatchLookupBest
            // rejects empty codes as well.
            if (options.SrcLangCode == null || options.TrgLangCode == null)
                throw new ArgumentNullException("The language pair of the query must be specified.");

            int projCorporaCount = countProjectCorporaInInfoCollForLang(options.SrcLangCode, options.TrgLangCode);
            // The result is a jagged array. The first dimension is the project corpora that have
            // an index for the language pair, the second is the segments. For example, 3 corpora
            // and 10 segments give a [3,10] grid of hit arrays.
            CorpusHit[,][] finalResult = new CorpusHit[projCorporaCount, segments.Length][];
            if (projCorporaCount == 0) return finalResult;

            CorpusHit[,][] enumResult;

            int corporaDone = 0;

            // With no segments there is nothing to look up, and the grid already has the right,
            // empty, shape.
            if (segments.Length == 0) return finalResult;

            // collect local
            if (localHandler != null)
            {
                enumResult = localHandler.BatchLookupBest(segments, precedingSegments, followingSegments, new string[segments.Length], options);

                // Each handler returns a [corpora, segments] array whose total Length is corpora
                // times segments, so dividing by segments.Length recovers the corpus count. For
                // example, Length 20 with 10 segments means 2 corpora. Rows are appended after the
                // ones already filled.
                int numCorpora = segments.Length == 0 ? 0 : enumResult.Length / segments.Length;
                for (int j = 0; j < numCorpora; j++)
                    for (int i = 0; i < segments.Length; i++)
                        finalResult[corporaDone + j, i] = enumResult[j, i];

                corporaDone += numCorpora;

            }
            if (ActivationHandler.GetAuthCode(103) == 1)
            // remotes
            foreach (RemoteHandler handler in remoteHandlers)
            {
                if (handler.CurrentBatchSessionValid)
                {
                    enumResult = handler.BatchLookupBest(segments, precedingSegments, followingSegments, new string[segments.Length], options);

                    int numCorpora = segments.Length == 0 ? 0 : enumResult.Length / segments.Length;
                    for (int j = 0; j < numCorpora; j++)
                        for (int i = 0; i < segments.Length; i++)
                            finalResult[corporaDone + j, i] = enumResult[j, i];

                    corporaDone += numCorpora;
                }
            }


            // The rows filled must equal the corpora counted up front. A mismatch, for example
            // when a remote handler's batch session is not valid or remote lookup is turned off by
            // the authorization check, means the grid would hold unfilled rows.
            if (corporaDone != countProjectCorporaInInfoCollForLang(options.SrcLangCode, options.TrgLangCode))
                throw new ApplicationException("BatchLookupBest array dimension miscmatch.");

            return finalResult;
        }

        // old async lookup has events for the lot
        public event CorpusHitDelegate HitReady;
        public event EventHandler LookupStarted;
        public event CorpusLookupEndedDelegate LookupEnded;
        public event ActiveObjectBase.ProcessingErrorDelegate LookupError;

        // currently ongoing lookup
        bool isAsyncLookupInProgress = false;
        public bool IsAsyncLookupInProgress
        {
            get
            {
                return isAsyncLookupInProgress;
            }
        }

        /// <summary>
        /// Waits for ongoing async lookup to finish.
        /// </summary>
        /// <param name="processWindowsMessages">If true, takes care to wait while Windows messages are processed.</param>
        public void WaitForAsyncProcessingToEnd(bool processWindowsMessages)
        {
            // Forgive me of modal dlgs
            try
            {
                // The wait cursor is restored in finally, even if waiting throws.
                Cursor.Current = Cursors.WaitCursor;
                if (localHandler != null)
                    localHandler.WaitForProcessingEnd(processWindowsMessages);
                if (ActivationHandler.GetAuthCode(103) == 1)
                if (remoteHandlers != null) foreach (RemoteHandler handler in remoteHandlers)
                {
                    handler.WaitForProcessingEnd(processWindowsMessages);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

        }

        public bool HasActiveCorpus
        {
            get
            {
                return localHandler != null || (remoteHandlers != null && remoteHandlers.Count > 0);
            }
        }

		// cancel
		public void CancelOperation(bool longOperation)
		{
			if (localHandler != null)
				localHandler.Cancel(longOperation);
			if (ActivationHandler.GetAuthCode(103) == 1)
            foreach (RemoteHandler handler in remoteHandlers)
                handler.Cancel(longOperation);
		}

		private CorpusHandler getHandler(CorpusInfo info, string actionName)
		{
			if(info == null)
				throw new ArgumentNullException("info", actionName);
			
			if(info.IsLocal())
			{
				if(localHandler == null)
					throw new ApplicationException(actionName + " is called for a local Corpus and localHandler is null.");
				return localHandler;
			}
			else
			{
				// A remote corpus needs a handler for its exact ServerURL, and handlers exist only
				// for URLs that have project corpora.
				RemoteHandler found = remoteHandlers.FindByUrl(info.ServerURL);
				if(found == null)
					throw new ApplicationException(actionName + ": Handler for remote server not found.");
				return found;
			}
		}

		// misc impl
		private void onLookupStarted()
		{
			isAsyncLookupInProgress = true;
			if(LookupStarted != null)
				LookupStarted(this, null);
		}

		private void onLookupEnded(int lookupSessionId)
		{
			// The flag is cleared before subscribers run, so they see that no lookup is in
			// progress.
			isAsyncLookupInProgress = false;
			if (LookupEnded != null)
				LookupEnded(lookupSessionId);
		}

		private void onLookupError(Exception e)
		{
            if (LookupError != null)
                LookupError(e);
		}

		private void onHitReady(Segment text, CorpusHit[] hits, LSCHit[] lscHits, int lookupSessionId)
		{
			if (HitReady != null)
				HitReady(text, hits, lscHits, lookupSessionId);
		}

		// ------------------------------ Handlers 
		private void updateLocalHandler()
		{
			int newHandlerCollectionCount = 0;
			// Local corpora are grouped under the empty key, because refreshHandlerTable appends
			// "" to ServerURL so a null URL maps to "". A local handler exists only while that
			// group has at least one corpus.
			if (ProjectCorpusByURLTable.ContainsKey(""))
			{
				newHandlerCollectionCount = ProjectCorpusByURLTable[""].Count;
			}

			// The handler is created only on the change from no local corpora to some, and
			// destroyed only on the change back. Otherwise the existing one is kept and only its
			// corpus list is updated.
			if (localHandler == null && newHandlerCollectionCount != 0)
			{
				// add it
				localHandler = new LocalHandler();
                localHandler.ResultReady += new ActiveObjectBase.ResultReadyDelegate(asyncLookupHandler_ResultReady);
                localHandler.ProcessingStarted += new EventHandler(asyncLookupHandler_ProcessingStarted);
                localHandler.ProcessingEnded += new ActiveObjectBase.ProcessingEndedDelegate(asyncLookupHandler_ProcessingEnded);
                localHandler.ProcessingError += new ActiveObjectBase.ProcessingErrorDelegate(asyncLookupHandler_LookupError);
				localHandler.Start();
			}
			else if (localHandler != null && newHandlerCollectionCount == 0)
			{
				// remove it
				localHandler.Stop();
				// Unsubscribing with a new delegate instance works, because delegate equality
				// compares the target and the method, not the instance.
				localHandler.ResultReady -= new ActiveObjectBase.ResultReadyDelegate(asyncLookupHandler_ResultReady);
				localHandler.ProcessingStarted -= new EventHandler(asyncLookupHandler_ProcessingStarted);
				localHandler.ProcessingEnded -= new ActiveObjectBase.ProcessingEndedDelegate(asyncLookupHandler_ProcessingEnded);
				localHandler.ProcessingError -= new ActiveObjectBase.ProcessingErrorDelegate(asyncLookupHandler_LookupError);
				localHandler.Dispose();
				localHandler = null;
			}

			if (localHandler != null)
			{
				// change corpus list
				localHandler.SetCorpusList(ProjectCorpusByURLTable[""]);
			}
		}

		private void updateRemoteHandlers()
		{
			RemoteHandlerCollection newHandlers = new RemoteHandlerCollection();

			// remove all that are not important
			foreach (RemoteHandler handler in remoteHandlers)
			{
				// A handler whose URL no longer has project corpora is detached from every event
				// before it is stopped and disposed, so a late callback cannot reach this manager.
				// Handlers whose URL remains are reused rather than recreated.
				if (!ProjectCorpusByURLTable.ContainsKey(handler.Url))
				{
					handler.ResultReady -= new ActiveObjectBase.ResultReadyDelegate(asyncLookupHandler_ResultReady);
					handler.ProcessingStarted -= new EventHandler(asyncLookupHandler_ProcessingStarted);
					handler.ProcessingEnded -= new ActiveObjectBase.ProcessingEndedDelegate(asyncLookupHandler_ProcessingEnded);
                    handler.ProcessingError -= new ActiveObjectBase.ProcessingErrorDelegate(asyncLookupHandler_LookupError);
					handler.Stop();
					handler.Dispose();
				}
				else
				{
					newHandlers.Add(handler);
				}
			}

			// add new ones
			foreach (string url in ProjectCorpusByURLTable.Keys)
			{
				// Local corpora are served by localHandler, so the empty key never gets a
				// RemoteHandler.
				if (url == "")
					continue; // local corpora

				if (newHandlers.FindByUrl(url) == null)
				{
					// create new handler
					RemoteHandler h = new RemoteHandler(url);
					h.ResultReady += new ActiveObjectBase.ResultReadyDelegate(asyncLookupHandler_ResultReady);
					h.ProcessingStarted += new EventHandler(asyncLookupHandler_ProcessingStarted);
					h.ProcessingEnded += new ActiveObjectBase.ProcessingEndedDelegate(asyncLookupHandler_ProcessingEnded);
                    h.ProcessingError += new ActiveObjectBase.ProcessingErrorDelegate(asyncLookupHandler_LookupError);
					newHandlers.Add(h);
					h.Start();
				}
			}

			// set corpora
			foreach (RemoteHandler handler in newHandlers)
			{
				// Every handler kept or created is given the current corpus list for its URL.
				// ContainsKey has already passed for kept ones, and new ones come from the table
				// keys.
				handler.SetCorpusList(ProjectCorpusByURLTable[handler.Url] );
			}

			// The collection is replaced as a whole, so anything iterating remoteHandlers sees
			// either the old set or the new one.
			remoteHandlers = newHandlers;
		}
	}
}
