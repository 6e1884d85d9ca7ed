using RentaZo.Common;
using RentaZo.Common.Data;
using RentaZo.Controls;
using System.Windows.Forms;

namespace RentaZo.Project
{
    /// <summary>
    /// Base for the objects that fill a TranslationDocDataGridView's rows, and sort and validate
    /// them. Initialize must run before CreateRows.
    /// </summary>
    public abstract class TranslationDocDataSourceManagerBase
    {
        protected TranslationDocDataGridView dataGridView;
        protected TranslationDocDataGridViewFormatterBase formatter;

        public void Initialize(TranslationDocDataGridView dataGridView, TranslationDocDataGridViewFormatterBase formatter)
        {
            this.dataGridView = dataGridView;
            this.formatter = formatter;
        }

        /// <summary>
        /// Create rows.
        /// </summary>
        public abstract void CreateRows();

        /// <summary>
        /// Get displayed record to the specified row.
        /// </summary>
        /// <param name="rowIndex">Row index.</param>
        /// <returns></returns>
        public abstract object GetDisplayedRecord(int rowIndex);

        /// <summary>
        /// Sort data.
        /// </summary>
        /// <param name="dataPropertyName"></param>
        /// <param name="sortOrder"></param>
        public abstract void Sort(string dataPropertyName, SortOrder sortOrder);

        /// <summary>
        /// Handle cell value changed event.
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="columnIndex"></param>
        /// <param name="value"></param>
        /// <returns>If value is changed, the data source needs update</returns>
        public abstract bool HandleCellValueChanged(int rowIndex, int columnIndex, object value);

        /// <summary>
        /// The default accepts every value. Subclasses override it to reject input.
        /// </summary>
        public virtual TranslationDocDataGridView.CellValueCheckResult CellValueIsCorrect(int rowIndex, int columnIndex, object value)
        {
            // Value is always correct.
            return new TranslationDocDataGridView.CellValueCheckResult();
        }
    }
}
