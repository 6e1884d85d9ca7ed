/*
 * Lock record for a ReaderWriterLockEx; Lock casts the stored source back, which holds because the
 * constructor only accepts that type.
 */
using System;
using System.Threading;
using RentaZo.Common.Threading;

namespace RentaZo.Common.LockMonitor
{
	internal class RWLockInfo : LockInfo
	{
		public ReaderWriterLockEx Lock => (ReaderWriterLockEx)this.LockInfoSource;

		public RWLockInfo(Thread thread, DateTime timeLockAcquired, ReaderWriterLockEx rwLockEx) : base(thread, timeLockAcquired, rwLockEx)
		{
		}
	}
}
