/*
 * Keeps the server's registry of published termbases and routes remote termbase requests through
 * it: registration, entry reads and writes, lookups, filters, offline copies, exclusive handlers,
 * and chunked or job-based import and export. The single instance from Instance needs Init to load
 * the registered set, subscribe to the registration-file watcher and start the maintenance timer.
 * Most entry points follow one pattern: check registration and rights, take the reader side of
 * rwLock, resolve and lazily load the termbase, then take that termbase's own lock from
 * tbinfoLocks around the data call. Registration changes, idle and memory-pressure unloading, and
 * shutdown take the writer side of rwLock. directAccesedGuids marks termbases held by exclusive
 * handlers or zip exports, so they are not handed out twice or unloaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Services;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using System.Transactions;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Interfaces;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Common.Security;
using RentaZo.Networking.BLL.JobManagement;
using RentaZo.Networking.BLL.Security;
using RentaZo.Networking.BLL.ServerProject;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.DAL;
using RentaZo.Security;
using RentaZo.Security.Server;
using static RentaZo.Security.TermbasePCR;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.TBEngineWrapper;
using RentaZo.Common.Threading;
using ActivationHandler = RentaZo.Common.Activation.ActivationHandler;
using TBEntryEx = RentaZo.Termbase.Common.TBEntry;
using TBHitEx = RentaZo.Termbase.Common.TBHit;
using TBException = RentaZo.Termbase.Common.TBException;
using TBReadOnlyException = RentaZo.Termbase.Common.TBReadOnlyException;
using TBExclusionException = RentaZo.Termbase.Common.TBExclusionException;
using TBCorruptIndexException = RentaZo.Termbase.Common.TBCorruptIndexException;
using Log = Bridarix.Utils.Log;
using MemInfo = RentaZo.Common.Diagnostics.MemInfo;
using Language = RentaZo.Languages.Language;
using Segment = RentaZo.CoreStructures.Segment;
using NamedSystemLock = Bridarix.Utils.Threading.NamedSystemLock;
using TBCompositException = RentaZo.Common.Application.TBIdentifiedException;
using JobFailedException = RentaZo.Networking.BLL.JobManagement.JobFailedException;

namespace RentaZo.Networking.BLL.Termbase
{
	/// <summary>
	/// Derives from MarshalByRefObject so remote clients call the single instance by reference. It
	/// implements ITrackingHandler so that, once Init has registered it, remoting reports
	/// disconnected objects to DisconnectedObject.
	/// </summary>
	public class ServerTermbaseManager : MarshalByRefObject, IDisposable, ITrackingHandler
	{
		#region Server's local data

		// The object representing the list of registered termbases.
		private TBProjectInfoCollection infoCollection = new TBProjectInfoCollection();
		// One lock for every registered TB, so that AddEntry and GetEntry (for example) when called
		// from two clients at the same time, will be able to work without conflict.
		private Dictionary<Guid, ReaderWriterLockEx> tbinfoLocks = new Dictionary<Guid, ReaderWriterLockEx>();
		// Lock for the rest of the method requests, which not worth the effort
		// to create a separate lock for all.
		private ReaderWriterLockEx rwLock = new ReaderWriterLockEx("STBM rwLock");

		/// <summary>
		/// Under memory pressure, a loaded termbase becomes a candidate for unloading only after it
		/// has been idle longer than these 10 minutes; see unloadUnusedIfNeeded.
		/// </summary>
		private readonly TimeSpan
			  minTimeOfNotUsingTMBeforeUnloadIsAllowed = new TimeSpan(0, 10, 0);
		/// <summary>
		/// Any loaded termbase idle longer than 30 minutes is unloaded on the next maintenance
		/// pass, whatever the memory load.
		/// </summary>
		private readonly TimeSpan expirationTimeSpan = new TimeSpan(0, 30, 0);

		// We use this list to keep track of those TBs are in direct edit in order
		// to not remove them from memory.
		private ArrayList directAccesedGuids = new ArrayList();
		private MonitorLock directAccesedGuidsSyncRoot = new MonitorLock("STBM directAccesedGuids");

		/// <summary>
		/// Holds the direct edit and import handlers handed to clients, so Dispose(true) can
		/// dispose any still open; handler_DisposeEvent unregisters each one when it raises
		/// ResourceReleased.
		/// </summary>
		private ResourceTracker resourceTracker = new ResourceTracker();

		/// <summary>
		/// Created in Init; fires maintenenceTimerCallback every maintenanceTimerInterval
		/// milliseconds, the first time one interval after Init.
		/// </summary>
		private Timer maintenanceTimer;
		/// <summary>
		/// Set by Dispose(bool) so the managed cleanup runs at most once.
		/// </summary>
		private bool disposed;

		// Reference to the singleton instance.
		private static ServerTermbaseManager theInstance = new ServerTermbaseManager();

		#endregion


		#region Constants

		private const string sourceForLog = "Server TB manager";

		// Session states are used during split CSV imports and exports. They are kept in the session of the operation.
		private const string sessionStateKeyCImport = "TBChunkImport";
		/// <summary>
		/// Import and export use separate session-state keys. Each Begin method creates a fresh
		/// non-user session for its operation and stores its container under one of these keys.
		/// </summary>
		private const string sessionStateKeyCExport = "TBChunkExport";
		// Every method will wait at most 1 minute for exlusive access to some data structure.
		private const int waitTimeout = 60000;

		// 14 minute maintenance timer interval
		private const int maintenanceTimerInterval = 840000;

		// Physical memory usage limit
		private const int physMemLoadLimitInPercent = 80;

		/// <summary>
		/// For sessions whose ClientAppName equals the literal checked in ClientKnowsQTerm, only
		/// versions greater than this one see IsQTerm termbases. In the lookup methods, versions
		/// for which IsPointVersionLessThan this value holds get the older error text.
		/// </summary>
		private static readonly RentaZoVersion qtermSupportedVersion = new RentaZoVersion(4, 5, 0);

		#endregion


		#region Throw TB not valid exception

		/// <summary>
		/// Throws TBNotRegisteredOnServerException when the GUID is not in infoCollection. The
		/// reader side of rwLock is held only for this check, so callers revalidate after taking
		/// their own locks. A TB that is registered but no longer available passes here and is
		/// rejected later by validateAndGetInfo.
		/// </summary>
		private void AssertRegistered(Guid guid)
		{
			rwLock.AcquireReaderLock(waitTimeout, "STBM AssertRegistered");
			try
			{
				TBProjectInfo info = infoCollection[guid, ResourceType.T];
				if (info == null) { throw TBNotRegisteredOnServerException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied, guid, RentaZoResourceManager.Instance.GetString("Termbase.TBNotRegistered"), null); }
			}
			finally { rwLock.ReleaseReaderLock("STBM AssertRegistered"); }
		}

		/// <summary>
		/// Returns the TBProjectInfo of a registered TB that is still available, or throws
		/// TBNotRegisteredOnServerException with one of two messages: not registered, or registered
		/// but deleted. It reads infoCollection without taking rwLock; every caller in this class
		/// already holds it.
		/// </summary>
		private TBProjectInfo validateAndGetInfo(Guid guid)
		{
			TBProjectInfo info = infoCollection[guid, ResourceType.T];
			if (info == null) { throw TBNotRegisteredOnServerException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied, guid, RentaZoResourceManager.Instance.GetString("Termbase.TBNotRegistered"), null); }

			// tbinfoLocks has an entry for every GUID in infoCollection, because setProjectInfos
			// replaces both fields together under the writer side of rwLock. A found info
			// therefore always has a lock.
			tbinfoLocks[guid].AcquireReaderLock(waitTimeout, "STBM validateAndGetInfo");
			try
			{
				if (!info.GlobalInfo.IsAvailable())
				{
					throw TBNotRegisteredOnServerException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied, guid, RentaZoResourceManager.Instance.GetString("Termbase.RegisteredButDeleted"), null);
				}
			}
			finally { tbinfoLocks[guid].ReleaseReaderLock("STBM validateAndGetInfo"); }

			return info;
		}

		/// <summary>
		/// Shared preamble for single-TB operations. It validates the TB and loads its data object
		/// if needed, taking the per-TB writer lock briefly. It also stamps the access time, so
		/// maintenance treats the TB as in use, and writes a verbose log line.
		/// </summary>
		private TBProjectInfo prepareOperation(Guid guid, string operationString)
		{
			TBProjectInfo info = this.validateAndGetInfo(guid);
			this.loadIfNotLoaded(info);
			info.UpdateTimeOfLastAccess();
			Log.WriteVerbose(operationString + ": " + info.GetShortDescription(), sourceForLog, SessionManager.Instance.CurrentUserName);
			return info;
		}

		/// <summary>
		/// Makes publishedTBs the exact set of registered TBs. A new collection and lock map are
		/// built aside and swapped in only at the end, so a failure leaves the live state as it
		/// was. Example: registered {A,B}, published {B,C}. A needs the Register right; it is
		/// unloaded, its named system lock is freed and it is listed for unregistering. B keeps its
		/// data object, named lock and per-TB lock. C gets a new named lock and per-TB lock and is
		/// listed as newly registered. Callers hold the writer side of rwLock.
		/// </summary>
		private void setProjectInfos(IList<Guid> publishedTBs, bool persistChange)
		{
			if (publishedTBs == null) { throw new ArgumentNullException("newProjectInfos", "publishedTBs"); }

			ArrayList newSystemLocks = new ArrayList();
			List<Guid> newlyRegisteredTBs = new List<Guid>();
			List<Guid> tbsToUnregister = new List<Guid>();
			Dictionary<Guid, ReaderWriterLockEx> newLocks = new Dictionary<Guid, ReaderWriterLockEx>();
			// If we don't need new locks, we don't, we use the existing ones
			TBProjectInfoCollection tempProjInfos = new TBProjectInfoCollection();

			// The rights check on every TB about to be dropped runs before anything changes. A
			// caller lacking Register on any one of them fails with no side effects.
			foreach (TBProjectInfo info in this.infoCollection)
			{
				if (!(publishedTBs.Contains(info.GlobalInfo.Guid)))
				{
					AuthorizationManager.AssertRight(info.GlobalInfo.Guid, Permissions.Register);
					tbsToUnregister.Add(info.GlobalInfo.Guid);
				}
			}

			try
			{
				//NOTE: This code is almost redundant with the Is...Available methods, but we are about to change things, and must know
				//      what is actually there anyway, not what the list says.
				TBGlobalInfoCollection localList = TermbaseManager.GetLocalList();

				for (int i = 0; i < publishedTBs.Count; ++i)
				{
					TBGlobalInfo globalInfo = localList[publishedTBs[i], ResourceType.T];
					// A published GUID missing from the local list still gets an entry: a
					// placeholder named from the TB.NotFoundWithGuid text and marked
					// NoLongerRegisteredOnServer. The published set therefore keeps the GUID.
					if (globalInfo == null)
					{
						globalInfo = TBGlobalInfo.GetNewTBGlobalInfo();
						globalInfo.Type = ResourceType.T;
						globalInfo.Guid = publishedTBs[i];
						globalInfo.Name = string.Format(RentaZoResourceManager.Instance.GetString("TB.NotFoundWithGuid"),
													   publishedTBs[i]);
						globalInfo.Status = TBGlobalInfo.StatusEnum.NoLongerRegisteredOnServer;
					}

					TBProjectInfo newTBInfo = TBProjectInfo.CreateNewBasedOnGlobalInfo("", "",
																					globalInfo);
					TBProjectInfo oldtmInfo = this.infoCollection[newTBInfo.GlobalInfo.Guid, ResourceType.T];
					// An already registered TB carries over its loaded data object, its named
					// system lock and its per-TB reader-writer lock. Requests running against it
					// keep using the same lock object after the swap.
					if (oldtmInfo != null)
					{
						newTBInfo.DataObject = oldtmInfo.DataObject;
						newTBInfo.UpdateTimeOfLastAccess();
						newTBInfo.NamedSystemLock = oldtmInfo.NamedSystemLock;
						newLocks.Add(newTBInfo.Guid, this.tbinfoLocks[newTBInfo.Guid]);
					}
					else
					{
						string exMsg = RentaZoResourceManager.Instance.GetResFxString("Message.Exclusion.TB-Open-Friendly");
						exMsg = string.Format(exMsg,newTBInfo.GlobalInfo.Name);
						// A newly registered TB takes a machine-wide named lock keyed by its GUID
						// string, passing the exclusion message formatted with the TB name. Each
						// lock taken here is also kept in newSystemLocks, so the catch block below
						// can free it if a later step fails.
						NamedSystemLock newNamedSystemLock = NamedSystemLock.AcquireLock(newTBInfo.GlobalInfo.Guid.ToString(),exMsg);
						
						newTBInfo.NamedSystemLock = newNamedSystemLock;
						newSystemLocks.Add(newNamedSystemLock);

						newTBInfo.UpdateTimeOfLastAccess();
						newlyRegisteredTBs.Add(newTBInfo.GlobalInfo.Guid);
						newLocks.Add(newTBInfo.Guid, new ReaderWriterLockEx(string.Format("STBM RWLock for TB ({0} - {1})",
																						 newTBInfo.GlobalInfo.Guid,
																						 newTBInfo.GlobalInfo.Name)));
					}
					tempProjInfos.Add(newTBInfo);
				}

				// Unload the termbases that are not registered anymore,
				foreach (TBProjectInfo info in this.infoCollection)
				{
					if (!publishedTBs.Contains(info.GlobalInfo.Guid))
					{
						try
						{
							// A TB held by an exclusive handler cannot be unregistered. The throw
							// aborts the whole call, and the outer catch frees only the named
							// locks taken for new TBs in this call.
							lock (directAccesedGuids.SyncRoot)
							{
								foreach (Guid directeditGuid in directAccesedGuids)
								{
									if (directeditGuid == info.GlobalInfo.Guid)
										throw TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied, info.GlobalInfo.Name, RentaZoResourceManager.Instance.GetString("Termbase.ErrorUnregisterDirectEdited"), null);
								}
							}

							if (info.DataObject != null)
							{
								UnloadIfLoadedAndNotDirectEdited(info);
							}

							// After the unload, the TB's machine-wide named lock is released. The
							// info is then dropped because it was never copied into tempProjInfos.
							info.NamedSystemLock.FreeLock();
							info.NamedSystemLock = null;

							tbsToUnregister.Add(info.GlobalInfo.Guid);
						}
						catch (Exception ex)
						{
							Log.WriteError("SetProjectInfos, the TB " + info.GlobalInfo.Name + " could not be unloaded.", ex, sourceForLog, SessionManager.Instance.CurrentUserName);
							throw;
						}
					}
				}
			}
			catch
			{
				// Frees only the named locks acquired for new TBs in this call, then rethrows;
				// infoCollection and tbinfoLocks are still the old ones.
				foreach (NamedSystemLock namedSystemLock in newSystemLocks)
				{
					namedSystemLock.FreeLock();
				}
				throw;
			}

			// Both fields are replaced together under the caller's writer lock. This keeps the
			// rule that every registered GUID has a per-TB lock.
			this.infoCollection = tempProjInfos;
			this.tbinfoLocks = newLocks;

			// persistChange is false only when called from loadInfoList, where the list has just
			// been read from the database.
			if (persistChange) saveList(newlyRegisteredTBs, tbsToUnregister);
			logRegistered();
		}

		#endregion


		#region GetTBInfos

		/// <summary>
		/// Lists published TBs only; any other filter throws NotSupportedException. With no
		/// MinPermission, or for admins, every registered TB is included; otherwise only those
		/// where the caller holds that permission.
		/// </summary>
		public TBGlobalInfoCollection GetGlobalInfos(TBTermbaseFilterInfo filter)
		{
			if (!filter.OnlyPublished)
			{
				throw new NotSupportedException("Only published TBs can be listed using this method.");
			}

			var tbInfos = new TBGlobalInfoCollection();
			this.rwLock.AcquireReaderLock(waitTimeout, "STBM GetGlobalInfos(TBTermbaseFilterInfo)");

			try
			{
				foreach (TBProjectInfo pInfo in this.infoCollection)
				{
					try
					{
						if (!(filter.MinPermission.HasValue) ||
							(RolePermissionValidator.IsInRole(Role.Admin)) ||
							AuthorizationManager.HasRight(pInfo.Guid, filter.MinPermission.Value))
						{
							// TermBase.GetInfo rereads each TB's info from its directory instead
							// of using the cached GlobalInfo. A TBException drops just that TB
							// from the list.
							tbInfos.Add(TermBase.GetInfo(pInfo.GlobalInfo.Directory));
						}
					}
					catch (TBException) { }
				}
			}
			finally
			{
				this.rwLock.ReleaseReaderLock("STBM GetGlobalInfos(TBTermbaseFilterInfo)");
			}

			return tbInfos;
		}

		/// <summary>
		/// Checks by name against the directory derived from that name; infoCollection is not
		/// consulted, so the TB need not be registered.
		/// </summary>
		public bool TBExists(string tbName)
		{
			return (TermbaseManager.Instance.TBExists(tbName, TermbaseManager.GetTBDir(tbName)));
		}

		#endregion


		#region TBX export and import

		/// <summary>
		/// Starts an ExportTBToTBXJob that writes the TB name plus .zip under a per-TB folder in
		/// common application data. It returns the job's session id, and tbxFilePath tells the
		/// caller where the file will appear. The client polls IsExportToTBXFinished, then calls
		/// EndExportToTBX. Requires the Register right.
		/// </summary>
		public Guid BeginExportToTBX(Guid tbGuid, out string tbxFilePath)
		{
			string exportDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
												  Path.Combine("qTerm\\Temp\\TBXExport", tbGuid.ToString()));
			AssertRegistered(tbGuid);
			AuthorizationManager.AssertRight(tbGuid, Permissions.Register);

			ExportTBToTBXJob job = null;
			this.rwLock.AcquireReaderLock(waitTimeout, "STBM BeginExportToTBX");
			try
			{
				TBProjectInfo info = this.validateAndGetInfo(tbGuid);
				if (info == null)
				{
					tbxFilePath = null;
					return Guid.Empty;
				}

				this.loadIfNotLoaded(info);
				info.UpdateTimeOfLastAccess();

				tbxFilePath = Path.Combine(exportDirectory, info.GlobalInfo.Name + ".zip");
				TBXExportConfig exportConfig = new TBXExportConfig(tbxFilePath, true);
				job = new ExportTBToTBXJob(info, exportConfig);
				return ServerJobManager.Instance.StartJob(job, Session.Current.SessionKey);
			}
			catch (Exception ex)
			{
				// A job that was created but not started is disposed here before the exception
				// goes to ThrowOrEncapsulateAndThrow. The assignments after that call set the out
				// parameter on every path, as C# requires.
				if (job != null)
				{
					job.Dispose();
				}
				JobFailedException.ThrowOrEncapsulateAndThrow("BeginExportToTBX", ex);
				tbxFilePath = null;
				return Guid.Empty;
			}
			finally
			{
				this.rwLock.ReleaseReaderLock("STBM BeginExportToTBX");
			}
		}

		public bool IsExportToTBXFinished(Guid sessionId)
		{
			return ServerJobManager.Instance.GetJob(sessionId).IsExecutionFinished;
		}

		/// <summary>
		/// An unfinished export is cancelled through the job manager instead of ended; a finished
		/// one is ended.
		/// </summary>
		public void EndExportToTBX(Guid sessionId)
		{
			if (!ServerJobManager.Instance.GetJob(sessionId).IsExecutionFinished)
			{
				ServerJobManager.Instance.CancelJob(sessionId);
				return;
			}
			ServerJobManager.Instance.EndJob(sessionId);
		}

		/// <summary>
		/// Starts an ImportFromTBXJob whose TB-creation callback is createAndAddNew. A TB it
		/// creates therefore goes through the same validation, registration and permission steps as
		/// CreateAndAddNew. No registration check is made here because the target TB may not exist
		/// yet.
		/// </summary>
		public Guid BeginImportFromTBX(TBGlobalInfo globalInfo, List<string> filePaths, TBXImportOptions options)
		{
			ImportFromTBXJob job = null;
			this.rwLock.AcquireReaderLock(waitTimeout, "STBM BeginImportFromTBX");
			try
			{
				job = new ImportFromTBXJob(globalInfo, filePaths, options, new TBXImporter.CreateTBDelegate(this.createAndAddNew));
				return ServerJobManager.Instance.StartJob(job, Session.Current.SessionKey);
			}
			catch (Exception ex)
			{
				if (job != null)
				{
					job.Dispose();
				}
				JobFailedException.ThrowOrEncapsulateAndThrow("BeginImportFromTBX", ex);
				return Guid.Empty;
			}
			finally
			{
				this.rwLock.ReleaseReaderLock("STBM BeginImportFromTBX");
			}
		}

		/// <summary>
		/// A failed job also counts as finished, so a polling client stops and then reads the
		/// failure from GetTBXImportResult.
		/// </summary>
		public bool IsImportFromTBXFinished(Guid sessionId)
		{
			JobInfo job = ServerJobManager.Instance.GetJob(sessionId);
			return job.HadException || job.IsExecutionFinished;
		}

		public TBXImportProgress GetTBXImportProgress(Guid sessionId)
		{
			JobInfo job = ServerJobManager.Instance.GetJob(sessionId);
			TBXImportProgress progress = new TBXImportProgress
			{
				CurrentGlobalProgress = job.CurrentGlobalProgress,
				CurrentProgress = job.CurrentProgress,
				MaxGlobalProgress = job.MaxGlobalProgress,
				MaxProgress = job.MaxProgress
			};
			return progress;
		}

		/// <summary>
		/// Returns null while the job is still running. A failed job is classified by comparing its
		/// exception message with TBXImportResultType names, so only an exact name match selects a
		/// specific result. Anything else becomes UnknownError carrying the raw message. ParseError
		/// and ValidationError take their text from the first progress-log line.
		/// </summary>
		public TBXImportResultInfo GetTBXImportResult(Guid sessionId)
		{
			JobInfo job = ServerJobManager.Instance.GetJob(sessionId);
			if (!job.HadException && !job.IsExecutionFinished)
			{
				return null;
			}

			TBXImportResultInfo result = new TBXImportResultInfo();
			if (job.HadException)
			{
				string message = job.Exception.Message;
				if (message == TBXImportResultType.FileNotFound.ToString())
				{
					result.Result = TBXImportResultType.FileNotFound;
				}
				else if (message == TBXImportResultType.InvalidFile.ToString())
				{
					result.Result = TBXImportResultType.InvalidFile;
				}
				else if (message == TBXImportResultType.LanguageMismatch.ToString())
				{
					result.Result = TBXImportResultType.LanguageMismatch;
				}
				else if (message == TBXImportResultType.Cancelled.ToString())
				{
					result.Result = TBXImportResultType.Cancelled;
				}
				else if (message == TBXImportResultType.ParseError.ToString())
				{
					result.Result = TBXImportResultType.ParseError;
					result.ErrorMessage = job.ProgressLog.GetLines().ElementAt(0).Text;
				}
				else if (message == TBXImportResultType.ValidationError.ToString())
				{
					result.Result = TBXImportResultType.ValidationError;
					result.ErrorMessage = job.ProgressLog.GetLines().ElementAt(0).Text;
				}
				else if (message == TBXImportResultType.NotEnoughLanguages.ToString())
				{
					result.Result = TBXImportResultType.NotEnoughLanguages;
				}
				else
				{
					result.Result = TBXImportResultType.UnknownError;
					result.ErrorMessage = message;
				}
				return result;
			}

			// A successful job with progress-log lines is SuccessWithWarnings. The lines are split
			// at the one equal to the localized summary title: for [w1, w2, Title, s1], the
			// details are [w1, w2] and the summary is [s1]. The file lists the summary first, then
			// the details. Only summary lines go into Warnings, and LogFileName is the bare file
			// name inside the log directory.
			if (job.ProgressLog != null && job.ProgressLog.LogLineCount != 0)
			{
				result.Result = TBXImportResultType.SuccessWithWarnings;
				result.Warnings = new List<string>();
				result.LogFileName = DateTime.UtcNow.ToString("yyyyMMddhhmmssfff") + ".txt";

				string logDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "qTerm\\TBX import log");
				if (!Directory.Exists(logDirectory))
				{
					Directory.CreateDirectory(logDirectory);
				}

				List<string> detailLines = new List<string>();
				List<string> summaryLines = new List<string>();
				bool summaryReached = false;
				string summaryTitle = RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningSummary.Title");
				foreach (JobProgressLogLine line in job.ProgressLog.GetLines())
				{
					if (line.Text == summaryTitle)
					{
						summaryReached = true;
					}
					else if (!summaryReached)
					{
						detailLines.Add(line.Text);
					}
					else
					{
						summaryLines.Add(line.Text);
					}
				}

				using (StreamWriter writer = new StreamWriter(File.Create(Path.Combine(logDirectory, result.LogFileName)), Encoding.UTF8))
				{
					writer.WriteLine(summaryTitle);
					writer.WriteLine("--------------------------");
					foreach (string line in summaryLines)
					{
						writer.WriteLine(line);
						result.Warnings.Add(line);
					}
					writer.WriteLine(Environment.NewLine);
					writer.WriteLine(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.Warnings.Title"));
					writer.WriteLine("--------------------------");
					foreach (string line in detailLines)
					{
						writer.WriteLine(line);
					}
				}
				return result;
			}

			result.Result = TBXImportResultType.Success;
			return result;
		}

		/// <summary>
		/// If looking up, cancelling or ending the job throws, EndJob is tried once more.
		/// </summary>
		public void EndImportFromTBX(Guid sessionId)
		{
			try
			{
				if (!ServerJobManager.Instance.GetJob(sessionId).IsExecutionFinished)
				{
					ServerJobManager.Instance.CancelJob(sessionId);
				}
				else
				{
					ServerJobManager.Instance.EndJob(sessionId);
				}
			}
			catch
			{
				ServerJobManager.Instance.EndJob(sessionId);
			}
		}

		#endregion


		#region Meta definitions and TB level information

		public List<TBMetaDefinition> GetDefaultMetaDefinitions()
		{
			return TermbaseManager.GetDefaultMetaDefinitions();
		}

		/// <summary>
		/// Unpacks a TBCreateServerInfo so metadata definitions, initial TB-level values and
		/// permissions to restore can all be supplied at creation.
		/// </summary>
		public Guid CreateAndAddNew(TBCreateServerInfo createInfo)
		{
			return this.createAndAddNew(createInfo.GlobalInfo, createInfo.PermissionsToRestore, createInfo.MetaDefinitions, createInfo.InitialTBCustomMetaValues);
		}

		/// <summary>
		/// Requires Lookup. GetTBFilter also calls this, so reading a filter needs the Lookup right
		/// on the filter's TB.
		/// </summary>
		public TBMetaDefinitionData GetMetaDefinitions(Guid tbGuid)
		{
			AssertRegistered(tbGuid);
			AuthorizationManager.AssertRight(tbGuid, Permissions.Lookup);

			this.rwLock.AcquireReaderLock(waitTimeout, "STBM GetMetaDefinitions");
			try
			{
				TBProjectInfo info = this.prepareOperation(tbGuid, "GetMetaDefinitions");
				return TermbaseManager.Instance.GetMetaDefinitions(info);
			}
			catch (Exception exc)
			{
				// The exception is passed to ServerExceptionHandler.Process and then rethrown with
				// throw; so its original stack trace is kept.
				ServerExceptionHandler.Instance.Process(exc, "Server TB manager, GetMetaDefinitions", true, SessionManager.Instance.CurrentUserName);
				throw;
			}
			finally { this.rwLock.ReleaseReaderLock("STBM GetMetaDefinitions"); }
		}

		/// <summary>
		/// Requires Register. The write goes through TermbaseManager while only the reader side of
		/// rwLock is held here.
		/// </summary>
		public void UpdateMetaDefinitions(Guid tbGuid, TBMetaDefinitionData metaDefs)
		{
			AssertRegistered(tbGuid);
			AuthorizationManager.AssertRight(tbGuid, Permissions.Register);

			this.rwLock.AcquireReaderLock(waitTimeout, "STBM UpdateMetaDefinitions");
			try
			{
				TBProjectInfo info = this.prepareOperation(tbGuid, "UpdateMetaDefinitions");
				TermbaseManager.Instance.UpdateMetaDefinitions(info, metaDefs);
			}
			catch (Exception exc)
			{
				ServerExceptionHandler.Instance.Process(exc, "Server TB manager, UpdateMetaDefinitions", true, SessionManager.Instance.CurrentUserName);
				throw;
			}
			finally { this.rwLock.ReleaseReaderLock("STBM UpdateMetaDefinitions"); }
		}

		/// <summary>
		/// Applies changes in three steps: UpdateProperties (TB's writer lock and registration
		/// list), then the LocalTB attributes, then the metadata definitions. The steps do not
		/// share a transaction, so a failure in a later step leaves the earlier ones applied.
		/// </summary>
		public void UpdateAttributes(TBGlobalInfo tbInfo, TBMetaDefinitionData metaDefs, TBMetaData customMetas)
		{
			Guid tbGuid = tbInfo.Guid;
			AssertRegistered(tbGuid);
			AuthorizationManager.AssertRight(tbGuid, Permissions.Register);

			this.rwLock.AcquireReaderLock(waitTimeout, "STBM UpdateAttributes");
			try
			{
				TBProjectInfo info = this.prepareOperation(tbGuid, "UpdateMetaDefinitions");
				this.UpdateProperties(tbInfo);
				((LocalTB)info.DataObject).UpdateAttributes(tbInfo, metaDefs, customMetas);
				TermbaseManager.Instance.UpdateMetaDefinitions(info, metaDefs);
			}
			catch (Exception exc)
			{
				ServerExceptionHandler.Instance.Process(exc, "Server TB manager, UpdateAttributes", true, SessionManager.Instance.CurrentUserName);
				throw;
			}
			finally { this.rwLock.ReleaseReaderLock("STBM UpdateAttributes"); }
		}

		/// <summary>
		/// Rereads the TB's entry from the registration list instead of using the cached
		/// GlobalInfo. It throws not-registered if the entry is gone since the registered set was
		/// loaded.
		/// </summary>
		public TBInfo GetTBInfo(Guid tbGuid)
		{
			AssertRegistered(tbGuid);
			AuthorizationManager.AssertRight(tbGuid, Permissions.Lookup);

			this.rwLock.AcquireReaderLock(waitTimeout, "STBM GetTBInfo");
			try
			{
				TBProjectInfo info = this.prepareOperation(tbGuid, "GetTBInfo");
				TBGlobalInfo globalInfo = null;
				if (!TermbaseManager.GetFreshLocalInfo(tbGuid, out globalInfo))
				{
					throw TBNotRegisteredOnServerException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied, tbGuid, RentaZoResourceManager.Instance.GetString("Termbase.TBNotRegistered"), null);
				}
				return new TBInfo(globalInfo, TermbaseManager.Instance.GetMetaDefinitions(info), TermbaseManager.Instance.GetTBLevelMetaData(info));
			}
			catch (Exception exc)
			{
				ServerExceptionHandler.Instance.Process(exc, "Server TB manager, GetTBInfo", true, SessionManager.Instance.CurrentUserName);
				throw;
			}
			finally { this.rwLock.ReleaseReaderLock("STBM GetTBInfo"); }
		}

		/// <summary>
		/// Requires Lookup. The language codes and filter criterion are passed to TermbaseManager
		/// together with the session user name.
		/// </summary>
		public TBTermExtract[] GetTermList(Guid tbGuid, string primaryLanguage, string secondaryLanguage, TBFilterCriterion<TBFilterContext.Entry> filterCriterion)
		{
			AssertRegistered(tbGuid);
			AuthorizationManager.AssertRight(tbGuid, Permissions.Lookup);

			this.rwLock.AcquireReaderLock(waitTimeout, "STBM GetTermList");
			try
			{
				TBProjectInfo info = this.prepareOperation(tbGuid, "GetTermList");
				return TermbaseManager.Instance.GetTermList(info, primaryLanguage, secondaryLanguage, filterCriterion, SessionManager.Instance.CurrentUserName);
			}
			catch (Exception exc)
			{
				ServerExceptionHandler.Instance.Process(exc, "Server TB manager, GetTermList", true, SessionManager.Instance.CurrentUserName);
				throw;
			}
			finally { this.rwLock.ReleaseReaderLock("STBM GetTermList"); }
		}

		public TBTermExtract[] ManualLookupLite(Guid tbGuid, string pattern, ManualTBLookupSettings queryInfo)
		{
			AssertRegistered(tbGuid);
			AuthorizationManager.AssertRight(tbGuid, Permissions.Lookup);

			this.rwLock.AcquireReaderLock(waitTimeout, "STBM ManualLookupLite");
			try
			{
				TBProjectInfo info = this.prepareOperation(tbGuid, "ManualLookupLite");
				return TermbaseManager.Instance.ManualLookupLite(info, pattern, queryInfo, SessionManager.Instance.CurrentUserName);
			}
			catch (Exception exc)
			{
				ServerExceptionHandler.Instance.Process(exc, "Server TB manager, ManualLookupLite", true, SessionManager.Instance.CurrentUserName);
				throw;
			}
			finally { this.rwLock.ReleaseReaderLock("STBM ManualLookupLite"); }
		}

		/// <summary>
		/// Converts a TB to the IsQTerm kind, returning false if it already is one and true after
		/// converting. The per-TB writer lock is held for the whole conversion, and a TB held by an
		/// exclusive handler is refused. Afterwards the flag is written to the registration list, a
		/// default filter is created, and the built-in external users SID gets Lookup. This matches
		/// what setNewlyRegisteredTBRights grants to newly registered IsQTerm TBs.
		/// </summary>
		public bool ConvertToQTerm(Guid tbGuid)
		{
			AssertRegistered(tbGuid);
			AuthorizationManager.AssertRight(tbGuid, Permissions.Register);

			this.rwLock.AcquireReaderLock(waitTimeout, "STBM ConvertToQTerm");
			try
			{
				tbinfoLocks[tbGuid].AcquireWriterLock(waitTimeout, "STBM ConvertToQTerm");
				try
				{
					lock (this.directAccesedGuids.SyncRoot)
					{
						if (this.directAccesedGuids.Contains(tbGuid))
						{
							throw TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied,
																	"Guid: " + tbGuid,
																	"", new TBExclusionException("TB already exclusively opened"));
						}
					}

					TBProjectInfo info = this.prepareOperation(tbGuid, "ConvertToQTerm");
					TBGlobalInfo globalInfo = info.GlobalInfo;
					if (globalInfo.IsQTerm)
					{
						return false;
					}

					((LocalTB)info.DataObject).ConvertToQTerm();
					info.GlobalInfo.IsQTerm = true;
					TermbaseManager.UpdateInLocalList(globalInfo);
					createDefaultFilters(new List<Guid> { globalInfo.Guid });
					SecurityManager.Instance.AddPermissionIfDoesNotExist(globalInfo.Guid, Sid.BuiltInSids.MiroNexExternalUsers.Guid, (int)Permissions.Lookup);
				}
				finally
				{
					tbinfoLocks[tbGuid].ReleaseWriterLock("STBM ConvertToQTerm");
				}
			}
			finally { this.rwLock.ReleaseReaderLock("STBM ConvertToQTerm"); }

			return true;
		}

		#endregion


		#region Entry manipulation

		#region GetEntry

		/// <summary>
		/// Entry point for the older entry type. It loads no satellite resources and returns the
		/// extended entry through the TBEntry return type.
		/// </summary>
		public TBEntry GetEntry(int key, Guid guid)
		{
			TBEntryEx result = this.GetEntryEx(key, guid, SatelliteResourceTypes.None);
			if (result == null)
			{
				return null;
			}

			return result;
		}

		/// <summary>
		/// Requires Lookup. A moderated TB can be read only when the FW_TERM_CONTRIBUTE_SERVER auth
		/// code is 1. The entry is passed through ConvertToClientVersion with the session's client
		/// version before it is returned.
		/// </summary>
		public TBEntryEx GetEntryEx(int id, Guid tbGuid, SatelliteResourceTypes resourcesToLoad)
		{
			AssertRegistered(tbGuid);
			AuthorizationManager.AssertRight(tbGuid, Permissions.Lookup);

			this.rwLock.AcquireReaderLock(waitTimeout, "STBM GetEntryEx");
			try
			{
				TBProjectInfo info = this.prepareOperation(tbGuid, "Getting an entry from a TB");

				var session = Session.Current;
				// Sessions whose ClientAppName equals the checked literal are refused IsQTerm TBs
				// with a fixed English message. Other client names pass this check.
				if (session != null && session.ClientAppName == "rentaZo" && info.GlobalInfo.IsQTerm)
				{
					// For rentaZo4 and rentaZo4.5 beta we want to use the old error message because of the costom message box handling of RentaZo4.5 beta
					// Old error message
					throw new UserException(string.Format("Termbase '{0}' is a qTerm termbase and this operation is not valid for qTerms. Please refresh the list of resources, and if this termbase is added to your project please remove it.", info.GlobalInfo.Name), ExceptionMessageSources.Rentazo, "Termbase.QTerm.NotSupportedOperation", info.GlobalInfo.Name);
				}

				tbinfoLocks[tbGuid].AcquireReaderLock(waitTimeout, "STBM GetEntryEx");
				try
				{
					if (info.GlobalInfo.IsModerated && ActivationHandler.GetAuthCode((int)FeatureId.FW_TERM_CONTRIBUTE_SERVER) != 1)
					{
						throw TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied,
						                                        "Guid: " + tbGuid,
						                                        RentaZoResourceManager.Instance.GetString("Termbase.NotAvailableModerated"), null);
					}
					RentaZoVersion clientVersion = Session.Current.ClientVersion;
					return this.ConvertToClientVersion(info.DataObject.GetEntry(id, resourcesToLoad, SessionManager.Instance.CurrentUserName), clientVersion);
				}
				finally
				{
					tbinfoLocks[tbGuid].ReleaseReaderLock("STBM GetEntryEx");
				}
			}
			catch (Exception exc)
			{
				ServerExceptionHandler.Instance.Process(exc, "Server TB manager, GetEntryEx", true, SessionManager.Instance.CurrentUserName);
				throw;
			}
			finally { this.rwLock.ReleaseReaderLock("STBM GetEntryEx"); }
		}

		#endregion

		#region GetSatelliteResource

		/// <summary>
		/// Same registration, Lookup and moderation gates as GetEntryEx, without the client-name
		/// check; returns the satellite resource with the given GUID.
		/// </summary>
		public ITBSatelliteResource GetSatelliteResource(Guid satelliteGuid, Guid tbGuid)
		{
			AssertRegistered(tbGuid);
			AuthorizationManager.AssertRight(tbGuid, Permissions.Lookup);

			this.rwLock.AcquireReaderLock(waitTimeout, "STBM GetSatelliteResource");
			try
			{
				TBProjectInfo info = this.prepareOperation(tbGuid, "Getting a satellite resource from a TB");

				tbinfoLocks[tbGuid].AcquireReaderLock(waitTimeout, "STBM GetSatelliteResource");
				try
				{
					if (info.GlobalInfo.IsModerated && ActivationHandler.GetAuthCode((int)FeatureId.FW_TERM_CONTRIBUTE_SERVER) != 1)
					{
						throw TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied,
																"Guid: " + tbGuid,
																RentaZoResourceManager.Instance.GetString("Termbase.NotAvailableModerated"), null);
					}
					return info.DataObject.GetSatelliteResource(satelliteGuid);
				}
				finally
				{
					tbinfoLocks[tbGuid].ReleaseReaderLock("STBM GetSatelliteResource");
				}
			}
			catch (Exception exc)
			{
				ServerExceptionHandler.Instance.Process(exc, "Server TB manager, GetSatelliteResource", true, SessionManager.Instance.CurrentUserName);
				throw;
			}
			finally { this.rwLock.ReleaseReaderLock("STBM GetSatelliteResource"); }
		}

		#endregion

		#region AddEntry

		/// <summary>
		/// Entries in the older type are no longer accepted; this always throws the
		/// client-no-longer-supported error.
		/// </summary>
		public void AddEntry(TBEntry entry, Guid guid)
		{
			throw TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied,
			                                        "Guid: " + guid,
			                                        RentaZoResourceManager.Instance.GetString("Termbase.Incompatibility.ClientNoLongerSupported"), null);
		}

		/// <summary>
		/// Discards the int returned by AddEntryEx2.
		/// </summary>
		public void AddEntryEx(TBEntryEx entry, Guid guid)
		{
			AddEntryEx2(entry, guid);
		}

		/// <summary>
		/// Requires Contribute. On a moderated TB without the contribute feature, only a caller
		/// holding Review may add entries. Creator and Modifier are overwritten with the session
		/// user, so values sent by the client are ignored. The global Review right is passed to the
		/// TB's AddEntry, whose int result is returned.
		/// </summary>
		public int AddEntryEx2(TBEntryEx entry, Guid guid)
		{
			this.AssertRegistered(guid);
			AuthorizationManager.AssertRight(guid, Permissions.Contribute);

			this.rwLock.AcquireReaderLock(waitTimeout, "STBM AddEntryEx2");
			try
			{
				TBProjectInfo info = this.prepareOperation(guid, "Adding an entry to a TB");

				tbinfoLocks[guid].AcquireReaderLock(waitTimeout, "STBM AddEntryEx2");
				try
				{
					var session = Session.Current;
					if (session != null && session.ClientAppName == "rentaZo" && info.GlobalInfo.IsQTerm)
					{
						// For rentaZo4 and rentaZo4.5 beta we want to use the old error message because of the costom message box handling of RentaZo4.5 beta
						// Old error message
						throw new UserException(string.Format("Termbase '{0}' is a qTerm termbase and this operation is not valid for qTerms. Please refresh the list of resources, and if this termbase is added to your project please remove it.", info.GlobalInfo.Name), ExceptionMessageSources.Rentazo, "Termbase.QTerm.NotSupportedOperation", info.GlobalInfo.Name);
					}

					if (info.GlobalInfo.IsModerated &&
						ActivationHandler.GetAuthCode((int)FeatureId.FW_TERM_CONTRIBUTE_SERVER) != 1 && !AuthorizationManager.HasRight(guid, Permissions.Review))
					{
						throw TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied,
																"Guid: " + guid,
																RentaZoResourceManager.Instance.GetString("Termbase.NotAvailableModerated"), null);
					}

					entry.Creator = entry.Modifier = SessionManager.Instance.CurrentUserName;
					return info.DataObject.AddEntry(entry, AuthorizationManager.HasGlobalRight(guid, Permissions.Review));
				}
				finally
				{
					tbinfoLocks[guid].ReleaseReaderLock("STBM AddEntryEx2");
				}
			}
			catch (Exception exc)
			{
				ServerExceptionHandler.Instance.Process(exc, "Server TB manager, AddEntryEx", true, SessionManager.Instance.CurrentUserName);
				throw;
			}
			finally { this.rwLock.ReleaseReaderLock("STBM AddEntryEx2"); }
		}

		#endregion

		#region UpdateEntry

		public void UpdateEntry(TBEntry entry, Guid guid)
		{
			throw TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied,
			                                        "Guid: " + guid,
			                                        RentaZoResourceManager.Instance.GetString("Termbase.Incompatibility.ClientNoLongerSupported"), null);
		}

		/// <summary>
		/// Requires Contribute. Only Modifier is overwritten with the session user; Creator keeps
		/// the value sent by the client. The global Review right goes to the TB's UpdateEntry.
		/// </summary>
		public void UpdateEntryEx(TBEntryEx entry, Guid guid)
		{
			AssertRegistered(guid);
			AuthorizationManager.AssertRight(guid, Permissions.Contribute);

			this.rwLock.AcquireReaderLock(waitTimeout, "STBM UpdateEntryEx");

			try
			{
				TBProjectInfo info = this.prepareOperation(guid, "Updating an entry in a TB");

				var session = Session.Current;
				if (session != null && session.ClientAppName == "rentaZo" && info.GlobalInfo.IsQTerm)
				{
					// For rentaZo4 and rentaZo4.5 beta we want to use the old error message because of the costom message box handling of RentaZo4.5 beta
					// Old error message
					throw new UserException(string.Format("Termbase '{0}' is a qTerm termbase and this operation is not valid for qTerms. Please refresh the list of resources, and if this termbase is added to your project please remove it.", info.GlobalInfo.Name), ExceptionMessageSources.Rentazo, "Termbase.QTerm.NotSupportedOperation", info.GlobalInfo.Name);
				}

				entry.Modifier = SessionManager.Instance.CurrentUserName;
				tbinfoLocks[guid].AcquireReaderLock(waitTimeout, "STBM UpdateEntryEx");
				try
				{
				    bool withReview = AuthorizationManager.HasGlobalRight(guid, Permissions.Review);
				    info.DataObject.UpdateEntry(entry, withReview);
				}
				finally
				{
					tbinfoLocks[guid].ReleaseReaderLock("STBM UpdateEntryEx");
				}
			}
			catch (Exception exc)
			{
				ServerExceptionHandler.Instance.Process(exc, "Server TB manager, UpdateEntryEx", true, SessionManager.Instance.CurrentUserName);
				throw;
			}
			finally { this.rwLock.ReleaseReaderLock("STBM UpdateEntryEx"); }
		}

		#endregion

		#region DeleteEntry

		/// <summary>
		/// Requires Contribute. The global Review right is read before any lock is taken and passed
		/// to LocalTB DeleteEntry together with the session user and the client's timeStamp.
		/// </summary>
		public void DeleteEntry(Guid tbGuid, int entryId, DateTime timeStamp)
		{
			AssertRegistered(tbGuid);
			AuthorizationManager.AssertRight(tbGuid, Permissions.Contribute);

			bool reviewRight = AuthorizationManager.HasGlobalRight(tbGuid, Permissions.Review);

			this.rwLock.AcquireReaderLock(waitTimeout, "STBM DeleteEntry");
			try
			{
				const string operationString = "Deleting an entry from the TB.";

				TBProjectInfo info = this.prepareOperation(tbGuid, operationString);

				tbinfoLocks[tbGuid].AcquireReaderLock(waitTimeout, "STBM DeleteEntry");
				try
				{
					((LocalTB)info.DataObject).DeleteEntry(entryId, SessionManager.Instance.CurrentUserName, reviewRight, timeStamp);
				}
				finally
				{
					tbinfoLocks[tbGuid].ReleaseReaderLock("STBM DeleteEntry");
				}
			}
			catch (Exception exc)
			{
				ServerExceptionHandler.Instance.Process(exc, "Server TB manager, DeleteEntry", true, SessionManager.Instance.CurrentUserName);
				throw;
			}
			finally { this.rwLock.ReleaseReaderLock("STBM DeleteEntry"); }
		}

		#endregion

		#endregion

		#region Other TB functions

		/// <summary>
		/// Scans only the registered set; TBs that are only in the local list do not count.
		/// </summary>
		public bool AnyQTermTBExists()
		{
			this.rwLock.AcquireReaderLock(waitTimeout, "STBM AnyQTermTBExists");
			try
			{
				foreach (TBProjectInfo info in this.infoCollection)
				{
					if (info.GlobalInfo.IsQTerm)
					{
						return true;
					}
				}
				return false;
			}
			finally
			{
				this.rwLock.ReleaseReaderLock("STBM AnyQTermTBExists");
			}
		}

		/// <summary>
		/// Returns the distinct language codes of registered TBs of the requested kinds. Example:
		/// with both flags true, TB1 {en, de} and TB2 {de, fr} give en, de and fr, in the
		/// dictionary's key order, which is not guaranteed. Both flags false is rejected up front.
		/// </summary>
		public string[] GetLangsOfAllTBs(bool includeQTerm, bool includeNonQTerm)
		{
			if (!includeQTerm && !includeNonQTerm)
			{
				throw new ArgumentException("Either includeQTerm or includeNonQTerm has to be true.");
			}

			// Dictionary will act like a HashSet. set the values to null to save space
			var langHash = new Dictionary<string, Object>();

			this.rwLock.AcquireReaderLock(waitTimeout, "STBM GetLangsOfAllTBs");

			try
			{
				foreach (TBProjectInfo info in this.infoCollection)
				{
					if ((info.GlobalInfo.IsQTerm && includeQTerm) || (!info.GlobalInfo.IsQTerm && includeNonQTerm))
					{
						foreach (String lang in info.GlobalInfo.Languages)
						{
							langHash[lang] = null;
						}
					}
				}

				return langHash.Keys.ToArray();
			}
			finally
			{
				this.rwLock.ReleaseReaderLock("STBM GetLangsOfAllTBs");
			}
		}

		#region TB Filter related

		/// <summary>
		/// Stores the filter in the database first, so the generated GUID is written into
		/// createInfo before it goes into TBFilterCache. LookupEx and ManualLookupEx read filters
		/// from that cache.
		/// </summary>
		public Guid CreateTBFilter(TBFilterInfo createInfo)
		{
			AssertRegistered(createInfo.TBGuid);

			Guid createdGuid = TermbaseDAL.CreateTBFilter(createInfo);
			createInfo.Guid = createdGuid;
			TBFilterCache.AddTBFilter(createInfo);
			return createdGuid;
		}

		/// <summary>
		/// Fails with the record-deleted error when the filter no longer exists; the cache is
		/// updated inside the scope, before CompleteTran.
		/// </summary>
		public void UpdateTBFilter(TBFilterInfo updateInfo)
		{
			AssertRegistered(updateInfo.TBGuid);

			//Add transaction scope because the set and update are two separate calls
			using (TransactionAndConnectionScope scope = new TransactionAndConnectionScope())
			{
				TBFilterInfo oldInfo = TermbaseDAL.GetTBFilter(updateInfo.Guid);
				if (oldInfo == null)
				{
					SqlHelper.ThrowRecordDeletedException();
				}

				TermbaseDAL.UpdateTBFilter(updateInfo);

				TBFilterCache.UpdateTBFilter(updateInfo);

				scope.CompleteTran();
			}
		}

		/// <summary>
		/// An empty tbGuid skips the registration check and is passed to TermbaseDAL as is.
		/// Non-admins see only filters of TBs on which they hold Lookup. With includeTBName, names
		/// come from infoCollection, so each filter's TB must be registered.
		/// </summary>
		public TBFilterInfo[] GetTBFilters(Guid tbGuid, bool includeTBName)
		{
			if (!tbGuid.Equals(Guid.Empty))
			{
				AssertRegistered(tbGuid);
			}

			TBFilterInfo[] result = TermbaseDAL.GetTBFilters(tbGuid, false);

			#region Separate right filtering

			if (!RolePermissionValidator.IsInRole(Role.Admin))
			{
				result =
					result.Where(
						f => AuthorizationManager.HasRight(f.TBGuid, Permissions.Lookup)).ToArray();
			}

			#endregion

			#region TBName filling

			if (includeTBName)
			{
				this.rwLock.AcquireReaderLock(waitTimeout, "STBM GetTBFilters");
				try
				{
					for (int i = 0; i < result.Length; i++)
					{
						result[i].TBName = infoCollection[result[i].TBGuid, ResourceType.T].GlobalInfo.Name;
					}
				}
				finally
				{
					this.rwLock.ReleaseReaderLock("STBM GetTBFilters");
				}
			}
			#endregion

			return result;
		}

		/// <summary>
		/// Resolves the filter's TB through the DAL and reports a record-deleted error when none is
		/// found. The criterion is rebuilt against that TB's metadata definitions by
		/// PostDeserialize. The definitions come from GetMetaDefinitions, which needs Lookup on the
		/// TB and takes the reader side of rwLock again while this method holds it.
		/// </summary>
		public TBFilterInfo GetTBFilter(Guid filterGuid, bool includeTBName)
		{
			this.rwLock.AcquireReaderLock(waitTimeout, "STBM GetTBFilter");

			try
			{
				TBFilterInfo result = TermbaseDAL.GetTBFilter(filterGuid);

				Guid tbGuid = TermbaseDAL.GetTermbaseOfFilter(filterGuid);
				if (tbGuid == Guid.Empty)
				{
					SqlHelper.ThrowRecordDeletedException();
				}

				TBMetaDefinitionData tbMetaDefinitionData = GetMetaDefinitions(tbGuid);

				if (result.Criterion != null)
				{
					result.Criterion.PostDeserialize(tbMetaDefinitionData);
				}

				#region TBName filling

				if (includeTBName)
				{
					result.TBName = infoCollection[result.TBGuid, ResourceType.T].GlobalInfo.Name;
				}

				#endregion

				return result;
			}
			finally
			{
				this.rwLock.ReleaseReaderLock("STBM GetTBFilter");
			}
		}

		/// <summary>
		/// Default filters cannot be deleted. The cache entry is removed inside the transaction
		/// scope, after the database delete.
		/// </summary>
		public void DeleteTBFilter(Guid filterGuid)
		{
			using (TransactionAndConnectionScope scope = new TransactionAndConnectionScope())
			{
				if (!TermbaseDAL.IsDefaultTBFilter(filterGuid))
				{
					TermbaseDAL.DeleteTBFilter(filterGuid);
					TBFilterCache.RemoveTBFilter(filterGuid);
				}
				else
				{
					throw new DefaultTBFilterCanNotBeDeletedException();
				}
				scope.CompleteTran();
			}
		}

		public bool TBFilterExists(Guid tbFilterGuid)
		{
			return TermbaseDAL.TBFilterExists(tbFilterGuid);
		}

		public Guid GetDefaultTBFilterGuid(Guid tbGuid)
		{
			AssertRegistered(tbGuid);
			return TermbaseDAL.GetDefaultTBFilterGuid(tbGuid);
		}

		public bool IsDefaultTBFilter(Guid tbFilterGuid)
		{
			return TermbaseDAL.IsDefaultTBFilter(tbFilterGuid);
		}

		#endregion

		#region Query settings related

		public bool IsLanguageSupported(string language)
		{
			return CustomPrefixMatchingHelper.IsLanguageSupported(language);
		}

		/// <summary>
		/// Adapts the helper's out parameters to ref parameters; the incoming values of cleanText
		/// and prefixBoundaries are ignored and overwritten.
		/// </summary>
		public bool TryParseWildcards(string wildText, string language, ref string cleanText, ref int[] prefixBoundaries)
		{
			return CustomPrefixMatchingHelper.TryParseWildcards(wildText, language, out cleanText, out prefixBoundaries);
		}

		#endregion

		#endregion

		#region Members for client side data access

		#region Properties

		/// <summary>
		/// The single instance, created when the type is initialized; the registered set stays
		/// empty until Init loads it.
		/// </summary>
		public static ServerTermbaseManager Instance
		{
			get { return theInstance; }
		}

		#endregion

		#region Lifecycle management

		/// <summary>
		/// Registers this instance as a remoting tracking handler and loads the registered TBs from
		/// the database under the writer side of rwLock. It then subscribes to changes of the TB
		/// registration file and starts the maintenance timer.
		/// </summary>
		public void Init()
		{
			TrackingServices.RegisterTrackingHandler(this);

			rwLock.AcquireWriterLock(waitTimeout, "STBM Init");

			try
			{
				this.loadInfoList();
                TermbaseManager.FileWatcher.Changed += new FileSystemEventHandler(this.GlobalInfo_Changed);

                // setup and schedule maintenance timer 
                maintenanceTimer = new Timer( maintenenceTimerCallback, null, maintenanceTimerInterval, maintenanceTimerInterval);  
            }
			finally { rwLock.ReleaseWriterLock("STBM Init"); }
		}

		/// <summary>
		/// The finalizer path only marks the object disposed; unloading and handler cleanup need
		/// the explicit Dispose().
		/// </summary>
		~ServerTermbaseManager()
		{
			this.Dispose(false);
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// If the object is explicitly disposed the managed and the unmanaged resources are cleaned, otherwise just unmanaged resources are cleaned.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					// Tracked handlers are disposed before unloadAll unloads each TB and frees its
					// named system lock.
					resourceTracker.DisposeAll();
					this.unloadAll();
				}
			}
			disposed = true;
		}

		/// <summary>
		/// Returning null gives this remoted singleton an unlimited lease, so remoting does not
		/// disconnect it for inactivity.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		#endregion

		#region TB list related functions

		private TBEntryEx ConvertToClientVersion(TBEntryEx entry, RentaZoVersion clientVersion)
		{
			 return entry.ConvertToVersion(clientVersion);
		}

		/// <summary>
		/// Merges the machine registration list with the registered set. Each local-list TB that
		/// matches the filter is returned as a clone with Type Undefined, and its GUID is also in
		/// Published when it is registered. Registered TBs absent from the local list, such as
		/// placeholders from setProjectInfos, are added as published. Example: local {A,B},
		/// registered {B,C}, no filter: GlobalInfos A, B, C and Published B, C. Callers hold
		/// rwLock.
		/// </summary>
		private TBServerInfos getTBInfosNoLock(HeavyResourceFilterInfo filter)
		{
			bool qtermIsKnown = ClientKnowsQTerm();

			TBServerInfos result = new TBServerInfos();
			Dictionary<Guid, bool> tempHash = new Dictionary<Guid, bool>(); // set = dictionary with uselsess values
			foreach (TBGlobalInfo info in TermbaseManager.GetLocalList())
			{
				// The GUID is noted before the IsQTerm skip, so a TB hidden from this client is
				// not re-added by the second loop.
				tempHash[info.Guid] = true;
				if (info.IsQTerm && !qtermIsKnown)
				{
					continue;
				}
				bool bIsPublisheed = (this.infoCollection[info.Guid, ResourceType.T] != null);
				if (filter == null || MatchFilter(filter, bIsPublisheed, info))
				{
					TBGlobalInfo newInfo = info.Clone();
					newInfo.Type = ResourceType.Undefined;
					result.GlobalInfos.Add(newInfo);
					if (bIsPublisheed)
					{
						result.Published.Add(info.Guid);
					}
				}
			}
			foreach (TBProjectInfo projInfo in this.infoCollection)
			{
				if (!tempHash.ContainsKey(projInfo.Guid))
				{
					if (filter == null || MatchFilter(filter, true, projInfo.GlobalInfo))
					{
						TBGlobalInfo newInfo = projInfo.GlobalInfo.Clone();
						newInfo.Type = ResourceType.Undefined;
						result.GlobalInfos.Add(newInfo);
						result.Published.Add(projInfo.Guid);
					}
				}
			}
			return result;
		}

		public TBServerInfos GetTBInfos(HeavyResourceFilterInfo filter)
		{
			this.rwLock.AcquireReaderLock(waitTimeout, "STBM GetTBInfos");

			try
			{
				return this.getTBInfosNoLock(filter);
			}
			finally { this.rwLock.ReleaseReaderLock("STBM GetTBInfos"); }
		}

		/// <summary>
		/// Builds the same result as GetTBInfos but returns it zipped. The reader lock is released
		/// before compressing, because the result holds clones and its own lists.
		/// </summary>
		public byte[] GetTBInfosZ(HeavyResourceFilterInfo filter)
		{
			this.rwLock.AcquireReaderLock(waitTimeout, "STBM GetTBInfosZ");

			TBServerInfos infos;
			try
			{
				infos = getTBInfosNoLock(filter);
			}
			finally
			{
				this.rwLock.ReleaseReaderLock("STBM GetTBInfosZ");
			}

			using (MemoryStream stream = new MemoryStream())
			using (ZipOutputStream zipStream = new ZipOutputStream(stream))
			{
				zipStream.PutNextEntry(new ZipEntry("dummy"));
				new BinaryFormatter().Serialize(zipStream, infos);
				// The result is serialized with BinaryFormatter into the single entry named dummy;
				// the client must unzip that entry before deserializing. Finish completes the
				// archive before the bytes are taken from the MemoryStream.
				zipStream.Finish();
				zipStream.Flush();
				return stream.ToArray();
			}
		}

		/// <summary>
		/// Lists every local TB, published or not, filtered only by the given access level.
		/// </summary>
		[Obsolete("This function is obsolete. Use GetTBInfosZ instead.")]
		public TBGlobalInfoCollection GetGlobalInfos(ListingAccessLevel al)
		{
			this.rwLock.AcquireReaderLock(waitTimeout, "STBM GetGlobalInfos");
			try
			{
				return getTBInfosNoLock(new HeavyResourceFilterInfo { SourceLangCode = null, TargetLangCode = null, OnlyPublished = false, ListingAccessLevel = al }).GlobalInfos;
			}
			finally { this.rwLock.ReleaseReaderLock("STBM GetGlobalInfos"); }
		}

		/// <summary>
		/// Using this method we can get the infos about multiple TBs at once
		/// </summary>
		/// <param name="tbGuids">The termbases which need to be listed</param>
		/// <param name="hasNotFound">If some termbases were not found on the server then it will be true</param>
		public TBGlobalInfoCollection GetGlobalInfos(Guid[] tbGuids, out bool hasNotFound)
		{
			// DateTime.MinValue as the known time makes the overload below return the full list
			// unless the file's time is itself MinValue.
			DateTime timeOfLastChange = DateTime.MinValue;
			return GetGlobalInfos(tbGuids, ref timeOfLastChange, out hasNotFound);
		}

		/// <param name="tbGuids">The termbases which need to be listed</param>
		/// <param name="timeOfLastChangeKnownByCaller">If no changes were made to the local list since the given time the method will return null</param>
		/// <param name="hasNotFound">If some termbases were not found on the server then it will be true</param>
		public TBGlobalInfoCollection GetGlobalInfos(Guid[] tbGuids, ref DateTime timeOfLastChangeKnownByCaller, out bool hasNotFound)
		{
			// Returns null when timeOfLastChangeKnownByCaller equals the registration file's last
			// write time, so a polling client can skip unchanged lists. Otherwise it returns
			// clones of the requested TBs from the local list and updates the caller's time.
			// hasNotFound is set only for GUIDs missing from the list, not for IsQTerm TBs hidden
			// from this client.
			hasNotFound = false;
			DateTime fileTime = TermbaseManager.GetLastModifiedDateOfTBRegistrationFile();
			if (timeOfLastChangeKnownByCaller == fileTime)
			{
				return null;
			}

			TBGlobalInfoCollection result = new TBGlobalInfoCollection();
			TBGlobalInfoCollection localList = TermbaseManager.GetLocalList();

			bool qtermIsKnown = ClientKnowsQTerm();

			foreach (Guid tbGuid in tbGuids)
			{
				TBGlobalInfo globalInfo = localList[tbGuid, ResourceType.T];
				if (globalInfo != null)
				{
					// If it is not known skip completely, as if it was not there in the server
					if (!globalInfo.IsQTerm || qtermIsKnown)
					{
						TBGlobalInfo newInfo = globalInfo.Clone();
						newInfo.Type = ResourceType.Undefined;
						result.Add(newInfo);
					}
				}
				else
				{
					hasNotFound = true;
				}
			}

			timeOfLastChangeKnownByCaller = fileTime;
			return result;
		}

		/// <summary>
		/// This function gets the info about a resource based on the registration file.
		/// </summary>
		/// <param name="info">Only the guid is used from the given info</param>
		public TBGlobalInfo GetInfo(TBGlobalInfo info)
		{
			// Reads fresh from the registration list and returns null when the TB is missing, or
			// is IsQTerm and hidden from this client. Registration on this server is not required.
			TBGlobalInfo result;
			if (!TermbaseManager.GetFreshLocalInfo(info.Guid, out result)) return null;
			// We check if a qTerm TB was found and the client app does not know what to do with it
			if (result.IsQTerm && !ClientKnowsQTerm()) return null;
			// This part is the same as the part at the end of GetTBInfos
			result.Type = ResourceType.Undefined;
			return result;
		}

		[Obsolete("This function is obsolete. Use GetTBInfosZ instead.")]
		public TBProjectInfoCollection GetProjectInfos()
		{
			this.rwLock.AcquireReaderLock(waitTimeout, "STBM GetProjectInfos");

			try
			{
				return getProjectInfos(false);
			}
			finally { this.rwLock.ReleaseReaderLock("STBM GetProjectInfos"); }
		}

		[Obsolete("This function is obsolete. Use GetTBInfosZ instead.")]
		public TBProjectInfoCollection GetProjectInfosRightFiltered()
		{
			this.rwLock.AcquireReaderLock(waitTimeout, "STBM GetProjectInfosRightFiltered");

			try
			{
				return getProjectInfos(true);
			}
			finally { this.rwLock.ReleaseReaderLock("STBM GetProjectInfosRightFiltered"); }
		}

		/// <summary>
		/// Returns clones with Type Undefined of registered TBs. IsQTerm TBs hidden from this
		/// client are left out, and so are TBs without Lookup when filterBasedOnRights is true. Its
		/// callers already hold the reader side of rwLock, and it takes that side again.
		/// </summary>
		[Obsolete("Must not be used except from GetProjectInfos() and GetProjectInfosRightFiltered().")]
		private TBProjectInfoCollection getProjectInfos(bool filterBasedOnRights)
		{
			TBProjectInfoCollection ret = new TBProjectInfoCollection();

			bool qtermIsKnown = ClientKnowsQTerm();

			this.rwLock.AcquireReaderLock(waitTimeout, "STBM getProjectInfos");

			try
			{
				foreach (TBProjectInfo info in this.infoCollection)
				{
					if (!info.GlobalInfo.IsQTerm || qtermIsKnown)
					{
						if (!filterBasedOnRights || AuthorizationManager.HasRight(info.Guid, Permissions.Lookup))
						{
							TBProjectInfo clone = info.Clone();
							clone.GlobalInfo.Type = ResourceType.Undefined;
							ret.Add(clone);
						}
					}
				}

				return ret;
			}
			finally
			{
				this.rwLock.ReleaseReaderLock("STBM getProjectInfos");
			}
		}

		/// <summary>
		/// Requires the Admin role; only the GUIDs of the given infos are used.
		/// </summary>
		[Obsolete("This function is obsolete. Use SetPublished( List<Guid> newPublishedTMs ) instead.")]
		public void SetProjectInfos(TBProjectInfoCollection newProjectInfos)
		{
			RolePermissionValidator.AssertRole(Role.Admin);

			this.rwLock.AcquireWriterLock(waitTimeout, "STBM SetProjectInfos");

			try
			{
				this.setProjectInfos(newProjectInfos.GetGuids(), true);
			}
			finally { this.rwLock.ReleaseWriterLock("STBM SetProjectInfos"); }
		}

		/// <summary>
		/// Requires the Admin role. The list replaces the whole registered set, so callers pass
		/// every GUID that should stay published; DeleteTB calls this while holding the writer side
		/// of rwLock.
		/// </summary>
		public void SetPublished(List<Guid> publishedTBs)
		{
			RolePermissionValidator.AssertRole(Role.Admin);

			this.rwLock.AcquireWriterLock(waitTimeout, "STBM SetPublished");

			try
			{
				this.setProjectInfos(publishedTBs, true);
			}
			finally { this.rwLock.ReleaseWriterLock("STBM SetPublished"); }
		}

		/// <summary>
		/// Requires Register. AvailableOffline becomes true only when enable is true and the
		/// FW_TERM_OFFLINE_SERVER auth code is 1, so enabling without that feature stores false.
		/// The writer sides of both rwLock and the TB's lock are held, which is why the NoLock
		/// loader is used here. The new flag is written to the TB and to the registration list.
		/// </summary>
		public void EnableOfflineMode(Guid guid, bool enable)
		{
			AssertRegistered(guid);
			AuthorizationManager.AssertRight(guid, Permissions.Register);

			this.rwLock.AcquireWriterLock(waitTimeout, "STBM EnableOfflineMode");

			try
			{
				TBProjectInfo info = this.validateAndGetInfo(guid);
				if (info.GlobalInfo.IsQTerm)
				{
					throw new UserException(string.Format("Termbase '{0}' is a qTerm termbase and this operation is not valid for qTerms. Please refresh the list of resources, and if this termbase is added to your project please remove it.", info.GlobalInfo.Name), ExceptionMessageSources.Rentazo, "Termbase.QTerm.NotSupportedOperation", info.GlobalInfo.Name);
				}
				tbinfoLocks[guid].AcquireWriterLock(waitTimeout, "STBM EnableOfflineMode");
				try
				{
					info.GlobalInfo.AvailableOffline = enable && (ActivationHandler.GetAuthCode((int)FeatureId.FW_TERM_OFFLINE_SERVER) == 1);
					this.loadIfNotLoadedNoLock(info);
					info.UpdateTimeOfLastAccess();
					((LocalTB)info.DataObject).UpdateInfoEx(info.GlobalInfo);
					TermbaseManager.UpdateInLocalList(info.GlobalInfo);
				}
				finally
				{
					tbinfoLocks[guid].ReleaseWriterLock("STBM EnableOfflineMode");
				}
			}
			finally { this.rwLock.ReleaseWriterLock("STBM EnableOfflineMode"); }
		}

		#endregion

		#region Lookup

		public TBHit[][] Lookup(LookupServerInfo[] lookupServerInfos, Segment segment)
		{
			Exception[] pExceptions;
			return this.Lookup(lookupServerInfos, segment, out pExceptions);
		}

		public TBHit[][] Lookup(LookupServerInfo[] lookupServerInfos, Segment segment, out Exception[] exceptions)
		{
			TBHitEx[][] lookupHits = LookupEx(lookupServerInfos, segment, out exceptions);
			return lookupHits;
		}

		/// <summary>
		/// Looks the segment up in each listed TB in order, so hits[i] belongs to
		/// lookupServerInfos[i]. hitsIdx advances in the finally block, so a TB that throws or is
		/// skipped with continue keeps its slot with the empty array set at its start. Errors are
		/// collected into exceptions instead of stopping the loop. Returns null when no TB returned
		/// a hit array.
		/// </summary>
		public TBHitEx[][] LookupEx(LookupServerInfo[] lookupServerInfos, Segment segment, out Exception[] exceptions)
		{
			Session currentSession = Session.Current;
			// Clears a cancel left from an earlier call. CancelOperation sets this flag on the
			// same session, and the loop checks it before each TB, leaving the slots of unvisited
			// TBs null.
			currentSession.CancelFlag = false;

			TBProjectInfo currentTB = null;

			List<Exception> myExceptions = new List<Exception>();
			TBHitEx[][] hits = new TBHitEx[lookupServerInfos.Length][];
			int hitsIdx = 0;
			bool atLeastOneTBLookedUp = false;

			this.rwLock.AcquireReaderLock(waitTimeout, "STBM LookupEx");
			try
			{
				foreach (LookupServerInfo info in lookupServerInfos)
				{
					if (currentSession.CancelFlag) break;

					try
					{
						hits[hitsIdx] = new TBHitEx[0];
						TBProjectInfo pInfo = this.validateAndGetInfo(info.Guid);
						currentTB = pInfo;

						AuthorizationManager.AssertRight(info.Guid, Permissions.Lookup);

						// An IsQTerm TB can be queried only through a filter. Without a
						// FilterGuid, the exception type and text depend on the client name and
						// version.
						if (pInfo.GlobalInfo.IsQTerm)
						{
							if (info.QueryInfo.FilterGuid == Guid.Empty)
							{
								if (currentSession.ClientAppName == "rentaZo" && currentSession.ClientVersion.IsPointVersionLessThan(qtermSupportedVersion))
								{
									// For rentaZo4 and rentaZo4.5 beta we want to use the old error message because of the costom message box handling of RentaZo4.5 beta
									// Old error message
									throw new UserException(string.Format("Termbase '{0}' is a qTerm termbase but your client does not support querying qTerms. Please remove the termbase from the project.", pInfo.GlobalInfo.Name), ExceptionMessageSources.Rentazo, "Termbase.QTerm.Query.NoFilterGuid", pInfo.GlobalInfo.Name);
								}
								else
								{
									// New one for qxliff and LO, defaut, other clients
									throw new QTermInvalidOperationException(ExceptionMessageSources.Rentazo, "Termbase.QTerm.Query.NoFilterGuid.45", pInfo.GlobalInfo.Name);
								}
							}
						}

						this.loadIfNotLoaded(pInfo);
						pInfo.UpdateTimeOfLastAccess();

						Log.WriteVerbose("TB lookup: " + pInfo.GetShortDescription(), sourceForLog, SessionManager.Instance.CurrentUserName);

						tbinfoLocks[info.Guid].AcquireReaderLock(waitTimeout, "STBM LookupEx");
						try
						{
							// The filter's criterion comes from TBFilterCache and is copied into
							// the query settings. A filter missing from the cache records an error
							// for this TB and moves on, leaving its slot empty.
							if (!info.QueryInfo.FilterGuid.Equals(Guid.Empty))
							{
								TBFilterInfo filter = TBFilterCache.GetTBFilter(info.QueryInfo.FilterGuid);
								if (filter == null)
								{
									TBCompositException tbcEx =
										TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied,
																		  (currentTB != null) ? currentTB.GlobalInfo.Name : null,
																		  RentaZoResourceManager.Instance.GetString(
																			  "Termbase.ErrorLookup.MissingFilter"), null);
									myExceptions.Add(tbcEx);
									continue;
								}
								info.QueryInfo.FilterCriterion = filter.Criterion;
							}

							hits[hitsIdx] = pInfo.DataObject.Lookup(segment, info.QueryInfo, SessionManager.Instance.CurrentUserName);
						}
						finally
						{
							tbinfoLocks[info.Guid].ReleaseReaderLock("STBM LookupEx");
						}

						if (hits[hitsIdx] != null)
						{
							atLeastOneTBLookedUp = true;
						}

						// Each hit gets its TB info and the QTermWebAddress from the server
						// configuration; the client version is read once, on the first hit.
						if (hits[hitsIdx] != null)
						{
							string qtermWebAddress = ServerConfig.Instance.GetServerInfo().QTermWebAddress;
							RentaZoVersion clientVersion = null;
							foreach (TBHitEx hit in hits[hitsIdx])
							{
								if (clientVersion == null)
								{
									clientVersion = Session.Current.ClientVersion;
								}
								hit.ProjectInfo = pInfo;
								hit.QTermWebAddress = qtermWebAddress;
								this.ConvertToClientVersion(hit.Entry, clientVersion);
							}
						}
					}
					catch (Exception ex)
					{
						// A corrupt index unloads the TB (unless an exclusive handler holds it)
						// and marks it not intact. The next load rereads its state from disk and
						// refuses the TB while it is still damaged.
						if (ex is TBCorruptIndexException && currentTB != null)
						{
							this.UnloadIfLoadedAndNotDirectEdited(currentTB);
							currentTB.GlobalInfo.IsIntact = false;
						}

						Exception exToAdd = null;
							
						// Composite exceptions get the name of currentTB, the last TB resolved, as
						// Src when they have none; other exceptions are wrapped with the generic
						// lookup error. Both kinds go to ServerExceptionHandler and into the
						// returned list.
						var casted = ex as TBCompositException;
						if (casted != null)
						{
							if (currentTB != null && casted.Src == null)
							{
								casted.Src = currentTB.GlobalInfo.Name;
							}
							exToAdd = casted;
							myExceptions.Add(exToAdd);
						}
						else
						{
							exToAdd = TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied,
																currentTB != null ? currentTB.GlobalInfo.Name : null,
																RentaZoResourceManager.Instance.GetString("Termbase.ErrorLookup"), ex);
							myExceptions.Add(exToAdd);
						}
							
						ServerExceptionHandler.Instance.Process(exToAdd, "Server TB manager, LookupEx", true, SessionManager.Instance.CurrentUserName);

					}
					finally
					{
						++hitsIdx;
					}
				}
			}
			finally
			{
				this.rwLock.ReleaseReaderLock("STBM LookupEx");
				exceptions = myExceptions.ToArray();
			}

			// null instead of an array of empty slots tells the caller that no TB returned a hit
			// array.
			if (!atLeastOneTBLookedUp) return null;
			return hits;
		}

		#endregion

		#region ManualLookup

		public TBHit[][] ManualLookup(ManualLookupServerInfo[] lookupServerInfos, string term)
		{
			var lookupInfoEx = this.ManualLookupEx(lookupServerInfos, term);
			return lookupInfoEx;
		}

		/// <summary>
		/// Same per-TB steps as LookupEx, but any failure stops the whole call. The exception goes
		/// to ServerExceptionHandler and null is returned, with no per-TB error list. A filter GUID
		/// is resolved from TBFilterCache as in LookupEx.
		/// </summary>
		public TBHitEx[][] ManualLookupEx(ManualLookupServerInfo[] lookupServerInfos, string term)
		{
			Session currentSession = Session.Current;
			currentSession.CancelFlag = false;

			try
			{
				TBHitEx[][] hits = new TBHitEx[lookupServerInfos.Length][];
				int hitsIdx = 0;
				bool atLeastOneTBLookedUp = false;

				this.rwLock.AcquireReaderLock(waitTimeout, "STBM ManualLookupEx");

				try
				{
					foreach (ManualLookupServerInfo info in lookupServerInfos)
					{
						if (currentSession.CancelFlag) break;

						hits[hitsIdx] = new TBHitEx[0];
						TBProjectInfo pInfo = this.validateAndGetInfo(info.Guid);

						AuthorizationManager.AssertRight(info.Guid, Permissions.Lookup);

						if (pInfo.GlobalInfo.IsQTerm)
						{
							if (info.querySettings.FilterGuid == Guid.Empty)
							{
								if (currentSession.ClientAppName == "rentaZo" && currentSession.ClientVersion.IsPointVersionLessThan(qtermSupportedVersion))
								{
									// For rentaZo4 and rentaZo4.5 beta we want to use the old error message because of the costom message box handling of RentaZo4.5 beta
									// Old error message
									throw new UserException(string.Format("Termbase '{0}' is a qTerm termbase but your client does not support querying qTerms. Please remove the termbase from the project.", pInfo.GlobalInfo.Name), ExceptionMessageSources.Rentazo, "Termbase.QTerm.Query.NoFilterGuid", pInfo.GlobalInfo.Name);
								}
								else
								{
									// New one for qxliff and LO, defaut, other clients
									throw new QTermInvalidOperationException(ExceptionMessageSources.Rentazo, "Termbase.QTerm.Query.NoFilterGuid.45", pInfo.GlobalInfo.Name);
								}
							}
						}

						this.loadIfNotLoaded(pInfo);
						pInfo.UpdateTimeOfLastAccess();

						Log.WriteVerbose("TB ManualLookup: " + pInfo.GetShortDescription(), sourceForLog, SessionManager.Instance.CurrentUserName);

						tbinfoLocks[info.Guid].AcquireReaderLock(waitTimeout, "STBM ManualLookupEx");

						try
						{
							if (!info.querySettings.FilterGuid.Equals(Guid.Empty))
							{
								info.querySettings.FilterCriterion = TBFilterCache.GetTBFilter(info.querySettings.FilterGuid).Criterion;
							}

							hits[hitsIdx] = pInfo.DataObject.ManualLookup(term, info.querySettings, SessionManager.Instance.CurrentUserName);
						}
						finally 
						{ 
							tbinfoLocks[info.Guid].ReleaseReaderLock("STBM ManualLookupEx"); 
						}

						if (hits[hitsIdx] != null)
						{
							atLeastOneTBLookedUp = true;
						}

						if (hits[hitsIdx] != null)
						{
							string qtermWebAddress = ServerConfig.Instance.GetServerInfo().QTermWebAddress;
							RentaZoVersion clientVersion = null;
							foreach (TBHitEx hit in hits[hitsIdx])
							{
								if (clientVersion == null)
								{
									clientVersion = Session.Current.ClientVersion;
								}
								hit.QTermWebAddress = qtermWebAddress;
								hit.ProjectInfo = pInfo;
								this.ConvertToClientVersion(hit.Entry, clientVersion);
							}
						}

						++hitsIdx;
					}
				}
				finally 
				{ 
					this.rwLock.ReleaseReaderLock("STBM ManualLookupEx"); 
				}

				return (atLeastOneTBLookedUp) ? hits : null;
			}
			catch (Exception exc)
			{
				ServerExceptionHandler.Instance.Process(exc, "Server TB manager, ManualLookupEx", true, SessionManager.Instance.CurrentUserName);
				return null;
			}
		}

		#endregion

		#region IServerTermbaseManager Members

		/// <summary>
		/// Only sets the session flag. LookupEx and ManualLookupEx check it between TBs, so the TB
		/// being searched finishes before the loop stops.
		/// </summary>
		public void CancelOperation()
		{
			Session currentSession = Session.Current;
			currentSession.CancelFlag = true;
		}

		/// <summary>
		/// Hands out an exclusive handler over the TB's internal object. The check against
		/// directAccesedGuids and the Add run under the same monitor, so two callers cannot both
		/// obtain a handler for one TB. The GUID stays marked until the handler raises
		/// ResourceReleased and handler_DisposeEvent removes it; meanwhile
		/// UnloadIfLoadedAndNotDirectEdited skips the TB. The handler is also tracked so Dispose
		/// can close it.
		/// </summary>
		public ITBDirectEditHandler createDirectEditHandler(TBGlobalInfo globalInfo, bool ignoreReadOnlyForExporting)
		{
			this.rwLock.AcquireReaderLock(waitTimeout, "STBM createDirectEditHandler");

			TBProjectInfo info = null;

			try
			{
				info = this.validateAndGetInfo(globalInfo.Guid);

				if (info.GlobalInfo.IsQTerm)
				{
					throw new UserException(string.Format("Termbase '{0}' is a qTerm termbase and this operation is not valid for qTerms. Please refresh the list of resources, and if this termbase is added to your project please remove it.", info.GlobalInfo.Name), ExceptionMessageSources.Rentazo, "Termbase.QTerm.NotSupportedOperation", info.GlobalInfo.Name);
				}

				this.loadIfNotLoaded(info);
				info.UpdateTimeOfLastAccess();

				lock (this.directAccesedGuids.SyncRoot)
				{
					foreach (Guid guid in this.directAccesedGuids)
					{
						if (guid == globalInfo.Guid)
						{
							throw TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied,
																	"Guid: " + guid,
																	"", new TBExclusionException("TB already exclusively opened"));
						}
					}

					tbinfoLocks[globalInfo.Guid].AcquireReaderLock(waitTimeout, "STBM createDirectEditHandler");
					try
					{
						if (info.GlobalInfo.IsModerated && ActivationHandler.GetAuthCode((int)FeatureId.FW_TERM_CONTRIBUTE_SERVER) != 1 &&
							!AuthorizationManager.HasRight(globalInfo.Guid, Permissions.Review))
						{
							throw TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied,
																	"Guid: " + globalInfo.Guid,
																	RentaZoResourceManager.Instance.GetString("Termbase.NotAvailableModerated"), null);
						}
					}
					finally
					{
						tbinfoLocks[globalInfo.Guid].ReleaseReaderLock("STBM createDirectEditHandler");
					}
					// The Review right is tested without throwing and passed to the handler
					// together with ignoreReadOnlyForExporting.
					bool reviewRight = this.CheckReviewRight(info.GlobalInfo.Guid, false);
					var result = new LocalTBDirectEditHandler(((LocalTB)info.DataObject).InternalTB, info.Guid, false, SessionManager.Instance.CurrentUserName, reviewRight, ignoreReadOnlyForExporting);
					result.ResourceReleased += new EventHandler(this.handler_DisposeEvent);
					this.directAccesedGuids.Add(globalInfo.Guid);
					this.resourceTracker.Register(result);
					return result;
				}
			}
			catch (TBCorruptIndexException)
			{
				if (info != null)
				{
					this.UnloadIfLoadedAndNotDirectEdited(info);
					info.GlobalInfo.IsIntact = false;
				}
				throw;
			}
			finally { this.rwLock.ReleaseReaderLock("STBM createDirectEditHandler"); }
		}

		/// <summary>
		/// Same exclusivity, moderation and corrupt-index handling as createDirectEditHandler. It
		/// returns a LocalTBImportHandler, and refuses IsQTerm TBs only for the client-name literal
		/// checked here.
		/// </summary>
		public ITBImportHandler createImportHandler(TBGlobalInfo globalInfo)
		{
			this.rwLock.AcquireReaderLock(waitTimeout, "STBM createImportHandler");

			TBProjectInfo info = null;

			try
			{
				info = this.validateAndGetInfo(globalInfo.Guid);
				Session currentSession = Session.Current;

				if (currentSession != null && currentSession.ClientAppName == "rentaZo" && info.GlobalInfo.IsQTerm)
				{
					// For rentaZo4 and rentaZo4.5 beta we want to use the old error message because of the costom message box handling of RentaZo4.5 beta
					// Old error message
					throw new UserException(string.Format("Termbase '{0}' is a qTerm termbase and this operation is not valid for qTerms. Please refresh the list of resources, and if this termbase is added to your project please remove it.", info.GlobalInfo.Name), ExceptionMessageSources.Rentazo, "Termbase.QTerm.NotSupportedOperation", info.GlobalInfo.Name);
				}

				this.loadIfNotLoaded(info);
				info.UpdateTimeOfLastAccess();

				lock (this.directAccesedGuids.SyncRoot)
				{
					foreach (Guid guid in this.directAccesedGuids)
					{
						if (guid == globalInfo.Guid)
						{
							throw TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied,
																	"Guid: " + guid,
																	"", new TBExclusionException("TB already exclusively opened"));
						}
					}

					tbinfoLocks[globalInfo.Guid].AcquireReaderLock(waitTimeout, "STBM createImportHandler");
					try
					{
						if (info.GlobalInfo.IsModerated && ActivationHandler.GetAuthCode((int)FeatureId.FW_TERM_CONTRIBUTE_SERVER) != 1 &&
										  !AuthorizationManager.HasRight(globalInfo.Guid, Permissions.Review))
						{
							throw TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied,
																	"Guid: " + globalInfo.Guid,
																	RentaZoResourceManager.Instance.GetString("Termbase.NotAvailableModerated"), null);
						}
					}
					finally
					{
						tbinfoLocks[globalInfo.Guid].ReleaseReaderLock("STBM createImportHandler");
					}
					LocalTBImportHandler result = new LocalTBImportHandler(((LocalTB)info.DataObject).InternalTB,
																		   SessionManager.Instance.CurrentUserName);
					result.ResourceReleased += new EventHandler(this.handler_DisposeEvent);
					this.directAccesedGuids.Add(globalInfo.Guid);
					this.resourceTracker.Register(result);
					return result;
				}
			}
			catch (TBCorruptIndexException)
			{
				if (info != null)
				{
					UnloadIfLoadedAndNotDirectEdited(info);
					info.GlobalInfo.IsIntact = false;
				}
				throw;
			}
			finally { this.rwLock.ReleaseReaderLock("STBM createImportHandler"); }
		}

		/// <summary>
		/// Contributors get a handler created with ignoreReadOnlyForExporting false.
		/// </summary>
		public ITBDirectEditHandler CreateDirectEditHandler(TBGlobalInfo globalInfo)
		{
			AssertRegistered(globalInfo.Guid);
			AuthorizationManager.AssertRight(globalInfo.Guid, Permissions.Contribute);

			return createDirectEditHandler(globalInfo, false);
		}

		/// <summary>
		/// Export reuses the direct edit handler with ignoreReadOnlyForExporting true, and needs
		/// Register instead of Contribute.
		/// </summary>
		public ITBExportHandler CreateExportHandler(TBGlobalInfo globalInfo)
		{
			AssertRegistered(globalInfo.Guid);
			AuthorizationManager.AssertRight(globalInfo.Guid, Permissions.Register);

			return createDirectEditHandler(globalInfo, true);
		}

		public ITBImportHandler CreateImportHandler(TBGlobalInfo globalInfo)
		{
			AssertRegistered(globalInfo.Guid);
			AuthorizationManager.AssertRight(globalInfo.Guid, Permissions.Register);

			return createImportHandler(globalInfo);
		}

		/// <summary>
		/// This handler type is no longer offered; the call always throws the
		/// client-no-longer-supported error.
		/// </summary>
		public ITBDirectEditHandler CreateCSVImportExportHandler(TBGlobalInfo globalInfo)
		{
			throw TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied,
			                                        "Guid: " + globalInfo.Guid,
			                                        RentaZoResourceManager.Instance.GetString("Termbase.Incompatibility.ClientNoLongerSupported"), null);
		}

		#endregion

		#region Used in project functions

		public bool IsTBUsedInServerProject(Guid guid)
		{
			return TermbaseDAL.IsTBUsedInServerProject(guid);
		}

		public bool IsTBUsedInArchiveServerProject(Guid guid)
		{
			return TermbaseDAL.IsTBUsedInArchiveServerProject(guid);
		}

		#endregion

		#region Creation, registration and unregistration functions

		public Guid CreateAndAddNew(TBGlobalInfo tbinfo)
		{
			return this.createAndAddNew(tbinfo, null, null, null);
		}

		public Guid CreateAndAddNew(TBGlobalInfo tbinfo, IObjectPermissionDetailsCollection permissionsToRestore)
		{
			return this.createAndAddNew(tbinfo, permissionsToRestore, null, null);
		}

		/// <summary>
		/// Validates the name and requires at least two languages, then fills in version, type and
		/// directory and creates the TB files. It re-registers the current published set plus the
		/// new GUID through setProjectInfos, which also stores default role rights. The writer side
		/// of rwLock is held for the whole sequence. ImportFromTBXJob also uses this method as its
		/// creation callback.
		/// </summary>
		private Guid createAndAddNew(TBGlobalInfo tbinfo, IObjectPermissionDetailsCollection permissionsToRestore,
			TBMetaDefinitionData metaDefinitions, TBMetaData initialTBCustomMetaValues)
		{
			this.rwLock.AcquireWriterLock(waitTimeout, "STBM createAndAddNew");

			try
			{
				if (string.IsNullOrEmpty(tbinfo.Name) || Bridarix.Utils.TextTools.HasInvalidCharsOrReservedNames(tbinfo.Name))
				{
					throw new UserException(ExceptionMessageSources.Rentazo, "TB.InvalidName", (string[])null);
				}
				if (tbinfo.Languages == null || tbinfo.Languages.Count < 2)
				{
					throw new ArgumentException("The termbase must have at least two languages.");
				}

				tbinfo.Version = TBGlobalInfo.CurrentVersion;
				tbinfo.Type = ResourceType.T;
				tbinfo.Directory = TermbaseManager.GetTBDir(tbinfo.Name);

				if (!Directory.Exists(AppPreferences.Instance.TBPath))
				{
					Directory.CreateDirectory(AppPreferences.Instance.TBPath);
				}

				// Without the offline feature, the TB is created with offline use off, whatever
				// the caller asked.
				if (ActivationHandler.GetAuthCode((int)FeatureId.FW_TERM_OFFLINE_SERVER) != 1)
				{
					tbinfo.AvailableOffline = false;
				}

				TermbaseManager.CreateLocal(tbinfo, metaDefinitions, initialTBCustomMetaValues);

				// The published set is read from the live registered set while the writer lock is
				// held, so no concurrent registration change is lost between reading and
				// re-registering.
				List<Guid> published = getTBInfosNoLock(null).Published;
				published.Add(tbinfo.Guid);

				setProjectInfos(published, true);
				
				// Enable access for the current user
				if (Session.Current != null)
				{
				    // The restored set is used only when it is an
				    // ObjectPermissionDetailsCollection; otherwise the TB's current permissions
				    // are read. In both cases the current user is given Admin if missing, and the
				    // set is written back.
				    ObjectPermissionDetailsCollection permDetails;
				    if (permissionsToRestore != null && permissionsToRestore is ObjectPermissionDetailsCollection)
				    {
				        permDetails = (ObjectPermissionDetailsCollection) permissionsToRestore;
				    }
				    else
				    {
				        permDetails = SecurityManager.Instance.ListObjectPermissionsDetails(tbinfo.Guid, PCREnum.Termbase);
	                }

					if (!permDetails.OfType<ObjectPermissionDetails>().Any(x => (x.Sid.Guid == Session.Current.UserSid) && (x.PermissionId == (int) RentaZo.Security.ResourcePCR.Permissions.Admin)))
					{
						permDetails.Add(new ObjectPermissionDetails(new Sid(Session.Current.UserSid), (int)RentaZo.Security.ResourcePCR.Permissions.Admin, null));
					}
					SecurityManager.Instance.UpdateObjectPermissionsNoCallerPermsCheck(tbinfo.Guid, null, permDetails);
				}

                return tbinfo.Guid;
			}
			catch (Exception ex)
			{
				Log.WriteError("Creating and publishing a new TB is failed.", ex);
				throw ex;
			}
			finally { this.rwLock.ReleaseWriterLock("STBM createAndAddNew"); }
		}

		/// <summary>
		/// Requires Register, and forces tbGlobalInfo.Type to T. isloaded records whether
		/// validateAndGetInfo accepted the TB. For a registered TB that is no longer available,
		/// only the local registration entry is changed through UpdateLocalEx. Otherwise the TB is
		/// loaded and updated under its writer lock and the registration list is updated, refusing
		/// TBs held by exclusive handlers.
		/// </summary>
		public void UpdateProperties(TBGlobalInfo tbGlobalInfo)
		{
			AssertRegistered(tbGlobalInfo.Guid);
			AuthorizationManager.AssertRight(tbGlobalInfo.Guid, Permissions.Register);

			this.rwLock.AcquireReaderLock(waitTimeout, "STBM UpdateProperties");
			try
			{
				tbGlobalInfo.Type = ResourceType.T;
				TBProjectInfo info = null;
				bool isloaded = false;
				try
				{
					info = this.validateAndGetInfo(tbGlobalInfo.Guid);
					isloaded = true;
				}
				catch (TBNotRegisteredOnServerException)
				{
					isloaded = false;
				}

				var session = Session.Current;
				if (session != null && session.ClientAppName == "rentaZo" && info.GlobalInfo.IsQTerm)
				{
					// For rentaZo4 and rentaZo4.5 beta we want to use the old error message because of the costom message box handling of RentaZo4.5 beta
					// Old error message
					throw new UserException(string.Format("Termbase '{0}' is a qTerm termbase and this operation is not valid for qTerms. Please refresh the list of resources, and if this termbase is added to your project please remove it.", info.GlobalInfo.Name), ExceptionMessageSources.Rentazo, "Termbase.QTerm.NotSupportedOperation", info.GlobalInfo.Name);
				}

				tbinfoLocks[tbGlobalInfo.Guid].AcquireWriterLock(waitTimeout, "STBM UpdateProperties");
				try
				{
					if (isloaded)
					{
						lock (this.directAccesedGuids.SyncRoot)
						{
							foreach (Guid guid in this.directAccesedGuids)
							{
								if (guid == tbGlobalInfo.Guid)
								{
									throw TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied,
																			"Guid: " + guid,
																			"", new TBExclusionException("TB already exclusively opened"));
								}
							}
						}

						this.loadIfNotLoaded(info);
						info.UpdateTimeOfLastAccess();

						((LocalTB)info.DataObject).UpdateInfoEx(tbGlobalInfo);
						TermbaseManager.UpdateInLocalList(tbGlobalInfo);// updating resourcelist
					}
					else
					{ 
						TermbaseManager.UpdateLocalEx(tbGlobalInfo);
					}
				}
				finally
				{
					tbinfoLocks[tbGlobalInfo.Guid].ReleaseWriterLock("STBM UpdateProperties");
				}
			}
			finally { this.rwLock.ReleaseReaderLock("STBM UpdateProperties"); }
		}

		/// <summary>
		/// Unpublishes the TB through SetPublished, which also requires the Admin role. It then
		/// unregisters the TB through TermbaseManager and drops its filters from TBFilterCache.
		/// </summary>
		public void DeleteTB(Guid tbGuid)
		{
			this.AssertRegistered(tbGuid);
			AuthorizationManager.AssertRight(tbGuid, Permissions.Register);

			this.rwLock.AcquireWriterLock(waitTimeout, "STBM DeleteTB");

			try
			{
				var published = this.getTBInfosNoLock(null).Published;
				published.Remove(tbGuid);
				this.SetPublished(published);

				TermbaseManager.Instance.UnregisterLocal(tbGuid, true);
				TBFilterCache.RemoveTBFilterByTBGuid(tbGuid);
			}
			finally { this.rwLock.ReleaseWriterLock("STBM DeleteTB"); }
		}

		/// <summary>
		/// Creates an exporter and starts it as a job.
		/// </summary>
		public Guid BeginExportToZip(Guid tmguid)
		{
			// Marks the TB as exclusively used for the whole export: the GUID is added to
			// directAccesedGuids and removed by handler_DisposeEvent when the exporter raises
			// DisposeEvent. The exporter is not registered in resourceTracker, which is why
			// handler_DisposeEvent skips unregistering a TBExporterToZip. Non-composite errors are
			// wrapped with the TB name as source.
			AssertRegistered(tmguid);
			AuthorizationManager.AssertRight(tmguid, Permissions.Register);

			TBProjectInfo info = null;

			this.rwLock.AcquireReaderLock(waitTimeout, "STBM BeginExportToZip");

			try
			{
				info = this.validateAndGetInfo(tmguid);
				Session currentSession = Session.Current;

				if (currentSession != null && currentSession.ClientAppName == "rentaZo" && info.GlobalInfo.IsQTerm)
				{
					// For rentaZo4 and rentaZo4.5 beta we want to use the old error message because of the costom message box handling of RentaZo4.5 beta
					// Old error message
					throw new UserException(string.Format("Termbase '{0}' is a qTerm termbase and this operation is not valid for qTerms. Please refresh the list of resources, and if this termbase is added to your project please remove it.", info.GlobalInfo.Name), ExceptionMessageSources.Rentazo, "Termbase.QTerm.NotSupportedOperation", info.GlobalInfo.Name);
				}

				loadIfNotLoaded(info);
				info.UpdateTimeOfLastAccess();

				lock (this.directAccesedGuids.SyncRoot)
				{
					foreach (Guid guid in this.directAccesedGuids)
					{
						if (guid == tmguid)
						{
							throw TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied,
																	"Guid: " + guid,
																	"TB is already in exclusive use.", null);
						}
					}

					tbinfoLocks[tmguid].AcquireReaderLock(waitTimeout, "STBM BeginExportToZip");
					try
					{
						TBExporterToZip exporter = new TBExporterToZip(((LocalTB)info.DataObject).InternalTB, ServerJobManager.JobStoragePath, null, null, null);
						info.UpdateTimeOfLastAccess();
						exporter.DisposeEvent += handler_DisposeEvent;
						directAccesedGuids.Add(tmguid);

						return ServerJobManager.Instance.StartJob(exporter, Session.Current.SessionKey);
					}
					finally
					{
						tbinfoLocks[tmguid].ReleaseReaderLock("STBM BeginExportToZip");
					}
				}
			}
			catch (Exception exc)
			{
				if (exc is TBCorruptIndexException && info != null)
				{
					UnloadIfLoadedAndNotDirectEdited(info);
					info.GlobalInfo.IsIntact = false;
				}

				TBCompositException tbcex = exc as TBCompositException;
				if (tbcex != null)
				{
					if (info != null && tbcex.Src == null)
					{
						tbcex.Src = info.GlobalInfo.Name;
					}
					throw exc;
				}

				throw TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied,
				                                        info != null ? info.GlobalInfo.Name : null,
				                                        exc.Message, exc);
			}
			finally { rwLock.ReleaseReaderLock("STBM BeginExportToZip"); }
		}

		/// <summary>
		/// Creates and importer and starts it as a job
		/// </summary>
		/// <param name="uploadedFileGuid">The uploaded file which will be imported: ServerJobManager.JobStoragePath +
		///                                uploadedFileGuid</param>
		public Guid BeginImportFromZip(Guid tmguid, Guid uploadedFileGuid)
		{
			// Reads the uploaded file from ServerJobManager.JobStoragePath by the upload GUID. It
			// refuses a TB held exclusively, but does not add the TB to directAccesedGuids while
			// the import job runs.
			AssertRegistered(tmguid);
			AuthorizationManager.AssertRight(tmguid, Permissions.Register);

			TBProjectInfo info = null;

			this.rwLock.AcquireReaderLock(waitTimeout, "STBM BeginImportFromZip");

			try
			{
				info = this.validateAndGetInfo(tmguid);
				Session currentSession = Session.Current;

				if (currentSession != null && currentSession.ClientAppName == "rentaZo" && info.GlobalInfo.IsQTerm)
				{
					// For rentaZo4 and rentaZo4.5 beta we want to use the old error message because of the costom message box handling of RentaZo4.5 beta
					// Old error message
					throw new UserException(string.Format("Termbase '{0}' is a qTerm termbase and this operation is not valid for qTerms. Please refresh the list of resources, and if this termbase is added to your project please remove it.", info.GlobalInfo.Name), ExceptionMessageSources.Rentazo, "Termbase.QTerm.NotSupportedOperation", info.GlobalInfo.Name);
				}

				loadIfNotLoaded(info);
				info.UpdateTimeOfLastAccess();

				lock (this.directAccesedGuids.SyncRoot)
				{
					foreach (Guid guid in this.directAccesedGuids)
					{
						if (guid == tmguid)
						{
							throw TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied,
																	"Guid: " + guid,
																	"TB is already in exclusive use.", null);
						}
					}
				}

				tbinfoLocks[tmguid].AcquireReaderLock(waitTimeout, "STBM BeginImportFromZip");
				try
				{
					TBImporterFromZip importer = new TBImporterFromZip(((LocalTB)info.DataObject).InternalTB,
						Path.Combine(ServerJobManager.JobStoragePath, uploadedFileGuid.ToString()), null, null);
					info.UpdateTimeOfLastAccess();
					return ServerJobManager.Instance.StartJob(importer, Session.Current.SessionKey);
				}
				finally
				{
					tbinfoLocks[tmguid].ReleaseReaderLock("STBM BeginImportFromZip");
				}
			}
			catch (Exception exc)
			{
				if (exc is TBCorruptIndexException && info != null)
				{
					UnloadIfLoadedAndNotDirectEdited(info);
					info.GlobalInfo.IsIntact = false;
				}

				TBCompositException tbcex = exc as TBCompositException;
				if (tbcex != null)
				{
					if (info != null && tbcex.Src == null)
					{
						tbcex.Src = info.GlobalInfo.Name;
					}
					throw exc;
				}

				throw TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied,
				                                        info != null ? info.GlobalInfo.Name : null,
				                                        exc.Message, exc);
			}
			finally { rwLock.ReleaseReaderLock("STBM BeginImportFromZip"); }
		}

		#endregion

        #region All via offline copies

        /// <summary>
        /// Requires client version 3.5.1 or later, Lookup, the TB's AvailableOffline flag and the
        /// offline feature; a moderated TB also needs the contribute feature. The loader gets
        /// hasReaderLockOnInfo true because the TB's reader lock is held, so it upgrades that lock
        /// for the load and downgrades it afterwards. The returned stream is built for the session
        /// user and their rights on the TB.
        /// </summary>
        public MemoryStream BeginOfflineSession(Guid guid)
		{
			if (Session.Current.ClientVersion == null ||
				!Session.Current.ClientVersion.IsVersionMinimum(new RentaZoVersion(3, 5, 1)))
			{
				throw TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied,
														"Guid: " + guid,
														RentaZoResourceManager.Instance.GetString("Termbase.Incompatibility.ClientNoLongerSupported"), null);
			}

			AssertRegistered(guid);
			AuthorizationManager.AssertRight(guid, Permissions.Lookup);

			this.rwLock.AcquireReaderLock(waitTimeout, "STBM BeginOfflineSession");

			try
			{
				TBProjectInfo info = this.validateAndGetInfo(guid);

				if (info.GlobalInfo.IsQTerm)
				{
					throw new UserException(string.Format("Termbase '{0}' is a qTerm termbase and this operation is not valid for qTerms. Please refresh the list of resources, and if this termbase is added to your project please remove it.", info.GlobalInfo.Name), ExceptionMessageSources.Rentazo, "Termbase.QTerm.NotSupportedOperation", info.GlobalInfo.Name);
				}

				tbinfoLocks[guid].AcquireReaderLock(waitTimeout, "STBM BeginOfflineSession");
				try
				{
					if (!info.GlobalInfo.AvailableOffline || ActivationHandler.GetAuthCode((int)FeatureId.FW_TERM_OFFLINE_SERVER) != 1)
					{
						throw TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied,
																"Guid: " + guid,
																RentaZoResourceManager.Instance.GetString("Termbase.NotAvailableOffline"), null);
					}
					if (info.GlobalInfo.IsModerated && ActivationHandler.GetAuthCode((int)FeatureId.FW_TERM_CONTRIBUTE_SERVER) != 1)
					{
						throw TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied,
																"Guid: " + guid,
																RentaZoResourceManager.Instance.GetString("Termbase.NotAvailableModerated"), null);
					}
					this.loadIfNotLoaded(info, true);
					info.UpdateTimeOfLastAccess();

					return ((LocalTB)info.DataObject).GetOfflineConstructData(SessionManager.Instance.CurrentUserName, AuthorizationManager.GetRight(guid, PCREnum.Termbase));
				}
				catch (TBCorruptIndexException)
				{
					if (info != null)
					{
						this.UnloadIfLoadedAndNotDirectEdited(info);
						info.GlobalInfo.IsIntact = false;
					}
					throw;
				}
				finally
				{
					tbinfoLocks[guid].ReleaseReaderLock("STBM BeginOfflineSession");
				}
			}
			finally { this.rwLock.ReleaseReaderLock("STBM BeginOfflineSession"); }
		}

		/// <summary>
		/// Merges the client's modifications into the master and returns the stream from
		/// SynchronizeMaster. Contribute is required only when the offline copy is dirty. When
		/// KeepAliveOfflineCopy is false, the offline copy is released on the server right after
		/// the merge.
		/// </summary>
		public MemoryStream BeginSynchronizing(Guid guid, MemoryStream modifications, Guid offlineCopyGuid,
											   bool isOfflineCopyDirty, bool KeepAliveOfflineCopy)
		{
			if (Session.Current.ClientVersion == null ||
				!Session.Current.ClientVersion.IsVersionMinimum(new RentaZoVersion(3, 5, 1)))
			{
				throw TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied,
														"Guid: " + guid,
														RentaZoResourceManager.Instance.GetString("Termbase.Incompatibility.ClientNoLongerSupported"), null);
			}

			this.rwLock.AcquireReaderLock(waitTimeout, "STBM BeginSynchronizing");

			try
			{
				TBProjectInfo info = this.prepareOperation(guid, "Synchronizing offline copy");

				if (info.GlobalInfo.IsQTerm)
				{
					throw new UserException(string.Format("Termbase '{0}' is a qTerm termbase and this operation is not valid for qTerms. Please refresh the list of resources, and if this termbase is added to your project please remove it.", info.GlobalInfo.Name), ExceptionMessageSources.Rentazo, "Termbase.QTerm.NotSupportedOperation", info.GlobalInfo.Name);
				}

				AuthorizationManager.AssertRight(guid, Permissions.Lookup);
				if (isOfflineCopyDirty)
				{
					AuthorizationManager.AssertRight(guid, Permissions.Contribute);
				}

				tbinfoLocks[guid].AcquireReaderLock(waitTimeout, "STBM BeginSynchronizing");
				try
				{
					MemoryStream result = ((LocalTB)info.DataObject).SynchronizeMaster(modifications, KeepAliveOfflineCopy, offlineCopyGuid,
					                                                                   SessionManager.Instance.CurrentUserName,
					                                                                   AuthorizationManager.GetRight(guid,
					                                                                                                          PCREnum.Termbase));
					if (!KeepAliveOfflineCopy)
					{
						((LocalTB)info.DataObject).ReleaseOfflineCopy(offlineCopyGuid);
					}

					return result;
				}
				catch (TBCorruptIndexException)
				{
					if (info != null)
					{
						this.UnloadIfLoadedAndNotDirectEdited(info);
						info.GlobalInfo.IsIntact = false;
					}
					throw;
				}
				finally
				{
					tbinfoLocks[guid].ReleaseReaderLock("STBM BeginSynchronizing");
				}
			}
			finally { this.rwLock.ReleaseReaderLock("STBM BeginSynchronizing"); }
		}

		/// <summary>
		/// Releases the server-side state of an offline copy; accepts clients from 3.0.0 on, a
		/// lower floor than the Begin calls.
		/// </summary>
		public void EndOfflineSession(Guid guid, Guid offlineCopyGuid)
		{
			if (Session.Current.ClientVersion == null ||
				!Session.Current.ClientVersion.IsVersionMinimum(new RentaZoVersion(3, 0, 0)))
			{
				throw TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied,
														"Guid: " + guid,
														RentaZoResourceManager.Instance.GetString("Termbase.Incompatibility.ClientNoLongerSupported"), null);
			}

			this.rwLock.AcquireReaderLock(waitTimeout, "STBM EndOfflineSession");

			try
			{
				TBProjectInfo info = this.prepareOperation(guid, "Releasing on offline copy");
				tbinfoLocks[guid].AcquireReaderLock(waitTimeout, "STBM EndOfflineSession");
				try
				{
					((LocalTB)info.DataObject).ReleaseOfflineCopy(offlineCopyGuid);
				}
				catch (TBCorruptIndexException)
				{
					if (info != null)
					{
						this.UnloadIfLoadedAndNotDirectEdited(info);
						info.GlobalInfo.IsIntact = false;
					}
					throw;
				}
				finally
				{
					tbinfoLocks[guid].ReleaseReaderLock("STBM EndOfflineSession");
				}
			}
			finally { this.rwLock.ReleaseReaderLock("STBM EndOfflineSession"); }
		}

		/// <summary>
		/// Passes the client's transaction code to SynchroFinished to close a synchronization
		/// started by BeginSynchronizing.
		/// </summary>
		public void EndSynchronizing(Guid guid, Guid offlineCopyGuid, int transactionCode)
		{
			if (Session.Current.ClientVersion == null ||
				!Session.Current.ClientVersion.IsVersionMinimum(new RentaZoVersion(3, 0, 0)))
			{
				throw TBCompositException.CreateFromAll(ServerConfig.Instance.ClientConnectAddressApplied,
														"Guid: " + guid,
														RentaZoResourceManager.Instance.GetString("Termbase.Incompatibility.ClientNoLongerSupported"), null);
			}

			this.rwLock.AcquireReaderLock(waitTimeout, "STBM EndSynchronizing");

			try
			{
				TBProjectInfo info = this.prepareOperation(guid, "Finishing offline copy synchronization");
				tbinfoLocks[guid].AcquireReaderLock(waitTimeout, "STBM EndSynchronizing");
				try
				{
					((LocalTB)info.DataObject).SynchroFinished(offlineCopyGuid, transactionCode);
				}
				catch (TBCorruptIndexException)
				{
					if (info != null)
					{
						this.UnloadIfLoadedAndNotDirectEdited(info);
						info.GlobalInfo.IsIntact = false;
					}
					throw;
				}
				finally
				{
					tbinfoLocks[guid].ReleaseReaderLock("STBM EndSynchronizing");
				}
			}
			finally { this.rwLock.ReleaseReaderLock("STBM EndSynchronizing"); }
		}

		/// <summary>
		/// With throwException true, a missing Review right throws, and true is returned otherwise;
		/// with false, the right is only tested.
		/// </summary>
		public bool CheckReviewRight(Guid guid, bool throwException)
		{
			if (throwException)
			{
				AuthorizationManager.AssertRight(guid, Permissions.Review);
				return true;
			}
			else
			{
				return AuthorizationManager.HasRight(guid, Permissions.Review);
			}
		}

		#endregion

		#region Chunked CSV Export

		/// <summary>
		/// This function is used to begin a chunked CSV export. The rentaZo Client gets the exported CSV content chunk by chunk
		/// Note, that only one CSV import or export can go on in a session.
		/// Attention! After called this method, don't forget to give a proper call to EndChunkExport !
		/// </summary>
		/// <param name="TBguid">The Guid of the termbase file.</param>
		/// <returns>The operation's session's GUID.</returns>
		public Guid BeginChunkCSVExport(Guid TBguid)
		{
			// Creates a non-user session that holds the exporter in its state under
			// sessionStateKeyCExport, and returns that session's GUID for GetNextExportChunk and
			// EndChunkExport. If anything fails, the container is disposed before rethrowing.
			this.AssertRegistered(TBguid);
			AuthorizationManager.AssertRight(TBguid, Permissions.Register);

			GeneralTBSessionInfoContainer sessionInfoContainer = new GeneralTBSessionInfoContainer();

			try
			{
				this.rwLock.AcquireReaderLock(waitTimeout, "STBM BeginChunkCSVExport");
				try
				{
					TBProjectInfo info = this.validateAndGetInfo(TBguid);
					if (info == null)
					{ return Guid.Empty; }

					Session currentSession = Session.Current;
					if (currentSession != null && currentSession.ClientAppName == "rentaZo" && info.GlobalInfo.IsQTerm)
					{
						// For rentaZo4 and rentaZo4.5 beta we want to use the old error message because of the costom message box handling of RentaZo4.5 beta
						// Old error message
						throw new UserException(string.Format("Termbase '{0}' is a qTerm termbase and this operation is not valid for qTerms. Please refresh the list of resources, and if this termbase is added to your project please remove it.", info.GlobalInfo.Name), ExceptionMessageSources.Rentazo, "Termbase.QTerm.NotSupportedOperation", info.GlobalInfo.Name);
					}

					this.loadIfNotLoaded(info);
					info.UpdateTimeOfLastAccess();

					CSVChunkExporter exporter = new CSVChunkExporter(info);

					Session newSession = SessionManager.Instance.CreateNonUserSession();
					sessionInfoContainer.DisposableObject = exporter;
					sessionInfoContainer.TBProjectInfo = info;
					SessionManager.Instance.SetSessionState(newSession, sessionStateKeyCExport, sessionInfoContainer);
					return newSession.SessionKey.GetGuid();
				}
				finally
				{
					this.rwLock.ReleaseReaderLock("STBM BeginChunkCSVExport");
				}
			}
			catch (Exception)
			{
				if (sessionInfoContainer != null) { sessionInfoContainer.Dispose(); }
				throw;
			}
		}

		/// <summary>
		/// Same session pattern as BeginChunkCSVExport, with a MultiTermChunkExporter. Its XDT and
		/// XDL strings are returned through the out parameters, which stay null on failure.
		/// </summary>
		public Guid BeginChunkMultiTermExport(Guid TBguid, out string xdt, out string xdl)
		{
			xdt = xdl = null;
			this.AssertRegistered(TBguid);
			AuthorizationManager.AssertRight(TBguid, Permissions.Register);

			GeneralTBSessionInfoContainer sessionInfoContainer = new GeneralTBSessionInfoContainer();

			try
			{
				this.rwLock.AcquireReaderLock(waitTimeout, "STBM BeginChunkMultiTermExport");
				try
				{
					TBProjectInfo info = this.validateAndGetInfo(TBguid);
					if (info == null)
					{ return Guid.Empty; }

					this.loadIfNotLoaded(info);
					info.UpdateTimeOfLastAccess();

					MultiTermChunkExporter exporter = new MultiTermChunkExporter(info);
					xdt = exporter.XDT;
					xdl = exporter.XDL;
					Session newSession = SessionManager.Instance.CreateNonUserSession();
					sessionInfoContainer.DisposableObject = exporter;
					sessionInfoContainer.TBProjectInfo = info;
					SessionManager.Instance.SetSessionState(newSession, sessionStateKeyCExport, sessionInfoContainer);
					return newSession.SessionKey.GetGuid();
				}
				finally
				{
					this.rwLock.ReleaseReaderLock("STBM BeginChunkMultiTermExport");
				}
			}
			catch (Exception)
			{
				if (sessionInfoContainer != null) { sessionInfoContainer.Dispose(); }
				throw;
			}
		}

		/// <summary>
		/// When exporting a termbase file the rentaZo Client will call this method until it gets a zero chunk.
		/// </summary>
		/// <param name="sessionId">The GUID of the session where the exportation is running. Created by the method BeginChunkCSVExport.</param>
		/// <param name="entryCount">The maximum number of entries which are included in one chunk.</param>
		/// <returns>The next chunk or the zero chunk.</returns>
		public byte[] GetNextExportChunk(Guid sessionId, int entryCount)
		{
			// The session-state access stays open while the chunk is read. Stamping the TB's
			// access time on every chunk keeps the maintenance pass, which unloads TBs idle for
			// over 30 minutes, from unloading it during a long export. The exporter type stored by
			// the Begin call decides which GetNextChunk runs.
			SessionKey sessionKey = SessionKey.FromGuid(sessionId);
			Session session = SessionManager.Instance.GetSession(sessionKey, true);
			using (SessionStateAccess access = SessionManager.Instance.GetSessionState(session, sessionStateKeyCExport))
			{
				GeneralTBSessionInfoContainer container = access.SessionState as GeneralTBSessionInfoContainer;
				if (container == default(GeneralTBSessionInfoContainer)) throw new InvalidOperationException("GetNextExportChunk is called and no chunked info is found in the session. Make sure to call BeginCSVChunkExport first.");
				container.TBProjectInfo.UpdateTimeOfLastAccess();
				this.rwLock.AcquireReaderLock(waitTimeout, "STBM GetNextExportChunk");
				try
				{
					if (container.DisposableObject is CSVChunkExporter)
					{
						return (container.DisposableObject as CSVChunkExporter).GetNextChunk(entryCount);
					}
					else if (container.DisposableObject is MultiTermChunkExporter)
					{
						return (container.DisposableObject as MultiTermChunkExporter).GetNextChunk(entryCount);
					}
					else
					{
						throw new ApplicationException("Unknown chunk exporter.");
					}
				}
				finally
				{
					this.rwLock.ReleaseReaderLock("STBM GetNextExportChunk");
				}
			}
		}

		/// <summary>
		/// This method has to be called after the export was finished. (They don't have to be ended in the same order as they were opened.)
		/// </summary>
		/// <param name="sessionId">The GUID of the session where the exportation is running. Created by the method BeginChunkCSVExport.</param>
		public void EndChunkExport(Guid sessionId)
		{
			// The container check runs inside the state access. That access is closed before
			// DisposeAndClearSessionState clears the state and the non-user session is removed.
			SessionKey sessionKey = SessionKey.FromGuid(sessionId);
			Session session = SessionManager.Instance.GetSession(sessionKey, true);
			using (SessionStateAccess access = SessionManager.Instance.GetSessionState(session, sessionStateKeyCExport))
			{
				GeneralTBSessionInfoContainer container = access.SessionState as GeneralTBSessionInfoContainer;
				if (container == default(GeneralTBSessionInfoContainer)) throw new InvalidOperationException("EndChunkExport is called and no chunked info is found in the session. Make sure to call BeginCSVChunkExport first.");
			}
			SessionManager.Instance.DisposeAndClearSessionState(session, sessionStateKeyCExport);
			SessionManager.Instance.RemoveNonUserSession(sessionKey);
		}

		#endregion

		#region Chunked CSV Import

		/// <summary>
		/// This function is used to begin a chunked CSV import. The rentaZo Client sends a set of CSV chunks which can be imported 
		/// into a created termbase file.
		/// Note, that only one CSV import or export can go on in a session.
		/// </summary>
		/// <param name="TBguid">The Guid of the termbase file</param>
		/// <returns>The operation's session's GUID.</returns>
		public Guid BeginChunkCSVImport(Guid TBguid)
		{
			// Read-only TBs are refused under the TB's reader lock. The TB is then loaded, and the
			// importer is stored under sessionStateKeyCImport in a new non-user session.
			this.AssertRegistered(TBguid);
			AuthorizationManager.AssertRight(TBguid, Permissions.Register);

			GeneralTBSessionInfoContainer sessionInfoContainer = new GeneralTBSessionInfoContainer();

			try
			{
				this.rwLock.AcquireReaderLock(waitTimeout, "STBM BeginChunkCSVImport");
				try
				{
					TBProjectInfo info = this.validateAndGetInfo(TBguid);
					if (info == null)
					{
						return Guid.Empty;
					}

					Session currentSession = Session.Current;
					if (currentSession != null && currentSession.ClientAppName == "rentaZo" && info.GlobalInfo.IsQTerm)
					{
						// For rentaZo4 and rentaZo4.5 beta we want to use the old error message because of the costom message box handling of RentaZo4.5 beta
						// Old error message
						throw new UserException(string.Format("Termbase '{0}' is a qTerm termbase and this operation is not valid for qTerms. Please refresh the list of resources, and if this termbase is added to your project please remove it.", info.GlobalInfo.Name), ExceptionMessageSources.Rentazo, "Termbase.QTerm.NotSupportedOperation", info.GlobalInfo.Name);
					}

					tbinfoLocks[TBguid].AcquireReaderLock(waitTimeout, "STBM BeginChunkCSVImport");
					try
					{
						if (info.GlobalInfo.ReadOnly)
						{
							throw new TBReadOnlyException("Cannot import into readonly TermBase.", 123);
						}
					}
					finally
					{
						tbinfoLocks[TBguid].ReleaseReaderLock("STBM BeginChunkCSVImport");
					}

					this.loadIfNotLoaded(info);
					info.UpdateTimeOfLastAccess();

					CSVChunkImporter importer = new CSVChunkImporter(info);

					Session newSession = SessionManager.Instance.CreateNonUserSession();
					sessionInfoContainer.DisposableObject = importer;
					sessionInfoContainer.TBProjectInfo = info;
					SessionManager.Instance.SetSessionState(newSession, sessionStateKeyCImport, sessionInfoContainer);
					return newSession.SessionKey.GetGuid();
				}
				finally
				{
					this.rwLock.ReleaseReaderLock("STBM BeginChunkCSVImport");
				}
			}
			catch (Exception)
			{
				if (sessionInfoContainer != null) { sessionInfoContainer.Dispose(); }
				throw;
			}
		}

		/// <summary>
		/// The rentaZo Client calls this method ones for every chunk (in the correct order) until the importation is finished.
		/// </summary>
		/// <param name="sessionId">The GUID of the session where the importation is running. Given by the method BeginChunkCSVImport.</param>
		/// <param name="data">The chunk of the importing TB file which is to be imported.</param>
		public void AddNextCSVChunk(Guid sessionId, byte[] data)
		{
			// Chunks must arrive in order. Each call stamps the TB's access time so the TB is not
			// unloaded between chunks.
			SessionKey sessionKey = SessionKey.FromGuid(sessionId);
			Session session = SessionManager.Instance.GetSession(sessionKey, true);
			using (SessionStateAccess access = SessionManager.Instance.GetSessionState(session, sessionStateKeyCImport))
			{
				GeneralTBSessionInfoContainer container = access.SessionState as GeneralTBSessionInfoContainer;
				if (container == default(GeneralTBSessionInfoContainer)) throw new InvalidOperationException("AddNextCSVChunk is called and no chunked info is found in the session. Make sure to call BeginCSVChunkImport first.");
				container.TBProjectInfo.UpdateTimeOfLastAccess();
				this.rwLock.AcquireReaderLock(waitTimeout, "STBM AddNextCSVChunk");
				try
				{
					(container.DisposableObject as CSVChunkImporter).AddNextChunk(data);
				}
				finally
				{
					this.rwLock.ReleaseReaderLock("STBM AddNextCSVChunk");
				}
			}
		}

		/// <summary>
		/// After the import is over, the rentaZo Client calls this method. 
		/// But there is possiblity to kill the import session before a call of this method.
		/// </summary>
		/// <param name="sessionId">The GUID of the session where the importation is running. Given by the method BeginChunkCSVImport.</param>
		/// <param name="allEntryCount">The number of entries processed.</param>
		/// <param name="importedEntryCount">The number of entries imported.</param>
		public void EndChunkCSVImport(Guid sessionId, out int allEntryCount, out int importedEntryCount)
		{
			// Finish runs before GetImportStatistics, so the counts are read from a finished
			// importer. The session state and the non-user session are removed afterwards; a
			// missing state is reported as an expired operation.
			SessionKey sessionKey = SessionKey.FromGuid(sessionId);
			Session session = SessionManager.Instance.GetSession(sessionKey, true);
			using (SessionStateAccess access = SessionManager.Instance.GetSessionState(session, sessionStateKeyCImport))
			{
				GeneralTBSessionInfoContainer container = access.SessionState as GeneralTBSessionInfoContainer;
				if (container == default(GeneralTBSessionInfoContainer)) throw new InvalidOperationException("The operation has expired on the RentaZo server.");
				this.rwLock.AcquireReaderLock(waitTimeout, "STBM EndChunkCSVImport");
				try
				{
					(container.DisposableObject as CSVChunkImporter).Finish();
					(container.DisposableObject as CSVChunkImporter).GetImportStatistics(out allEntryCount, out importedEntryCount);
				}
				finally
				{
					this.rwLock.ReleaseReaderLock("STBM EndChunkCSVImport");
				}
			}
			SessionManager.Instance.DisposeAndClearSessionState(session, sessionStateKeyCImport);
			SessionManager.Instance.RemoveNonUserSession(sessionKey);
		}

		#endregion

		#endregion

		#region Registration list persistence

		private void logRegistered()
		{
			Log.WriteVerbose("Server registered TBs:" + infoCollection.GetShortDescriptionOfItems(), sourceForLog, SessionManager.Instance.CurrentUserName);
		}

		/// <summary>
		/// Reads the registered GUIDs only at run time, not in design mode, and applies them
		/// without writing them back.
		/// </summary>
		private void loadInfoList()
		{
			if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
			{
				List<Guid> registered = TermbaseDAL.ListRegistered();
				setProjectInfos(registered, false);
			}
		}

		/// <summary>
		/// IsQTerm TBs among the new ones are picked out first, while infoCollection already holds
		/// them. Storing the registration change, updating server projects for unregistered TBs and
		/// setting default rights run in one ReadCommitted transaction. Default filters are created
		/// after the commit, outside it.
		/// </summary>
		private void saveList(List<Guid> newlyRegisteredTBs, List<Guid> tbsToUnregister)
		{
			List<Guid> newQTermTBs = new List<Guid>();
			using (TransactionAndConnectionScope scope = new TransactionAndConnectionScope(IsolationLevel.ReadCommitted))
			{
				foreach (Guid tbGuid in newlyRegisteredTBs)
				{
					if (infoCollection[tbGuid, ResourceType.T].GlobalInfo.IsQTerm)
					{
						newQTermTBs.Add(tbGuid);
					}
				}

				TermbaseDAL.StoreRegistered(newlyRegisteredTBs, tbsToUnregister);
				ServerProjectManager.Instance.ApplyGlobalTBChanges(tbsToUnregister);
				setNewlyRegisteredTBRights(newlyRegisteredTBs);

				scope.CompleteTran();
			}
			createDefaultFilters(newQTermTBs);
		}

		/// <summary>
		/// Creates one filter with no criterion per TB, named from a resource string and described
		/// with the TB name. All filters are stored in one DAL call and then added to
		/// TBFilterCache. Every GUID must be in infoCollection.
		/// </summary>
		private void createDefaultFilters(List<Guid> tbGuids)
		{
			if (tbGuids == null || tbGuids.Count == 0)
			{
				return;
			}

			Dictionary<Guid, TBFilterInfo> defaultFilters = new Dictionary<Guid, TBFilterInfo>();
			string filterName = RentaZoResourceManager.Instance.GetString("Termbase.DefaultFilter.Name");
			string filterDescription = RentaZoResourceManager.Instance.GetString("Termbase.DefaultFilter.Description");
			foreach (Guid tbGuid in tbGuids)
			{
				TBFilterInfo filter = new TBFilterInfo
				{
					Guid = Guid.NewGuid(),
					Name = filterName,
					Description = string.Format(filterDescription, infoCollection[tbGuid, ResourceType.T].GlobalInfo.Name),
					Criterion = null,
					TBGuid = tbGuid
				};
				defaultFilters.Add(tbGuid, filter);
			}

			TermbaseDAL.SetTBsDefaultFilter(defaultFilters);
			foreach (TBFilterInfo filter in defaultFilters.Values)
			{
				TBFilterCache.AddTBFilter(filter);
			}
		}

		/// <summary>
		/// One collection is cleared and refilled per TB. Each new TB gets Register for
		/// Administrators, Contribute for ProjectManagers and Translators, and Review for
		/// Terminologists; IsQTerm TBs also get Lookup for the built-in external users SID. The
		/// rights are written without checking the caller's own permissions.
		/// </summary>
		private void setNewlyRegisteredTBRights(List<Guid> newlyRegisteredTBs)
		{
			ObjectPermissionDetailsCollection permDetails = new ObjectPermissionDetailsCollection();
			foreach (Guid tbGuid in newlyRegisteredTBs)
			{
				permDetails.Clear();
				permDetails.Add(new ObjectPermissionDetails(Sid.BuiltInSids.Administrators, (int)Permissions.Register, null));
				permDetails.Add(new ObjectPermissionDetails(Sid.BuiltInSids.ProjectManagers, (int)Permissions.Contribute, null));
				permDetails.Add(new ObjectPermissionDetails(Sid.BuiltInSids.Terminologists, (int)Permissions.Review, null));
				permDetails.Add(new ObjectPermissionDetails(Sid.BuiltInSids.Translators, (int)Permissions.Contribute, null));
				if (infoCollection[tbGuid, ResourceType.T].GlobalInfo.IsQTerm)
				{
					permDetails.Add(new ObjectPermissionDetails(Sid.BuiltInSids.MiroNexExternalUsers, (int)Permissions.Lookup, null));
				}
				SecurityManager.Instance.UpdateObjectPermissionsNoCallerPermsCheck(tbGuid, null, permDetails);
			}
		}

		#endregion

		#region Loading and unloading

		/// <summary>
		/// Exceptions go to ServerExceptionHandler instead of escaping, because an unhandled
		/// exception on a timer thread ends the process.
		/// </summary>
		private void maintenenceTimerCallback(object state)
		{
			try
			{
				if (Log.TraceLevel >= System.Diagnostics.TraceLevel.Info)
				{
					Log.WriteInfo(string.Format("Server termbase manager maintenence thread activated. {{{0}}}", Thread.CurrentThread.ManagedThreadId), sourceForLog, null);
				}
				unloadUnusedIfNeeded();
			}
			catch (Exception ex)
			{
				ServerExceptionHandler.Instance.Process(ex, "Server TB manager, maintenenceTimerCallback", true, SessionManager.Instance.CurrentUserName);
			}
		}

		/// <summary>
		/// First unloads every TB idle over 30 minutes. Then, while physical memory load stays
		/// above 80 percent, it unloads the least recently used loaded TB idle over 10 minutes.
		/// Example: load 85 percent, A idle 25 minutes, B idle 12. The first pass keeps both; the
		/// loop unloads A, then B if the load is still high, then finds nothing loaded and stops.
		/// </summary>
		private void unloadUnusedIfNeeded()
		{
			rwLock.AcquireWriterLock(waitTimeout, "STBM unloadUnusedIfNeeded");
			try
			{
				foreach (TBProjectInfo info in this.infoCollection)
				{
					if (info.DataObject != null && DateTime.Now - info.TimeOfLastAccess > expirationTimeSpan)
					{
						UnloadIfLoadedAndNotDirectEdited(info);
					}
				}

				uint memoryLoad;
				bool logged = false;
				List<Guid> alreadyTried = new List<Guid>();
				while ((memoryLoad = MemInfo.GetMemoryLoad()) > physMemLoadLimitInPercent && infoCollection.Count > 0)
				{
					if (!logged)
					{
						Log.WriteInfo(string.Format("System load is physmem use:{0},limit:{1}, trying to unload LRU TBs.", memoryLoad, physMemLoadLimitInPercent), sourceForLog, string.Empty);
						logged = true;
					}

					int index = getLoadedTMInfoWithOldestAccessTime();
					if (index == -1)
					{
						break;
					}

					Guid tbGuid = infoCollection[index].Guid;
					// A TB held by an exclusive handler stays loaded and would be picked again, so
					// alreadyTried ends the loop instead of repeating it.
					if (alreadyTried.Contains(tbGuid))
					{
						break;
					}
					alreadyTried.Add(tbGuid);

					// The candidate is the least recently used one, so if it has not been idle
					// long enough, no other loaded TB has either, and the loop ends.
					if (infoCollection[index].DataObject == null || !(DateTime.Now - infoCollection[index].TimeOfLastAccess > minTimeOfNotUsingTMBeforeUnloadIsAllowed))
					{
						break;
					}
					UnloadIfLoadedAndNotDirectEdited(infoCollection[index]);
				}
			}
			finally { rwLock.ReleaseWriterLock("STBM unloadUnusedIfNeeded"); }
		}

		/// <summary>
		/// Index of the loaded TB with the oldest access time, or -1 when none is loaded; ties keep
		/// the first one.
		/// </summary>
		private int getLoadedTMInfoWithOldestAccessTime()
		{
			int oldestIndex = -1;
			DateTime oldestAccess = DateTime.Now;
			for (int i = 0; i < infoCollection.Count; i++)
			{
				TBProjectInfo info = infoCollection[i];
				if (info.DataObject != null)
				{
					if (oldestIndex == -1 || oldestAccess > info.TimeOfLastAccess)
					{
						oldestIndex = i;
						oldestAccess = info.TimeOfLastAccess;
					}
				}
			}
			return oldestIndex;
		}

		/// <summary>
		/// The caller holds the TB's writer lock. If the TB is not loaded yet, this rereads its
		/// info from its directory and copies IsIntact into the cached info. A damaged TB is
		/// refused with TBCorruptIndexException, which callers handle by unloading the TB and
		/// marking it not intact.
		/// </summary>
		private void loadIfNotLoadedNoLock(TBProjectInfo info)
		{
			if (info.DataObject != null)
			{
				return;
			}

			TBGlobalInfo freshInfo = TermBase.GetInfo(info.GlobalInfo.Directory);
			info.GlobalInfo.IsIntact = freshInfo.IsIntact;
			if (!freshInfo.IsIntact)
			{
				throw new TBCorruptIndexException(RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TBMaintenanceNeeded"), -1);
			}
			TermbaseManager.LoadLocal(info, false);
		}

		private void loadIfNotLoaded(TBProjectInfo info)
		{
			loadIfNotLoaded(info, false);
		}

		/// <summary>
		/// With hasReaderLockOnInfo, the held reader lock is upgraded to the writer side and
		/// downgraded afterwards with the cookie. Otherwise the writer side is acquired and
		/// released around the load.
		/// </summary>
		private void loadIfNotLoaded(TBProjectInfo info, bool hasReaderLockOnInfo)
		{
			if (hasReaderLockOnInfo)
			{
				LockCookie cookie = tbinfoLocks[info.Guid].UpgradeToWriterLock(waitTimeout, "STBM loadIfNotLoaded");
				try
				{
					loadIfNotLoadedNoLock(info);
				}
				finally
				{
					tbinfoLocks[info.Guid].DowngradeFromWriterLock(ref cookie, "STBM loadIfNotLoaded");
				}
			}
			else
			{
				tbinfoLocks[info.Guid].AcquireWriterLock(waitTimeout, "STBM loadIfNotLoaded");
				try
				{
					loadIfNotLoadedNoLock(info);
				}
				finally
				{
					tbinfoLocks[info.Guid].ReleaseWriterLock("STBM loadIfNotLoaded");
				}
			}
		}

		/// <summary>
		/// TBs held by exclusive handlers are left loaded. DataObject is checked again under the
		/// writer lock because another thread may have unloaded it in between.
		/// </summary>
		internal void UnloadIfLoadedAndNotDirectEdited(TBProjectInfo info)
		{
			lock (directAccesedGuids.SyncRoot)
			{
				foreach (Guid guid in directAccesedGuids)
				{
					if (guid == info.GlobalInfo.Guid)
					{
						return;
					}
				}
			}

			tbinfoLocks[info.Guid].AcquireWriterLock(waitTimeout, "STBM UnloadIfLoadedAndNotDirectEdited");
			try
			{
				if (info.DataObject != null)
				{
					TermbaseManager.UnloadLocal(info);
				}
			}
			finally
			{
				tbinfoLocks[info.Guid].ReleaseWriterLock("STBM UnloadIfLoadedAndNotDirectEdited");
			}
		}

		/// <summary>
		/// Unloads every registered TB and frees its named system lock, holding both writer locks;
		/// directAccesedGuids is not consulted. Dispose(true) is its only caller.
		/// </summary>
		private void unloadAll()
		{
			rwLock.AcquireWriterLock(waitTimeout, "STBM unloadAll");
			try
			{
				foreach (TBProjectInfo info in this.infoCollection)
				{
					tbinfoLocks[info.Guid].AcquireWriterLock(waitTimeout, "STBM unloadAll");
					try
					{
						if (info.DataObject != null)
						{
							TermbaseManager.UnloadLocal(info);
						}
						if (info.NamedSystemLock != null)
						{
							info.NamedSystemLock.FreeLock();
							info.NamedSystemLock = null;
						}
					}
					finally
					{
						tbinfoLocks[info.Guid].ReleaseWriterLock("STBM unloadAll");
					}
				}
			}
			finally { rwLock.ReleaseWriterLock("STBM unloadAll"); }
		}

		private void updateWithGlobalInfos()
		{
			TermbaseManager.UpdateGlobalInfosOfProjectInfos(infoCollection);
		}

		/// <summary>
		/// Clears the exclusive mark when a handler or zip exporter releases its TB. A sender that
		/// does not implement IResourceExclusivelyLockedHandler fails the cast, which is logged and
		/// rethrown. Zip exporters were never added to resourceTracker, so only other handlers are
		/// unregistered from it.
		/// </summary>
		private void handler_DisposeEvent(object sender, EventArgs e)
		{
			try
			{
				IResourceExclusivelyLockedHandler handler = (IResourceExclusivelyLockedHandler)sender;
				lock (directAccesedGuids.SyncRoot)
				{
					directAccesedGuids.Remove(handler.ResourceGuid);
				}
				handler.ResourceReleased -= new EventHandler(handler_DisposeEvent);
				if (!(handler is TBExporterToZip))
				{
					resourceTracker.Unregister((IDisposable)handler);
				}
				Log.WriteVerbose("ServerTermbasemanager: IResourceExclusivelyLockedHandler DisposeEvent");
			}
			catch (InvalidCastException ex)
			{
				Log.WriteError("ServerTermbasemanager: Tracked object does not iplement IResourceExclusivelyLockedHandler, therefore could not be disposed. See exception for details.");
				throw ex;
			}
		}

		/// <summary>
		/// Runs when the registration file watcher fires. It waits up to 3 hours for the writer
		/// lock, much longer than waitTimeout, before refreshing the cached global infos.
		/// </summary>
		private void GlobalInfo_Changed(object sender, FileSystemEventArgs e)
		{
			Log.WriteVerbose("Machine TB registration file changed, updating server TB registration list.", sourceForLog, string.Empty);
			rwLock.AcquireWriterLock(10800000, "STBM GlobalInfo_Changed");
			try
			{
				updateWithGlobalInfos();
			}
			finally { rwLock.ReleaseWriterLock("STBM GlobalInfo_Changed"); }
		}

		#endregion

		#region Filtering helpers

		/// <summary>
		/// A TB passes when every check holds. It must be published unless OnlyPublished is off or
		/// the level is All. The caller must hold Lookup unless DoNotCheckLookupRights is set or
		/// the level is All. Each given language code must be contained, exactly or, with
		/// LazyLanguageCheck, by major language; empty codes match anything. Example:
		/// OnlyPublished, level not All and an unpublished TB gives false at the first check.
		/// </summary>
		internal static bool MatchFilter(HeavyResourceFilterInfo filter, bool isPublished, TBGlobalInfo tb)
		{
			if (filter.OnlyPublished && filter.ListingAccessLevel != ListingAccessLevel.All && !isPublished)
			{
				return false;
			}
			if (!filter.DoNotCheckLookupRights && filter.ListingAccessLevel != ListingAccessLevel.All &&
				!AuthorizationManager.HasRight(tb.Guid, Permissions.Lookup))
			{
				return false;
			}

			bool sourceMatches = string.IsNullOrEmpty(filter.SourceLangCode)
				|| (filter.LazyLanguageCheck && tb.ContainsLazyLanguage(Language.GetMajorLang(filter.SourceLangCode)))
				|| (!filter.LazyLanguageCheck && tb.ContainsLanguage(filter.SourceLangCode));
			if (!sourceMatches)
			{
				return false;
			}

			return string.IsNullOrEmpty(filter.TargetLangCode)
				|| (filter.LazyLanguageCheck && tb.ContainsLazyLanguage(Language.GetMajorLang(filter.TargetLangCode)))
				|| (!filter.LazyLanguageCheck && tb.ContainsLanguage(filter.TargetLangCode));
		}

		/// <summary>
		/// True with no session or for any other client name. For the checked name, only versions
		/// greater than qtermSupportedVersion pass, so a 4.5.0 client does not see IsQTerm TBs.
		/// </summary>
		internal static bool ClientKnowsQTerm()
		{
			return !Session.HasSession
				|| Session.Current.ClientAppName != "rentaZo"
				|| Session.Current.ClientVersion.IsVersionGreaterThan(qtermSupportedVersion);
		}

		#endregion

		#region ITrackingHandler Members

		/// <summary>
		/// Remoting calls this when a marshaled object is disconnected. Direct edit handlers are
		/// disposed; other types are only logged.
		/// </summary>
		public void DisconnectedObject(object obj)
		{
			Log.WriteVerbose("ServerTermbaseManager DisconnectedObject called");
			LocalDirectEditHandlerBase handler = obj as LocalDirectEditHandlerBase;
			if (handler != null)
			{
				Log.WriteVerbose("DisconnectedObject: LocalDirectEditHandlerBase");
				handler.Dispose();
				return;
			}
			if (obj != null)
			{
				Log.WriteVerbose("DisconnectedObject: type is " + obj.GetType().ToString());
			}
		}

		/// <summary>
		/// Required by ITrackingHandler; marshaling and unmarshaling need no action here.
		/// </summary>
		public void UnmarshaledObject(object obj, ObjRef or)
		{
		}

		public void MarshaledObject(object obj, ObjRef or)
		{
		}

		#endregion
	}
}
