/*
 * Acquires a MonitorLock on construction and releases it on Dispose, so a using block pairs one
 * enter with one exit under the same caller name.
 */
using RentaZo.Common.LockMonitor;
using RentaZo.Common.Threading;
using Bridarix.Utils;
using System;

namespace RentaZo.Common.Threading
{
	public class MonitorLockScope : IDisposable
	{
		private readonly MonitorLock lockableLock;
		private readonly string callerName;

		public MonitorLockScope(MonitorLock lockableLock, string callerName)
		{
			// A null lock throws before anything is entered.
			if (lockableLock == null)
			{
				throw new ArgumentNullException("lockableLock");
			}
			this.lockableLock = lockableLock;
			this.callerName = callerName;
			lockableLock.WaitEnterLock(callerName);
		}

		public void Dispose()
		{
			lockableLock.ReleaseLock(callerName);
		}
	}
}
