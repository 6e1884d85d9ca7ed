using System.Windows.Forms;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Client.Security.InCountryReview.EventResolvers
{
    /// <summary>
    /// ICR group selection event resolver class definition.
    /// </summary>
    internal class ICRGroupSelectionEventResolver
    {
        /// <summary>
        /// Disables the ICR row method.
        /// </summary>
        internal void DisableICRRow(
            DataGridViewRowCollection rows)
        {
            GridView.DataGridViewEventResolver.DisableRow(rows, IsSelectedRowICR);
        }

        /// <summary>
        /// Disables the ICR being selected method.
        /// </summary>
        internal void DisableICRBeingSelected(
            DataGridViewSelectedRowCollection selectedRows)
        {
            GridView.DataGridViewEventResolver.DisableRowBeingSelected(selectedRows, IsSelectedRowICR);
        }

        /// <summary>
        /// DataBoundItem must be a GroupInfoGui. A row bound to another type throws on the cast,
        /// and an unbound row throws on GetGroupInfo.
        /// </summary>
        private static bool IsSelectedRowICR(DataGridViewRow row)
        {
            GroupInfo group = ((GroupInfoGui)row.DataBoundItem).GetGroupInfo();
            // Matching is by SID, not by name, so the group is still found if its display name
            // differs.
            return group.Sid == Sid.BuiltInSids.InCountryReviewers;
        }
    }
}
