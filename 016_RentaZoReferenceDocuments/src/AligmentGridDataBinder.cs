using RentaZo.Controls;
using System.Linq;

namespace RentaZo.ReferenceDocuments {
    /// <summary>
    /// Grid binder for alignment documents; rows come from the document's GridData list.
    /// </summary>
    public class AligmentGridDataBinder : IGridDataBinder<AlignmentRowData> {
        #region Data members

        AlignmentDocument doc;
        private IGridDataBinderDataUpdatedHandler m_eventDataUpdated;

        #endregion

        #region Constructor

        public AligmentGridDataBinder(AlignmentDocument doc) {
            this.doc = doc;
        }

        #endregion

        #region IGridDataBinder<AlignmentRowData> Members

        /// <summary>
        /// Number of rows in the grid.
        /// </summary>
        public int RowCount {
            get { return doc.GridData.Count; }
        }

        /// <summary>
        /// Maximum row number the grid must be prepared to show as a header.
        /// </summary>
        public int MaxRowNumber {
            // One more than the row count, so the grid can show one-based headers.
            get { return doc.GridData.Count + 1; }
        }

        /// <summary>
        /// Gets the actual row number from a grid row index.
        /// </summary>
        /// <param name="row">Grid row.</param>
        public int GetOriginalRowNumber(int row) {
            return row + 1;
        }

        /// <summary>
        /// Returns row data for the grid as objects. The grid will take care of creating its own
        /// representation for the data.
        /// </summary>
        public AlignmentRowData this[int row] {
            get { return doc.GridData[row]; }
            set { doc.GridData[row] = value; }
        }

        /// <summary>
        /// Immediately saves unsaved editor data.
        /// </summary>
        public void ForceSaveData() {
            doc.SaveDocument();
        }

        /// <summary>
        /// Reports whether the row changed since its flag was last cleared, so the grid sends it
        /// again for display.
        /// </summary>
        public bool IsRowUpdated(int row) {
            return doc.GridData[row].Updated;
        }

        public void ClearUpdateFlag(int row) {
            doc.GridData[row].Updated = false;
        }

        /// <summary>
        /// Once the view has caught up, every row is marked as shown in one pass.
        /// </summary>
        public void DataUpdateReadyOnView() {
            foreach (AlignmentRowData rowData in doc.GridData)
                rowData.Updated = false;
        }

        public void UpdateView() {
            if (m_eventDataUpdated != null)
                m_eventDataUpdated(false);
        }

		/// <summary>
		/// Data updated event of the underlying control. It is the control that can call this,
		/// since only the control knows when its data has been refreshed on the UI.
		/// </summary>
		public event IGridDataBinderDataUpdatedHandler DataUpdated {
			add { m_eventDataUpdated += value; }
			remove { m_eventDataUpdated -= value; }
		}

        #endregion
    }

}
