using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Bridarix.Utils
{
    /// <summary>
    /// Runs its tasks on pool threads, at most maxDegreeOfParallelism at once. A worker runs at most
    /// tasksPerWorker queued tasks in a row, then hands its thread back to the pool.
    /// </summary>
    public class LimitedConcurrencyLevelTaskScheduler : TaskScheduler
    {
        private readonly LinkedList<Task> tasks = new LinkedList<Task>();
        private readonly int maxDegreeOfParallelism;
        private readonly int tasksPerWorker;
        private int runningWorkers;

        public LimitedConcurrencyLevelTaskScheduler(int maxDegreeOfParallelism, int tasksPerWorker)
        {
            if (maxDegreeOfParallelism < 1) throw new ArgumentOutOfRangeException("maxDegreeOfParallelism");
            this.maxDegreeOfParallelism = maxDegreeOfParallelism;
            this.tasksPerWorker = Math.Max(1, tasksPerWorker);
        }

        /// <summary>
        /// The machine's processor count as the runtime reports it.
        /// </summary>
        public static int GetPhysicalProcessorCoreCount()
        {
            return Environment.ProcessorCount;
        }

        public override int MaximumConcurrencyLevel { get { return maxDegreeOfParallelism; } }

        protected override void QueueTask(Task task)
        {
            lock (tasks)
            {
                tasks.AddLast(task);
                if (runningWorkers >= maxDegreeOfParallelism) return;
                runningWorkers++;
            }
            ThreadPool.UnsafeQueueUserWorkItem(_ => runWorker(), null);
        }

        private void runWorker()
        {
            for (int i = 0; ; i++)
            {
                Task item;
                lock (tasks)
                {
                    if (tasks.Count == 0 || i == tasksPerWorker)
                    {
                        if (tasks.Count == 0) { runningWorkers--; return; }
                        ThreadPool.UnsafeQueueUserWorkItem(_ => runWorker(), null);
                        return;
                    }
                    item = tasks.First.Value;
                    tasks.RemoveFirst();
                }
                TryExecuteTask(item);
            }
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            if (taskWasPreviouslyQueued && !TryDequeue(task)) return false;
            return TryExecuteTask(task);
        }

        protected override bool TryDequeue(Task task)
        {
            lock (tasks) return tasks.Remove(task);
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            lock (tasks) return tasks.ToArray();
        }
    }
}
