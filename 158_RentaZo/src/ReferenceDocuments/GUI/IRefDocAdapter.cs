/*
 * Contract for adjusting a DataGridView's columns and handling its row pre-paint event.
 */
using System.Windows.Forms;

namespace RentaZo.ReferenceDocuments.GUI
{
    public interface IRefDocAdapter
    {
        void AdaptGridViewColumns(DataGridView dgv);
        void DataGridViewPrePaint(DataGridView dgv, DataGridViewRowPrePaintEventArgs e);
    }
}
