/*
 * Records pending additions and deletions of items of type T in two lists that cancel each other
 * out, so the lists hold only the net change since the last reset; the object also carries a
 * timestamp and exposes itself as its own data payload.
 */
namespace RentaZo.Common.ResFx
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class IncrementalChangeData<T> : IDataWithTimestamp
    {
        private List<T> deleteItems = new List<T>();
        public List<T> DeleteList
        {
            get
            {
                return this.deleteItems;
            }
        }

        private List<T> newItems = new List<T>();
        public List<T> NewList
        {
            get
            {
                return this.newItems;
            }
        }

        /// <summary>
        /// Matching uses Equals and removes only the first equal pending deletion; for example
        /// AddNew(x) after RemoveItem(x) leaves both lists empty, while AddNew(x) twice puts x in
        /// NewList twice.
        /// </summary>
        public void AddNew(T itemToAdd)
        {
            for (int i = 0; i < this.deleteItems.Count; ++i)
            {
                if (this.deleteItems[i].Equals(itemToAdd))
                {
                    this.deleteItems.RemoveAt(i);
                    return;
                }
            }
            this.newItems.Add(itemToAdd);
        }

        public void RemoveItem(T itemToRemove)
        {
            for (int i = 0; i < this.newItems.Count; ++i)
            {
                if (this.newItems[i].Equals(itemToRemove))
                {
                    this.newItems.RemoveAt(i);
                    return;
                }
            }
            this.deleteItems.Add(itemToRemove);
        }

        public void ResetChanges()
        {
            this.newItems.Clear();
            this.deleteItems.Clear();
        }

        public bool HasChanges
        {
            get
            {
                return (this.newItems.Count > 0) || (this.deleteItems.Count > 0);
            }
        }

        public System.DateTime Timestamp { get; set; }

        /// <summary>
        /// Returns the instance itself.
        /// </summary>
        public object Data
        {
            get
            {
                return this;
            }
        }
    }
}
