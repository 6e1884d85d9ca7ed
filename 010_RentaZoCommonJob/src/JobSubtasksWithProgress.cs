/*
 * Keeps subtask progress items in a concurrent map under integer IDs drawn from an atomic counter;
 * items can be added, removed by ID and enumerated from several threads.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace RentaZo.Common.Job
{
	public class JobSubtasksWithProgress : IEnumerable<KeyValuePair<int, ProgressForOneItem>>
	{
		protected ConcurrentDictionary<int, ProgressForOneItem> progresses = new ConcurrentDictionary<int, ProgressForOneItem>();
		/// <summary>
		/// Incremented before use, so the first subtask gets ID 2, the next 3, and so on.
		/// </summary>
		private int currentProgressItemIndex = 1;

		public void AddNewSubtask(ProgressForOneItem progressForOneItem)
		{
			var newProgressItemIndex = Interlocked.Increment(ref currentProgressItemIndex);
			progresses.TryAdd(newProgressItemIndex, progressForOneItem);
		}

		public void RemoveOneSubtask(int id)
		{
			ProgressForOneItem emptyItem;
			// Removing an ID that is not present does nothing.
			progresses.TryRemove(id, out emptyItem);
		}

		public IEnumerator<KeyValuePair<int, ProgressForOneItem>> GetEnumerator()
		{
			return progresses.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return progresses.GetEnumerator();
		}
	}
}
