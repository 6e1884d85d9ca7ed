// Missing from the first commit (no part holds it): a bounded cache written from its callers (the termbase
// entry caches of 209, the preview controls of 147); the least recently used element goes first.
using System.Collections.Generic;

namespace Bridarix.Utils
{
    public class LRUCache<TKey, TValue>
    {
        public delegate void ElementRemovedHandler(KeyValuePair<TKey, TValue> element);

        /// <summary>Raised for each element that leaves the cache (removed, evicted or cleared).</summary>
        public event ElementRemovedHandler ElementRemoved;

        private readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> map = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>();
        private readonly LinkedList<KeyValuePair<TKey, TValue>> order = new LinkedList<KeyValuePair<TKey, TValue>>();
        private int maxSize;

        public LRUCache(int maxSize)
        {
            this.maxSize = maxSize;
        }

        public int MaximumSize
        {
            get { return maxSize; }
            set { maxSize = value; trim(); }
        }

        public int Count => map.Count;

        public bool ContainsKey(TKey key) => map.ContainsKey(key);

        public TValue this[TKey key]
        {
            get { return get(key); }
            set { Add(key, value); }
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            if (!map.ContainsKey(key)) { value = default(TValue); return false; }
            value = get(key);
            return true;
        }

        /// <summary>Adds or replaces the element, making it the most recently used.</summary>
        public void Add(TKey key, TValue value)
        {
            if (map.TryGetValue(key, out var old)) order.Remove(old);
            map[key] = order.AddFirst(new KeyValuePair<TKey, TValue>(key, value));
            trim();
        }

        /// <summary>Marks the element as most recently used.</summary>
        public void Promote(TKey key)
        {
            if (map.TryGetValue(key, out var node)) { order.Remove(node); order.AddFirst(node); }
        }

        public bool Remove(TKey key)
        {
            if (!map.TryGetValue(key, out var node)) return false;
            map.Remove(key);
            order.Remove(node);
            ElementRemoved?.Invoke(node.Value);
            return true;
        }

        public void Clear()
        {
            while (order.Count > 0) Remove(order.Last.Value.Key);
        }

        private TValue get(TKey key)
        {
            var node = map[key];
            order.Remove(node);
            order.AddFirst(node);
            return node.Value.Value;
        }

        private void trim()
        {
            while (map.Count > maxSize && order.Count > 0) Remove(order.Last.Value.Key);
        }
    }
}
