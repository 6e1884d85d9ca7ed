using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Bridarix.Utils.Data;
using Bridarix.Utils.Threading;

namespace RentaZo.Common.AsyncWorkUnit
{
	/// <summary>
	/// A collection of tasks to be executed by the workers. The tasks are organized
	/// according to the policy of an <see cref="IWorkUnitAffinityProvider"/> object
	/// so that tasks in the same affinity dequeue group may not be executed parallelly.
	/// </summary>
	public class PendingWorks
	{
		private readonly ThreadAffineQueue<WorkUnitTask, string> workQueue;
		private readonly IWorkUnitAffinityProvider affinityProvider;

		/// <summary>
		/// Initializes a new instance of the <see cref="PendingWorks"/> class.
		/// </summary>
		/// <param name="affinityProvider">The affinity provider telling how the multithreaded queue should be constructed.</param>
		public PendingWorks(IWorkUnitAffinityProvider affinityProvider)
			: this(affinityProvider, null)
		{
		}

		/// <summary>
		/// Cancelled ids are never removed from this set, so a cancelled id stays skipped for the
		/// life of this object.
		/// </summary>
		private readonly ConcurrentHashSet<Guid> cancelledWorks = new ConcurrentHashSet<Guid>();
		/// <summary>
		/// Initializes a new instance of the <see cref="PendingWorks" /> class by providing
		/// some initial work units.
		/// </summary>
		/// <param name="affinityProvider">The affinity provider telling how the multithreaded queue should be constructed.</param>
		/// <param name="initialWork">The initial work.</param>
		public PendingWorks(IWorkUnitAffinityProvider affinityProvider, IEnumerable<WorkUnitTask> initialWork)
		{
			if (affinityProvider == null)
			{
				throw new ArgumentNullException();
			}

			this.affinityProvider = affinityProvider;

			// The key function must give the same key for a unit every time, because it groups
			// units that may not run in parallel.
			workQueue = new ThreadAffineQueue<WorkUnitTask, string>(initialWork, t => affinityProvider.GetAffinity(t.WorkUnitInfo));
		}

		/// <summary>
		/// Adds a given workunit to the queue. The task is stored according to the rules of the <see cref="IWorkUnitAffinityProvider"/>.
		/// </summary>
		/// <param name="task">The task.</param>
		/// <param name="priority">if set to <see langword="true" />, adds the workunit to the front of the
		/// queue instead of adding it to the back.</param>
		public void SubmitNew(WorkUnitTask task, bool priority = false)
		{
			if (task == null)
			{
				throw new ArgumentNullException();
			}

			// The affinity is computed again on each submit. It must match the key used at
			// construction so the unit lands in the same group.
			var partition = affinityProvider.GetAffinity(task.WorkUnitInfo);

			if (!priority)
			{
				workQueue.Enqueue(task, partition);
			}
			else
			{
				// A priority unit goes to the front of its own affinity group only, not ahead of
				// other groups.
				workQueue.PushFront(task, partition);
			}
		}

		/// <summary>
		/// Marks a given task as cancelled while blocked execution - the tasks will be removed from the queue in an asynchronous manner and they won't be executed.
		/// </summary>
		/// <param name="workUnitId">ID of the work unit to cancel.</param>
		public void Cancel(Guid workUnitId)
		{
			cancelledWorks.Add(workUnitId);
		}

		/// <summary>
		/// Gets the next work unit for the current thread.
		/// </summary>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <param name="blockTimeoutMilliseconds">How long to wait for getting something in the pending work queue.</param>
		/// <returns>A work unit to have <see cref="WorkUnitTask.Process" /> called. Returns <see langword="null" />
		/// if no work unit was available within given amount of time.</returns>
		public WorkUnitTask GetNextWorkForCurrentThread(CancellationToken cancellationToken, int blockTimeoutMilliseconds)
		{
			WorkUnitTask retVal;

			// Cancelled units are dequeued and silently dropped, and the loop keeps reading. A
			// timeout or cancellation ends the loop with null.
			while (workQueue.TryDequeue(out retVal, blockTimeoutMilliseconds, cancellationToken))
			{
				if (!cancelledWorks.Contains(retVal.WorkUnitInfo.WorkUnitId))
				{
					return retVal;
				}
			}

			return null;
		}
	}

	/// <summary>
	/// Defines the minimal interface of an affinity provider. An affinity provider is necessary
	/// for the multi-thread enabled work unit service. An affinity provider returns a string
	/// for each submitted work unit, and work unis with the same string are submitted
	/// to the pending queue in a non-overlapping manner, hence if one is executed, the others wait
	/// until the first one terminates or is put back to the queue. This way one can ensure
	/// that only one work unit may interact with the same resource concurrently.
	/// </summary>
	public interface IWorkUnitAffinityProvider
	{
		/// <summary>
		/// Gets the key that identifies whether two workunit
		/// needs to be locked at the same time.
		/// </summary>
		/// <param name="wu">Thw descriptor of the work. The result of this function needs to be the same during whole life of the <see cref="WorkUnitTask" />.</param>
		/// <returns></returns>
		string GetAffinity(PersistentWorkUnitInfo wu);
	}
}
