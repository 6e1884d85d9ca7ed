/*
 * Shared grid helpers that each take a per-row predicate: one greys out the matching rows, and the
 * other removes matching rows from the current selection.
 */
using System;
using System.Windows.Forms;

namespace RentaZo.Networking.Client.Security.GridView {
    class DataGridViewEventResolver {
        internal static void DisableRow(DataGridViewRowCollection rows, Func<DataGridViewRow, bool> shouldDisable) {
            foreach (DataGridViewRow row in rows) {
                if (shouldDisable(row)) {
                    // Only the text colour changes, so the row can still be selected;
                    // DisableRowBeingSelected handles that part.
                    row.DefaultCellStyle.ForeColor = System.Drawing.Color.DimGray;
                }
            }
        }

        internal static void DisableRowBeingSelected(DataGridViewSelectedRowCollection selectedRows, Func<DataGridViewRow, bool> shouldNotSelected) {
            foreach (DataGridViewRow selectedRow in selectedRows) {
                if (shouldNotSelected(selectedRow)) {
                    selectedRow.Selected = false;
                }
            }
        }
    }
}
