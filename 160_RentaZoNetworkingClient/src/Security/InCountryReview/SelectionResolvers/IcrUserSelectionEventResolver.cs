/*
 * Applies the shared grid helpers to a user grid so that the built-in admin user's row, matched by
 * Sid, is greyed out and dropped from any selection.
 */
using System.Windows.Forms;
using RentaZo.Networking.Client.Security.GridView;
using RentaZo.Networking.Common.Security;
using static RentaZo.Networking.Common.Security.Sid;

namespace RentaZo.Networking.Client.Security.InCountryReview.SelectionResolvers {
    internal class IcrUserSelectionEventResolver {
        internal void DisableBuiltInAdminRow(DataGridViewRowCollection rows) {
            DataGridViewEventResolver.DisableRow(rows, IsSelectedRowAdmin);
        }

        internal void DisableBuiltInAdminBeingSelected(DataGridViewSelectedRowCollection selectedRows) {
            DataGridViewEventResolver.DisableRowBeingSelected(selectedRows, IsSelectedRowAdmin);
        }

        static bool IsSelectedRowAdmin(DataGridViewRow row) {
            // Rows must be bound to UserInfoGui; any other item type makes this cast throw.
            UserInfo selectedUserInfo = ((UserInfoGui) row.DataBoundItem).GetUserInfo();
            return selectedUserInfo.Sid == BuiltInSids.admin;
        }
    }
}
