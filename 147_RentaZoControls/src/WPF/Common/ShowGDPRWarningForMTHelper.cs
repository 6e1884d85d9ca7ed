using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Controls.WPF.Common
{
    /// <summary>Written from its callers (no part holds it): when a machine translation configuration or plugin is turned on, warns once per
    /// session that the texts sent for translation leave the computer for the MT provider (personal data, GDPR).</summary>
    public static class ShowGDPRWarningForMTHelper
    {
        private static bool shownThisSession;

        public static void ShowGDPRWarningForMTIfNeeded(IWin32Window owner)
        {
            if (shownThisSession)
                return;
            shownThisSession = true;

            string caption = RentaZoResourceManager.Instance.GetString("ShowGDPRWarningForMT.Caption") ?? "Machine translation";
            string text = RentaZoResourceManager.Instance.GetString("ShowGDPRWarningForMT.Text")
                ?? "Texts translated with machine translation are sent to the machine translation provider. Make sure this is allowed for the personal data the documents contain (GDPR).";
            MessageBox.Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
