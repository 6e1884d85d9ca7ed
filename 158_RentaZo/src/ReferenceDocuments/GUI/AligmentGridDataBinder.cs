namespace RentaZo.ReferenceDocuments.GUI
{
    /// <summary>
    /// Provides interface for the data in a <see cref="T:RentaZo.Controls.GridView`2" />.
    /// </summary>
    public class AligmentGridDataBinder : RentaZo.Controls.IGridDataBinder<AlignmentGUIRowData>
    {
        public event RentaZo.Controls.IGridDataBinderDataUpdatedHandler DataUpdated;

        private AlignmentDocument doc;

        /// <exclude />
        public AligmentGridDataBinder(AlignmentDocument doc)
        {
            this.doc = doc;
        }

        /// <summary>
        /// Number of rows actually available.
        /// </summary>
        public int RowCount
        {
            get
            {
                return doc.GridData.Count;
            }
        }

        /// <summary>
        /// Maximum number of rows that can fit into the grid view at the current state. Depending on the strategy, it may be that
        /// it will never have a lot more rows than the number of visible rows.
        /// </summary>
        public int MaxRowNumber
        {
            get
            {
                // One more than RowCount, so the grid can show a row past the last data row; with
                // 10 data rows this returns 11.
                return doc.GridData.Count + 1;   //also account for the input area row
            }
        }

        /// <summary>
        /// Gets the real number of a row from the data index. Data window might shift, so have the real numbers in
        /// case the user is interested. Indexes can be considered as ids subject to cache window moves.
        /// </summary>
        /// <param name="row">Index in the data window cache.</param>
        /// <returns>Actual row number in the original data that the <paramref name="row"/> parameter represents.</returns>
        public int GetOriginalRowNumber(int row)
        {
            // Rows map one to one onto doc.GridData with no window offset, so a data index is
            // already the original row number.
            return row;
        }

        /// <summary>
        /// Indexer for the grid data.
        /// </summary>
        /// <param name="row">Index in the data window.</param>
        public AlignmentGUIRowData this[int row]
        {
            get
            {
                return doc.GridData[row];
            }
            set
            {
                doc.GridData[row] = value;
            }
        }

        /// <summary>
        /// Forces the saving of data into the underlying storage mechanism. Losing focus might not force saving.
        /// </summary>
        public void ForceSaveData()
        {
            // Saving is left to the document; this binder keeps no copy of the rows of its own.
            doc.SaveDocument();
        }

        /// <summary>
        /// Update flags. They are to be used by GridView
        /// </summary>
        public bool IsRowUpdated(int row)
        {
            return doc.GridData[row].Updated;
        }

        /// <summary>
        /// Clears only the given row; the row index must be valid in doc.GridData, as for the
        /// indexer.
        /// </summary>
        public void ClearUpdateFlag(int row)
        {
            doc.GridData[row].Updated = false;
        }

        public void DataUpdateReadyOnView()
        {
            // Clears every row's flag once the view has taken in the changes, so IsRowUpdated
            // reports false for all rows until a row is marked again.
            foreach (AlignmentGUIRowData rowData in doc.GridData)
            {
                rowData.Updated = false;
            }
        }

        /// <summary>
        /// Notifies the grid view that data underneath changed and may be visible.
        /// </summary>
        public void UpdateView()
        {
            // With no handler attached the call is skipped, so nothing is redrawn and no exception
            // is thrown.
            if (DataUpdated != null)
                DataUpdated(false);
        }
    }
}
