using System;
using System.Threading;

namespace RentaZo.Common.Threading
{
	/// <summary>
	/// Holds the write lock of a ReaderWriterLockSlim until disposed. Throws LockWaitTimeoutException when the lock
	/// is not got within the timeout (milliseconds); on disposal LogStringWhenDisposed, if set, is logged.
	/// </summary>
	public sealed class WriteLockScope : IDisposable
	{
		private ReaderWriterLockSlim rwLock;

		public string LogStringWhenDisposed { get; set; }

		public WriteLockScope(ReaderWriterLockSlim rwLock, int millisecondsTimeout = Timeout.Infinite)
		{
			if (!rwLock.TryEnterWriteLock(millisecondsTimeout))
				throw new LockWaitTimeoutException();
			this.rwLock = rwLock;
		}

		public void Dispose()
		{
			if (rwLock == null)
				return;
			rwLock.ExitWriteLock();
			rwLock = null;
			if (LogStringWhenDisposed != null)
				Bridarix.Utils.Log.WriteInfo(LogStringWhenDisposed);
		}
	}
}
