using System;
using System.IO;
using System.Threading;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using Bridarix.Utils.Threading;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Common.ResFx.Heavy.Lifecycle;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Lookup;
using RentaZo.Muse.Common;
using RentaZo.Muse.Engine;
using RentaZo.Muse.Lifecycle;
using RentaZo.Utils.Zip;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Muse
{
	/// <summary>
	/// Class that represents a rentaZo Muse.
	/// </summary>
	public class Muse : ITryDisposable, ILifecycleManaged, ISupportResourceLifecycleLog
	{
		private readonly IDisposable instanceLock;

		private readonly Guid museGuid;
		private readonly string name;

		private readonly string directory;
		private readonly MuseEngine engine;

		private readonly ThreadGuard threadGuard = new ThreadGuard();

		private readonly ReaderWriterLockSlim concurrentOperationsLock = new ReaderWriterLockSlim();


		/// <summary>
		/// Initializes a new instance of the Muse class from a directory.
		/// </summary>
		/// <param name="directory">Directory where a Muse is found.</param>
		public Muse(string directory)
		{
			// Reads the info file before taking the lock, so a missing or corrupt Muse fails
			// without leaving a lock file handle open.
			var info = GetInfo(directory);
			this.instanceLock = GetLock(directory);
			// Once the lock is held, any failure below must release it or the folder stays locked
			// for other opens.
			try
			{
				this.directory = directory;

				this.museGuid = info.Guid;
				this.name = info.Name;

				this.engine = new MuseEngine(GetMuseDataFilePath(directory));
			}
			catch
			{
				this.instanceLock.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Disposes this object and its resources asynchronously.
		/// </summary>
		public bool TryDispose()
		{
			bool disposed;
			GlobalHrLifecycleManagerService.TryDisposeUnregisterResourceSafe(
				this.museGuid, HeavyResourceTypes.Muse, out disposed);
			return disposed;
		}

		/// <summary>
		/// Disposes this object and its resources synchronously.
		/// </summary>
		public bool TryDisposeDirect()
		{
			// Refuses while an activity scope is open, so an engine in use by a lookup, export or
			// training session is never disposed under it.
			if (!this.threadGuard.TryEnterDispose())
			{
				Log.WriteWarning("Trying to dispose Muse that is currently active.");
				return false;
			}

			try
			{
				this.doDispose();
			}
			catch (Exception ex)
			{
				Log.WriteError("Dispose Muse failed with exception.", ex);
			}

			// Reached even when doDispose threw, so the guard always leaves the disposing state
			// and the call reports true.
			this.threadGuard.DisposeFinished();
			return true;
		}

		private void doDispose()
		{
			// The engine goes first and the file lock next, so the lock file can be deleted
			// afterwards.
			this.engine.Dispose();
			this.instanceLock.Dispose();

			// try to clean up muse.lock file
			var museLockPath = Path.Combine(this.directory, "muse.lock");
			// Best effort: the lock file is left behind if another process opened it meanwhile.
			if (File.Exists(museLockPath)) IOHelper.DeleteFileRetry(museLockPath);
		}

		/// <summary>
		/// Updates this instance's lifecycle timestamp.
		/// </summary>
		public void Touch()
		{
			this.threadGuard.Touch();
		}

		/// <summary>
		/// Gets the timestamp of the last activity on this resource.
		/// </summary>
		public DateTime LastAccessed
		{
			get { return this.threadGuard.LastAccessed; }
		}

		/// <summary>
		/// Creates a training session for this Muse.
		/// </summary>
		public TrainingSession GetTrainingSession()
		{
			using (this.threadGuard.GetActivityScope())
			{
				// The session holds its own activity scope on this Muse until it is disposed, so
				// this scope can end here.
				return new TrainingSession(this);
			}
		}

		/// <summary>
		/// Lookup of a segment in the Muse engine.
		/// </summary>
		/// <param name="lookupSegment">The segment to lookup.</param>
		/// <param name="targetLang">The target language for lookup results.</param>
		public MuseHit[] Lookup(Segment lookupSegment, string targetLang)
		{
			try
			{
				// The shared scope lets lookups and exports run together but waits for a training
				// save holding the write lock.
				using (this.threadGuard.GetActivityScope())
				using (new ExclusionScope(this, shared: true))
				{
					var trackedLookupExecutor = getTrackedLookupExecuter();
					var hits = trackedLookupExecutor.Lookup<MuseHit>(
						lookupSegment,
						s => this.engine.Lookup(s),
						true);

					return hits;
				}
			}
			catch (LockWaitTimeoutException)
			{
				MuseManager.ThrowExclusionException();
				throw;
			}
		}

		private static IChangeTrackedLookupExecuter getTrackedLookupExecuter()
		{
			return DependencyCollector.GetDependency<IChangeTrackedLookupExecuter>(
				"ChangeTrackedLookupExecuter");
		}

		/// <summary>
		/// Exports this Muse to a compressed file.
		/// </summary>
		/// <param name="targetFilePath">The filename and path the exported Muse is to be saved to.</param>
		public void Export(string targetFilePath)
		{
			IOHelper.EnsureDirExistsForFile(targetFilePath);
			using (this.threadGuard.GetActivityScope())
			using (new Muse.ExclusionScope(this, shared: true))
			{
				ZipIOHelper.CompressDirectory(this.directory, targetFilePath, null, 
					filePath => Path.GetFileName(filePath).ToLower() == "muse.lock",
					true, false, null);
			}
		}

		/// <summary>
		/// Creates a new empty data file for Muse at a given directory.
		/// </summary>
		/// <param name="directory">Directory of the Muse to create.</param>
		public static void CreateEmptyData(string directory)
		{
			var emptyEngine = new MuseEngine();
			emptyEngine.SaveDatabase(GetMuseDataFilePath(directory));
		}

		Guid ISupportResourceLifecycleLog.Guid => this.museGuid;
		string ISupportResourceLifecycleLog.Name => this.name;
		ResourceLifecycleLogResType ISupportResourceLifecycleLog.ResourceType => ResourceLifecycleLogResType.Muse;

		#region Static methods to support MuseManager

		/// <summary>
		/// One process-wide lock guards every read and write of info files and every directory
		/// create, move and delete.
		/// </summary>
		private static readonly Object syncRoot = new Object();

		// class for scoped restricted access to Muse directory
		private class ExclusionScope : IDisposable
		{
			private readonly Muse muse;
			private readonly bool shared;

			/// <summary>
			/// Timeout is in milliseconds; on timeout the exclusion exception is thrown and no lock
			/// is held.
			/// </summary>
			public ExclusionScope(Muse muse, bool shared, int timeout = 1000)
			{
				if (muse == null) throw new ArgumentNullException(nameof(muse));

				if (shared && !muse.concurrentOperationsLock.TryEnterReadLock(timeout))
					MuseManager.ThrowExclusionException();
				if (!shared && !muse.concurrentOperationsLock.TryEnterWriteLock(timeout))
					MuseManager.ThrowExclusionException();

				this.muse = muse;
				this.shared = shared;
			}

			public void Dispose()
			{
				// A constructor that threw leaves no instance to dispose, so this guard only
				// covers a default-initialized scope.
				if (this.muse == null) return;
				if (this.shared) this.muse.concurrentOperationsLock.ExitReadLock();
				else this.muse.concurrentOperationsLock.ExitWriteLock();
			}
		}

		internal static MuseInfo GetInfo(string directory, bool throwIfNotFound = true)
		{
			if (String.IsNullOrEmpty(directory))
				throw new ArgumentNullException(nameof(directory));

			string path = getMuseInfoFilePath(directory);
			lock (syncRoot)
			{
				// Tells a failure while building MuseInfo from the read buffer, treated as
				// corruption, apart from other errors, which are rethrown unless they are
				// IOExceptions.
				bool compactLoadInProgress = false;
				try
				{
					if (File.Exists(path))
						return SerializationHelper.DeserializeCompact<MuseInfo>(path,
							buff =>
							{
								compactLoadInProgress = true;
								MuseInfo result = new MuseInfo(buff, directory);
								compactLoadInProgress = false;
								return result;
							});
				}
				catch (Exception ex)
				{
					if (ex is IOException || compactLoadInProgress)
						MuseManager.ThrowResourceCorruptException(Guid.Empty);
					else
						throw;
				}
			}

			// Reached only when the info file does not exist; with throwIfNotFound false the
			// caller gets null.
			if (throwIfNotFound)
				throw new MuseException(String.Format("No rentaZo Muse is found in directory '{0}'.", directory));
			else
				return null;
		}
		internal static void Create(MuseCreateInfo createInfo)
		{
			if (createInfo == null)
				throw new ArgumentNullException(nameof(createInfo));
			if (String.IsNullOrEmpty(createInfo.Directory))
				throw new ArgumentException("Muse directory not specified.");

			lock (syncRoot)
			{
				// An existing folder, even an empty one, counts as an existing Muse.
				if (Directory.Exists(createInfo.Directory))
					MuseManager.ThrowAlreadyExists();

				Directory.CreateDirectory(createInfo.Directory);

				// New Muses start at version 1 with zero sensitivity and precision and no server
				// URL or training sources.
				var info = new MuseInfo(Guid.NewGuid(), 1, createInfo.Directory,
					createInfo.Name, createInfo.Description, createInfo.AuthorInfo,
					createInfo.ClientID, createInfo.ProjectID,
					createInfo.DefaultDomain, createInfo.DefaultSubject, createInfo.LangCodePair,
					null, 0, 0, null);

				var path = getMuseInfoFilePath(createInfo.Directory);

				try
				{
					SerializationHelper.SerializeCompact(path, info);
					CreateEmptyData(createInfo.Directory);
				}
				catch
				{
					// Removes the half-made folder so a retry does not fail on the existence check
					// above.
					IOHelper.DeleteDirectoryRetry(createInfo.Directory, true);
					throw;
				}
			}
		}
		internal static void Delete(Guid museGuid, string directory)
		{
			if (String.IsNullOrEmpty(directory))
				throw new ArgumentNullException(nameof(directory));

			if (!Directory.Exists(directory)) return;

			// Taking the file lock first makes the delete fail with an exclusion error while the
			// Muse is open; it is released inside syncRoot just before deleting.
			var fileLock = GetLock(directory);
			try
			{
				lock (Muse.syncRoot)
				{
					fileLock.Dispose();
					fileLock = null;
					IOHelper.DeleteDirectoryRetry(directory, true);
				}
			}
			finally
			{
				// Set only when the lock was not yet released, i.e. when entering syncRoot failed.
				if (fileLock != null)
					fileLock.Dispose();
			}
		}
		internal static MuseInfo UpdateInfo(string directory, MuseUpdateInfo updateInfo)
		{
			if (String.IsNullOrEmpty(directory))
				throw new ArgumentNullException(nameof(directory));
			if (updateInfo == null)
				throw new ArgumentNullException(nameof(updateInfo));

			MuseInfo curInfo = GetInfo(directory);

			// Guid, version, author, language pair and server URL are kept; a null TrainingSources
			// keeps the current list.
			var result = new MuseInfo(curInfo.Guid, curInfo.Version, directory,
				updateInfo.Name, updateInfo.Description,
				curInfo.AuthorInfo,
				updateInfo.ClientID, updateInfo.ProjectID,
				updateInfo.DefaultDomain, updateInfo.DefaultSubject,
				curInfo.LangCodePair, curInfo.ServerUrl,
				updateInfo.SensitivityValue, updateInfo.PrecisionValue,
				updateInfo.TrainingSources == null ? curInfo.TrainingSources : updateInfo.TrainingSources);

			lock (Muse.syncRoot)
			{
				var museInfoPath = getMuseInfoFilePath(directory);
				SerializationHelper.SerializeCompact(museInfoPath, result);
			}

			return result;
		}
		internal static MuseInfo Rename(string directory, string newName)
		{
			if (String.IsNullOrEmpty(directory))
				throw new ArgumentNullException(nameof(directory));
			if (newName == null)
				throw new ArgumentNullException(nameof(newName));

			// validate Muse first, as this call takes the most resources
			// and we would like to react earliest on eventual failures
			// the Muse is validated for the current name
			// the new name will be validated after acquiring the lock
			MuseInfo curInfo = GetInfo(directory);

			// The new folder sits beside the old one and its name becomes the Muse name.
			var newDir = Path.Combine(Path.GetDirectoryName(directory), newName);
			if (Directory.Exists(newDir)) MuseManager.ThrowAlreadyExists();

			IDisposable dirLock = GetLock(directory);
			try
			{
				lock (syncRoot)
				{
					// The open lock file handle is released so the folder can be moved.
					dirLock.Dispose();
					dirLock = null;
					Directory.Move(directory, newDir);

					// Rewrites the info file in the moved folder so its stored name and directory
					// match the new location.
					return ChangeName(newName, newDir);
				}
			}
			finally
			{
				if (dirLock != null)
					dirLock.Dispose();
			}
		}
		internal static MuseInfo ChangeName(string name, string directory)
		{
			if (String.IsNullOrEmpty(directory))
				throw new ArgumentNullException(nameof(directory));
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException(nameof(name));
			// A Muse name always equals its folder name; a mismatch is rejected.
			if (Path.GetFileName(directory) != name)
				throw new ArgumentException("THe name of the Muse must match its current directory.");

			MuseInfo curInfo = GetInfo(directory);

			var result = new MuseInfo(curInfo.Guid, curInfo.Version, directory,
				name, curInfo.Description,
				curInfo.AuthorInfo,
				curInfo.ClientID, curInfo.ProjectID,
				curInfo.DefaultDomain, curInfo.DefaultSubject,
				curInfo.LangCodePair, curInfo.ServerUrl,
				curInfo.SensitivityValue, curInfo.PrecisionValue,
				curInfo.TrainingSources);

			lock (Muse.syncRoot)
			{
				SerializationHelper.SerializeCompact(getMuseInfoFilePath(directory), result);
			}

			return result;
		}
		/// <summary>
		/// Rewrites the stored directory after the folder was moved outside this class; all other
		/// fields are kept.
		/// </summary>
		internal static MuseInfo ChangeDirectory(string directory)
		{
			if (String.IsNullOrEmpty(directory))
				throw new ArgumentNullException(nameof(directory));
			if (!Directory.Exists(directory))
				throw new DirectoryNotFoundException(directory);

			MuseInfo curInfo = GetInfo(directory);

			var result = new MuseInfo(curInfo.Guid, curInfo.Version, directory,
				curInfo.Name, curInfo.Description,
				curInfo.AuthorInfo,
				curInfo.ClientID, curInfo.ProjectID,
				curInfo.DefaultDomain, curInfo.DefaultSubject,
				curInfo.LangCodePair, curInfo.ServerUrl,
				curInfo.SensitivityValue, curInfo.PrecisionValue,
				curInfo.TrainingSources);

			lock (syncRoot)
			{
				SerializationHelper.SerializeCompact(getMuseInfoFilePath(directory), result);
			}

			return result;
		}
		private static string getMuseInfoFilePath(string directory)
		{
			return Path.Combine(directory, "RentaZoMuse.mmi");
		}
		/// <summary>
		/// The name of the data file in a Muse's folder (MuseBinaryImporterFromZip names its backup after it).
		/// </summary>
		public const string DataFileName = "wordstore.mmd";
		public static string GetMuseDataFilePath(string directory)
		{
			return Path.Combine(directory, DataFileName);
		}
		private static IDisposable GetLock(string directory)
		{
			// A missing folder throws before a lock file could be created at a new path.
			if (!Directory.Exists(directory)) throw new ApplicationException("Muse openned but does not exist.");

			var lockPath = Path.Combine(directory, "muse.lock");
			try
			{
				// FileShare.None makes this handle the cross-process lock; a second open fails
				// with an IOException.
				return File.Open(lockPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None);
			}
			catch (IOException)
			{
				MuseManager.ThrowExclusionException();
				throw;
			}
		}
		#endregion

		/// <summary>
		/// This class represent a training session which is used to get a Muse ready for translation.
		/// </summary>
		public class TrainingSession : ITryDisposable, ILifecycleManaged, IDisposable
		{
			private readonly Muse muse;
			private readonly ThreadGuard.ActivityScope parentActivityScope;
			private readonly ThreadGuard threadGuard;
			private readonly Guid lifecycleKey = Guid.NewGuid();

			internal TrainingSession(Muse muse)
			{
				this.muse = muse;
				// Keeps the Muse marked active for the whole session so the Muse cannot be
				// disposed under it.
				this.parentActivityScope = this.muse.threadGuard.GetActivityScope();
				this.threadGuard = new ThreadGuard();

				GlobalHrLifecycleManagerService.RegisterResourceSafe(
					this.lifecycleKey, this, ResourceOwnershipLevel.One,
					ResourceDisposalConditions.ConditionForSessions, HeavyResourceTypes.Muse);
			}


			/// <summary>
			/// Updates this instance's lifecycle timestamp.
			/// </summary>
			public void Touch()
			{
				this.threadGuard.Touch();
			}


			/// <summary>
			/// Gets the timestamp of the last activity on this resource.
			/// </summary>
			public DateTime LastAccessed
			{
				get { return this.threadGuard.LastAccessed; }
			}


			/// <summary>
			/// Disposes this session object and its resources asynchronously.
			/// </summary>
			public bool TryDispose()
			{
				bool disposed;
				GlobalHrLifecycleManagerService.TryDisposeUnregisterResourceSafe(
					this.lifecycleKey, HeavyResourceTypes.Muse, out disposed);

				return disposed;
			}

			/// <summary>
			/// Disposes this session object and its resources synchronously.
			/// </summary>
			public void Dispose()
			{
				// Throws when the lifecycle service reports the session was not disposed.
				if (!this.TryDispose())
					MuseManager.ThrowExclusionException();
			}

			public bool TryDisposeDirect()
			{
				if (!this.threadGuard.TryEnterDispose())
				{
					Log.WriteWarning("Trying to dispose Muse.TrainSession that is currently active.");
					return false;
				}

				try
				{
					this.doDispose();
				}
				catch (Exception ex)
				{
					Log.WriteError("Dispose Muse.TrainSession failed with exception.", ex);
				}

				this.threadGuard.DisposeFinished();
				// Ends the parent scope only after a dispose, so the Muse becomes disposable
				// again.
				this.parentActivityScope.Dispose();
				return true;
			}

			private void doDispose()
			{
			}
			
			/// <summary>
			/// Perform training for this Muse.
			/// </summary>
			/// <param name="opt">The training options.</param>
			/// <param name="dataFilePath">Path to the data file.</param>
			/// <param name="progress">The progress context of the job.</param>
			public void Train(TrainingOptions opt, string dataFilePath, IBasicProgressContext progress)
			{
				using (this.threadGuard.GetActivityScope())
				{
					// Training runs without the write lock; only the save below excludes lookups
					// and exports.
					this.muse.engine.Train(dataFilePath, opt, progress);
					using (new ExclusionScope(this.muse, shared: false))
					{
						var databaseFilePath = Muse.GetMuseDataFilePath(this.muse.directory);
						this.muse.engine.SaveDatabase(databaseFilePath);
						// File size in whole kilobytes, rounded down: 5000 bytes give 4.
						this.muse.engine.Statistics.processingCounters.finalDBsizeKB =
							new FileInfo(databaseFilePath).Length / 1024;
					}
				}
			}
			
			/// <summary>
			/// Provides the statistics of the last training as string.
			/// </summary>
			/// <returns>The statistics as string.</returns>
			public string GetStatisticsString()
			{
				var stats = this.muse.engine.Statistics;
				// The ratio is a float division; with no source expressions it gives NaN or
				// infinity rather than throwing.
				var str = string.Format(RentaZoResourceManager.Instance.GetString("Muse.Train.Report"),
					stats.processingCounters.finalDBsizeKB, stats.correlatorDetails.resultCountofSrcExp,
					(float)(stats.correlatorDetails.acceptedHitCandidates) / stats.correlatorDetails.resultCountofSrcExp);
				return str;
			}
		}
	}
}
