/*
 * Presents a chosen subset of another export handler's items as a handler of its own, numbered
 * from zero. The constructor builds a map from each local position to the item's position in the
 * wrapped handler. Item reads translate positions through that map and then delegate. Info,
 * satellite resources, term counts and the image flag pass straight through. Dispose only marks
 * the object disposed and never disposes the wrapped handler.
 */
using System;
using System.Collections.Generic;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
    public class SelectionExportHandler : ITBExportHandler, IDisposable
    {
        private readonly ITBExportHandler exportHandler;
        /// <summary>
        /// Key is the position in this handler (0 to Count-1), and the value is the position in the
        /// wrapped handler; for example, selectedItems [7, 3] gives 0→7 and 1→3.
        /// </summary>
        private readonly Dictionary<int, int> itemPositionMap;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="exportHandler">The export handler to construct from</param>
        /// <param name="selectedItems">Item positions of the selected items in the underlying handler</param>
        public SelectionExportHandler(ITBExportHandler exportHandler, List<int> selectedItems)
        {
            this.exportHandler = exportHandler;
            itemPositionMap = new Dictionary<int, int>(selectedItems.Count);
            for (int i = 0; i < selectedItems.Count; i++)
            {
                // Keys are the loop index, so Add cannot hit a duplicate key even when
                // selectedItems repeats a position; two local positions then refer to the same
                // wrapped item. An empty list yields ItemCount 0.
                itemPositionMap.Add(i, selectedItems[i]);
            }
        }

        /// <summary>
        /// Translated item positions given as range.
        /// </summary>
        /// <param name="startItemPos">Start item.</param>
        /// <param name="count">Item count.</param>
        /// <returns>Translated indexes.</returns>
        private int[] translateItemRange(int startItemPos, int count)
        {
            int[] res = new int[count];
            // With startItemPos 1 and count 2 this reads map[1] and map[2]; a position past the
            // selection throws KeyNotFoundException.
            for (int i = 0; i < count; i++)
                res[i] = itemPositionMap[startItemPos + i];
            return res;
        }

        /// <summary>
        /// Translates an array of item positions from their positions in this handler
        /// to the position in entry.
        /// </summary>
        /// <param name="itemPos">List to translate</param>
        /// <returns>Translated list.</returns>
        private int[] translateItems(int[] itemPos)
        {
            int[] res = new int[itemPos.Length];
            for (int i = 0; i < itemPos.Length; i++)
                res[i] = itemPositionMap[itemPos[i]];
            return res;
        }

        private ItemDescriptor getItem(int itemPos)
        {
            // Every single-item accessor goes through here, so an out-of-range position fails at
            // the dictionary lookup before the wrapped handler is called.
            return exportHandler.GetItem(itemPositionMap[itemPos]);
        }


        #region ITBExportHandler members

        public int ItemCount
        {
            // Reports the size of the selection, not of the wrapped handler.
            get { return itemPositionMap.Count; }
        }

        public ItemDescriptor GetItem(int itemPos)
        {
            return getItem(itemPos);
        }

        public TBEntry GetItemEntry(int itemPos)
        {
            return getItem(itemPos).Entry;
        }

        public bool GetItemNeedsModeration(int itemPos)
        {
            return getItem(itemPos).NeedsModeration;
        }

        public TBEntryAtomicModificationEx[] GetItemChangeLog(int itemPos)
        {
            return getItem(itemPos).ChangeLog;
        }

        public ITBSatelliteResource GetSatelliteResource(Guid guid)
        {
            return exportHandler.GetSatelliteResource(guid);
        }

        public Dictionary<string, int> MaximumTermCounts
        {
            get { return exportHandler.MaximumTermCounts; }
        }

        public TBInfo Info
        {
            get { return exportHandler.Info; }
        }


        public KeyValuePair<int, ItemDescriptor>[] GetItems(int[] itemPos)
        {
            return exportHandler.GetItems(translateItems(itemPos));
        }

        public byte[] GetItemRangeZipped(int startItemPos, int count)
        {
            throw new NotImplementedException("This function should not be needed.");
        }

        public byte[] GetItemsZipped(int[] itemPos)
        {
            throw new NotImplementedException("This function should not be needed.");
        }

        public bool ReturnImages
        {
            get { return exportHandler.ReturnImages; }
            // The setter writes through, so it changes the flag on the wrapped handler itself.
            set { exportHandler.ReturnImages = value; }
        }

        public string UserName
        {
            get { throw new NotSupportedException(); }
        }

        #endregion


        #region IDisposable member
        public void Dispose()
        {
            dispose(true);
        }
        #endregion

        #region destructor and resource cleanup

        /// <summary>
        /// Remember if we have done the work
        /// </summary>
        protected bool disposed = false;

        /// <summary>
        /// Perform a full cleanup according to Microsoft design
        /// </summary>
        /// <param name="disposing">Only dispose managed if true</param>
        protected virtual void dispose(bool disposing)
        {
            Bridarix.Utils.Log.WriteVerbose("Disposing SelectionExportHandler.");

            // The log call comes before this check, so repeated Dispose calls still log.
            if (disposed) return;

            if (disposing)
            {
                // Only the explicit Dispose path passes true; the finalizer passes false and does
                // not suppress itself.
                GC.SuppressFinalize(this);
            }

            disposed = true;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~SelectionExportHandler()
        {
            dispose(false);
            Bridarix.Utils.Log.WriteVerbose("SelectionExportHandler finalized.");
        }

        #endregion

        public ITBExportHandler UnderlyingHandler
        {
            // Returns the wrapped handler, which this class holds but never disposes, so its
            // lifetime stays with whoever created it.
            get { return exportHandler; }
        }

        public void ChangeFilterSort(TBSortDimension sortDimension, TBSortOrder sortOrder, TBFilter filter)
        {
            throw new NotSupportedException();
        }
    }
}
