using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using Bridarix.Utils.Threading;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.CoreStructures;
using RentaZo.Muse.Common;
using RentaZo.Utils.Zip;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.Muse.Engine;
using RentaZo.Muse.Lifecycle;

namespace RentaZo.Muse
{
#if OLDER_MUSEHIT // (a) older copy of 207's RentaZo.Muse.Common.MuseHit (built: LocalMuse.Lookup returns the engine's hits, which are 207's); as a public RentaZo.Muse.MuseHit it would hide 207's from Muse and MuseEngine
	/// <summary>
	/// A single lookup suggestion: the source text that produced it, the suggested hint, and its
	/// score and support counts.
	/// </summary>
	public class MuseHit : ICompactSerializable
	{
		public readonly string GeneratingText;
		/// <summary>
		/// Position fields are left mutable and are not serialized, so a deserialized hit always
		/// has them at zero.
		/// </summary>
		public int IndexInSourceSegment;
		public int LengthInSourceSegment;
		public readonly string TranslationHint;
		public readonly int Score;
		public readonly int Support;
		public MuseHit(string generatingText, string translationHint, int score, int support)
		{
			GeneratingText = generatingText;
			TranslationHint = translationHint;
			Score = score;
			Support = support;
		}
		/// <summary>
		/// The field order here must match the reading constructor exactly; any new field goes
		/// after Support on both sides.
		/// </summary>
		public void CompactSave(ByteBuffer buf)
		{
			// Create the flag helper to compress some of our members' state into one flags field.
			var helper = new CompactSerializationHelper(buf, false);

			// Next, we save the flags...
			helper.SaveFlags();

			// And now the actual values...
			buf.WriteString(GeneratingText);
			buf.WriteString(TranslationHint);
			buf.WriteInt(Score);
			buf.WriteInt(Support);
		}
		/// <summary>
		/// Reads fields in the order CompactSave writes them. The skip check lets data written by a
		/// later format with extra trailing fields still load.
		/// </summary>
		public MuseHit(ByteBuffer buf)
		{
			// Create a helper to read our flags.
			var helper = new CompactSerializationHelper(buf);

			// Now read our members as we wrote them.
			GeneratingText = buf.ReadString();
			TranslationHint = buf.ReadString();
			Score = buf.ReadInt();
			Support = buf.ReadInt();

			// If the above mentioned helper tells us that we are to skip to the future
			// version of the struct, do so now, or keep reading...
			if (helper.GetSkipBytes())
				helper.SkipToEndOfSkipRegion();
		}
	}
#endif
	/// <summary>
	/// An opened Muse that holds the folder's lock file open exclusively for its whole lifetime, so
	/// a second instance on the same folder fails in the constructor.
	/// </summary>
	public class LocalMuse : ITryDisposable, ILifecycleManaged
	{
		readonly ThreadGuard threadGuard = new ThreadGuard();
		readonly ReaderWriterLockSlim concurrentOperationsLock = new ReaderWriterLockSlim();

		#region private class ExclusionScope

		private class ExclusionScope : IDisposable
		{
			private readonly LocalMuse muse;
			private readonly bool shared;

			/// <summary>
			/// Throws the exclusion exception if the lock is not acquired within the timeout
			/// (milliseconds), so callers never block indefinitely. Shared scopes allow concurrent
			/// lookups and exports, while a non-shared scope excludes them.
			/// </summary>
			public ExclusionScope(LocalMuse muse, bool shared, int timeout = 1000)
			{
				if (muse == null) throw new ArgumentNullException("muse");
				if (shared && !muse.concurrentOperationsLock.TryEnterReadLock(timeout))
					MuseManager.ThrowExclusionException();
                if (!shared && !muse.concurrentOperationsLock.TryEnterWriteLock(timeout))
                    MuseManager.ThrowExclusionException();

				this.muse = muse;
				this.shared = shared;
			}

			public void Dispose()
			{
				// The field is still null if the constructor threw before assigning it; in that
				// case no lock was taken and there is nothing to release.
				if (muse == null) return;

				if (shared)
					muse.concurrentOperationsLock.ExitReadLock();
				else
					muse.concurrentOperationsLock.ExitWriteLock();
			} 
		}
		#endregion

		#region public class TrainingSession
		/// <summary>
		/// A temporary object, which acts as a limited proxy to the Muse and exists until the training ends or is cancelled/timedOut.
		/// </summary>
		public class TrainingSession : ITryDisposable, ILifecycleManaged, IDisposable
		{
			readonly LocalMuse muse;
			readonly ThreadGuard.ActivityScope parentActivityScope;
			readonly ThreadGuard threadGuard;
			readonly Guid lifecycleKey = Guid.NewGuid();

			internal TrainingSession(LocalMuse muse)
			{
				this.muse = muse;
				// Holds an activity scope on the parent Muse for the session's lifetime, so the
				// Muse cannot be disposed directly while a session exists; this scope is released
				// in TryDisposeDirect.
				parentActivityScope = this.muse.threadGuard.GetActivityScope();
				threadGuard = new ThreadGuard();

				GlobalHrLifecycleManagerService.RegisterResourceSafe(lifecycleKey, this,
				                                         ResourceOwnershipLevel.One,
				                                         ResourceDisposalConditions.ConditionForSessions,
				                                         HeavyResourceTypes.Muse);
			}

			public void Touch()
			{
				threadGuard.Touch();
			}

			public DateTime LastAccessed
			{
				get { return threadGuard.LastAccessed; }
			}

			/// <summary>
			/// Returns the lock flag reported by the lifecycle service rather than a plain success
			/// flag.
			/// </summary>
			public bool TryDispose()
			{
				bool isResourceLocked;
				GlobalHrLifecycleManagerService.TryDisposeUnregisterResourceSafe(lifecycleKey, HeavyResourceTypes.Muse, out isResourceLocked);
				return isResourceLocked;
			}
            public void Dispose()
            {
                if (!TryDispose()) MuseManager.ThrowExclusionException();
            }


			public bool TryDisposeDirect()
			{
				// Refuses while a Train call holds this session's activity scope, and the caller
				// is expected to retry later.
				if (!threadGuard.TryEnterDispose())
				{
					Log.WriteWarning("Trying to dispose Muse.TrainSession that is currently active.");
					return false;
				}

				try
				{
					doDispose();
				}
				catch (Exception ex)
				{
					Log.WriteError("Dispose Muse.TrainSession failed with exception.", ex);
				}

				threadGuard.DisposeFinished();
				// This is released only after the session's own dispose has finished, so the
				// parent stays alive throughout.
				parentActivityScope.Dispose();
                
				return true;
			}

			private void doDispose()
			{
                //no TrainingSession specific cleanup yet
			}

            /// <summary>
            /// Trains the Muse of this session and saves its database.
            /// </summary>
            /// <param name="opt">Configuration</param>
            /// <param name="dataFilePath">Path of the training data file.</param>
            /// <param name="progress">Callback object that can be used to report progress and cancel operation</param>
            public void Train(TrainingOptions opt, string dataFilePath, IBasicProgressContext progress)
            {
				using (var activityScope = threadGuard.GetActivityScope())
				{
					// Training runs outside the write lock, and only the database save below
					// excludes concurrent lookups and exports.
					muse.engine.Train(dataFilePath, opt, progress);

					using (new ExclusionScope(muse, false, 1000))
					{
						var museFilePath = GetMuseDataFilePath(muse.directory);
						muse.engine.SaveDatabase(museFilePath);
						// Size is in whole kilobytes, truncated; for example a 2,500-byte file
						// records 2.
						muse.engine.Statistics.processingCounters.finalDBsizeKB = new System.IO.FileInfo(museFilePath).Length/1024;
					}
				}
            }

            /// <summary>
            /// The ratio is a float division, so a zero source-expression count yields NaN or
            /// Infinity rather than an exception.
            /// </summary>
            public string GetStatisticsString()
            {
                TrainingDetails trainingDetails = muse.engine.Statistics;
                return string.Format(RentaZoResourceManager.Instance.GetString("Muse.Train.Report"),
                    trainingDetails.processingCounters.finalDBsizeKB,
                    trainingDetails.correlatorDetails.resultCountofSrcExp,
                    ((float)trainingDetails.correlatorDetails.acceptedHitCandidates) / ((float)trainingDetails.correlatorDetails.resultCountofSrcExp));
            }
		}
		#endregion

		private readonly IDisposable instanceLock;

		private readonly Guid museGuid;
		private readonly string directory;

	    private readonly MuseEngine engine;

		private static readonly object _syncLock = new object();

		#region class methods (static)

		internal static MuseInfo GetInfo(string directory, bool throwIfNotFound = true)
		{
			if (string.IsNullOrEmpty(directory))
				throw new ArgumentNullException("directory");

			var filePath = GetMuseInfoFilePath(directory);
			// The info file is read and written under this one static lock, so a read never
			// overlaps a write made within this process.
			lock (_syncLock)
			{
				Func<ByteBuffer, MuseInfo> deserializer = null;
				bool compactLoadInProgress = false;
				
				try
				{
					if (File.Exists(filePath))
					{
						deserializer = b =>
						    {
						        compactLoadInProgress = true;
								var info = new MuseInfo(b, directory);
								compactLoadInProgress = false;
								return info;
						    };

						return SerializationHelper.DeserializeCompact<MuseInfo>(filePath, deserializer);
					}
				}
				catch (Exception ex)
				{
					// An IO failure or any exception thrown while MuseInfo is being parsed is
					// reported as a corrupt resource. Errors from other stages are rethrown
					// unchanged.
					if (ex is IOException || compactLoadInProgress) MuseManager.ThrowResourceCorruptException(Guid.Empty);
					throw;
				}
			}

			// A missing info file is reported only here, because the lookup above returns only
			// when the file exists.
			if (throwIfNotFound)
				throw new MuseException(string.Format("No rentaZo Muse is found in directory '{0}'.", directory));

			return null;
		}

		internal static void Create(MuseCreateInfo createInfo)
		{
			if (createInfo == null)
				throw new ArgumentNullException("createInfo");
			if (string.IsNullOrEmpty(createInfo.Directory))
				throw new ArgumentException("Muse directory not specified.");
		    
			lock (_syncLock)
			{
				// An existing folder is rejected even when it contains no Muse, so creation never
				// writes into a folder it does not own.
				if (Directory.Exists(createInfo.Directory)) MuseManager.ThrowAlreadyExists();

				Directory.CreateDirectory(createInfo.Directory);
				var info = new MuseInfo(Guid.NewGuid(), 1,
										createInfo.Directory, createInfo.Name, createInfo.Description,
										createInfo.AuthorInfo,
										createInfo.ClientID, createInfo.ProjectID, createInfo.DefaultDomain,
										createInfo.DefaultSubject, createInfo.LangCodePair, null);

				var filePath = GetMuseInfoFilePath(createInfo.Directory);
				try
				{
					SerializationHelper.SerializeCompact(filePath, info);
					CreateEmptyData(createInfo.Directory);
				}
				catch
				{
					// If writing the info or data file fails, the whole new folder is removed, so
					// no half-created Muse is left behind.
					IOHelper.DeleteDirectoryRetry(createInfo.Directory, true);
					throw;
				}
			}
		}
		internal static void Delete(Guid museGuid, string directory)
		{
			if (string.IsNullOrEmpty(directory))
				throw new ArgumentNullException("directory");
			
			// Already deleted...
			if (!Directory.Exists(directory))
				return;

			// We take the lock here, because we'd prefer to keep the file open until the deletion is complete.
			var lockObj = GetLock(directory);
			try
			{
				lock (_syncLock)
				{
					// The handle must be closed before the folder can be deleted, because the lock
					// file lies inside it.
					lockObj.Dispose(); //sic - a "deletion attempt counts" as exclusive use
					lockObj = null;

					IOHelper.DeleteDirectoryRetry(directory, true);
				}
			}
			finally
			{
				// Runs only if an exception occurred before the handle was released inside the
				// lock.
				if (lockObj != null)
					lockObj.Dispose();
			}
		}

		internal static MuseInfo UpdateInfo(string directory, MuseUpdateInfo updateInfo)
		{
			if (string.IsNullOrEmpty(directory))
				throw new ArgumentNullException("directory");
			if (updateInfo == null)
				throw new ArgumentNullException("updateInfo");

			var info = GetInfo(directory);
			// Guid, version, author, language pair and directory are always carried over; the
			// server URL is always reset to null. Training sources are kept when the update passes
			// null.
			var newInfo = new MuseInfo(info.Guid, info.Version, //ID, Version no
			                           directory,  //so directory is not changeable here
			                           updateInfo.Name, updateInfo.Description,
			                           info.AuthorInfo, //authorInfo is not changeable by end users. AB#11735
			                           updateInfo.ClientID, updateInfo.ProjectID, updateInfo.DefaultDomain, updateInfo.DefaultSubject,
			                           info.LangCodePair, //lang directions are not changeable
			                           null, //ServerURL
			                           updateInfo.SensitivityValue, updateInfo.PrecisionValue,
			                           updateInfo.TrainingSources ?? info.TrainingSources);

			var filePath = GetMuseInfoFilePath(directory);
			lock (_syncLock)
			{
				SerializationHelper.SerializeCompact(filePath, newInfo);
			}

			return newInfo;
		}

		#region class helper methods (static)

		private static string GetMuseInfoFilePath(string directory)
		{
			return Path.Combine(directory, "RentaZoMuse.mmi");
		}

		private static string GetMuseDataFilePath(string directory)
		{
			return Path.Combine(directory, "wordstore.mmd");
		}


		private static IDisposable GetLock(string directory)
		{
			if (!Directory.Exists(directory))
				throw new ApplicationException("Muse openned but does not exist.");

			var lockFilePath = Path.Combine(directory, "muse.lock");
			try
			{
				return File.Open(lockFilePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None);
			}
			catch (IOException)
			{
				MuseManager.ThrowExclusionException();
				throw;
			}
		}
		#endregion

		#endregion

		internal static MuseInfo Rename(string directory, string newName)
		{
			if (string.IsNullOrEmpty(directory))
				throw new ArgumentNullException("directory");
			if (newName == null)
				throw new ArgumentNullException("newName");

			var museInfo = GetInfo(directory); //this throws a MuseException if the directory does not contain a muse.

			// The new folder is a sibling of the old one whose name is exactly the new Muse name,
			// which ChangeName requires.
			var newDir = Path.Combine(Path.GetDirectoryName(directory), newName);

			if (Directory.Exists(newDir)) 
				MuseManager.ThrowAlreadyExists();

			var lockObj = GetLock(directory);
			try
			{
				lock (_syncLock)
				{
					lockObj.Dispose(); //sic - a "deletion attempt counts" as exclusive use
					lockObj = null;

					Directory.Move(directory, newDir);
					// Rewrites the info file in the moved folder so the stored name matches the
					// folder name.
					return ChangeName(newName, newDir);
				}
			}
			finally
			{
				if (lockObj != null)
					lockObj.Dispose();
			}
		}
		internal static MuseInfo ChangeName(string name, string directory)
		{
			if (string.IsNullOrEmpty(directory))
				throw new ArgumentNullException("directory");
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");

			// The name must equal the folder's last path segment exactly, using an ordinal,
			// case-sensitive comparison.
			if (Path.GetFileName(directory) != name)
				throw new ArgumentException("THe name of the Muse must match its current directory.");

			var info = GetInfo(directory);
			var info2 = new MuseInfo(info.Guid, info.Version, directory, 
									name, info.Description,
									info.AuthorInfo,
									info.ClientID, info.ProjectID, info.DefaultDomain, info.DefaultSubject,
									info.LangCodePair, info.ServerUrl,
									info.SensitivityValue, info.PrecisionValue, info.TrainingSources);


			var filePath = GetMuseInfoFilePath(directory);
			lock (_syncLock)
			{
				SerializationHelper.SerializeCompact(filePath, info2);
			}
			return info2;
		}

		/// <summary>
		/// Creates empty Muse training data
		/// </summary>
		/// <param name="directory">The directory to be used.</param>
		public static void CreateEmptyData(string directory)
		{
			var eng = new MuseEngine();
			eng.SaveDatabase(GetMuseDataFilePath(directory));
		}

        #region instance methods

		public LocalMuse(string directory)
		{
			var info = GetInfo(directory);
			// The info is read before the lock is taken, so a folder without a Muse throws without
			// ever creating a lock file.
			instanceLock = GetLock(directory);
			try
			{
				this.directory = directory;
				this.museGuid = info.Guid;

                engine = new MuseEngine(GetMuseDataFilePath(directory));
			}
			catch
			{
				// If the engine fails to load, the lock file is released so the folder is not left
				// locked by an object that was never returned.
				instanceLock.Dispose(); //don't lock the thing
				throw;
			}
		}

		#region ITryDisposable implementation

		public bool TryDispose()
		{
			bool isResourceLocked;
			GlobalHrLifecycleManagerService.TryDisposeUnregisterResourceSafe(museGuid, HeavyResourceTypes.Muse,
			                                                            out isResourceLocked);
			return isResourceLocked;
		}

		public bool TryDisposeDirect()
		{
			if (!threadGuard.TryEnterDispose())
			{
				Log.WriteWarning("Trying to dispose Muse that is currently active.");
				return false;
			}

			try
			{
				doDispose();
			}
			catch (Exception ex)
			{
				Log.WriteError("Dispose Muse failed with exception.", ex);
			}

			threadGuard.DisposeFinished();

			return true;
		}

		private void doDispose()
		{
			engine.Dispose();

			// The engine is disposed first, and then the lock handle is closed so that the lock
			// file can be deleted below.
			instanceLock.Dispose();

			//This is after the instance lock is disposed (so it is possible to delete the file if there are no other instances).
			var lck = Path.Combine(directory, "muse.lock");
			if (File.Exists(lck))
				IOHelper.DeleteFileRetry(lck);

		}
		#endregion

		public void Touch()
		{
			threadGuard.Touch();
		}

		public DateTime LastAccessed
		{
			get { return threadGuard.LastAccessed; }
		}

		#region training

		/// <summary>
		/// Get an object, which can be used as training session
		/// </summary>
		/// <returns>An object. Training session consists of several service calls. Each call refreshes the LastAccessed timestamp of the managed
		/// MuseTrainingSession object. After a session is not refreshed, it becomes eligible for automatic disconnect (object destruction).
		/// </returns>
		public TrainingSession GetTrainingSession()
		{
			// The activity scope blocks direct disposal while the session is being built, and the
			// session's constructor then takes its own scope.
			using (threadGuard.GetActivityScope())
				return new TrainingSession(this);
		}
		#endregion


		/// <summary>
		/// Looks up the Muse hits for the specified segment.
		/// </summary>
		/// <param name="lookupSegment">The segment to look up.</param>
		/// <param name="targetLang">The target language.</param>
		/// <returns>The hits found.</returns>
		public MuseHit[] Lookup(Segment lookupSegment, string targetLang)
		{
			try
			{
				using (threadGuard.GetActivityScope())
				using (new ExclusionScope(this, true, 1000))
					return engine.Lookup(lookupSegment).ToArray();
			}
			catch (LockWaitTimeoutException)
			{
				MuseManager.ThrowExclusionException();
				throw; // Unreachable, but the compiler requires the method not to end here.
			}
		}
		/// <summary>
		///  Exports this Muse as a compressed file to the specified path.
		/// </summary>
		/// <param name="targetFilePath"></param>
		public void Export(string targetFilePath)
		{
			// Runs before any lock is taken, so the target folder may be created even when the
			// export later fails with an exclusion error.
			IOHelper.EnsureDirExistsForFile(targetFilePath);
			using (threadGuard.GetActivityScope())
			using (new ExclusionScope(this, true, 1000))
			{
				// We skip the lock file, as that is dependent on our current instance - the target system will have to create a new one, anyway.
				ZipIOHelper.CompressDirectory(directory, targetFilePath, null, filePath=>Path.GetFileName(filePath).ToLower()== "muse.lock", false);
			}
		}

        #endregion
	}
}
