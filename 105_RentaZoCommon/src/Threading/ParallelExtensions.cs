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
	}
}
