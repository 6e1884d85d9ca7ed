/*
 * Calls one callback over and over on a resizable set of background worker threads, pausing 250 ms
 * between calls. SetCallback must run before SetNumberOfThreads asks for any threads. To shrink
 * the set, threads move from threadPool to threadsToStop and stoppingThreadCountdown is armed;
 * each worker checks the countdown before every callback call, and a marked worker removes itself,
 * signals and exits. A partial shrink waits briefly and then aborts stragglers; a shrink to zero
 * returns at once and leaves waiting to WaitForWorkerThreadsStop(token).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Bridarix.Utils;

namespace RentaZo.Common.AsyncWorkUnit
{
    public class ThreadBasedExecuter : IWorkerThreadsForAsyncJobs
    {
        Action workCallback = null;

        readonly object syncRoot = new object();
        readonly List<Thread> threadPool = new List<Thread>();
        readonly List<Thread> threadsToStop = new List<Thread>();        
        readonly CountdownEvent stoppingThreadCountdown = new CountdownEvent(0);

        public ThreadBasedExecuter()
        {
        }

        public ThreadBasedExecuter(Action callback)
        {
            SetCallback(callback);
        }

        public void SetCallback(Action callback)
        {
            if (callback == null)
                throw new ArgumentNullException();

            workCallback = callback;
        }

        public void SetNumberOfThreads(int numberOfWorkerThreads)
        {
            var synchronousWait = false;
            lock (syncRoot)
            {

                // A negative count is clamped to zero, which means stop every thread.
                if (numberOfWorkerThreads <= 0)
                    numberOfWorkerThreads = 0;

                if (numberOfWorkerThreads > 0 && workCallback == null)
                    throw new InvalidOperationException("Work callback not set yet, cannot start threads.");

                // Only a partial shrink waits synchronously; going to zero through
                // BeginStopAllThreads returns without waiting.
                if (numberOfWorkerThreads != 0 && threadPool.Count > numberOfWorkerThreads)
                    synchronousWait = true;

                while (threadPool.Count < numberOfWorkerThreads)
                {
                    var newThread = new Thread(workUnitProcessorThreadFunc)
                    {
                        IsBackground = true
                    };
                    newThread.Name = "WorkUnitHandler";
                    threadPool.Add(newThread);

                    newThread.Start();
                }

                if (threadPool.Count > numberOfWorkerThreads)
                {
                    while (threadPool.Count > numberOfWorkerThreads)
                    {
                        // Picks a thread that is not in the Running state, for example one
                        // sleeping between callbacks, so that busy threads are chosen last; if
                        // every thread is running, it takes the first one.
                        var workingThreadToStop = threadPool.FirstOrDefault(t => (t.ThreadState & ~ThreadState.Background) != ThreadState.Running);
                        if (workingThreadToStop == null)
                            workingThreadToStop = threadPool[0];

                        threadPool.Remove(workingThreadToStop);
                        threadsToStop.Add(workingThreadToStop);
                    }

                    // The count covers every thread still in threadsToStop, including threads
                    // marked by an earlier call that have not exited yet. Example: shrinking a
                    // pool of 4 to 2 moves two threads and sets the count to 2.
                    stoppingThreadCountdown.Reset(threadsToStop.Count);
                }
            }

            if (synchronousWait)
                WaitForWorkerThreadsStop();
        }

        // Aszinkron leállítás
        public void BeginStopAllThreads()
        {
            SetNumberOfThreads(0);
        }

        private void WaitForWorkerThreadsStop()
        {
            using (CancellationTokenSource source = new CancellationTokenSource(TimeSpan.FromSeconds(threadsToStop.Count))) //1000ms*threadsToStop.Count duration
            {
                WaitForWorkerThreadsStop(source.Token);
            }
        }

        public void WaitForWorkerThreadsStop(CancellationToken cancelGracefulWaiting)
        {
            try
            {
                // Returns once every marked worker has signalled; if the token is cancelled first,
                // the catch aborts each marked thread that is still alive.
                stoppingThreadCountdown.Wait(cancelGracefulWaiting);
                threadsToStop.Clear();

                Log.WriteInfo("WaitForWorkerThreadsStop Gracefully stopping all threads");
            }
            catch (OperationCanceledException)
            {
                lock (syncRoot)
                {
                    foreach (var th in threadsToStop)
                    {
                        if (th.IsAlive)
                        {
                            Log.WriteInfo($"WaitForWorkerThreadsStop {th.Name} - {th.ManagedThreadId} stopping thread status: {th.ThreadState}");
                            th.Abort();
                        }
                    }

                    threadsToStop.Clear();
                }
            }
        }

        internal int NumberOfActiveThreadsForDiagnostics
        {
            get
            {
                // Threads that have been asked to stop but have not exited yet still count as
                // active.
                lock (syncRoot)
                    return threadPool.Count + threadsToStop.Count;
            }
        }

        private void workUnitProcessorThreadFunc()
        {
            while (true)
            {
                // The check runs without the lock; a worker takes the lock to look for itself in
                // threadsToStop only while a stop is pending.
                if (stoppingThreadCountdown.CurrentCount > 0)
                {
                    lock (syncRoot)
                    {
                        if (threadsToStop.Any(th => th.ManagedThreadId == Thread.CurrentThread.ManagedThreadId))
                        {
                            threadsToStop.Remove(Thread.CurrentThread);
                            Log.WriteInfo($"workUnitProcessorThreadFunc - stopping threads {Thread.CurrentThread.ManagedThreadId}");
                            stoppingThreadCountdown.Signal();
                            break;
                        }
                    }
                }

                try
                {
                    Log.WriteInfo($"workUnitProcessorThreadFunc - thread workign ID: {Thread.CurrentThread.ManagedThreadId}");
                    workCallback();
                }
                catch (OperationCanceledException)
                {
                    lock (syncRoot)
                    {
                        // A callback that throws OperationCanceledException ends its thread: a
                        // marked thread signals the countdown, and an unmarked one just leaves the
                        // pool with no replacement.
                        if (threadsToStop.Remove(Thread.CurrentThread))
                            stoppingThreadCountdown.Signal();
                        else
                            threadPool.Remove(Thread.CurrentThread);
                    }
                    break;
                }
                catch (ThreadAbortException)
                {
                    // Reached when WaitForWorkerThreadsStop aborts this thread; ResetAbort lets
                    // the loop exit normally after signalling.
                    stoppingThreadCountdown.Signal();
                    Thread.ResetAbort();
                    break;
                }
                catch (Exception x)
                {
                    // Any other exception is logged and the worker keeps looping.
                    Log.WriteError("ThreadBasedExecuter unhandled exception.", x);
                }
                Thread.Sleep(250);
            }
        }
    }
}
