using System;
using System.Threading;

namespace Bridarix.Utils.Threading
{
	/// <summary>
	/// Holds the read lock of a ReaderWriterLockSlim until disposed; throws TimeoutException when
	/// the lock is not got within the timeout (milliseconds, -1 waits without limit).
	/// </summary>
	public sealed class ReadLockScope : IDisposable
	{
		private readonly ReaderWriterLockSlim rwLock;

		public ReadLockScope(ReaderWriterLockSlim rwLock, int millisecondsTimeout = Timeout.Infinite)
		{
			if (!rwLock.TryEnterReadLock(millisecondsTimeout))
				throw new TimeoutException("Could not acquire the read lock in " + millisecondsTimeout + " ms.");
			this.rwLock = rwLock;
		}

		public void Dispose()
		{
			rwLock.ExitReadLock();
		}
	}
}
