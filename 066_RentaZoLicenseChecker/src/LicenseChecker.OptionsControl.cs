using System.Windows.Forms;

namespace RentaZo.LicenseChecker
{
    /// <summary>
    /// The wizard's first page: what to do when the stored licenses do not cover the version being
    /// installed. Written from MainForm, its only user (it is in no part).
    /// </summary>
    public class OptionsControl : UserControl
    {
        public enum UserDecision
        {
            UpgradeLicenses,
            InstallLast,
            DisregardWarning
        }

        private readonly RadioButton rbUpgradeLicenses;
        private readonly RadioButton rbInstallLast;
        private readonly RadioButton rbDisregardWarning;

        public OptionsControl(string eligibleVersionName)
        {
            var lblInfo = new Label { AutoSize = true, Dock = DockStyle.Top,
                Text = string.Format(LocalizationHelper.Instance.GetString("LicenseCheckerOptionsControlInfo"), eligibleVersionName) };
            rbUpgradeLicenses = new RadioButton { AutoSize = true, Checked = true,
                Text = LocalizationHelper.Instance.GetString("LicenseCheckerOptionsControlUpgradeLicenses") };
            rbInstallLast = new RadioButton { AutoSize = true,
                Text = string.Format(LocalizationHelper.Instance.GetString("LicenseCheckerOptionsControlInstallLast"), eligibleVersionName) };
            rbDisregardWarning = new RadioButton { AutoSize = true,
                Text = LocalizationHelper.Instance.GetString("LicenseCheckerOptionsControlDisregardWarning") };

            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            panel.Controls.AddRange(new Control[] { rbUpgradeLicenses, rbInstallLast, rbDisregardWarning });
            Controls.Add(panel);
            Controls.Add(lblInfo);
        }

        public UserDecision Decision
        {
            get
            {
                if (rbInstallLast.Checked)
                    return UserDecision.InstallLast;
                if (rbDisregardWarning.Checked)
                    return UserDecision.DisregardWarning;
                return UserDecision.UpgradeLicenses;
            }
        }
    }
}
