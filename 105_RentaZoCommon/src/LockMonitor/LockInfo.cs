/*
 * Abstract record of one thread holding one monitored lock. It keeps the thread, the time of first
 * acquisition and the lock source, and gathers a text log of lock operations. GetLockDescription,
 * which ToString also returns, renders all of this as one string.
 */
using System;
using System.Threading;
using RentaZo.Common.Threading;

namespace RentaZo.Common.LockMonitor
{
	internal abstract class LockInfo
	{
		protected LockInfo(Thread thread, DateTime timeLockAcquired, ILockInfoSource lockInfoSource)
		{
			Thread = thread;
			TimeLockAcquired = timeLockAcquired;
			LockInfoSource = lockInfoSource;
		}

		private string logText = string.Empty;

		public readonly Thread Thread;
		public readonly DateTime TimeLockAcquired;
		public ILockInfoSource LockInfoSource { get; private set; }

		/// <summary>
		/// Each call appends one tab-indented line, so the log grows for as long as the record
		/// lives; timestamps carry seven fractional-second digits.
		/// </summary>
		public void LogLockOperation(DateTime now, string callerName, string lockOperation)
		{
			// This function may be optimized using a StringBuilder if the call overhead should get too high.
			this.logText = string.Format("{0}\r\n\t{1} {2} {3}", logText, now.ToString("yyyy.MM.dd HH:mm:ss.fffffff"), callerName, lockOperation);
		}

		public virtual string GetLockDescription() => $"Thread ID: {this.Thread.ManagedThreadId} Thread name: \"{this.Thread.Name ?? string.Empty}\" Lock name: \"{this.LockInfoSource.LockName}\" Time acquired first: {this.TimeLockAcquired.ToString("yyyy.MM.dd HH:mm:ss.fffffff")} Log: {this.logText}";

		public override string ToString() => GetLockDescription();
	}
}
