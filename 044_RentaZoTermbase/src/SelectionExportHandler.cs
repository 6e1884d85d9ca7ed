/*
 * Presents a chosen subset of another export handler's items as a dense list indexed from 0. The
 * constructor maps each selection index to its underlying position, and every positional read
 * translates through that map before delegating; the properties shown pass straight through. When
 * the wrapped handler is a RemoteTBExportHandler, single-item reads first prefetch a window of
 * nearby selected items into its cache. Zipped reads are not supported and throw
 * NotImplementedException.
 */
using TBEntryEx = RentaZo.Termbase.Common.TBEntry;
using Bridarix.Utils;
namespace RentaZo.Termbase.Legacy
{
    using RentaZo.Common;
    using RentaZo.Termbase.Common;
    using System;
    using System.Collections.Generic;

    public class SelectionExportHandler : ITBExportHandler, IDisposable
    {
        private ITBExportHandler exportHandler;
        /// <summary>
        /// Maps selection index to underlying item position, with keys 0 to Count-1 in the order of
        /// the constructor's list; a position listed twice gets two keys.
        /// </summary>
        private Dictionary<int, int> itemPositionMap;
        protected bool disposed;

        /// <summary>
        /// selectedItems must not be null; a null exportHandler is only noticed on first use.
        /// </summary>
        public SelectionExportHandler(ITBExportHandler exportHandler, List<int> selectedItems)
        {
            this.exportHandler = exportHandler;
            this.itemPositionMap = new Dictionary<int, int>(selectedItems.Count);
            for (int i = 0; i < selectedItems.Count; i++)
            {
                this.itemPositionMap.Add(i, selectedItems[i]);
            }
        }

        ~SelectionExportHandler()
        {
            this.dispose(false);
            Log.WriteVerbose("SelectionExportHandler finalized.");
        }

        public void Dispose()
        {
            this.dispose(true);
        }

        /// <summary>
        /// The wrapped handler is not disposed; this only marks the wrapper disposed and suppresses
        /// finalization on an explicit call.
        /// </summary>
        protected virtual void dispose(bool disposing)
        {
            Log.WriteVerbose("Disposing SelectionExportHandler.");
            if (!this.disposed)
            {
                if (disposing)
                {
                    GC.SuppressFinalize(this);
                }
                this.disposed = true;
            }
        }

        /// <summary>
        /// Gets the underlying position for the entry, then scans the map for a selection index
        /// holding it. Returns -1 when the entry is missing from either the underlying view or the
        /// selection. If a position appears twice, the first matching key met in enumeration is
        /// returned.
        /// </summary>
        public int GetEntryPosition(int entryID)
        {
            int num = this.exportHandler.GetEntryPosition(entryID);
            if (num == -1)
            {
                return -1;
            }
            foreach (KeyValuePair<int, int> pair in this.itemPositionMap)
            {
                if (pair.Value == num)
                {
                    return pair.Key;
                }
            }
            return -1;
        }

        /// <summary>
        /// If the item is not cached, caches a window of PredictSize selection indices on each side
        /// of itemPos, clamped to 0 and ItemCount. For example, with PredictSize 100, ItemCount 150
        /// and itemPos 30, the window is 0 to 130, so the underlying positions of indices 0 to 129
        /// are cached in one call. Handlers of any other type are read without prefetching.
        /// </summary>
        private ItemDescriptor getItem(int itemPos)
        {
            RemoteTBExportHandler exportHandler = this.exportHandler as RemoteTBExportHandler;
            if ((exportHandler != null) && !exportHandler.IsItemCached(this.itemPositionMap[itemPos]))
            {
                int num = itemPos - exportHandler.PredictSize;
                int num2 = itemPos + exportHandler.PredictSize;
                if (num < 0)
                {
                    num = 0;
                }
                if (num2 > this.ItemCount)
                {
                    num2 = this.ItemCount;
                }
                exportHandler.CacheItems(this.translateItemRange(num, num2 - num));
            }
            return this.exportHandler.GetItem(this.itemPositionMap[itemPos]);
        }

        public RentaZo.Termbase.Common.ItemDescriptor GetItem(int itemPos)
        {
            return this.getItem(itemPos);
        }

        public TBEntryEx GetItemEntry(int itemPos)
        {
            return this.getItem(itemPos).Entry;
        }

        /// <summary>
        /// The range is turned into explicit underlying positions and read with GetItems, because
        /// selected positions need not be contiguous.
        /// </summary>
        public KeyValuePair<int, RentaZo.Termbase.Common.ItemDescriptor>[] GetItemRange(int startItemPos, int count)
        {
            return this.exportHandler.GetItems(this.translateItemRange(startItemPos, count));
        }

        public byte[] GetItemRangeZipped(int startItemPos, int count)
        {
            throw new NotImplementedException("This function should not be needed.");
        }

        public RentaZo.Termbase.Common.TBEntryAtomicModificationEx[] GetItemChangeLog(int itemPos)
        {
            return this.getItem(itemPos).ChangeLog;
        }

        public KeyValuePair<int, RentaZo.Termbase.Common.ItemDescriptor>[] GetItems(int[] itemPos)
        {
            return this.exportHandler.GetItems(this.translateItems(itemPos));
        }

        public byte[] GetItemsZipped(int[] itemPos)
        {
            throw new NotImplementedException("This function should not be needed.");
        }
        public bool GetItemNeedsModeration(int itemPos)
        {
            return getItem(itemPos).NeedsModeration;
        }

        public RentaZo.Termbase.Common.ITBSatelliteResource GetSatelliteResource(Guid guid)
        {
            return this.exportHandler.GetSatelliteResource(guid);
        }

        public Dictionary<string, int> MaximumTermCounts
        {
            get
            {
                return this.exportHandler.MaximumTermCounts;
            }
        }

        /// <summary>
        /// Number of selected items, not the size of the underlying view.
        /// </summary>
        public int ItemCount
        {
            get
            {
                return this.itemPositionMap.Count;
            }
        }

        public TBGlobalInfo Info
        {
            get
            {
                return this.exportHandler.Info;
            }
        }

        public bool ReturnImages
        {
            get
            {
                return this.exportHandler.ReturnImages;
            }
            set
            {
                this.exportHandler.ReturnImages = value;
            }
        }

        public ITBExportHandler UnderlyingHandler
        {
            get
            {
                return this.exportHandler;
            }
        }

        public string UserName
        {
            get
            {
                return this.exportHandler.UserName;
            }
        }

        public bool SupportsCustomPrefix
        {
            get
            {
                return this.exportHandler.SupportsCustomPrefix;
            }
        }

        /// <summary>
        /// Any index from startItemPos to startItemPos+count-1 that is outside the selection throws
        /// KeyNotFoundException; a count of 0 gives an empty array.
        /// </summary>
        private int[] translateItemRange(int startItemPos, int count)
        {
            int[] numArray = new int[count];
            for (int i = 0; i < count; i++)
            {
                numArray[i] = this.itemPositionMap[startItemPos + i];
            }
            return numArray;
        }

        /// <summary>
        /// Translates each selection index in order; an index not in the map throws
        /// KeyNotFoundException.
        /// </summary>
        private int[] translateItems(int[] itemPos)
        {
            int[] numArray = new int[itemPos.Length];
            for (int i = 0; i < itemPos.Length; i++)
            {
                numArray[i] = this.itemPositionMap[itemPos[i]];
            }
            return numArray;
        }
    }
}
