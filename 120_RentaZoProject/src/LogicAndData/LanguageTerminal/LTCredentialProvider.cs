/*
 * Supplies Language Terminal credentials from the stored preferences and offers a check that warns
 * the user when no credentials are stored.
 */
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Controls;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
	internal class LTCredentialProvider : Common.LanguageTerminal.LTCredentialProvider
	{
		#region Protected methods

        /// <summary>
        /// Returns null unless both encrypted values are stored; otherwise the values are decrypted
        /// through the UserName and Password properties.
        /// </summary>
        protected override LTCredential handleGetEVCredential()
		{
            LanguageTerminalOptions prefs = LanguageTerminalPreferences.Get();
			if (!prefs.IsSet())
				return null;
			
            return new LTCredential(prefs.UserName, prefs.Password);
		}

		#endregion
        
        /// <summary>
        /// Returns false after showing a warning when no credentials exist, so callers can simply
        /// return.
        /// </summary>
        public static bool VerifyHasLTCredentials()
        {
            LTCredential credentials = GetEVCredential();
            if (credentials == null)
            {
                MessageBox.Show(
                    ThreadParentFormHelper.CurrentThreadsParentForm,
                    RentaZoResourceManager.Instance.GetString("LanguageTerminal.NoAccount.Message"),
                    AppDefines.AppName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }
	}
}
