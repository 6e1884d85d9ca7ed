using System;
using System.Threading;

namespace RentaZo.Common.Threading
{
	/// <summary>
	/// Holds the read lock of a ReaderWriterLockSlim until disposed. Throws LockWaitTimeoutException when the lock
	/// is not got within the timeout (milliseconds); on disposal LogStringWhenDisposed, if set, is logged.
	/// </summary>
	public sealed class ReadLockScope : IDisposable
	{
		private ReaderWriterLockSlim rwLock;

		public string LogStringWhenDisposed { get; set; }

		public ReadLockScope(ReaderWriterLockSlim rwLock, int millisecondsTimeout = Timeout.Infinite)
		{
			if (!rwLock.TryEnterReadLock(millisecondsTimeout))
				throw new LockWaitTimeoutException();
			this.rwLock = rwLock;
		}

		public void Dispose()
		{
			if (rwLock == null)
				return;
			rwLock.ExitReadLock();
			rwLock = null;
			if (LogStringWhenDisposed != null)
				Bridarix.Utils.Log.WriteInfo(LogStringWhenDisposed);
		}
	}
}
