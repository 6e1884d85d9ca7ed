/*
 * Applies the shared grid helpers to a group grid so that the in-country reviewers group row,
 * matched by Sid, is greyed out and dropped from any selection.
 */
using System.Windows.Forms;
using RentaZo.Networking.Client.Security.GridView;
using RentaZo.Networking.Common.Security;
using static RentaZo.Networking.Common.Security.Sid;

namespace RentaZo.Networking.Client.Security.InCountryReview.SelectionResolvers {
    internal class IcrGroupSelectionEventResolver {
        internal void DisableIcrRow(DataGridViewRowCollection rows) {
            DataGridViewEventResolver.DisableRow(rows, IsSelectedRowIcr);
        }

        internal void DisableIcrBeingSelected(DataGridViewSelectedRowCollection selectedRows) {
            DataGridViewEventResolver.DisableRowBeingSelected(selectedRows, IsSelectedRowIcr);
        }

        static bool IsSelectedRowIcr(DataGridViewRow row) {
            // Each row must be bound to a GroupInfoGui: another bound type makes the cast throw,
            // and a null item fails on GetGroupInfo.
            GroupInfo selectedGroupInfo = ((GroupInfoGui) row.DataBoundItem).GetGroupInfo();
            return selectedGroupInfo.Sid == BuiltInSids.InCountryReviewers;
        }
    }
}
