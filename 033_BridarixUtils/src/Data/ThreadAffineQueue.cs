using System;
using System.Collections.Generic;
using System.Threading;

namespace Bridarix.Utils.Data
{
	/// <summary>
	/// A blocking queue whose items are grouped by a key: while a thread works on an item of a key
	/// (from its dequeue until its next dequeue), no other thread gets an item of the same key.
	/// </summary>
	public class ThreadAffineQueue<T, TKey>
	{
		private readonly LinkedList<KeyValuePair<TKey, T>> items = new LinkedList<KeyValuePair<TKey, T>>();
		private readonly Dictionary<int, TKey> keyHeldByThread = new Dictionary<int, TKey>();
		private readonly object sync = new object();

		public ThreadAffineQueue(IEnumerable<T> initialItems, Func<T, TKey> keySelector)
		{
			if (initialItems != null)
				foreach (T item in initialItems)
					items.AddLast(new KeyValuePair<TKey, T>(keySelector(item), item));
		}

		public void Enqueue(T item, TKey key)
		{
			lock (sync)
			{
				items.AddLast(new KeyValuePair<TKey, T>(key, item));
				Monitor.PulseAll(sync);
			}
		}

		/// <summary>
		/// Puts the item before the other items of its key.
		/// </summary>
		public void PushFront(T item, TKey key)
		{
			lock (sync)
			{
				LinkedListNode<KeyValuePair<TKey, T>> node = items.First;
				while (node != null && !EqualityComparer<TKey>.Default.Equals(node.Value.Key, key))
					node = node.Next;
				KeyValuePair<TKey, T> entry = new KeyValuePair<TKey, T>(key, item);
				if (node == null)
					items.AddLast(entry);
				else
					items.AddBefore(node, entry);
				Monitor.PulseAll(sync);
			}
		}

		/// <summary>
		/// Frees the key the calling thread held and waits up to millisecondsTimeout for an item
		/// whose key no other thread holds; false on timeout or cancellation.
		/// </summary>
		public bool TryDequeue(out T item, int millisecondsTimeout, CancellationToken cancellationToken)
		{
			int threadId = Thread.CurrentThread.ManagedThreadId;
			DateTime deadline = millisecondsTimeout < 0 ? DateTime.MaxValue : DateTime.UtcNow.AddMilliseconds(millisecondsTimeout);
			using (cancellationToken.Register(() => { lock (sync) Monitor.PulseAll(sync); }))
			lock (sync)
			{
				if (keyHeldByThread.Remove(threadId))
					Monitor.PulseAll(sync);
				while (!cancellationToken.IsCancellationRequested)
				{
					for (LinkedListNode<KeyValuePair<TKey, T>> node = items.First; node != null; node = node.Next)
					{
						if (keyHeldByThread.ContainsValue(node.Value.Key))
							continue;
						items.Remove(node);
						keyHeldByThread[threadId] = node.Value.Key;
						item = node.Value.Value;
						return true;
					}
					TimeSpan left = deadline == DateTime.MaxValue ? Timeout.InfiniteTimeSpan : deadline - DateTime.UtcNow;
					if (left != Timeout.InfiniteTimeSpan && (left <= TimeSpan.Zero || !Monitor.Wait(sync, left)))
						break;
					if (left == Timeout.InfiniteTimeSpan)
						Monitor.Wait(sync);
				}
			}
			item = default(T);
			return false;
		}
	}
}
