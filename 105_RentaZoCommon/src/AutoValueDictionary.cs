/*
 * Wraps a Dictionary so that reading the indexer never fails on a missing key. getValue looks the
 * key up, and when it is absent or maps to null, addValue builds a fresh TValue with its
 * parameterless constructor, stores it and returns it. Writes, Add, Clear, Count, Keys, Values and
 * enumeration go straight to the inner dictionary. The capacity given at construction only feeds
 * IsFull; Add and the indexer do not check it, so Count can pass it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace RentaZo.Common {
    [Serializable]
    public class AutoValueDictionary<TKey, TValue>
        : IEnumerable<KeyValuePair<TKey, TValue>>
        where TValue : new() {

        /// <summary>
        /// Zero with the default constructor, so IsFull is then true even while empty (0 &gt;= 0).
        /// </summary>
        private int capacity;
        private Dictionary<TKey, TValue> data;

        public AutoValueDictionary() {
            this.data = new Dictionary<TKey, TValue>();
            this.capacity = 0;
        }

        public AutoValueDictionary(int capacity) {
            this.data = new Dictionary<TKey, TValue>(capacity);
            this.capacity = capacity;
        }

        /// <summary>
        /// Reading is a lookup that inserts: reading an absent key adds a new TValue under it, so
        /// Count grows by one.
        /// </summary>
        public TValue this[TKey index] {
            get {
                return this.getValue(index);
            }
            set {
                this.data[index] = value;
            }
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() {
            return data.GetEnumerator();
        }

        /// <summary>
        /// Returns the first pair in the inner dictionary's enumeration order for which pred is
        /// true, or null when none matches or the dictionary is empty.
        /// </summary>
        public KeyValuePair<TKey, TValue> ? TryGetFirstOrNull(Predicate<KeyValuePair<TKey, TValue>> pred) {
            if (pred == null) {
                throw new ArgumentNullException();
            }
            foreach (var kvPair in this) {
                if (pred(kvPair)) {
                    return kvPair;
                }
            }
            return null;
        }

        public int Count {
            get {
                return this.data.Count;
            }
        }

        public bool IsFull {
            get {
                return this.Count >= this.capacity;
            }
        }

        public Dictionary<TKey, TValue>.KeyCollection Keys {
            get {
                return this.data.Keys;
            }
        }

        public Dictionary<TKey, TValue>.ValueCollection Values {
            get {
                return this.data.Values;
            }
        }

        /// <summary>
        /// Throws on a duplicate key, unlike the indexer setter, which overwrites.
        /// </summary>
        public void Add(TKey rowIndex, TValue rowAnalysisData) {
            this.data.Add(rowIndex, rowAnalysisData);
        }

        public void Clear() {
            this.data.Clear();
        }

        /// <summary>
        /// Unlike the indexer this never inserts; a key mapped to null reports false, though value
        /// is still set to that null.
        /// </summary>
        public bool TryGetValue(TKey key, out TValue value) {
            if (this.data.TryGetValue(key, out value) && value != null) {
                return true;
            }
            else {
                return false;
            }
        }
        /// <summary>
        /// Only reached when the lookup found no value or a null one; a stored null is replaced.
        /// </summary>
        private TValue addValue(TKey index) {
            TValue value = new TValue();
            // it is important not to make a boundary check here, because this is an internal method
            this.data[index] = value;
            return value;
        }

        private TValue getValue(TKey index) {
            TValue value;
            bool found = this.data.TryGetValue(index, out value);
            // A key stored with a null value falls through to addValue, which replaces it.
            if (!found || value == null) {
                return this.addValue(index);
            }
            return value;
        }
    }

}
