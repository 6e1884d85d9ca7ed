/*
 * Orders ListView items by the text of one sub-item column, compared with culture-sensitive
 * string.Compare, and reverses the result when the order is Descending; the parameterless
 * constructor sorts column 0 ascending.
 */
using System.Collections;
using System.Windows.Forms;

namespace RentaZo.Utils.Gui.Activator
{
    /// <summary>
    /// Implements the manual sorting of items by columns.
    /// </summary>
    internal class ListViewItemComparer : IComparer
    {
        public ListViewItemComparer()
        {
            this.col = 0;
            this.so = SortOrder.Ascending;
        }
        public ListViewItemComparer(int column, SortOrder sortOrder)
        {
            this.col = column;
            this.so = sortOrder;
        }
        public int Compare(object x, object y)
        {
            int iCompareValue;

            // Both arguments must be ListViewItems with at least col+1 sub-items, otherwise the
            // cast or index throws.
            iCompareValue = string.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text);
            // Any order other than Descending, including None, sorts ascending.
            if (so == SortOrder.Descending)
                return -iCompareValue;
            return iCompareValue;
        }
        private int col;
        private SortOrder so;
    }
}
