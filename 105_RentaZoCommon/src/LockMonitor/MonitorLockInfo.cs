/*
 * Lock record for a MonitorLock; Lock casts the stored source back, which holds because the
 * constructor only accepts a MonitorLock.
 */
using System;
using System.Threading;
using RentaZo.Common.Threading;

namespace RentaZo.Common.LockMonitor
{
	internal class MonitorLockInfo : LockInfo
	{
		public MonitorLock Lock => (MonitorLock)this.LockInfoSource;

		public MonitorLockInfo(Thread thread, DateTime timeLockAcquired, MonitorLock monitorLock) : base(thread, timeLockAcquired, monitorLock)
		{
		}
	}
}
