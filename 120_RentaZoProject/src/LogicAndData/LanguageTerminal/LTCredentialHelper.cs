using RentaZo.Common;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Controls;
using System.Windows.Forms;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
    /// <summary>
    /// Helper class representing the credential verification.
    /// </summary>
    public static class LTCredentialHelper
    {
        /// <summary>
        /// Checks the credentials and warns the user if no 
        /// credentials were found in the store.
        /// </summary>
        public static bool VerifyHasLTCredentials()
        {
            // Returns false after showing a warning when no credential is stored, so callers can
            // abort before making any service call.
            if (!JWTManager.Current.HasStoredCredential())
            {
                MessageBox.Show(
                    ThreadParentFormHelper.CurrentThreadsParentForm,
                    RentaZoResourceManager.Instance.GetString("LanguageTerminal.NoAccount.Message"),
                    AppDefines.AppName, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }
    }
}
