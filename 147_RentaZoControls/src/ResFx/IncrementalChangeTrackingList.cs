/*
 * Extends a sortable binding list so it keeps two side lists, NewList and DeleteList, holding the
 * items added and removed since the last ResetChanges. The insert and remove overrides let an add
 * cancel an earlier remove of an equal item and the other way round, so the two lists hold net
 * changes.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Controls.ResFx {
    public class IncrementalChangeTrackingList<T> : RentaZo.Common.Data.SortableBindingList<T> {
        private List<T> deleteItems = new List<T>();
        private List<T> newItems = new List<T>();

        public IncrementalChangeTrackingList(IList<T> source) : base(source)
        {
        }

        public IncrementalChangeTrackingList()
        {
        }

        public List<T> DeleteList {
            get {
                return deleteItems;
            }
        }

        public List<T> NewList {
            get {
                return newItems;
            }
        }

        /// <summary>
        /// Hooks the binding-list insertion path, so Add, Insert and binding-driven additions are
        /// all tracked.
        /// </summary>
        protected override void InsertItem(int index, T itemToAdd)
        {
            bool inserted = false;
            // Checks each recorded deletion with Equals. If the item was removed earlier, the
            // first match is dropped instead of recording an addition. Example: remove A, then add
            // A back, and DeleteList goes from [A] to [] while NewList stays empty.
            for (int i = 0; i < deleteItems.Count; i++)
            {
                if (deleteItems[i].Equals(itemToAdd))
                {
                    deleteItems.RemoveAt(i);
                    inserted = true;
                    break;
                }
            }
            if (!inserted)
                newItems.Add(itemToAdd);
            base.InsertItem(index, itemToAdd);
        }

        protected override void RemoveItem(int index)
        {
            bool direct = false;
            // The item is read before base.RemoveItem runs, because afterwards the index no longer
            // points to it. An item still in NewList is only dropped from NewList and never
            // reaches DeleteList.
            T deleted = base.Items[index];
            for (int i = 0; i < newItems.Count; i++)
            {
                if (newItems[i].Equals(deleted))
                {
                    newItems.RemoveAt(i);
                    direct = true;
                    break;
                }
            }
            if (!direct)
                deleteItems.Add(deleted);
            
            base.RemoveItem(index);
        }

        /// <summary>
        /// Clears both change lists without touching the list contents, so the current contents
        /// become the new starting point for tracking.
        /// </summary>
        public void ResetChanges() {
            newItems.Clear();
            deleteItems.Clear();
        }

        /// <summary>
        /// Records a change directly, without the cancel-out check that InsertItem and RemoveItem
        /// perform.
        /// </summary>
        public void AddNewDeleted(T item) {
            deleteItems.Add(item);
        }

        /// <summary>
        /// Like AddNewDeleted, this appends even if the item is already in either list.
        /// </summary>
        public void AddNewNew(T item) {
            newItems.Add(item);
        }
    }
}
