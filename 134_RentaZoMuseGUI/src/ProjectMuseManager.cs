/*
 * Keeps the list of Muse resources attached to a project and runs segment lookups against them.
 * The project list is held twice, as the stored collection and as runtime MuseProjectInfo objects,
 * and both are changed together under one static lock. Each add or remove rebuilds the lookup
 * handlers: one handler for the local muses, and one remote handler for each server URL other than
 * the local computer's. AsyncLookup cancels pending work and then queues the segment on every
 * handler. The handlers run lookups on their own processing loop and raise events, which the
 * manager merges into its HitReady, LookupStarted, LookupEnded and LookupError events. The
 * constructor starts a background task that refreshes remote infos and permissions, and Dispose
 * cancels it and stops all handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using RentaZo.CoreStructures;
using RentaZo.Muse.Common;
using RentaZo.Muse.Common.ResourceConsole;
using RentaZo.Muse.Common.Server;
using RentaZo.Muse.GUI.Converters;
using RentaZo.Muse.Lifecycle;
using RentaZo.Networking.Common.HeavyResources.Muse;
using RentaZo.Security;
using RentaZo.Security.Client;
using RentaZo.TranslationEnvironment;
using RentaZo.Utils.Gui;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Remoting;
using RentaZo.Common.Resources;
using RentaZo.Common.ResFx;
using RentaZo.Common.Security;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using Segment = RentaZo.CoreStructures.Segment;
using GlobalInfo = RentaZo.Common.ResFx.GlobalInfo;
using RemotingObjectFactory = RentaZo.Controls.RemotingObjectFactory;

namespace RentaZo.Muse.GUI
{
	public class ProjectMuseManager : IDisposable, IHeavyResourceProjectManager, IMuseLookupProvider
	{
		/// <summary>
		/// Holds at most one pending request (segment, language pair, session id) under syncRoot.
		/// AsyncLookup fills that slot from the caller's side, and onProcessData empties it on the
		/// worker side and runs internalLookup with isAsync set to true. Lookup skips the slot and
		/// runs on the caller's thread.
		/// </summary>
		public abstract class MuseLookupHandler : AsyncLookupHandlerBase
		{
			private Segment segmentToLookup;

			private LanguagePair languagePair;

			/// <summary>
			/// -1 means no request is pending. It is reset whenever the pending request is consumed
			/// or cancelled.
			/// </summary>
			private int lookupSessionId = -1;

			/// <summary>
			/// GUIDs to query. The manager sets them for the local handler, and SetProjectInfos
			/// sets them for a remote handler.
			/// </summary>
			public Guid[] Muses { get; set; }

			protected abstract MuseHit[] internalLookup(Segment segment, LanguagePair languagePair, bool isAsync, int lookupSessionId);

			protected MuseLookupHandler(string sourceForLog)
				: base(sourceForLog)
			{
			}

			/// <summary>
			/// Clears the cancelled flag so an earlier cancel doesn't stop this call. Passing
			/// isAsync false means no ResultReady events fire, and all hits come back in the return
			/// value.
			/// </summary>
			public MuseHit[] Lookup(Segment segment, LanguagePair languagePair)
			{
				cancelled = false;
				return internalLookup(segment, languagePair, isAsync: false, -1);
			}

			protected override void onProcessData(out int lookupSessionId)
			{
				Segment segmentToLookup = null;
				LanguagePair languagePair = null;
				lock (syncRoot)
				{
					// A request queued after a cancel clears the flag, so the worker doesn't abort
					// the new request at once.
					if (this.segmentToLookup != null && cancelled)
					{
						cancelled = false;
					}
					segmentToLookup = this.segmentToLookup;
					languagePair = this.languagePair;
					lookupSessionId = this.lookupSessionId;
					// Emptying the slot under the lock lets the next AsyncLookup be seen as a new
					// request. signalDataConsumed tells the base class the slot is free.
					this.segmentToLookup = null;
					this.lookupSessionId = -1;
					base.signalDataConsumed();
				}
				// The segment is null when the request was cancelled or replaced before the worker
				// took it. In that case nothing runs.
				if (segmentToLookup != null)
				{
					internalLookup(segmentToLookup, languagePair, isAsync: true, lookupSessionId);
				}
			}

			/// <summary>
			/// Only the latest request is kept. For example, if requests for segments A and then B
			/// arrive before the worker wakes, only B is looked up.
			/// </summary>
			public void AsyncLookup(Segment segment, LanguagePair languagePair, int lookupSessionId)
			{
				lock (syncRoot)
				{
					this.segmentToLookup = segment;
					this.languagePair = languagePair;
					this.lookupSessionId = lookupSessionId;
					base.signalDataAvailable();
				}
			}

			/// <summary>
			/// Drops a queued request that the worker hasn't taken yet.
			/// </summary>
			protected override void onCancel(bool longOperation)
			{
				lock (syncRoot)
				{
					segmentToLookup = null;
					lookupSessionId = -1;
					base.signalDataConsumed();
				}
			}
		}

		public class LocalMuseLookupHandler : MuseLookupHandler
		{
			public LocalMuseLookupHandler()
				: base("MuseProjectManager.LocalMuseLookupHandler")
			{
			}

			/// <summary>
			/// Walks the muses in order and skips any muse with no info or whose target language
			/// isn't similar to the pair's target. Each muse's non-empty hits are added to the
			/// result and, in async mode, are also raised at once as their own ResultReady event,
			/// so listeners get hits muse by muse. A failure in one muse is logged and reported
			/// through onProcessingError, and the loop goes on with the next muse. Returns every
			/// hit collected, or an empty array.
			/// </summary>
			protected override MuseHit[] internalLookup(Segment segment, LanguagePair languagePair, bool isAsync, int lookupSessionId)
			{
				MuseInfo museInfo = null;
				List<MuseHit> list = new List<MuseHit>();
				Guid[] muses = Muses;
				foreach (Guid guid in muses)
				{
					try
					{
						// Reset on each pass so error messages name the current muse. They fall
						// back to the GUID when getting the info itself failed.
						museInfo = null;
						// Cancellation is checked before each muse, so it takes effect between
						// muses. Hits already gathered are still returned.
						if (cancelled)
						{
							break;
						}
						museInfo = MuseManager.Instance.GetInfo(guid, false);
						if (museInfo == null || !global::RentaZo.Languages.Language.Similar(languagePair.Target.LangCode, museInfo.LangCodePair.TargetLangCode))
						{
							continue;
						}
						Muse byGuid = MuseManager.Instance.GetMuse(guid);
						if (byGuid != null)
						{
							MuseHit[] array = byGuid.Lookup(segment, languagePair.Target.LangCode);
							if (array != null && array.Length != 0)
							{
								list.AddRange(array);
								if (isAsync && !cancelled)
								{
									onResultReady(segment, new object[1] { array }, lookupSessionId);
								}
							}
						}
					}
					catch (MuseException exception)
					{
						Log.WriteError("Muse lookup error occurred (Muse name: " + (museInfo?.Name ?? guid.ToString()) + ")", exception);
						onProcessingError(exception);
					}
					catch (ResourceNotFoundException innerException)
					{
						// A local resource that doesn't exist is reported as a user-facing message
						// that names the muse.
						UserException ex = new UserException(ExceptionMessageSources.LocalGui, "Lookup.LocalResourceDoesNotExist.Muse", new string[1] { museInfo?.Name ?? guid.ToString() }, innerException);
						Log.WriteError("Muse lookup error occurred (Muse name: " + (museInfo?.Name ?? guid.ToString()) + ")", ex);
						onProcessingError(ex);
					}
					catch (Exception innerException2)
					{
						// Any other failure is wrapped in a MuseException that carries the
						// localized field message and the muse name.
						MuseException ex2 = new MuseException(string.Format(RentaZoResourceManager.Instance.GetLocalizedMessengerExceptionString(ExceptionMessageSources.ResourceUI, ResourceUI.GetMessageIdRT(ResourceUI.Msgs.Field, "Muse"), null), new string[1] { museInfo?.Name ?? guid.ToString() }, innerException2));
						Log.WriteError("Muse lookup error occurred (Muse name: " + (museInfo?.Name ?? guid.ToString()) + ")", ex2);
						onProcessingError(ex2);
					}
				}
				return list.ToArray();
			}
		}

		/// <summary>
		/// Sends all of one server's muses in a single request to that server.
		/// </summary>
		public class RemoteMuseLookupHandler : MuseLookupHandler
		{
			private IServerMuseManager serverManager;

			private MuseProjectInfo[] infoCollection;

			public string Url { get; }

			public MuseProjectInfo[] ProjectInfos => infoCollection;

			public RemoteMuseLookupHandler(string url)
				: base("MuseProjectManager.RemoteMuseLookupHandler")
			{
				Url = url;
			}

			/// <summary>
			/// The server proxy exists only between Start and Stop, and internalLookup depends on
			/// it.
			/// </summary>
			protected override void onStart()
			{
				serverManager = RemotingObjectFactory.GetServerMuseManager(Url, RemotingGuiBehavior.AskForNonCommunicationErrors);
			}

			protected override void onStop()
			{
				serverManager = null;
			}

			/// <summary>
			/// Sets the infos and the GUID list together. The server result is matched by position
			/// to this GUID order.
			/// </summary>
			public void SetProjectInfos(MuseProjectInfo[] values)
			{
				infoCollection = values;
				Muses = values.Select((MuseProjectInfo v) => v.Guid).ToArray();
			}

			/// <summary>
			/// After dropping the queued request, asks the server to abort, but only when a lookup
			/// is running and the cancel is for a long operation. It takes the same static lock the
			/// manager uses to count running handlers.
			/// </summary>
			protected override void onCancel(bool longOperation)
			{
				base.onCancel(longOperation);
				lock (SyncRootForProcessingFlag)
				{
					if (IsProcessing() && longOperation)
					{
						serverManager.CancelOperation();
					}
				}
			}

			/// <summary>
			/// A null language pair throws, and no muses returns null rather than an empty array.
			/// The request is serialized and sent, and the reply is decoded. Each server-side
			/// exception is reported separately. The hits are then flattened, and in async mode
			/// they are raised together as one ResultReady event.
			/// </summary>
			protected override MuseHit[] internalLookup(Segment segment, LanguagePair languagePair, bool isAsync, int lookupSessionId)
			{
				if (languagePair == null)
				{
					throw new ArgumentNullException("Languages must be specified.");
				}
				List<MuseHit> list = new List<MuseHit>();
				if (Muses == null || Muses.Length == 0)
				{
					return null;
				}
				ServerMuseLookupParams serverMuseLookupParams = new ServerMuseLookupParams(segment, Muses, languagePair);
				byte[] data = serverManager.Lookup(ByteBuffer.CompactSaveAndGetBytes(serverMuseLookupParams));
				MuseHit[][] array = null;
				if (data != null)
				{
					ServerMuseLookupResult serverMuseLookupResult;
					// The wire format depends on the server version for this URL. Servers at or
					// above the minimum get the protobuf DTO, and older ones get the ByteBuffer
					// format.
					if (ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.EliminateBinaryFormatterPart11_3, Url))
					{
						MemoryStream value = new MemoryStream(data);
						serverMuseLookupResult = ProtoBuf.Serializer.Deserialize<ServerMuseLookupResultDto>((Stream)value).ToServerMuseLookupResult();
					}
					else
					{
						serverMuseLookupResult = ByteBuffer.CreateAndCompactLoad(data, (Func<ByteBuffer, ServerMuseLookupResult>)((ByteBuffer b) => new ServerMuseLookupResult(b)));
					}
					array = serverMuseLookupResult.Hits;
					if (serverMuseLookupResult.Exceptions != null)
					{
						Exception[] exceptions = serverMuseLookupResult.Exceptions;
						foreach (Exception ex2 in exceptions)
						{
							// MuseLookupException carries the name of the server-side exception
							// type, and that name decides how it is reported. For example, an
							// original ResourceNotFoundException becomes the "remote resource does
							// not exist" user message.
							string text = ((ex2.GetType() == typeof(MuseLookupException)) ? ((MuseLookupException)ex2).OriginalType : ex2.GetType().ToString());
							if (text == typeof(MuseException).ToString() || text == typeof(MuseExclusionException).ToString())
							{
								onProcessingError(ex2);
							}
							else if (text == typeof(ResourceNotFoundException).ToString() || text == typeof(MuseNotRegistered).ToString())
							{
								UserException ex3 = new UserException(ExceptionMessageSources.LocalGui, "Lookup.RemoteResourceDoesNotExist.Muse", ex2);
								onProcessingError(ex3);
							}
							else
							{
								MuseException ex4 = new MuseException(string.Format(RentaZoResourceManager.Instance.GetLocalizedMessengerExceptionString(ExceptionMessageSources.ResourceUI, ResourceUI.GetMessageIdRT(ResourceUI.Msgs.Field, "Muse"), null), null, ex2));
								onProcessingError(ex4);
							}
						}
					}
				}
				if (array == null)
				{
					return null;
				}
				// The result must hold one entry per requested muse. For example, 3 GUIDs answered
				// with 2 arrays throws.
				if (array.Length != Muses.Length)
				{
					throw new ApplicationException("The server manager did not return a lookup result for each requested Muse. (AsyncLookupHandler_RemoteServer.Lookup)");
				}
				MuseHit[][] array2 = array;
				foreach (MuseHit[] array3 in array2)
				{
					if (array3 != null && array3.Any())
					{
						list.AddRange(array3);
					}
				}
				if (isAsync && !cancelled)
				{
					onResultReady(serverMuseLookupParams.Segment, new object[1] { list.ToArray() }, lookupSessionId);
				}
				return list.ToArray();
			}
		}

		/// <summary>
		/// Stored project list (GUID, URL, name, remote flag). It is the source used to rebuild
		/// handlers and group servers.
		/// </summary>
		private readonly ProjectMuseCollection serializedMusesInProject;

		/// <summary>
		/// Runtime infos with global info and permission, kept in step with the stored list under
		/// syncRoot.
		/// </summary>
		private readonly MuseProjectInfoCollection musesInProject;

		private bool disposed;

		private LocalMuseLookupHandler localHandler;

		private List<RemoteMuseLookupHandler> remoteHandlers = new List<RemoteMuseLookupHandler>();

		private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

		/// <summary>
		/// Static, so every manager instance shares this one lock.
		/// </summary>
		private static readonly object syncRoot = new object();

		/// <summary>
		/// Also taken by remote handlers in onCancel while they check whether they are processing.
		/// </summary>
		public static object SyncRootForProcessingFlag = new object();

		public bool IsAsyncLookupInProgress { get; private set; }

		public event MuseHitDelegate HitReady;

		public event EventHandler LookupStarted;

		public event MuseLookupEndedDelegate LookupEnded;

		public event MuseLookupErrorDelegate LookupError;

		/// <summary>
		/// The order matters: runtime infos are built first, then the handlers that read them, and
		/// only then the background refresh that may replace them.
		/// </summary>
		public ProjectMuseManager(ProjectMuseCollection musesInProject, LanguagePair projectLanguagePair)
		{
			serializedMusesInProject = musesInProject;
			this.musesInProject = convertStoredGlobalInfos(musesInProject, projectLanguagePair);
			onProjectInfoListChanged();
			updateProjectMuseInfosFromRemoteInBackround();
		}

		/// <summary>
		/// Local muses come from MuseManager and are left out silently when not registered. Remote
		/// muses get a placeholder global info built from the stored name, URL and GUID plus the
		/// project's language pair, with zeros and null for the other values, until a remote
		/// refresh replaces it.
		/// </summary>
		private MuseProjectInfoCollection convertStoredGlobalInfos(ProjectMuseCollection serializedData, LanguagePair projectLanguagePair)
		{
			MuseProjectInfoCollection museProjectInfoCollection = new MuseProjectInfoCollection();
			foreach (ProjectMuseCollection.MuseProjectInfo muse in serializedData.Muses)
			{
				if (!muse.IsRemote)
				{
					MuseInfo info = MuseManager.Instance.GetInfo(muse.MuseGuid, false);
					if (info != null)
					{
						museProjectInfoCollection.Add(new MuseProjectInfo(info.ConvertToGlobalInfo()));
					}
				}
				else
				{
					MuseGlobalInfo info2 = new MuseGlobalInfo(ResourceType.ServerMuse, projectLanguagePair.ToLangCodePair(), 0, 0, null)
					{
						Name = muse.Name,
						Url = muse.Url,
						Guid = muse.MuseGuid
					};
					museProjectInfoCollection.Add(new MuseProjectInfo(info2));
				}
			}
			return museProjectInfoCollection;
		}

		/// <summary>
		/// Running Dispose twice does nothing more. Cancelling the token first keeps the background
		/// refresh from starting if it hasn't started yet.
		/// </summary>
		public void Dispose()
		{
			if (!disposed)
			{
				cancellationTokenSource.Cancel();
				cancellationTokenSource.Dispose();
				stopHandlers();
				disposed = true;
			}
		}

		public bool PartOfProject(Guid museGuid)
		{
			return serializedMusesInProject.PartOfProject(museGuid);
		}

		public void AddToProject(MuseInfo museInfo)
		{
			AddToProject(museInfo.ConvertToGlobalInfo());
		}

		/// <summary>
		/// Duplicates throw. For a remote muse, the permission is read from the server first.
		/// Communication errors are ignored so a muse can be added while its server is unreachable,
		/// and other errors propagate before either collection changes.
		/// </summary>
		public void AddToProject(MuseGlobalInfo museInfo)
		{
			if (PartOfProject(museInfo.Guid))
			{
				throw new InvalidOperationException("Already part of the project");
			}
			MuseProjectInfo museProjectInfo = new MuseProjectInfo(museInfo);
			if (museInfo.IsRemote())
			{
				try
				{
					ClientPermissionHelper.UpdatePermissionOfPermissionSource(museProjectInfo, museInfo.Url, PCREnum.Muse);
				}
				catch (Exception ex)
				{
					if (!ExceptionHandlerHelper.IsServerCommunicationError(ex, true, false))
					{
						throw;
					}
				}
			}
			// Both collections change under one lock so readers see them in step. The handlers are
			// rebuilt after the lock is released.
			lock (syncRoot)
			{
				serializedMusesInProject.Add(museInfo);
				musesInProject.Add(museProjectInfo);
			}
			onProjectInfoListChanged();
		}

		public void RemoveFromProject(Guid museGuid)
		{
			lock (syncRoot)
			{
				serializedMusesInProject.Remove(museGuid);
				MuseProjectInfo info = musesInProject[museGuid];
				musesInProject.Remove(info);
			}
			onProjectInfoListChanged();
		}

		public void AssertRegisteredMuse(MuseInfo museInfo)
		{
			MuseFunctions.GetInfo(museInfo.ServerUrl, museInfo.Guid);
		}

		private void onProjectInfoListChanged()
		{
			updateLocalHandler();
			updateRemoteHandlers();
		}

		/// <summary>
		/// Refreshes permissions server by server, and updatePermission writes each value into the
		/// runtime infos. With dontThrow set, a failing server is skipped and the rest are still
		/// updated. Without it, the first failure ends the loop.
		/// </summary>
		public void UpdateProjectRemotePermissions(bool dontThrow)
		{
			foreach (RemoteMuseLookupHandler remoteHandler in remoteHandlers)
			{
				try
				{
					ClientPermissionHelper.UpdatePermissionsOfPermissionSources(remoteHandler.ProjectInfos, remoteHandler.Url, updatePermission, PCREnum.Muse);
				}
				catch
				{
					if (!dontThrow)
					{
						throw;
					}
				}
			}
		}

		private void updatePermission(Guid guid, int permission)
		{
			lock (syncRoot)
			{
				musesInProject[guid].Permission = permission;
			}
		}

		/// <summary>
		/// Any exception is swallowed, so a failing server never surfaces from this background
		/// task.
		/// </summary>
		private void updateProjectMuseInfosFromRemoteInBackround()
		{
			Task.Run(delegate
			{
				try
				{
					updateProjectMuseInfosFromRemote();
					UpdateProjectRemotePermissions(dontThrow: true);
				}
				catch
				{
				}
			}, cancellationTokenSource.Token);
		}

		/// <summary>
		/// Fetches fresh infos per server outside the lock, so network calls don't block other
		/// callers. Matching runtime entries are then swapped under the lock. Replacements and
		/// originals are gathered first and only then removed and added, because the collection
		/// can't change while it is being enumerated. Entries the server didn't return are kept as
		/// they were.
		/// </summary>
		private void updateProjectMuseInfosFromRemote()
		{
			Dictionary<string, List<Guid>> dictionary = groupGuidsByServer(serializedMusesInProject);
			foreach (KeyValuePair<string, List<Guid>> item in dictionary)
			{
				string key = item.Key;
				Guid[] array = item.Value.ToArray();
				MuseGlobalInfoCollection globalInfosFromOneServer = getGlobalInfosFromOneServer(key, array);
				if (globalInfosFromOneServer != null)
				{
					lock (ProjectMuseManager.syncRoot)
					{
						List<MuseProjectInfo> list = new List<MuseProjectInfo>();
						List<MuseProjectInfo> list2 = new List<MuseProjectInfo>();
						foreach (MuseGlobalInfo item2 in globalInfosFromOneServer)
						{
							foreach (MuseProjectInfo musesInProject in this.musesInProject)
							{
								if (item2.Guid == musesInProject.Guid)
								{
									list.Add(new MuseProjectInfo(item2));
									list2.Add(musesInProject);
									break;
								}
							}
						}
						foreach (MuseProjectInfo item3 in list2)
						{
							this.musesInProject.Remove(item3);
						}
						foreach (MuseProjectInfo item4 in list)
						{
							this.musesInProject.Add(item4);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns null when the server returns nothing, so the caller skips that server.
		/// </summary>
		private static MuseGlobalInfoCollection getGlobalInfosFromOneServer(string serverUrl, Guid[] guidsOfServer)
		{
			MuseInfo[] infoList = MuseFunctions.GetInfoList(serverUrl, guidsOfServer);
			if (infoList?.Length > 0)
			{
				return infoList.ConvertToGlobalInfoList();
			}
			return null;
		}

		/// <summary>
		/// Leaves out muses at the local computer's URL. For example, muses A on s1, B on s2 and C
		/// on s1 give {s1: [A, C], s2: [B]}.
		/// </summary>
		private static Dictionary<string, List<Guid>> groupGuidsByServer(ProjectMuseCollection infos)
		{
			Dictionary<string, List<Guid>> dictionary = new Dictionary<string, List<Guid>>();
			List<Guid> value;
			foreach (ProjectMuseCollection.MuseProjectInfo muse in infos.Muses)
			{
				if (!Defines.IsMyComputerUrl(muse.Url))
				{
					if (dictionary.TryGetValue(muse.Url, out value))
					{
						value.Add(muse.MuseGuid);
						continue;
					}
					value = new List<Guid>();
					value.Add(muse.MuseGuid);
					dictionary.Add(muse.Url, value);
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Returns clones taken under the lock, so callers can't change the manager's infos.
		/// </summary>
		public ProjectInfoCollection GetProjectinfos()
		{
			MuseProjectInfoCollection museProjectInfoCollection = new MuseProjectInfoCollection();
			lock (syncRoot)
			{
				foreach (MuseProjectInfo item in musesInProject)
				{
					museProjectInfoCollection.Add((MuseProjectInfo)item.Clone());
				}
				return museProjectInfoCollection;
			}
		}

		/// <summary>
		/// This member and the ones down to RefreshThisGlobalInfoInAllProjectInfos return null or
		/// false, or do nothing.
		/// </summary>
		public ResourceProjectInfo GetPrimaryInfo(string lang)
		{
			return null;
		}

		public ResourceProjectInfo GetMasterInfo(string lang)
		{
			return null;
		}

		public void RemoveFromProject(GlobalInfo info, string langcode)
		{
			RemoveFromProject(info.Guid);
		}

		public void RemoveFromProject(IEnumerable<GlobalInfo> infos, string langcode, List<string> projectTargetLanguages = null)
		{
			foreach (GlobalInfo info in infos)
			{
				RemoveFromProject(info, langcode);
			}
		}

		/// <summary>
		/// The info must be a MuseGlobalInfo, or the cast throws InvalidCastException.
		/// </summary>
		public void AddToProject(GlobalInfo info, string langcode)
		{
			AddToProject((MuseGlobalInfo)info);
		}

		public void AddToProject(IEnumerable<GlobalInfo> infos, string langcode, List<string> projectTargetLangCodes = null)
		{
			foreach (GlobalInfo info in infos)
			{
				AddToProject(info, langcode);
			}
		}

		public bool CanBecomePrimary(GlobalInfo gInfo)
		{
			return false;
		}

		public void SetPrimary(GlobalInfo globalInfo, string langCode)
		{
		}

		public void SetMaster(GlobalInfo globalInfo, string langCode)
		{
		}

		public void RefreshThisGlobalInfoInAllProjectInfos(GlobalInfo ginfo)
		{
		}

		private void onHitReady(MuseHit[] hits, int lookupSessionId)
		{
			MuseHitDelegate hitReady = this.HitReady;
			if (hitReady != null)
			{
				hitReady(hits, lookupSessionId);
			}
		}

		/// <summary>
		/// Cancels outstanding work without a server-side abort and returns false when there are no
		/// handlers. Otherwise it queues the same request on every handler and returns true at
		/// once, and results arrive later through the events.
		/// </summary>
		public bool AsyncLookup(Segment segment, int lookupSessionId, LanguagePair languagePair)
		{
			CancelOperation(longOperation: false);
			if (localHandler == null)
			{
				List<RemoteMuseLookupHandler> list = remoteHandlers;
				if (list == null || list.Count == 0)
				{
					return false;
				}
			}
			localHandler?.AsyncLookup(segment, languagePair, lookupSessionId);
			foreach (RemoteMuseLookupHandler remoteHandler in remoteHandlers)
			{
				remoteHandler.AsyncLookup(segment, languagePair, lookupSessionId);
			}
			return true;
		}

		/// <summary>
		/// Blocks under a wait cursor until every handler has finished.
		/// </summary>
		public void WaitForAsyncProcessingToEnd(bool processWindowsMessages)
		{
			using (new CursorChanger(Cursors.WaitCursor))
			{
				localHandler?.WaitForProcessingEnd(processWindowsMessages);
				if (remoteHandlers == null)
				{
					return;
				}
				foreach (RemoteMuseLookupHandler remoteHandler in remoteHandlers)
				{
					remoteHandler.WaitForProcessingEnd(processWindowsMessages: true);
				}
			}
		}

		public void CancelOperation(bool longOperation)
		{
			localHandler?.Cancel(longOperation);
			foreach (RemoteMuseLookupHandler remoteHandler in remoteHandlers)
			{
				remoteHandler.Cancel(longOperation);
			}
		}

		private void onLookupStarted()
		{
			IsAsyncLookupInProgress = true;
			EventHandler lookupStarted = this.LookupStarted;
			if (lookupStarted != null)
			{
				lookupStarted(this, null);
			}
		}

		private void onLookupEnded(int lookupSessionId)
		{
			IsAsyncLookupInProgress = false;
			MuseLookupEndedDelegate lookupEnded = this.LookupEnded;
			if (lookupEnded != null)
			{
				lookupEnded(lookupSessionId);
			}
		}

		private void onLookupError(Exception e)
		{
			MuseLookupErrorDelegate lookupError = this.LookupError;
			if (lookupError != null)
			{
				lookupError(e);
			}
		}

		/// <summary>
		/// Creates, wires and starts the handler when local muses exist and none is running. It
		/// stops, unwires and disposes the handler when none remain or stopAll is set. A surviving
		/// handler then gets the current GUID list.
		/// </summary>
		private void updateLocalHandler(bool stopAll = false)
		{
			Guid[] array = (from m in serializedMusesInProject.Muses
				where !m.IsRemote
				select m.MuseGuid).ToArray();
			if (localHandler == null && array.Length != 0 && !stopAll)
			{
				localHandler = new LocalMuseLookupHandler();
				localHandler.ResultReady += asyncLookupHandler_ResultReady;
				localHandler.ProcessingStarted += asyncLookupHandler_ProcessingStarted;
				localHandler.ProcessingEnded += asyncLookupHandler_ProcessingEnded;
				localHandler.ProcessingError += asyncLookupHandler_LookupError;
				localHandler.Start();
			}
			else if (localHandler != null && (array.Length == 0 || stopAll))
			{
				localHandler.Stop();
				localHandler.ResultReady -= asyncLookupHandler_ResultReady;
				localHandler.ProcessingStarted -= asyncLookupHandler_ProcessingStarted;
				localHandler.ProcessingEnded -= asyncLookupHandler_ProcessingEnded;
				localHandler.ProcessingError -= asyncLookupHandler_LookupError;
				localHandler.Dispose();
				localHandler = null;
			}
			if (localHandler != null)
			{
				localHandler.Muses = array;
			}
		}

		/// <summary>
		/// Keeps handlers whose URL is still in the project and disposes the rest, or all of them
		/// when stopAll is set. It then starts one handler for each new URL that isn't the local
		/// computer's and gives every kept handler its current infos. A new handler has no muses
		/// until SetProjectInfos runs.
		/// </summary>
		private void updateRemoteHandlers(bool stopAll = false)
		{
			List<RemoteMuseLookupHandler> list = new List<RemoteMuseLookupHandler>();
			foreach (RemoteMuseLookupHandler remoteHandler in remoteHandlers)
			{
				if (serializedMusesInProject.FindByUrl(remoteHandler.Url) == null || stopAll)
				{
					remoteHandler.ResultReady -= asyncLookupHandler_ResultReady;
					remoteHandler.ProcessingStarted -= asyncLookupHandler_ProcessingStarted;
					remoteHandler.ProcessingEnded -= asyncLookupHandler_ProcessingEnded;
					remoteHandler.ProcessingError -= asyncLookupHandler_LookupError;
					remoteHandler.Stop();
					remoteHandler.Dispose();
				}
				else
				{
					list.Add(remoteHandler);
				}
			}
			if (!stopAll)
			{
				foreach (ProjectMuseCollection.MuseProjectInfo muse in serializedMusesInProject.Muses)
				{
					if (Defines.IsMyComputerUrl(muse.Url))
					{
						continue;
					}
					string url = muse.Url;
					if (!list.Any((RemoteMuseLookupHandler erh) => erh.Url == url))
					{
						RemoteMuseLookupHandler remoteMuseLookupHandler = new RemoteMuseLookupHandler(url);
						remoteMuseLookupHandler.ResultReady += asyncLookupHandler_ResultReady;
						remoteMuseLookupHandler.ProcessingStarted += asyncLookupHandler_ProcessingStarted;
						remoteMuseLookupHandler.ProcessingEnded += asyncLookupHandler_ProcessingEnded;
						remoteMuseLookupHandler.ProcessingError += asyncLookupHandler_LookupError;
						list.Add(remoteMuseLookupHandler);
						remoteMuseLookupHandler.Start();
					}
				}
				foreach (RemoteMuseLookupHandler item in list)
				{
					item.SetProjectInfos(getRemoteProjectInfos(item.Url));
				}
			}
			// With stopAll set, the list is empty, so the field ends up empty.
			remoteHandlers = list;
		}

		/// <summary>
		/// Returns the runtime info objects themselves, not clones, for the remote entries at this
		/// URL.
		/// </summary>
		private MuseProjectInfo[] getRemoteProjectInfos(string url)
		{
			List<MuseProjectInfo> list = new List<MuseProjectInfo>();
			lock (syncRoot)
			{
				foreach (MuseProjectInfo item in musesInProject)
				{
					if (item.GlobalInfo.IsRemote() && item.GlobalInfo.Url == url)
					{
						list.Add(item);
					}
				}
				return list.ToArray();
			}
		}

		private void asyncLookupHandler_ResultReady(Segment text, object[] result, int lookupSessionId)
		{
			// Both handler types raise results as a one-element array holding the MuseHit array.
			onHitReady((MuseHit[])result[0], lookupSessionId);
		}

		/// <summary>
		/// Counts running handlers under the lock and raises LookupStarted only when the count is
		/// exactly 1. For example, if the local handler and two remote handlers start, the first
		/// sees 1 and raises the event, and the others see 2 and 3.
		/// </summary>
		private void asyncLookupHandler_ProcessingStarted(object sender, EventArgs e)
		{
			int num = 0;
			lock (SyncRootForProcessingFlag)
			{
				if (localHandler?.IsProcessing() ?? false)
				{
					num++;
				}
				num += remoteHandlers.Count((RemoteMuseLookupHandler handler) => handler.IsProcessing());
			}
			if (num == 1)
			{
				onLookupStarted();
			}
		}

		/// <summary>
		/// Raises LookupEnded only once no handler is still processing, carrying the session id
		/// from the handler that checked last.
		/// </summary>
		private void asyncLookupHandler_ProcessingEnded(int lookupSessionId)
		{
			lock (SyncRootForProcessingFlag)
			{
				if ((localHandler?.IsProcessing() ?? false) || remoteHandlers.Any((RemoteMuseLookupHandler rh) => rh.IsProcessing()))
				{
					return;
				}
			}
			onLookupEnded(lookupSessionId);
		}

		private void asyncLookupHandler_LookupError(Exception e)
		{
			onLookupError(e);
		}

		/// <summary>
		/// Cancels first so queued requests are dropped, and then tears down every handler.
		/// </summary>
		protected void stopHandlers()
		{
			CancelOperation(longOperation: false);
			updateLocalHandler(stopAll: true);
			updateRemoteHandlers(stopAll: true);
		}
	}
}
