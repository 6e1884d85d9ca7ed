using System;
using System.Collections;
using System.Collections.Generic;

namespace RentaZo.Project
{
    /// <summary>
    /// A special dictionary. It autogenerates a value when requesting a non-existent key.
    /// </summary>
    [Serializable]
    public class AutoValueDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
        where TValue : new()
    {
        #region IEnumerable<KeyValuePair<TKey, TValue>> Members

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return this.data.GetEnumerator();
        }

        #endregion

        public int Count { get { return this.data.Count; } }
        /// <summary>
        /// With the parameterless constructor the capacity is 0, so IsFull is always true there.
        /// </summary>
        public bool IsFull { get { return this.Count >= this.capacity; } }

        int capacity;
        Dictionary<TKey, TValue> data;
        public Dictionary<TKey, TValue>.KeyCollection Keys { get { return this.data.Keys; } }

        public AutoValueDictionary()
        {
            this.data = new Dictionary<TKey, TValue>();
            this.capacity = 0;
        }

        /// <summary>
        /// The capacity sizes the dictionary and sets the IsFull threshold; it does not stop more
        /// items from being added.
        /// </summary>
        public AutoValueDictionary(int capacity)
        {
            this.data = new Dictionary<TKey, TValue>(capacity);
            this.capacity = capacity;
        }

        /// <summary>
        /// Get item by key. A new item is generated if there's no item with this key yet.
        /// </summary>
        public TValue this[TKey index]
        {
            get
            {
                return getValue(index);
            }
            set
            {
                // The setter adds or overwrites, unlike Add, which throws on a duplicate key.
                this.data[index] = value;
            }
        }

        public void Add(TKey rowIndex, TValue rowAnalysisData)
        {
            this.data.Add(rowIndex, rowAnalysisData);
        }

        public void Clear()
        {
            this.data.Clear();
        }

        /// <summary>
        /// Searches an item with a given key.
        /// </summary>
        /// <param name="key">Item key.</param>
        /// <param name="value">Item with the given key, or the default value.</param>
        /// <returns>True if the found value is not null.</returns>
        public bool TryGetValue(TKey key, out TValue value)
        {
            // A stored null counts as not found, and so does an absent key of a value type.
            if(this.data.TryGetValue(key, out value) && value != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Generates a new item and stores it with the given key.
        /// </summary>
        /// <param name="index">Key of the new item.</param>
        /// <returns>The new item.</returns>
        private TValue addValue(TKey index)
        {
            // For reference types the default is null, so a new instance is built; for value types
            // the default value is stored as it is.
            TValue item = ((default(TValue) == null) ? new TValue() : default(TValue));
            this.data[index] = item;
            return item;
        }

        private TValue getValue(TKey index)
        {
            TValue value;
            bool found = this.data.TryGetValue(index, out value);
            // A key that holds null is treated like a missing key, and its null is replaced by a
            // new item.
            if(!found || value == null)
            {
                return addValue(index);
            }

            return value;
        }
    }
}
