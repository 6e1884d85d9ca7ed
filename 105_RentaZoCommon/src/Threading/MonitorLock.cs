using System;
using RentaZo.Common.Diagnostics;
using RentaZo.Common.LockMonitor;
using System.Threading;

namespace RentaZo.Common.Threading
{
	public class MonitorLock : MonitoredLockBase
	{
		/// <summary>
		/// This counter is per thread and per MonitorLock instance, so it counts nested
		/// enters of this lock on the calling thread.
		/// </summary>
		private readonly ThreadLocal<int> lockCountForThread = new ThreadLocal<int>();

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
			lockCountForThread.Value++;
			LockMonitor.LockMonitor.Instance.HandleLockChange(this, LockOperation.Acquire, callerName);
		}

		public void ReleaseLock(string callerName)
		{
			Monitor.Exit(this);
			if (!DiagConfig.Instance.LockMonitorEnabled_Effective)
			{
				return;
			}
			lockCountForThread.Value--;
			LockMonitor.LockMonitor.Instance.HandleLockChange(this, LockOperation.Release, callerName);
		}

		public override bool IsLockHeldByThread() => lockCountForThread.Value != 0;
	}
}
