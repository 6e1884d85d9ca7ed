using RentaZo.Controls;
using System.Linq;

namespace RentaZo.ReferenceDocuments {
    /// <summary>
    /// Implements the IGridDataBinder interface for the grid component of the bilingual reference
    /// document control.
    /// </summary>
    public class BiLingGridDataBinder : IGridDataBinder<BiLingRowData> {
        #region Data members

        /// <summary>
        /// All row access goes straight through to the document's list, so reads and writes from
        /// the grid change the document's rows directly.
        /// </summary>
        BiLingDocument doc;
        private IGridDataBinderDataUpdatedHandler m_eventDataUpdated;

        #endregion

        #region Constructor

        public BiLingGridDataBinder(BiLingDocument doc) {
            this.doc = doc;
        }

        #endregion

        #region IGridDataBinder<BiLingRowData> Members

        /// <summary>
        /// Number of rows in the grid.
        /// </summary>
        public int RowCount {
            get { return doc.Data.Count; }
        }

        /// <summary>
        /// Maximum row number the grid must be prepared to show as a header.
        /// </summary>
        public int MaxRowNumber {
            // One more than the row count, because displayed numbers are one-based; with 10 rows
            // the grid shows headers 1 to 10 and reserves room for 11.
            get { return doc.Data.Count + 1; }
        }

        /// <summary>
        /// Gets the actual row number from a grid row index.
        /// </summary>
        /// <param name="row">Grid row.</param>
        public int GetOriginalRowNumber(int row) {
            // Grid index 0 is shown as row 1.
            return row + 1;
        }

        /// <summary>
        /// Returns row data for the grid as objects. The grid will take care of creating its own
        /// representation for the data.
        /// </summary>
        public BiLingRowData this[int rowIX] {
            get { return doc.Data[rowIX]; }
            set {
                doc.Data[rowIX] = value;
            }
        }
        
        /// <summary>
        /// Passes true, but the document's SaveDocument ignores the flag and always runs the full
        /// save path.
        /// </summary>
        public void ForceSaveData() {
            doc.SaveDocument(true);
        }

        /// <summary>
        /// Returns if the row has been updated and should be re-shipped to the control for display.
        /// </summary>
        /// <param name="row">Grid row.</param>
        /// <returns>True if there are changes to report.</returns>
        public bool IsRowUpdated(int row) {
            return doc.Data[row].Updated;
        }

        /// <summary>
        /// Clears the "row updated" flag in the given row.
        /// </summary>
        /// <param name="row">Grid row.</param>
        public void ClearUpdateFlag(int row) {
            doc.Data[row].Updated = false;
        }

        /// <summary>
        /// Left empty here, so update flags are cleared only row by row through ClearUpdateFlag.
        /// </summary>
        public void DataUpdateReadyOnView() { }

        /// <summary>
        /// Updates the control's view.
        /// </summary>
        public void UpdateView() {
            // Raises the event only when a handler is attached; the false argument is passed
            // through unchanged to every subscriber.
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
