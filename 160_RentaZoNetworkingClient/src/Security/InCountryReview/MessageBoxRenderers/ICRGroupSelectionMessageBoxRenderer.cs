using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Client.Security.InCountryReview.MessageBoxRenderers
{
    /// <summary>
    /// ICR user group selection message box renderer class definition.
    /// </summary>
    internal class ICRGroupSelectionMessageBoxRenderer
    {
        /// <summary>
        /// Renders the agree to add user to ICR method.
        /// </summary>
        internal bool RenderAgreeToAddUserToICR(IWin32Window owner)
        {
            string title = Localize("Server.ServerAdministratorForm.NewUserForm.AddUserToInCountryReviewersGroup.Title");
            string body = Localize("Server.ServerAdministratorForm.NewUserForm.AddUserToInCountryReviewersGroup.Body");

            // Cancel is the default button, so pressing Enter does not add the user. Only an OK
            // click returns true; closing the box counts as a refusal.
            return MessageBox.Show(owner, body, title, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK;
        }

        /// <summary>
        /// Renders the agree to exclude user from ICR method.
        /// </summary>
        internal bool RenderAgreeToExcludeUserFromICR(IWin32Window owner)
        {
            string title = Localize("Server.ServerAdministratorForm.NewUserForm.ExcludeUserFromInCountryReviewersGroup.Title");
            string body = Localize("Server.ServerAdministratorForm.NewUserForm.ExcludeUserFromInCountryReviewersGroup.Body");

            // Cancel is the default here as well, so pressing Enter keeps the user in the group.
            // Only OK returns true.
            return MessageBox.Show(owner, body, title, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK;
        }

        /// <summary>
        /// Keys are resolved through the shared resource manager, so the title and body follow the
        /// client's UI language.
        /// </summary>
        private static string Localize(string key)
        {
            return RentaZoResourceManager.Instance.GetString(key);
        }
    }
}
