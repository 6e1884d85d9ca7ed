/*
 * Tracks which thread holds which lock and reports locks held too long. HandleLockChange, called
 * on the thread doing a lock operation, adds an entry keyed by managed thread id and lock source
 * while the source reports the lock held, and removes it once it is not. After StartMonitoring, a
 * background thread wakes every two minutes and, if any entry is older than four minutes, logs a
 * dump of thread-pool figures, every tracked lock and the stack trace of each owning thread. The
 * locks dictionary is shared by callers and the checker thread and is touched only inside
 * lock(this.locks).
 */
using System;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using RentaZo.Common.Application;
using RentaZo.Common.Runtime;

namespace RentaZo.Common
{
    public class LockMonitor
    {
        public static readonly LockMonitor Instance = new LockMonitor();

        private Thread lockCheckerThread;
        /// <summary>
        /// A check runs every two minutes and flags entries older than four: a lock taken 30
        /// seconds after a check is 1.5, 3.5 and 5.5 minutes old at the next three checks and is
        /// reported at the third.
        /// </summary>
        private readonly TimeSpan lockCheckInterval = new TimeSpan(0, 2, 0);
        private readonly TimeSpan lockTimeoutInterval = new TimeSpan(0, 4, 0);

        /// <summary>
        /// Equality falls back to the default struct comparison of both fields, so keys match when
        /// thread ids are equal and the lock sources are equal; the hash combines the same two
        /// values with XOR.
        /// </summary>
        private struct LocInfoKey
        {
            internal readonly int ThreadId;
            internal readonly ILockInfoSource LockInfoSource;

            public LocInfoKey(int threadId, ILockInfoSource lockInfoSource)
            {
                this.ThreadId = threadId;
                this.LockInfoSource = lockInfoSource;
            }

            public override int GetHashCode()
            {
                // Throws if LockInfoSource is null.
                return this.ThreadId ^ this.LockInfoSource.GetHashCode();
            }
        }

        // The Thread.Equals is the sure base of comparing, but we're using the thread id for comparison only: we might want to reuse an existing thread object on
        // an other thread
        private readonly Dictionary<LocInfoKey, LockInfo> locks = new Dictionary<LocInfoKey, LockInfo>();

        // Do not use the constructor directly
        private LockMonitor()
        {
        }

        /// <summary>
        /// Background, so the checker does not keep the process alive at exit; above-normal
        /// priority lets it get CPU time while other threads are busy. Each call creates and starts
        /// a new checker thread and stores it in lockCheckerThread.
        /// </summary>
        public void StartMonitoring()
        {
            this.lockCheckerThread = new Thread(
                this.lockCheckerThreadFunct)
                                     {
                                        IsBackground = true, 
                                        Priority = ThreadPriority.AboveNormal
                                     };
            this.lockCheckerThread.Start();
        }

        /// <summary>
        /// Aborting raises ThreadAbortException in the checker, which its loop catches and returns;
        /// with no checker started this returns without effect.
        /// </summary>
        public void StopMonitoring()
        {
            if (this.lockCheckerThread == null)
            {
                return;
            }

            this.lockCheckerThread.Abort();
            this.lockCheckerThread = null;
        }

        public bool IsMonitingOn
        {
            get { return this.lockCheckerThread != null; }
        }

        /// <summary>
        /// Must run on the thread that did the lock operation, since both the key and the owning
        /// Thread come from Thread.CurrentThread. Adding or removing is decided by
        /// IsLockHeldByThread, not by lockOperation, which is only logged by name.
        /// </summary>
        public void HandleLockChange(
            ILockInfoSource lockInfoSource, 
            LockOperation lockOperation, 
            string callerName)
        {
            Thread currentThread = Thread.CurrentThread;

            // NOTE: currently we don't support storing separate infos for multiple instances on the same thread and same locker object 
            LocInfoKey lInfoKey = new LocInfoKey(currentThread.ManagedThreadId, lockInfoSource);

            // Read before waiting on this.locks, so contention on the dictionary itself does not
            // push the recorded time later.
            DateTime now = DateTime.Now;
            if (lockInfoSource.IsLockHeldByThread())
            {
                // Aquired the lock: keep track of it
                lock (this.locks)
                {
                    LockInfo lInfo;
                    // Further operations while the lock is still held are appended to the existing
                    // entry, which keeps its first acquisition time, so the timeout counts from
                    // the first acquisition.
                    if (this.locks.TryGetValue(lInfoKey, out lInfo))
                    {
                        lInfo.LogLockOperation(now, callerName, lockOperation.ToString("G"));
                    }
                    else
                    {
                        // Only these two lock types get an entry; any other source throws before
                        // anything is added.
                        if (lockInfoSource is MonitorLock)
                        {
                            lInfo = new MonitorLockInfo(currentThread, now, (MonitorLock)lockInfoSource);
                        }
                        else if (lockInfoSource is ReaderWriterLockEx)
                        {
                            lInfo = new RWLockInfo(currentThread, now, (ReaderWriterLockEx)lockInfoSource);
                        }
                        else
                        {
                            throw new NotSupportedException("Unsupported lock type: " + lockInfoSource.GetType());
                        }

                        lInfo.LogLockOperation(now, callerName, lockOperation.ToString("G"));

                        this.locks.Add(lInfoKey, lInfo);
                    }
                }
            }
            else
            {
                // Giving up the lock: remove it from the 'logged' locks map
                lock (this.locks)
                {
                    // A release with no tracked entry only logs a warning.
                    bool removed = this.locks.Remove(lInfoKey);
                    if (!removed)
                    {
                        Log.WriteWarning("LockMonitor - removing a lockInfo object no lock object is found in locks, this is not expected to happen.");
                    }
                }
            }
        }

        /// <summary>
        /// Sleeps before the first check, so nothing is checked during the first two minutes. Any
        /// exception other than an abort goes to ServerExceptionHandler and ends the thread, and no
        /// further checks run unless StartMonitoring is called again.
        /// </summary>
        private void lockCheckerThreadFunct()
        {
            try
            {
                Log.WriteInfo("LockMonitor thread started.");

                while (true)
                {
                    Thread.Sleep(lockCheckInterval);
                    this.dumpLocksIfNeeded();
                }
            }
            catch (ThreadAbortException)
            {
                return;
            }
            catch (Exception e)
            {
                ServerExceptionHandler.Instance.Process(e, "LockMonitor", true, string.Empty);
                Log.Write("LockMonitor thread exiting due to an error.");
            }
        }
        
        /// <summary>
        /// Only the first over-age entry found is named in the warning, but the dump covers every
        /// tracked lock. The dictionary stays locked through the dump, so HandleLockChange on other
        /// threads waits for it; a lock that stays held is reported again at every check.
        /// </summary>
        private void dumpLocksIfNeeded()
        {
            Log.WriteInfo("LockMonitor thread is checking lock timeouts...");

            lock (this.locks)
            {
                DateTime now = DateTime.Now;
                LockInfo badLock = null;
                foreach (LockInfo lInfo in this.locks.Values)
                {
                    if (now - lInfo.TimeLockAcquired > this.lockTimeoutInterval)
                    {
                        badLock = lInfo;
                        break;
                    }
                }

                if (badLock != null)
                {
                    Log.WriteWarning("LockMonitor: a lock being held longer than " + this.lockTimeoutInterval + " has been found: " + badLock.GetLockDescription());
                    this.dumpMonitoredLocks();
                }
            }

            Log.WriteInfo("LockMonitor thread has finished checking lock timeouts.");
        }

        /// <summary>
        /// On-demand dump; takes the dictionary lock that the private version expects its caller to
        /// hold.
        /// </summary>
        public void DumpMonitoredLocks()
        {
            lock (this.locks)
            {
                dumpMonitoredLocks();
            }
        }

        /// <summary>
        /// The caller must hold lock(this.locks). Any exception goes to ServerExceptionHandler
        /// instead of being thrown, so a failed dump does not escape into the checker loop and end
        /// it.
        /// </summary>
        private void dumpMonitoredLocks()
        {
            try
            {
                Thread lockMonitorThread = Thread.CurrentThread;
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(
                    "\r\n----------------------------------------- DumpMonitoredLocks -----------------------------------------");

                int workerThreads;
                int completionPortThreads;
                ThreadPool.GetMaxThreads(out workerThreads, out completionPortThreads);
                sb.AppendFormat(
                    "Max threadPool threads, worker: {0} comp. port: {1}\r\n",
                    workerThreads,
                    completionPortThreads);

                ThreadPool.GetAvailableThreads(out workerThreads, out completionPortThreads);
                sb.AppendFormat(
                    "Available threadPool threads, worker: {0} comp. port: {1}\r\n",
                    workerThreads,
                    completionPortThreads);

                sb.AppendLine("Dumping locks: ");
                int i = 0;
                foreach (LockInfo lInfo in this.locks.Values)
                {
                    sb.AppendFormat("  {0}. Lock - {1}\r\n", ++i, lInfo.GetLockDescription());
                }

                sb.AppendLine("Dumping stack traces: ");

                // Used as a set of thread ids, so a thread holding several locks has its stack
                // captured once.
                Dictionary<int, int> addedThreadIds = new Dictionary<int, int>();
                // Entries of finished threads are gathered here and removed after the loop,
                // because changing the dictionary while enumerating Values would throw.
                List<LocInfoKey> deadLockKeys = new List<LocInfoKey>();
                foreach (LockInfo lInfo in this.locks.Values)
                {
                    Thread thread = lInfo.Thread;

                    if (addedThreadIds.ContainsKey(thread.ManagedThreadId))
                    {
                        continue;
                    }
                    else
                    {
                        addedThreadIds.Add(thread.ManagedThreadId, 0);
                    }

                    // Suspending the current thread would block it, so it is skipped; this applies
                    // when the dump runs on a thread that itself has a tracked entry.
                    if (thread == lockMonitorThread)
                    {
                        sb.AppendFormat(
                            "WARNING: skipping LockMonitor thread. Thread ID: {0} Thread name: \"{1}\" ------------------------------\r\n",
                            lInfo.Thread.ManagedThreadId,
                            lInfo.Thread.Name ?? string.Empty);

                        continue;
                    }

                    // The switch matches ThreadState values with the Background flag ignored. Other
                    // combined flags go on to Suspend and are reported there if it throws.
                    switch (thread.ThreadState & ~System.Threading.ThreadState.Background)
                    {
                        case System.Threading.ThreadState.Unstarted:
                            sb.AppendFormat(
                                "WARNING: skipping thread (ThreadState.Unstarted, how is this possible?). Thread ID: {0} Thread name: \"{1}\" ------------------------------\r\n",
                                lInfo.Thread.ManagedThreadId,
                                lInfo.Thread.Name ?? string.Empty);

                            continue;
                        case System.Threading.ThreadState.Stopped:
                        case System.Threading.ThreadState.Aborted:
                            sb.AppendFormat(
                                "WARNING: skipping thread (ThreadState.Stopped or ThreadState.Aborted). Thread ID: {0} Thread name: \"{1}\" ------------------------------\r\n",
                                lInfo.Thread.ManagedThreadId,
                                lInfo.Thread.Name ?? string.Empty);
                            // A stopped or aborted thread can no longer release its lock, so its
                            // entry is dropped after the loop.
                            deadLockKeys.Add(new LocInfoKey(lInfo.Thread.ManagedThreadId, lInfo.LockInfoSource));
                            continue;
                    }

                    // The StackTrace constructor for another thread needs it suspended; once
                    // Suspend succeeds, the finally block resumes the thread even if capturing the
                    // trace fails.
                    try
                    {
                        thread.Suspend();
                    }
                    catch (ThreadStateException)
                    {
                        sb.AppendFormat(
                            "WARNING: threadToCapture.Suspend caused ThreadStateException {0}. Thread ID: {1} Thread name: \"{2}\" ------------------------------\r\n",
                            thread.ThreadState,
                            lInfo.Thread.ManagedThreadId,
                            lInfo.Thread.Name ?? string.Empty);
                        continue;
                    }

                    StackTrace stackTrace;
                    try
                    {
                        // Passing true asks for file and line information where symbols are
                        // available.
                        stackTrace = new StackTrace(thread, true);
                    }
                    catch (ThreadStateException)
                    {
                        sb.AppendFormat(
                            "WARNING: StackTrace.ctor caused ThreadStateException {0}. Thread ID: {1} Thread name: \"{2}\" ------------------------------\r\n",
                            thread.ThreadState,
                            lInfo.Thread.ManagedThreadId,
                            lInfo.Thread.Name ?? string.Empty);
                        continue;
                    }
                    finally
                    {
                        thread.Resume();
                    }

                    sb.AppendFormat(
                        "Thread ID: {0} Thread name: \"{1}\" ------------------------------\r\n",
                        lInfo.Thread.ManagedThreadId,
                        lInfo.Thread.Name ?? string.Empty);

                    sb.AppendLine(stackTrace.ToString());
                }

                foreach (LocInfoKey deadLockKey in deadLockKeys)
                {
                    this.locks.Remove(deadLockKey);
                }

                sb.AppendLine(
                    "---------------------------------------- End of stack trace dump ---------------------------------------");

                Log.WriteWarning(sb.ToString());
            }
            catch (Exception e)
            {
                ServerExceptionHandler.Instance.Process(
                    e,
                    "LockMonitor.DumpMonitoredLocks",
                    true,
                    "");
            }
        }
    }
}
