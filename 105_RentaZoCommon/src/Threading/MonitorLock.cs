using System;
using RentaZo.Common.Diagnostics;
using RentaZo.Common.LockMonitor;
using System.Threading;

namespace RentaZo.Common.Threading
{
	public class MonitorLock : MonitoredLockBase
	{
		/// <summary>
		/// This counter is per thread and shared by every MonitorLock instance, so it counts nested
		/// enters on the calling thread.
		/// </summary>
		[ThreadStatic]
		private static int lockCountForThread;

		public MonitorLock(string lockName) : base(lockName)
		{
		}

		public void WaitEnterLock(string callerName)
		{
			Monitor.Enter(this);
			if (!DiagConfig.Instance.LockMonitorEnabled_Effective)
			{
				return;
			}
			// The counter changes only while monitoring is on, and HandleLockChange reads it to
			// choose between recording the entry and removing it.
			lockCountForThread++;
			LockMonitor.LockMonitor.Instance.HandleLockChange(this, LockOperation.Acquire, callerName);
		}

		public void ReleaseLock(string callerName)
		{
			Monitor.Exit(this);
			if (!DiagConfig.Instance.LockMonitorEnabled_Effective)
			{
				return;
			}
			lockCountForThread--;
			LockMonitor.LockMonitor.Instance.HandleLockChange(this, LockOperation.Release, callerName);
		}

		public override bool IsLockHeldByThread() => lockCountForThread != 0;
	}
}
