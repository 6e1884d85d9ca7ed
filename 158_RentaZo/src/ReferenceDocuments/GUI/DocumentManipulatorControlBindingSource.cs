using RentaZo.ReferenceDocuments.Common;
using RentaZo.Common.Data;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common.Data;
using System;
using System.ComponentModel;

namespace RentaZo.ReferenceDocuments.GUI
{
    /// <summary>
    /// Encapsulates data binding data and operations.
    /// </summary>
    public class DocumentManipulatorControlBindingSource
    {
        /// <summary>
        /// Define the mode of document manipulator here.
        /// </summary>
        /// <remarks> 
        /// Data in filteredSortedDataList
        ///     Import   - CheckableRefDocDisplayedRecord - for adding the check marks.
        ///     Other    - RefDocDisplayedRecord          - it does not need the marks. 
        /// </remarks>
        private DocumentManipulatorControlUIMode Mode;

        /// <summary>
        /// The bindingsource for the grid, bound to the filtered data list.
        /// </summary>
        public BindingSource BindingSource;

        /// <summary>
        /// Contains the datalist where we add the Reference Documents.
        /// </summary>
        public SortableBindingList<RefDocDisplayedRecord> DataList;
        
        /// <summary>
        /// Contains the filtered data list.
        /// </summary>
        private IBindingList filteredSortedDataList;
        public IBindingList FilteredSortedDataList
        {
            get
            {
                if (filteredSortedDataList == null)
                {
                    // The element type is fixed on first access and never changes, so Mode must be
                    // set before anything touches this property.
                    if (Mode == DocumentManipulatorControlUIMode.Import)
                    {
                        filteredSortedDataList = new SortableBindingList<CheckableRefDocDisplayedRecord>();
                    }
                    else // All other modes.
                    {
                        filteredSortedDataList = new SortableBindingList<RefDocDisplayedRecord>();
                    }
                    
                }
                return filteredSortedDataList;
            }
        }

        /// <summary>
        /// Constructor of this class.
        /// </summary>
        /// <param name="mode">The document manipulator mode.</param>
        public DocumentManipulatorControlBindingSource(DocumentManipulatorControlUIMode mode)
        {
            // Mode is assigned after DataList is created; the filtered list is built lazily, so
            // this order does not affect its element type.
            this.DataList = new SortableBindingList<RefDocDisplayedRecord>();
            this.Mode = mode;
        }

        /// <summary>
        /// This method is for adding records to DataList
        /// </summary>
        /// <param name="info">The Reference Document selected from disk</param>
        public void AddToDataList(RefDocInfo info)
        {
            DataList.Add(new RefDocDisplayedRecord(info));
        }

        /// <summary>
        /// This method is to remove all records from the DataList
        /// </summary>
        public void ClearDataList()
        {
            DataList.Clear();
        }

        /// <summary>
        /// Takes one record from DataList and adds a new record with its information
        /// to the FilteredSortedDataList (a CheckableRefDocDisplayedRecord in import mode).
        /// </summary>
        /// <param name="rec">One RefDocDisplayedRecord from the DataList</param>
        /// <param name="isChecked">Default true. If the record is checked to be added.</param>
        internal void AddFiltered(RefDocDisplayedRecord rec, bool isChecked = true)
        {
            // The record type added must match the list's element type chosen from Mode; a
            // mismatched type would be rejected by the typed list.
            if (Mode == DocumentManipulatorControlUIMode.Import)
            {
                // A new record wraps the same info, so check state lives only in the filtered list
                // and is lost when it is cleared.
                FilteredSortedDataList.Add(new CheckableRefDocDisplayedRecord(rec.GetInfo(), isChecked));
            }
            else
            {
                FilteredSortedDataList.Add(new RefDocDisplayedRecord(rec.GetInfo()));
            }
        }

        /// <summary>
        /// Clears the FilteredSortedDataList before refreshing.
        /// </summary>
        internal void ClearFiltered()
        {
            FilteredSortedDataList.Clear();
        }

        /// <summary>
        /// Get the count of documents in the FilteredSortedDataList.
        /// </summary>
        /// <returns>The count of the documents in the list.</returns>
        internal int FilteredCount()
        {
            return FilteredSortedDataList.Count;
        }

        /// <summary>
        /// Gets a list of RefDocInfo's from the FilteredSortedDataList.
        /// </summary>
        /// <returns>Returns a list of RefDocInfo objects.</returns>
        public List<RefDocInfo> FilteredInfos()
        {
            List<RefDocInfo> info = new List<RefDocInfo>();
            // Both record types are assumed to derive from RefDocDisplayedRecordBase, which makes
            // this cast valid in every mode.
            foreach (RefDocDisplayedRecordBase record in FilteredSortedDataList)
            {
                info.Add(record.GetInfo());
            }
            return info;
        }

        /// <summary>
        /// Returns RefDocInfo about the selected documents
        /// (checked records in import mode, all records otherwise).
        /// </summary>
        /// <returns>List of RefDocInfo's</returns>
        public List<RefDocInfo> GetSelectedInfos()
        {
            List<RefDocInfo> info = new List<RefDocInfo>();
            foreach (RefDocDisplayedRecordBase item in FilteredSortedDataList)
            {
                // Unchecked entries are skipped only in import mode; in other modes every filtered
                // record counts as selected, so an empty filter yields an empty list.
                if (item is CheckableRefDocDisplayedRecord checkableRec)
                {
                    if (checkableRec.IsChecked)
                    {
                        info.Add(checkableRec.GetInfo());
                    }
                }
                else
                {
                    info.Add(item.GetInfo());
                }
            }
            return info;
        }

        /// <summary>
        /// Creates the BindingSource for the Grid.
        /// </summary>
        /// <param name="action">EventHandling delegate</param>
        /// <returns>Returns an initialized BindingSource to be set to the Grid</returns>
        public BindingSource CreateBindingSource(Action<Object, EventArgs> action)
        {
            // Each call replaces the public BindingSource, and the handler attached to the
            // previous one stays on that instance.
            BindingSource = new BindingSource();
            // Binding to the property rather than the field forces the lazy list into existence,
            // so it is never null here.
            BindingSource.DataSource = FilteredSortedDataList;
            // CurrentItemChanged fires when the grid's current row changes and also when that item
            // raises a change, so the handler can run on edits as well as moves.
            BindingSource.CurrencyManager.CurrentItemChanged += new EventHandler(action);
            return BindingSource;
        }
    }
}
