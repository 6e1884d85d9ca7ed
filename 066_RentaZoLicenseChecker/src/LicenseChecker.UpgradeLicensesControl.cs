using System.Threading.Tasks;
using System.Windows.Forms;

namespace RentaZo.LicenseChecker
{
    /// <summary>
    /// The wizard's second page: guides the license upgrade and refreshes the license information
    /// (LicenseUpdater online, then LicenseChecker). Written from MainForm, its only user (it is in
    /// no part).
    /// </summary>
    public class UpgradeLicensesControl : UserControl
    {
        public class RefreshResult
        {
            /// <summary>The online update and the license check both ran.</summary>
            public bool SuccessfulUpdateAndCheck { get; set; }

            /// <summary>The licenses cover the version being installed.</summary>
            public bool LicensesAreOK { get; set; }
        }

        private readonly Label lblStatus;

        public UpgradeLicensesControl(string eligibleVersionName)
        {
            lblStatus = new Label { AutoSize = true, Dock = DockStyle.Bottom };
            Controls.Add(new Label { AutoSize = true, Dock = DockStyle.Top,
                Text = string.Format(LocalizationHelper.Instance.GetString("LicenseCheckerUpgradeLicensesControlInfo"), eligibleVersionName) });
            Controls.Add(lblStatus);
        }

        public async Task<RefreshResult> RefreshLicenseInformation()
        {
            var result = new RefreshResult();
            await Task.Run(() =>
            {
                bool licensesAreOK;
                string eligibleVersionName;
                if (LicenseUpdater.Instance.TryUpdateLicensesOnline()
                    && LicenseChecker.Instance.TryCheckLicenses(out licensesAreOK, out eligibleVersionName))
                {
                    result.SuccessfulUpdateAndCheck = true;
                    result.LicensesAreOK = licensesAreOK;
                }
            });

            if (!result.SuccessfulUpdateAndCheck)
                lblStatus.Text = LocalizationHelper.Instance.GetString("LicenseCheckerUpgradeLicensesControlRefreshFailed");
            else if (!result.LicensesAreOK)
                lblStatus.Text = LocalizationHelper.Instance.GetString("LicenseCheckerUpgradeLicensesControlLicensesNotEnough");
            else
                lblStatus.Text = LocalizationHelper.Instance.GetString("LicenseCheckerUpgradeLicensesControlLicensesOK");
            return result;
        }
    }
}
