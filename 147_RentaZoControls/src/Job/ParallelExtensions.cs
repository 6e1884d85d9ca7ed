using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RentaZo.Common.Diagnostics;

namespace RentaZo.Controls.Job
{
	/// <summary>
	/// Runs a batch job's items in parallel without running out of memory (held by no part; written from its
	/// callers, the batch export, migration and conversion jobs): a further item starts only while at least
	/// minFreeMemoryPercent of the physical memory is free, or when no other item is running.
	/// </summary>
	public static class ParallelExtensions
	{
		public static void ParallelForEachWithMemoryLimit<T>(this IEnumerable<T> source, Action<T> body, int maxDegreeOfParallelism = -1,
			int minFreeMemoryPercent = 25, CancellationToken cancellationToken = default(CancellationToken))
		{
			int running = 0;
			ParallelOptions options = new ParallelOptions { MaxDegreeOfParallelism = maxDegreeOfParallelism, CancellationToken = cancellationToken };
			Parallel.ForEach(source, options, item =>
			{
				while (Volatile.Read(ref running) > 0 && 100 - (int)MemInfo.GetMemoryLoad() < minFreeMemoryPercent)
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
