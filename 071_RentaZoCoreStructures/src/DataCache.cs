using System;
using System.Collections.Generic;

namespace RentaZo.CoreStructures
{
    /// <summary>
    /// Keeps the last items added, up to a capacity; the oldest is dropped when a new one comes over it. No part holds
    /// it: written from its callers (048's occurrence reader, 120's reports manager).
    /// </summary>
    public class DataCache<T>
    {
        private readonly int capacity;
        private readonly LinkedList<T> items = new LinkedList<T>();

        public DataCache(int capacity)
        {
            this.capacity = capacity;
        }

        public void Add(T item)
        {
            lock (items)
            {
                items.AddFirst(item);
                if (items.Count > capacity)
                    items.RemoveLast();
            }
        }

        /// <summary>
        /// The newest item that matches, or default when none does.
        /// </summary>
        public T TryGet(Func<T, bool> match)
        {
            lock (items)
            {
                foreach (T item in items)
                    if (match(item))
                        return item;
                return default(T);
            }
        }

        public void Clear()
        {
            lock (items)
                items.Clear();
        }
    }
}
