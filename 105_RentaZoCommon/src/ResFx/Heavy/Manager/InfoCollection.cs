/*
 * Wraps a Dictionary keyed by each item's GUID and returns null instead of throwing for missing
 * keys in Remove, Update and the indexer. It has no locking of its own, so concurrent use depends
 * on the caller; HrRegistryBase guards it with a reader-writer lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Common.ResFx.Heavy.Manager
{
    public class InfoCollection<TInfoType>
        where TInfoType : class, IIdentifiable
    {
        private readonly Dictionary<Guid, TInfoType> items = new Dictionary<Guid, TInfoType>();

        public InfoCollection() { }

        public void Add(TInfoType item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            // Throws ArgumentException for a GUID already present; HrRegistryBase relies on this
            // to detect duplicate GUIDs.
            items.Add(item.Guid, item);
        }

        public TInfoType Remove(Guid guid)
        {
            TInfoType removed;
            if (!items.TryGetValue(guid, out removed))
                return null;
            items.Remove(guid);
            return removed;
        }

        public bool Exist(Guid guid)
        {
            return items.ContainsKey(guid);
        }

        /// <summary>
        /// Replaces only an existing entry and returns the previous one; an unknown GUID returns
        /// null and stores nothing.
        /// </summary>
        public TInfoType Update(TInfoType item)
        {
            TInfoType oldItem;
            if (!items.TryGetValue(item.Guid, out oldItem))
                return null;
            items[item.Guid] = item;
            return oldItem;
        }

        public void Clear()
        {
            items.Clear();
        }

        public TInfoType this[Guid guid]
        {
            get
            {
                TInfoType item;
                return items.TryGetValue(guid, out item) ? item : null;
            }
        }

        /// <summary>
        /// Returns a live view of the values, not a copy, so changing the dictionary during
        /// enumeration throws InvalidOperationException; enumeration must finish under the caller's
        /// lock.
        /// </summary>
        public IEnumerable<TInfoType> GetAll()
        {
            return items.Values.AsEnumerable();
        }

        public IEnumerable<TInfoType> GetSelected(Func<TInfoType, bool> condition)
        {
            // Filtering is deferred, so the condition runs when the result is enumerated, not when
            // this method returns.
            return items.Values.Where(condition);
        }

        public IEnumerable<TResult> GetSelected<TResult>(Func<TInfoType, bool> condition, Func<TInfoType, TResult> selector)
        {
            return items.Values.Where(condition).Select(selector);
        }

        public int Count
        {
            get { return items.Count; }
        }
    }
}
