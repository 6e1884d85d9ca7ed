using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RentaZo.Common.Threading
{
	public static class ParallelExtensions
	{
		/// <summary>
		/// Runs the action for each item as a task on the given scheduler and blocks until all are done.
		/// </summary>
		public static void ExecuteParallel<T>(this IEnumerable<T> items, Action<T> action, CancellationToken cancellationToken, TaskCreationOptions creationOptions, TaskScheduler scheduler)
		{
			Task[] tasks = items.Select(item => Task.Factory.StartNew(() => action(item), cancellationToken, creationOptions, scheduler)).ToArray();
			Task.WaitAll(tasks, cancellationToken);
		}

		/// <summary>
		/// Runs a batch job's items in parallel without running out of memory (the batch export, migration and
		/// conversion jobs): a further item starts only while at least minFreeMemoryPercent of the physical memory
		/// is free, or when no other item is running.
		/// </summary>
		public static void ParallelForEachWithMemoryLimit<T>(this IEnumerable<T> source, Action<T> body, int maxDegreeOfParallelism = -1,
			int minFreeMemoryPercent = 25, CancellationToken cancellationToken = default(CancellationToken))
		{
			int running = 0;
			ParallelOptions options = new ParallelOptions { MaxDegreeOfParallelism = maxDegreeOfParallelism, CancellationToken = cancellationToken };
			Parallel.ForEach(source, options, item =>
			{
				while (Volatile.Read(ref running) > 0 && 100 - (int)Diagnostics.MemInfo.GetMemoryLoad() < minFreeMemoryPercent)
				{
					cancellationToken.ThrowIfCancellationRequested();
					Thread.Sleep(100);
				}
				Interlocked.Increment(ref running);
				try
				{
					body(item);
				}
				finally
				{
					Interlocked.Decrement(ref running);
				}
			});
		}
	}
}
