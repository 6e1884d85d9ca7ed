using System;
using System.Data.SQLite;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Timers;
using System.Threading;
using Bridarix.Utils; // Log, SafeSaveLoadFileStream, SerializationHelper
using Bridarix.EditBox;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.ResFx;
using RentaZo.Common.Utils;
using RentaZo.Common.Threading;
using RentaZo.ReferenceDocuments.Common;


namespace RentaZo.ReferenceDocuments.CorpusManager
{
	/// <summary>
	/// As a MarshalByRefObject, callers in other application domains reach instances through a
	/// proxy.
	/// </summary>
	public abstract class CorpusManagerBase : MarshalByRefObject, IDisposable
	{
		public const int LockTimeout = 15000;
		protected LocalCorpusContainer localCorpusLoadManager;
		protected CorpusManagerIndexingInfo indexingInfoBlock = new CorpusManagerIndexingInfo();
		protected System.Timers.Timer idleCorpusMaintenanceTimer = null;
		protected bool disposed = false;
		protected bool workloadAvailable = false;
		protected bool cancelIndexerThread = false;

		/// <summary>
		/// This static registry is shared by all manager instances in the process. It holds one
		/// read/write lock for the list and one lock per corpus.
		/// </summary>
		protected static class CorpusRegisty
		{
			private static readonly string myFileName;
			private static CorpusCollection myCorpusCollection = new CorpusCollection();
			private static RWLockSlim collectionLock = new RWLockSlim();
			private static Dictionary<Guid, RWLockSlim> infoLocks = new Dictionary<Guid, RWLockSlim>();

			private const string registrationFileName = "Corpora.xml";

			static CorpusRegisty()
			{
				myFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), AppDefines.ClientAppDirName);
				myFileName = Path.Combine(myFileName, registrationFileName);
				loadList();
			}

			/// <summary>
			/// Called by ctor.
			/// </summary>
			private static void loadList()
			{
				using (WriteLockScope rs = new WriteLockScope(collectionLock, LockTimeout))
				{
					try
					{
						if (SafeSaveLoadFileStream.FileExists(myFileName))
						{
							List<CorpusInfo> lst = new List<CorpusInfo>();
							myCorpusCollection.CorpusList = (List<CorpusInfo>)SerializationHelper.DeserializeXML(lst.GetType(), myFileName);

							// add locks for local files
							foreach (CorpusInfo ci in myCorpusCollection.CorpusList)
							{
								// Only local entries get a lock at load time. Other entries get
								// one only after passing through AddOrModifyCorpus, so lock
								// lookups for them fail until then.
								if (ci.IsLocal())
									infoLocks.Add(ci.Guid, new RWLockSlim());
							}
						}
						else
							myCorpusCollection.CorpusList = new List<CorpusInfo>();
					}
					catch
					{
						myCorpusCollection.CorpusList = new List<CorpusInfo>();
					}
				}
			}

			/// <summary>
			/// Saves, assumes that the caller has locked the collection.
			/// </summary>
			private static void saveListNoLock()
			{
				SerializationHelper.SerializeXML(myCorpusCollection.CorpusList, myFileName);
			}

			public static void SaveList()
			{
				// Saving only reads the list, so a read lock is enough. Writers hold the write
				// lock and call saveListNoLock themselves.
				using (ReadLockScope rs = new ReadLockScope(collectionLock, LockTimeout))
				{
					saveListNoLock();
				}
			}

			public static CorpusInfo GetCorpusInfo(Guid guid)
			{
				CorpusInfo ci;
				using (ReadLockScope rs = new ReadLockScope(collectionLock, LockTimeout))
					ci = myCorpusCollection[guid];
				return ci;
			}

			public static List<CorpusInfo> CorpusListThreadSafeClone
			{
				get
				{
					List<CorpusInfo> clone;
					using (ReadLockScope rs = new ReadLockScope(collectionLock, LockTimeout))
					{
						clone = new List<CorpusInfo>();
						// This is a shallow copy. The list is new, but the CorpusInfo objects are
						// the registry's own, and callers use them without holding the collection
						// lock.
						foreach (CorpusInfo ci in myCorpusCollection.CorpusList)
						{
							clone.Add(ci);
						}
					}
					return clone;
				}
			}

			public static bool Contains(CorpusInfo info)
			{
				bool contains;
				using (ReadLockScope rs = new ReadLockScope(collectionLock, LockTimeout))
					contains = (myCorpusCollection.Contains(info) >= 0);
				return contains;
			}

			public static bool Contains(string path)
			{
				bool contains;
				using (ReadLockScope rs = new ReadLockScope(collectionLock, LockTimeout))
					contains = (myCorpusCollection.Contains(path) >= 0);
				return contains;
			}

			public static CorpusInfo GetCorpusInfo(CorpusInfo info)
			{
				int pos;
				CorpusInfo result;
				using (ReadLockScope rs = new ReadLockScope(collectionLock, LockTimeout))
				{
					pos = myCorpusCollection.Contains(info);
					if (pos >= 0)
						result = myCorpusCollection.CorpusList[pos];
					else
						result = null;
				}
				return result;
			}

			public static bool Remove(CorpusInfo info)
			{
				bool contains;
				using (WriteLockScope ws = new WriteLockScope(collectionLock, LockTimeout))
				{
					contains = myCorpusCollection.Remove(info);
					if (contains)
					{
						infoLocks.Remove(info.Guid);
						saveListNoLock();
					}
				}
				return contains;
			}

			/// <summary>
			/// Call it with the infolock locked
			/// if the external version of corpusinfo is modified.
			/// </summary>
			/// <param name="info"></param>
			/// <returns></returns>
			public static bool AddOrModifyCorpus(CorpusInfo info)
			{
				bool retVal;

				using (WriteLockScope ws = new WriteLockScope(collectionLock, LockTimeout))
				{
					retVal = myCorpusCollection.AddOrModifyCorpus(info);

					if (!infoLocks.ContainsKey(info.Guid))
					{
						infoLocks.Add(info.Guid, new RWLockSlim());
					}
					saveListNoLock();
				}
				return retVal;
			}

			/// <summary>
			/// Gets a corpus info based lock, it doesn't hold any info to the query.
			/// </summary>
			/// <param name="corpusGuid">The corpus to get the infolock for.</param>
			public static RWLockSlim GetLock(Guid corpusGuid)
			{
				RWLockSlim infolock;
				using (ReadLockScope rs = new ReadLockScope(collectionLock, LockTimeout))
					infolock = infoLocks[corpusGuid];
				return infolock;
			}

			/// <summary>
			/// Checks wether this particular corpus is registered with the registry.
			/// </summary>
			/// <param name="corpusGuid">The corpus to check for.</param>
			/// <returns></returns>
			public static RWLockSlim AssertExistsGetLock(Guid corpusGuid)
			{
				RWLockSlim infolock;
				using (ReadLockScope rs = new ReadLockScope(collectionLock, LockTimeout))
				{			
					// check if it even exists
					if (myCorpusCollection[corpusGuid] == null)
						throw new CorpusNotRegistered(corpusGuid, ExceptionMessageSources.Text,
							ResourceUI.GetMessageIdRT(ResourceUI.Msgs.ProjectFunctions_CorpusNotRegisteredOnPath, "RD"),
							new string[] { corpusGuid.ToString() });

					infolock = infoLocks[corpusGuid];
				}
				return infolock;
			}

			/// <summary>
			/// Checks wether this particular corpus is registered with the registry.
			/// 
			/// If it does exist fetch the corpus info from the collection,
			/// suitable for repeated access to the collection.
			/// </summary>
			/// <param name="corpusGuid">The corpus to check for.</param>
			/// <returns>The lock for it.</returns>
			public static RWLockSlim AssertExistsGetLockAndInfo(Guid corpusGuid, out CorpusInfo ci)
			{
				RWLockSlim infolock;
				using (ReadLockScope rs = new ReadLockScope(collectionLock, LockTimeout))
				{
					// check if it even exists
					ci = myCorpusCollection[corpusGuid];

					if (ci == null)
						throw new CorpusNotRegistered(corpusGuid, ExceptionMessageSources.Text,
							ResourceUI.GetMessageIdRT(ResourceUI.Msgs.ProjectFunctions_CorpusNotRegisteredOnPath, "RD"),
							new string[] { corpusGuid.ToString() });

					infolock = infoLocks[corpusGuid];
				}

				return infolock;
			}

			/// <summary>
			/// Checks wether a particular corpus is registered with the registry,
			/// if it does exist fetch the lock.
			/// 
			/// Useful when you want to store a reference for the lock in the client.
			/// </summary>
			/// <param name="corpusGuid">The corpus to check for.</param>
			/// <returns>The lock for it. Null if there was no such corpus.</returns>
			public static bool TryGetLock(Guid corpusGuid, out RWLockSlim infolock)
			{
				CorpusInfo ci;

				using (ReadLockScope rs = new ReadLockScope(collectionLock, LockTimeout))
				{
					infolock = null;

					// check if it even exists
					ci = myCorpusCollection[corpusGuid];
					if (ci == null)
						return false;	// no such corpus

					// get the lock
					infolock = infoLocks[corpusGuid];	

				}
				return true;
			}

			/// <summary>
			/// Checks wether a particular corpus is registered with the registry,
			/// if it does exist fetch the lock and the corpus info for it.
			/// 
			/// This function is suitable for repeated access to the collection.
			/// </summary>
			/// <param name="corpusGuid">The corpus to check for.</param>
			/// <param name="ci">The corpus info belonging to it.</param>
			/// <returns>The lock for it.</returns>
			public static bool TryGetLockAndInfo(Guid corpusGuid, out RWLockSlim infolock, out CorpusInfo ci)
			{
				using (ReadLockScope rs = new ReadLockScope(collectionLock, LockTimeout))
				{
					infolock = null;

					// check if it even exists
					ci = myCorpusCollection[corpusGuid];
					if (ci == null)
						return false;	// no such corpus

					// get the lock
					infolock = infoLocks[corpusGuid];
				}
				return true;
			}
		}

		protected CorpusManagerBase(bool startIndexerThread, int maxOpenedCorpus)
		{
			localCorpusLoadManager = new LocalCorpusContainer(maxOpenedCorpus);
			idleCorpusMaintenanceTimer = new System.Timers.Timer();
			idleCorpusMaintenanceTimer.Interval = 30000.0f; /*every 30 seconds*/
			idleCorpusMaintenanceTimer.AutoReset = true;
			idleCorpusMaintenanceTimer.Start();
			idleCorpusMaintenanceTimer.Elapsed += new ElapsedEventHandler(idleCorpusUnloadTimer_Tick);

			if (startIndexerThread)
			{
				// A new Thread is a foreground thread by default, so it keeps the process alive
				// until it returns. Only the cancel flag set in Dispose(true) makes it return, and
				// the finalizer path never sets it.
				Thread t = new Thread(indexerWorkerThread);
				t.Start();
			}
		}

		~CorpusManagerBase()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					// Setting the flag wakes the indexer from its idle wait, and the cancel flag
					// then makes it return. The loop below waits until the thread clears the flag,
					// at most 10 × 100 ms, about one second. Without an indexer thread it always
					// runs out the full second.
					workloadAvailable = true;		// make the indexer thread leave memory
					cancelIndexerThread = true;					
					// a timeout prevent us from stuck in case of errors in the indexerworker thread
					int timeout = 10;
					while (workloadAvailable)
					{
						Thread.Sleep(100);
						timeout--;
						if (timeout == 0)
							break;
					}

					if (localCorpusLoadManager != null)
					{
						// stop the idle corpus cleaning check
						idleCorpusMaintenanceTimer.Enabled = false;
						idleCorpusMaintenanceTimer.Elapsed -= new ElapsedEventHandler(idleCorpusUnloadTimer_Tick);
						localCorpusLoadManager.Dispose();
                        localCorpusLoadManager = null;
					}
				}
			}

			// Disposed is set on both paths, so a second Dispose call does nothing.
			disposed = true;
		}

		/// <summary>
		/// Called when any corpus opened requests an index update, so that the indexer thread will become
		/// responsive when any corpus changed.
		/// </summary>
		/// <param name="srcLangMain"></param>
		/// <param name="trgLangMain"></param>
		/// <param name="hasExpressItems"> </param>
		protected void Handle_IndexUpdateNeeded(String srcLangMain, String trgLangMain, bool hasExpressItems)
		{
			workloadAvailable = true;
		}

		private void idleCorpusUnloadTimer_Tick(object sender, EventArgs e)
		{
			localCorpusLoadManager.RemoveIdleEntries(3600);
		}

		#region index processing thread

		public void SuspendIndexing()
		{
			indexingInfoBlock.SuspendIndexingFlag = true;
		}

		public void ResumeIndexing()
		{
			indexingInfoBlock.SuspendIndexingFlag = false;
		}

		public virtual CorpusManagerIndexingInfo GetIndexingInfoBlock()
		{
			return indexingInfoBlock;
		}

		protected abstract void HandleError(Exception e, bool isCritical);

		private void indexerWorkerThread()
		{
			bool firstRun = true;
			while (true)
			{
				if (firstRun)
				{
					// The first pass waits about 5 seconds after start before scanning.
					Thread.Sleep(5000);	// need to sleep for this purpose for approx. 5 seconds.
				}
				List<CorpusInfo> filteredList = new List<CorpusInfo>();
				// Each pass rescans the registry, because indexing can change which corpora have
				// work. It repeats until no corpus has work, or until indexing is suspended or
				// cancelled.
				do
				{
					if (indexingInfoBlock.SuspendIndexingFlag || cancelIndexerThread)
						break;

					// select only local corpora
					filteredList.Clear();
					foreach (CorpusInfo ci in GetLocalList(null))
					{
						if (hasWork(ci))
							filteredList.Add(ci);
					}

					// process changed for the first corpus (till interrupt requested)
					foreach (CorpusInfo ci in filteredList)
					{
						try
						{
							Corpus c = GetCorpusObject(ci);
							// process only one content and one update
							IndexInfo[] iiArr = c.GetAllIndexInfos();
							for (int i = 0; i < iiArr.Length; i++)
							{
								IndexInfo ii = iiArr[i];
								if (ii.IndexStatus == IndexInfo.IndexStatuses.Corrupt)
									continue;

								// Each out-of-date index gets a single DoSomeWork session per
								// pass, followed by a 100 ms pause. An error in one session is
								// logged and the loop moves on to the next index.
								if (ii.OutOfDateEntriesEstimate > 0)
								{
									// These are recorded before the work starts, so the info block
									// names the index currently being processed.
									indexingInfoBlock.LastCorpusWorkedOn = ci.Guid;
									indexingInfoBlock.LastCorpusIndexNoWorkedOn = i;
									using (Corpus.IndexingSession session = c.GetIndexingSession(ii.SrcLangMain, ii.TrgLangMain, false))
									{
										try
										{
											session.DoSomeWork();
										}
										catch (Exception e)
										{
											Log.WriteError("Corpus indexing error", e);
										}
									}
									Thread.Sleep(100);
								}
							}
						}
						catch (CorpusExclusionException)
						{
							// just ignore it, since lastTimeUpdateNeeded will stay true, we will update next time.
						}
						catch (Bridarix.Utils.Threading.DisposalConcurrencyException)
						{
							//ignore it, it's a managed resource will be disp[osed when it should be]
						}
					}
				}
				while (filteredList.Count > 0);

				
				// hasWork changes the shared CorpusInfo objects (suspend flag, EnableIndexing)
				// without saving them. The first finished pass writes those changes to the
				// registry file once.
				if (firstRun)
				{
					CorpusManagerBase.CorpusRegisty.SaveList();
					firstRun = false;
				}

				// Clearing the flag here is the signal Dispose waits for. The thread clears it
				// only after a full pass, so a change signalled during that pass is only picked up
				// by the timed wait below.
				workloadAvailable = false;
				if (cancelIndexerThread)
					return;
				// wait until we get more work
				int timeout = 100; // the updates queue might be set to false by mistake or there might be a 10 sec lag between an op. on the queue and indexing working
				while (!workloadAvailable)
				{
					Thread.Sleep(100);
					timeout--;
					if (timeout == 0)
						break;
				}
			}
		}

		/// <summary>
		/// Checks if a particular corpus should be indexed.
		/// </summary>
		/// <param name="cinfo">The corpus to check for.</param>
		private bool hasWork(CorpusInfo cinfo)
		{
			if (!cinfo.EnableIndexing)	// disregard options to not index any of the corpora ever.
				return false;
			if (!cinfo.IsValid)			// check the flag, when we load the corpus we will se if corpus was really corrupt and set the flag accordingly
				return false;
			if (cinfo.IndexOnlyIfProjectOrPublished)
			{
				if (!isInProjectOrPublished(cinfo))
					return false;
			}

			try
			{
				Corpus c = GetCorpusObject(cinfo);				
				// Express-queue work is done right here, inside the check, with express sessions.
				// It runs whether or not this method later returns true, so priority items are
				// handled on every scan.
				foreach (IndexInfo ii in c.GetAllIndexInfos())
				{
					// do priority indexing if the Project toggle is set and there are items in the express queue
					if (ii.IndexStatus != IndexInfo.IndexStatuses.Corrupt
						&& ii.ExpressQueueSize > 0 && cinfo.EnablePriorityIndexing)
					{
						using (Corpus.IndexingSession session = c.GetIndexingSession(ii.SrcLangMain, ii.TrgLangMain, true))
						{
							session.DoSomeWork();
						}
					}
				}

				// Once the scheduled time has passed, this advances the next time and lifts the
				// suspension under the corpus write lock. The checks below then see the corpus as
				// due.
				if (cinfo.ScheduledIndexUpdate && cinfo.SuspendIndexingUntilNextScheduleEvent && cinfo.IndexingNextScheduleTime < DateTime.UtcNow)
				{
					using(WriteLockScope ws = new WriteLockScope(CorpusRegisty.AssertExistsGetLock(cinfo.Guid), LockTimeout))
					{
						cinfo.SetNextScheduledIndexingTime();
						cinfo.SuspendIndexingUntilNextScheduleEvent = false;
					}
				}
			
				foreach(IndexInfo ii in c.GetAllIndexInfos())
				{
					if(ii.IndexStatus != IndexInfo.IndexStatuses.Corrupt && ii.OutOfDateEntriesEstimate > 0)
					{
						if(cinfo.ScheduledIndexUpdate)
						{
							if(cinfo.SuspendIndexingUntilNextScheduleEvent)
								continue;
							else				
								return true;
						}
						else
							return true;
					}
				}

				// No out-of-date index was found, or the corpus is waiting for its schedule.
				// Suspending it here means a scheduled corpus is not looked at again until its
				// next schedule time has passed. With frequency Never, indexing is switched off
				// for good.
				if(!cinfo.SuspendIndexingUntilNextScheduleEvent)
				{
					if(cinfo.IndexUpdateFrequency == UpdateFrequency.Never)
					{
						cinfo.EnableIndexing = false;
					}
					cinfo.SuspendIndexingUntilNextScheduleEvent = true;
				}
			}
			catch(Exception e)
			{
				if(e is CorpusExclusionException)
				{
					return false;
				}
				if (e is Bridarix.Utils.Threading.DisposalConcurrencyException)
				{
					//ignore it, it's a managed resource will be disp[osed when it should be]
					return false;	
				}

				// The corpus is marked invalid and saved through ModifyLocal, which does not open
				// invalid corpora. Later scans stop at the IsValid check above.
				if (e is ResourceCorruptException)
				{
					cinfo.IsValid = false;
					ModifyLocal(cinfo);
					return false;
				}
				
				Log.WriteError("Error while checking if corpus has entries pending index update (hasWork)", e);
				return false;
			}
			return false;
		}
		#endregion

		protected abstract bool isInProjectOrPublished(CorpusInfo info);

		#region Local engine functions
		/// <summary>
		/// This function returns a list of Corpus Concordance that has been
		/// loaded into memory, so it doesn't have to go and scan the filesystem.
		/// It uses the corpus registry to find the corpora.
		/// </summary>
		/// <returns>A List of CorpusConcordances (intentionally displaying
		/// it should load all of their metadata).</returns>
		protected List<CorpusInfo> GetLocalList(CorpusInfo filter)
		{
			List<CorpusInfo> lst = new List<CorpusInfo>();

			foreach (CorpusInfo ci in CorpusRegisty.CorpusListThreadSafeClone)
			{
				if (ci.IsLocal())
				{
					// A null filter returns every local corpus.
					if (filter == null || ci.MatchesFilterObject(filter))
						lst.Add(ci);
				}
			}
			return lst;
		}

		/// <summary>
		/// This function returns a list of Corpus Concordance that has been
		/// loaded into memory, so it doesn't have to go and scan the filesystem.
		/// It uses the corpus registry to find the corpora.
		/// </summary>
		/// <returns>A List of CorpusConcordances (intentionally displaying
		/// it should load all of their metadata).</returns>
		protected List<CorpusInfo> GetPinnedCorpusInfos(CorpusInfo filter)
		{
			List<CorpusInfo> lst = new List<CorpusInfo>();

			foreach (CorpusInfo ci in CorpusRegisty.CorpusListThreadSafeClone)
			{
				if (!ci.IsLocal())
				{
					if (filter == null || ci.MatchesFilterObject(filter))
						lst.Add(ci);
				}
			}
			return lst;
		}

		/// <summary>
		/// Creates a local corpus, correcting it's local property to true,
		/// removing any host names in the ServerURL and opens the file to
		/// write it's info to the filesytem. 
		/// 
		/// Registers it with the corpus registry.
		/// </summary>
		/// <param name="ci">The corpus info.</param>
		/// <returns>The corpcon.</returns>
		protected CorpusInfo CreateLocal(CorpusInfo ci)
		{
			// The server URL is cleared before Create, so the stored info carries none.
			ci.ServerURL = null;	// this is a local object

			Corpus corpus = Corpus.Create(new CorpusCreateInfo(ci)); // the folder is ci.FullPath
			ci.Guid = corpus.Guid; ci.DataVersion = corpus.Properties.DataVersion; // the current Create gives the corpus its own guid

			// The corpus object is only needed to write the new files and is disposed at once.
			// Registration comes after Create, so a failed Create leaves the registry unchanged.
			corpus.TryDispose();

			CorpusRegisty.AddOrModifyCorpus(ci);
			return ci;
		}

		/// <summary>
		/// Removes locally stored corpus.
		/// 
		/// Unregisters it, removes the file, so deleting it effectively.
		/// </summary>
		/// <param name="ci"></param>
		protected void DeleteLocal(CorpusInfo ci)
		{
			// sanity checks
			if (!ci.IsLocal())
				throw new ArgumentException("Corpus is not local.");

			// The corpus lock is taken first, then the registry's collection lock inside Remove.
			// Other callers keep the same order. The file is deleted only if the entry was
			// unregistered and the container closed the corpus. If closing fails, the entry is
			// gone but the file stays on disk.
			using (WriteLockScope rs = new WriteLockScope(CorpusRegisty.AssertExistsGetLock(ci.Guid), LockTimeout))
			{
				// fine, so let's remove!
				if (CorpusRegisty.Remove(ci))
				{
					if (localCorpusLoadManager.CloseCorpus(ci))
					{
						// now the corpus is closed so finally it will be deleted from disk
						Corpus.Delete(ci.Guid, ci.Name, ci.FullPath);
					}
				}
			}
		}

		/// <summary>
		/// Update the mutable properties. Opens the corpus.
		/// </summary>
		/// <param name="ci">The corpus info.</param>
		protected CorpusInfo GetLocalUpdatedInfo(CorpusInfo ci)
		{
			// sanity checks
			if (!ci.IsLocal())
				throw new ArgumentException("Corpus is not local.");

			// Even when the corpus turns out corrupt, the info is written back with IsValid false,
			// so the flag is saved.
			using (ReadLockScope rs = new ReadLockScope(CorpusRegisty.AssertExistsGetLock(ci.Guid), LockTimeout))
			{
				try
				{
					Corpus c = GetCorpusObject(ci);

					ci.UpdateMutableProperties(c.Properties);

					// update the indexing subset
					CorpusInfo cci = CorpusRegisty.GetCorpusInfo(ci.Guid);

					ci.UpdateIndexRelatedProperties(cci);
				}
				catch (ResourceCorruptException)
				{
					ci.IsValid = false;
				}

				// update the registry			
				CorpusRegisty.AddOrModifyCorpus(ci);
				return ci;
			}
		}

		/// <summary>
		/// This function modifies a corpus. if it is in memory, it
		/// updates it, and always updates the persistent file version as well.
		/// It needs the lock upgradable as we have to replace the persistent file atomically!
		/// </summary>
		/// <param name="ci">The CorpusInfo.</param>
		/// <returns>Whether it has succeeded or not</returns>
		protected bool ModifyLocal(CorpusInfo ci)
		{
			// if it is locked, we shouldn't replace the persistent file onto it
			// if it is not, but it has been opened, we will replace it too
			// and we will modify the properties object in memory too
			CorpusInfo persData;
			using (WriteLockScope ls = new WriteLockScope(CorpusRegisty.AssertExistsGetLockAndInfo(ci.Guid, out persData), LockTimeout))
			{
				// The changes are copied onto the registry's own instance rather than the
				// caller's, so the saved object is the one updated. The caller's IsValid value
				// always wins.
				persData.UpdateMutableProperties(ci);
				persData.UpdateIndexRelatedProperties(ci);
				persData.IsValid = ci.IsValid;

				//only open and update the properties if valid!
				if(persData.IsValid)
				{
					// update the object if it is in memory and just change the properties object
					// the changes can't have effect on the index update
					Corpus c = GetCorpusObject(persData);
					// Only the properties object is replaced; index data is not touched.
					c.UpdateProperties(persData);
				}

				// update the registry			
				CorpusRegisty.AddOrModifyCorpus(persData);
			}
			// This always returns true. A missing registration shows up as a CorpusNotRegistered
			// exception instead.
			return true;
		}

		/// <summary>
		/// Opens the corpus without locking it. Must be called in case of exclusion
		/// but without locks! Make sure that those only keep doing benign things while we are waiting.
		/// </summary>
		/// <param name="ci">The corpus to get the corpus object for.</param>
		/// <returns>A corpus object.</returns>
		protected Corpus GetCorpusObject(CorpusInfo ci)
		{
			if (!ci.IsLocal())
				throw new ArgumentException("Corpus is not local.");
			if(!ci.IsValid)
				throw new ResourceCorruptException(ci.Guid, null, ExceptionMessageSources.Text, 
					ResourceUI.GetMessageIdRT(ResourceUI.Msgs.ResourceCorruptCannotOpen, "AllResources"), 
					new string[] {ResourceUI.GetResourceItemName("RD"), ci.Name});

			// let's look in the opened corpora! and return that one
			Corpus c = localCorpusLoadManager.GetCorpus(ci);
			if (c.AnyIndexLoaded())
			{
				// Removing the handler before adding it keeps at most one subscription, even
				// though this method runs on every access.
				c.IndexUpdateNeeded -= new Corpus.IndexUpdateNeededHandler(Handle_IndexUpdateNeeded);
				c.IndexUpdateNeeded += new Corpus.IndexUpdateNeededHandler(Handle_IndexUpdateNeeded);
			}
			return c;
		}

        /// <summary>
        /// Get a proxy to a local corpus file.
        /// </summary>
        /// <param name="ci">Corpus to get proxy for.</param>
        /// <param name="userNameProvider">The user name provider to use with the new proxy object.</param>
        /// <returns>Proxy object to use for data access.</returns>
		protected CorpusProxy GetLocalCorpus(CorpusInfo ci, IUserNameProvider userNameProvider)
		{
			if (!ci.IsLocal())
				throw new ArgumentException("Corpus is not local.");

			return new LocalCorpusProxy(ci, GetCorpusObject(ci), userNameProvider); // was the older CorpusProxy.CreateLocal (CorpusProxy is an interface now)
		}

        /// <summary>
        /// Request the exclusion of the corpus, so that no other manager can modify it. (e.g. update the index).
        /// (Managed resource is used so that the dispose can be refused)
        /// </summary>
        /// <param name="corpusInfo"></param>
		public virtual void GetCorpusExclusive(CorpusInfo corpusInfo)
		{
			localCorpusLoadManager.GetCorpusExclusive(corpusInfo);
		}

        /// <summary>
        /// Release exclusion of the corpus, so others can modify it.
        /// </summary>
        /// <param name="corpusInfo"></param>
        public virtual void ReleaseCorpusExclusive(CorpusInfo corpusInfo)
		{
			localCorpusLoadManager.ReleaseCorpusExclusive(corpusInfo);
		}
		#endregion
	}
}
