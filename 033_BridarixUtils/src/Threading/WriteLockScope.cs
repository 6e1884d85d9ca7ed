using System;
using System.Threading;

namespace Bridarix.Utils.Threading
{
	/// <summary>
	/// Holds the write lock of a ReaderWriterLockSlim until disposed; throws TimeoutException when
	/// the lock is not got within the timeout (milliseconds, -1 waits without limit).
	/// </summary>
	public sealed class WriteLockScope : IDisposable
	{
		private readonly ReaderWriterLockSlim rwLock;

		public WriteLockScope(ReaderWriterLockSlim rwLock, int millisecondsTimeout = Timeout.Infinite)
		{
			if (!rwLock.TryEnterWriteLock(millisecondsTimeout))
				throw new TimeoutException("Could not acquire the write lock in " + millisecondsTimeout + " ms.");
			this.rwLock = rwLock;
		}

		public void Dispose()
		{
			rwLock.ExitWriteLock();
		}
	}
}
