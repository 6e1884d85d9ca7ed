using System;
using System.Collections.Generic;
using RentaZo.TBInterfaces;

namespace RentaZo.Termbase.Common
{
    /// <summary>
    /// This interface is for exporting the contents of a TB without performing any editing on it. Instances are immutable and atomic: the TB
    /// may change while an instance of this interface is serving them, but the contents will remain the same until the instance is open.
    /// </summary>
    public interface ITBExportHandler : IDisposable
    {
        /// <summary>
        /// TB item count.
        /// </summary>
        int ItemCount { get; }

        /// <summary>
        /// Returns an item descriptor that was taken from a TB entry.
        /// </summary>
        ItemDescriptor GetItem(int itemPos);
        /// <summary>
        /// Returns a full copy of the entry (for example useful in conjunction with CSV export)
        /// </summary>
        TBEntry GetItemEntry(int itemPos);
        
        /// <summary>
        /// Each returned pair keys a descriptor by the requested position, so results can be
        /// matched back even if the order differs.
        /// </summary>
        KeyValuePair<int, ItemDescriptor>[] GetItems(int[] itemPos);

        /// <summary>
        /// Gets a range of items as a zipped memory stream, to make lengthy queries and transfers possible.
        /// </summary>
        byte[] GetItemRangeZipped(int startItemPos, int count);

        /// <summary>
        /// Gets the items as a zipped memory stream, to make lengthy queries and transfers possible.
        /// The items are addressed by Item IDs, not array indexes.
        /// </summary>
        byte[] GetItemsZipped(int[] itemPos);

        /// <summary>
        /// Returns a TB satellite resource with the given GUID. Nonstop access is guaranteed, i.e. you should be
        /// able to use the resource even if somebody else changes the TB since the point you obtained the export handler.
        /// Start exporting the result as soon as possible.
        /// </summary>
        ITBSatelliteResource GetSatelliteResource(Guid guid);

        /// <summary>
        /// Returns the maximum sizes of terms by language in this TB. The two-letter language codes are used as keys.
        /// The counting is done lazily, so the very first time you call this, the operation might take even minutes,
        /// but afterwards the response should be immediate.
        /// </summary>
        Dictionary<String, int> MaximumTermCounts { get; }
        /// <summary>
        /// Hides nothing; ITBDirectEditHandler inherits this and only redeclares sort and language
        /// members with new.
        /// </summary>
        TBInfo Info { get;}
        /// <summary>
        /// Changes the sorting and filtering parameters of the instance.
        /// </summary>
        void ChangeFilterSort(TBSortDimension sortDimension, TBSortOrder sortOrder, TBFilter filter);
        /// <summary>
        /// User name the handler acts as.
        /// </summary>
        string UserName { get; }

        
        /// <summary>
        /// In case ReturnImages is false, the image IDs that are present in the termbase will not be returned. When true - and only in this case, the images
        /// will be returned. Change this property only right after you have an exporter.
        /// </summary>
        bool ReturnImages { get; set; }
    }
}
