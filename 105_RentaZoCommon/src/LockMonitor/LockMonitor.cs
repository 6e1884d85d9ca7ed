using Bridarix.Utils;
using Bridarix.Utils.Application;
using RentaZo.Common.Threading;
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;

namespace RentaZo.Common.LockMonitor
{
	/// <summary>
	/// Singleton object for monitoring the locks.
	/// Use the Instance object to do the actual monitoring.
	/// </summary>
	public class LockMonitor
	{
		private LockMonitor() { /* Intentionally empty. */ }

		/// <summary>
		/// The <see cref="LockMonitor"/> instance.
		/// </summary>
		public static readonly LockMonitor Instance = new LockMonitor();

		private Thread lockCheckerThread;
		/// <summary>
		/// With checks every 2 minutes and a 4-minute threshold, a lock taken at 0:00 is first
		/// reported at the first check after 4:00, up to 6:00. It is reported again at each later
		/// check while still held.
		/// </summary>
		private readonly TimeSpan lockCheckInterval = new TimeSpan(0, 2, 0);
		private readonly TimeSpan lockTimeoutInterval = new TimeSpan(0, 4, 0);
		
		/// <summary>
		/// A thread holding two different locks gets two separate entries.
		/// </summary>
		private struct LocInfoKey
		{
			internal LocInfoKey(int threadId, ILockInfoSource lockInfoSource)
			{
				this.ThreadId = threadId;
				this.LockInfoSource = lockInfoSource;
			}
			internal readonly int ThreadId;
			internal readonly ILockInfoSource LockInfoSource;
			public override int GetHashCode() => ThreadId ^ LockInfoSource.GetHashCode();
		}

		private readonly System.Collections.Generic.Dictionary<LocInfoKey, LockInfo> locks = new System.Collections.Generic.Dictionary<LocInfoKey, LockInfo>();

		public void StartMonitoring()
		{
			// As a background thread it never keeps the process alive. Its above-normal priority
			// lets it still run when worker threads are busy.
			this.lockCheckerThread = new Thread(new ThreadStart(this.lockCheckerThreadFunct))
			{
				IsBackground = true,
				Priority = ThreadPriority.AboveNormal
			};
			this.lockCheckerThread.Start();
		}

		public void StopMonitoring()
		{
			if (this.lockCheckerThread == null)
			{
				return;
			}
			// Abort raises ThreadAbortException in the checker loop, which then returns without
			// logging an error.
			this.lockCheckerThread.Abort();
			this.lockCheckerThread = null;
		}

		public bool IsMonitingOn => lockCheckerThread != null;

		public void HandleLockChange(ILockInfoSource lockInfoSource, LockOperation lockOperation, string callerName)
		{
			Thread currentThread = Thread.CurrentThread;
			LocInfoKey locKey = new LocInfoKey(currentThread.ManagedThreadId, lockInfoSource);
			DateTime now = DateTime.Now;
			// If the lock is still held after the operation, it was just acquired or is nested. If
			// not, this was the thread's last release.
			if (lockInfoSource.IsLockHeldByThread())
			{
				// We only keep track of the count of the locks per thread because we expect re-entrant locks (not via calling the Lock(object) method directly but via calling methods which are using the same lock).
				lock (this.locks)
				{
					LockInfo existingLockInfo;
					// A nested operation keeps the original acquire time and only adds a log line.
					if (this.locks.TryGetValue(locKey, out existingLockInfo))
					{
						existingLockInfo.LogLockOperation(now, callerName, lockOperation.ToString("G"));
						return;
					}
					if (lockInfoSource is MonitorLock monitorLock)
					{
						existingLockInfo = new MonitorLockInfo(currentThread, now, monitorLock);
					}
					else if (lockInfoSource is ReaderWriterLockEx rwLockEx)
					{
						existingLockInfo = new RWLockInfo(currentThread, now, rwLockEx);
					}
					else
					{
						// Only the two wrapper types are accepted, and any other source throws
						// here.
						throw new NotSupportedException($"Unsupported lock type: {lockInfoSource.GetType()}");
					}
					existingLockInfo.LogLockOperation(now, callerName, lockOperation.ToString("G"));
					this.locks.Add(locKey, existingLockInfo);
				}
			}
			else
			{
				lock (this.locks)
				{
					bool removed = this.locks.Remove(locKey);
					// A missing entry is logged as a warning and otherwise ignored.
					if (!removed)
					{
						Log.WriteWarning("LockMonitor - removing a lockInfo object no lock object is found in locks, this is not expected to happen.");
					}
				}
			}
		}

		/// <summary>
		/// Runs until it is aborted. Any other exception is reported and ends monitoring for good.
		/// </summary>
		private void lockCheckerThreadFunct()
		{
			try
			{
				Log.WriteInfo("LockMonitor thread started.");
				while (true)
				{
					Thread.Sleep(this.lockCheckInterval);
					this.dumpLocksIfNeeded();
				}
			}
			catch (ThreadAbortException)
			{
				return;
			}
			catch (Exception exception)
			{
				ExceptionHandler.Instance.ProcessException(exception, "LockMonitor", string.Empty, true);
				Log.Write("LockMonitor thread exiting due to an error.");
			}
		}

		private void dumpLocksIfNeeded()
		{
			Log.WriteInfo("LockMonitor thread is checking lock timeouts...");
			lock (locks)
			{
				DateTime now = DateTime.Now;
				// Check whether there's any lock being held for a longer time.
				LockInfo lockTimedOut = null;
				// The first lock past the threshold triggers one full dump that covers every
				// tracked lock.
				foreach (LockInfo lockInfo in locks.Values)
				{
					if (now - lockInfo.TimeLockAcquired > lockTimeoutInterval)
					{
						lockTimedOut = lockInfo;
						break;
					}
				}

				if (lockTimedOut != null)
				{
					Log.WriteWarning("LockMonitor: a lock being held longer than " + lockTimeoutInterval.ToString() + " has been found: " + lockTimedOut.GetLockDescription());
					this.dumpMonitoredLocks();
				}
			}
			Log.WriteInfo("LockMonitor thread has finished checking lock timeouts.");
		}

		public void DumpMonitoredLocks()
		{
			lock (this.locks)
			{
				this.dumpMonitoredLocks();
			}
		}

		/// <remarks>Precondition: caller must lock on this.locks.</remarks>
		private void dumpMonitoredLocks()
		{
			try
			{
				var thisThread = Thread.CurrentThread;
				StringBuilder dumpString = new StringBuilder();
				dumpString.AppendLine("\r\n----------------------------------------- DumpMonitoredLocks -----------------------------------------");
				ThreadPool.GetMaxThreads(out int workerThreads, out int completionPortThreads);
				dumpString.AppendFormat("Max threadPool threads, worker: {0} comp. port: {1}\r\n", workerThreads, completionPortThreads);
				ThreadPool.GetAvailableThreads(out workerThreads, out completionPortThreads);
				dumpString.AppendFormat("Available threadPool threads, worker: {0} comp. port: {1}\r\n", workerThreads, completionPortThreads);
				dumpString.AppendLine("Dumping locks: ");

				int i = 0;
				foreach (LockInfo lockInfo in this.locks.Values)
				{
					dumpString.AppendFormat("  {0}. Lock - {1}\r\n", ++i, lockInfo.GetLockDescription());
				}

				dumpString.AppendLine("Dumping stack traces: ");
				// Each thread gets only one stack trace, even when it holds several locks.
				var threadDumpedDic = new System.Collections.Generic.Dictionary<int, int>(); // Models a thread Id set which has already been dumped.
				// The loop walks a copy because it removes entries, and removing from the
				// dictionary during its own enumeration would throw.
				foreach (LockInfo lockInfo in new System.Collections.Generic.List<LockInfo>(locks.Values))
				{
					var threadToCapture = lockInfo.Thread;
					if (threadDumpedDic.ContainsKey(threadToCapture.ManagedThreadId))
					{
						continue;
					}
					threadDumpedDic.Add(threadToCapture.ManagedThreadId, 0);
					// The current thread cannot suspend itself and keep writing the dump.
					if (threadToCapture == thisThread)
					{
						dumpString.AppendFormat("WARNING: skipping LockMonitor thread. Thread ID: {0} Thread name: \"{1}\" ------------------------------\r\n", lockInfo.Thread.ManagedThreadId, lockInfo.Thread.Name ?? string.Empty);
						continue;
					}
					var threadState = threadToCapture.ThreadState;
					if (threadState == System.Threading.ThreadState.Unstarted)
					{
						dumpString.AppendFormat("WARNING: skipping thread (ThreadState.Unstarted, how is this possible?). Thread ID: {0} Thread name: \"{1}\" ------------------------------\r\n", lockInfo.Thread.ManagedThreadId, lockInfo.Thread.Name ?? string.Empty);
						continue;
					}
					// A dead thread can no longer release its locks, so its entry is dropped.
					if ((threadState & (System.Threading.ThreadState.Stopped | System.Threading.ThreadState.Aborted)) != 0)
					{
						dumpString.AppendFormat("WARNING: skipping thread (ThreadState.Stopped or ThreadState.Aborted). Thread ID: {0} Thread name: \"{1}\" ------------------------------\r\n", lockInfo.Thread.ManagedThreadId, lockInfo.Thread.Name ?? string.Empty);
						// Remove this lock entry because it's useless now.
						locks.Remove(new LocInfoKey(lockInfo.Thread.ManagedThreadId, lockInfo.LockInfoSource));
						continue;
					}

					try
					{
						// Remark: thread.Suspend has been obsoleted, the AttachDebugger method is recommended as a replacement.
						// Using AttachDebugger is impractical here, because it does not enable us to resume the given thread after we retrieve the StackTrace for it.
						// We are doing some incomfortable things here, so try to be as carefull with the threads we are suspending as possible!
						threadToCapture.Suspend();
					}
					catch (ThreadStateException)
					{
						// Sometimes a ThreadStateException is thrown when suspending a thread with ThreadState SuspendRequested.
						// Nothing to do, just skip it.
						dumpString.AppendFormat("WARNING: threadToCapture.Suspend caused ThreadStateException {2}. Thread ID: {0} Thread name: \"{1}\" ------------------------------\r\n", lockInfo.Thread.ManagedThreadId, lockInfo.Thread.Name ?? string.Empty, threadToCapture.ThreadState);
						continue;
					}
					try
					{
						StackTrace st;
						try
						{
							st = new StackTrace(threadToCapture, true);
						}
						catch (ThreadStateException)
						{
							// Nothing to do, just skip it.
							dumpString.AppendFormat("WARNING: StackTrace.ctor caused ThreadStateException {2}. Thread ID: {0} Thread name: \"{1}\" ------------------------------\r\n", lockInfo.Thread.ManagedThreadId, lockInfo.Thread.Name ?? string.Empty, threadToCapture.ThreadState);
							continue;
						}
						dumpString.AppendFormat("Thread ID: {0} Thread name: \"{1}\" ------------------------------\r\n", lockInfo.Thread.ManagedThreadId, lockInfo.Thread.Name ?? string.Empty);
						dumpString.AppendLine(st.ToString());
					}
					finally
					{
						// This runs on every path, including the continue above, so a thread is
						// never left suspended.
						threadToCapture.Resume();
					}
				}
				dumpString.AppendLine("---------------------------------------- End of stack trace dump ---------------------------------------");
				Log.WriteWarning(dumpString.ToString());
			}
			catch (Exception ex)
			{
				ExceptionHandler.Instance.ProcessException(ex, "LockMonitor.DumpMonitoredLocks", String.Empty, true);
			}
		}
	}
}
