/*
 * Shows the dialogs a user form needs around the in-country reviewers group. There are two
 * OK/Cancel confirmations, one for joining and one for leaving, and one OK-only warning that
 * joining needs Online package workflow. Each dialog takes its title and body from resource keys
 * and is owned by the form, so it is modal to it.
 */
using RentaZo.Common;

namespace RentaZo.Networking.Client.Security.InCountryReview.NewUserForm {
    internal class IcrNewUserFormMessageBoxRenderer {
        readonly RentaZo.Networking.Client.Security.NewUserForm owner;

        public IcrNewUserFormMessageBoxRenderer(RentaZo.Networking.Client.Security.NewUserForm owner) {
            this.owner = owner;
        }

        internal bool RenderAgreeToAddUserToIcr() {
            string title = Localize("Server.ServerAdministratorForm.NewUserForm.AddUserToInCountryReviewersGroup.Title");
            string body = Localize("Server.ServerAdministratorForm.NewUserForm.AddUserToInCountryReviewersGroup.Body");
            // Cancel is the default button, so pressing Enter declines; the method returns true
            // only when OK is clicked.
            return System.Windows.Forms.MessageBox.Show(owner, body, title,
                    System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question,
                    System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.OK;
        }

        internal bool RenderAgreeToExcludeUserFromIcr() {
            string title = Localize("Server.ServerAdministratorForm.NewUserForm.ExcludeUserFromInCountryReviewersGroup.Title");
            string body = Localize("Server.ServerAdministratorForm.NewUserForm.ExcludeUserFromInCountryReviewersGroup.Body");
            // Same pattern as the add confirmation: pressing Escape or closing the box yields
            // Cancel, which gives false.
            return System.Windows.Forms.MessageBox.Show(owner, body, title,
                    System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question,
                    System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.OK;
        }

        internal void RenderOnlineWorkflowNeededForIcr() {
            string title = Localize("Server.ServerAdministratorForm.NewUserForm.OnlineWorkflowNeededForInCountryReviewer.Title");
            string body = Localize("Server.ServerAdministratorForm.NewUserForm.OnlineWorkflowNeededForInCountryReviewer.Body");
            // The result is discarded; the caller returns false by itself after this warning.
            System.Windows.Forms.MessageBox.Show(owner, body, title,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Keys resolve through RentaZoResourceManager.Instance, and this class adds no fallback
        /// for a missing key.
        /// </summary>
        static string Localize(string key) {
            return RentaZoResourceManager.Instance.GetString(key);
        }
    }
}
