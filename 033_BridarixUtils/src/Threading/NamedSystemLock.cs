using System;
using System.Threading;

namespace Bridarix.Utils.Threading
{
	/// <summary>
	/// A machine-wide named lock (a mutex in the global namespace); disposing it releases the lock
	/// if held and closes the object.
	/// </summary>
	public class NamedSystemLock : IDisposable
	{
		private readonly Mutex mutex;
		private bool held;

		private NamedSystemLock(Mutex mutex, bool held)
		{
			this.mutex = mutex;
			this.held = held;
		}

		/// <summary>
		/// The Global\ prefix puts the object in the global namespace, so every session sees it.
		/// </summary>
		public static string GetSyncObjectNameWithGlobalPrefix(string name)
		{
			return @"Global\" + name;
		}

		/// <summary>
		/// Creates (or opens) the lock without taking it, so that its name exists while this object
		/// lives; cantlock is set when another process had already created it.
		/// </summary>
		public static NamedSystemLock CreateNoAcquire(string name, out bool cantlock)
		{
			bool createdNew;
			Mutex mutex = new Mutex(false, GetSyncObjectNameWithGlobalPrefix(name), out createdNew);
			cantlock = !createdNew;
			return new NamedSystemLock(mutex, false);
		}

		/// <summary>
		/// Takes the lock, waiting as long as another holder keeps it.
		/// </summary>
		public static NamedSystemLock AcquireLockWait(string name)
		{
			Mutex mutex = new Mutex(false, GetSyncObjectNameWithGlobalPrefix(name));
			try
			{
				mutex.WaitOne();
			}
			catch (AbandonedMutexException)
			{
				// The previous holder ended without releasing; the lock is ours now.
			}
			return new NamedSystemLock(mutex, true);
		}

		/// <summary>
		/// Takes the lock without waiting; when another holder has it, ExclusionException is thrown
		/// with exclusionMessage.
		/// </summary>
		public static NamedSystemLock AcquireLock(string name, string exclusionMessage)
		{
			Mutex mutex = new Mutex(false, GetSyncObjectNameWithGlobalPrefix(name));
			bool acquired;
			try
			{
				acquired = mutex.WaitOne(0);
			}
			catch (AbandonedMutexException)
			{
				// The previous holder ended without releasing; the lock is ours now.
				acquired = true;
			}
			if (!acquired)
			{
				mutex.Dispose();
				throw new ExclusionException(exclusionMessage);
			}
			return new NamedSystemLock(mutex, true);
		}

		/// <summary>
		/// Releases the lock and closes it.
		/// </summary>
		public void FreeLock()
		{
			Dispose();
		}

		/// <summary>
		/// Whether some process holds a lock (or mutex) of this name.
		/// </summary>
		public static bool ExistsWithName(string name)
		{
			Mutex mutex;
			if (!Mutex.TryOpenExisting(GetSyncObjectNameWithGlobalPrefix(name), out mutex))
				return false;
			mutex.Dispose();
			return true;
		}

		public void Dispose()
		{
			if (held)
			{
				held = false;
				mutex.ReleaseMutex();
			}
			mutex.Dispose();
		}
	}
}
