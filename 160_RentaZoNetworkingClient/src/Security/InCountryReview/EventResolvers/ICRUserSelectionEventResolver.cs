using System.Windows.Forms;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Client.Security.InCountryReview.EventResolvers
{
    /// <summary>
    /// ICR user group member selection event resolver class definition.
    /// </summary>
    internal class ICRUserSelectionEventResolver
    {
        /// <summary>
        /// Disable builtin administrator row method.
        /// </summary>
        internal void DisableBuiltInAdminRow(DataGridViewRowCollection rows)
        {
            GridView.DataGridViewEventResolver.DisableRow(rows, IsSelectedRowAdmin);
        }

        /// <summary>
        /// Disables the builtin admin cell being selected method.
        /// </summary>
        internal void DisableBuiltInAdminBeingSelected(DataGridViewSelectedRowCollection selectedRows)
        {
            GridView.DataGridViewEventResolver.DisableRowBeingSelected(selectedRows, IsSelectedRowAdmin);
        }

        /// <summary>
        /// DataBoundItem must be a UserInfoGui. Another type throws on the cast, and a row without
        /// a bound item throws on GetUserInfo.
        /// </summary>
        private static bool IsSelectedRowAdmin(DataGridViewRow row)
        {
            UserInfo userInfo = ((UserInfoGui)row.DataBoundItem).GetUserInfo();
            // Matching is by SID, so the built-in admin is still found if the account has been
            // renamed.
            return userInfo.Sid == Sid.BuiltInSids.admin;
        }
    }
}
