/*
 * Runs a two-page setup dialog about licenses and reports the user's choice through the process
 * exit code. activePageIndex selects the page (0 for options, 1 for upgrading licenses), and
 * updateControls swaps the matching control into the layout and sets the header. The exit codes
 * set here are 0 to continue, 1 after opening the previous-versions page, 2 for Back on the first
 * page, and 3 for a confirmed cancel or close. LocalizationHelper must be initialized before the
 * form is built.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using RentaZo.Activator;
using RentaZo.Activator.Common;
using System.Diagnostics;
using Microsoft.Win32;
using System.Threading.Tasks;


namespace RentaZo.LicenseChecker
{
    public partial class MainForm : Form
    {
        private const string PREV_VERSIONS_DOWNLOAD_URL = "https://www.vendor.example/en/previous-versions";

        private const string UPGRADE_LICENSES_URL = "https://www.vendor.example/en/my-account/licences-and-activation";


        private OptionsControl optionsControl;

        private UpgradeLicensesControl upgradeControl;

        private byte activePageIndex = 0; // 0: options, 1: upgrade licenses


        /// <summary>
        /// Both page controls are created once and kept across page switches, but only one of them
        /// is in the layout at a time.
        /// </summary>
        public MainForm(string eligibleVersionName)
        {
            InitializeComponent();
            localize();

            optionsControl = new OptionsControl(eligibleVersionName);
            optionsControl.Dock = DockStyle.Fill;

            upgradeControl = new UpgradeLicensesControl(eligibleVersionName);
            upgradeControl.Dock = DockStyle.Fill;

            updateControls();
        }


        private void btnBack_Click(object sender, EventArgs e)
        {
            // Back on the first page leaves with exit code 2. Setting DialogResult to OK first
            // makes FormClosing skip the exit confirmation.
            if (activePageIndex == 0)
            {
                DialogResult = DialogResult.OK;
                System.Environment.ExitCode = 2;
                Close();
                return;
            }

            activePageIndex--;
            updateControls();
        }


        private void btnNext_Click(object sender, EventArgs e)
        {
            if (activePageIndex == 0)
            {
                // UpgradeLicenses moves to page 1, and any value other than the three handled ones
                // throws. The other two choices close with OK: exit code 1 after opening the
                // previous-versions page, or 0 to continue.
                switch (optionsControl.Decision)
                {
                    case OptionsControl.UserDecision.UpgradeLicenses:
                        activePageIndex++;
                        updateControls();
                        break;
                    case OptionsControl.UserDecision.InstallLast:
                        Process.Start(PREV_VERSIONS_DOWNLOAD_URL);
                        DialogResult = DialogResult.OK;
                        Environment.ExitCode = 1;
                        Close();
                        break;
                    case OptionsControl.UserDecision.DisregardWarning:
                        DialogResult = DialogResult.OK;
                        Environment.ExitCode = 0;
                        Close();
                        break;
                    default:
                        throw new Exception("Unexpected case.");
                }

                return;
            }

            // On page 1, Next only opens the license page in the browser and keeps the dialog
            // open.
            Process.Start(UPGRADE_LICENSES_URL);
        }


        private void btnCancel_Click(object sender, EventArgs e)
        {
            // DialogResult is not OK here, so FormClosing still asks for confirmation and can
            // cancel the close.
            Environment.ExitCode = 3;
            Close();
        }


        /// <summary>
        /// Navigation is disabled while the refresh runs. After a successful update and check with
        /// acceptable licenses, Cancel is disabled too and the form closes with exit code 0 after a
        /// 5 s pause. Otherwise the buttons are re-enabled, and a failed update or check returns to
        /// page 0.
        /// </summary>
        private async void btnRefreshLicenseInformation_Click(object sender, EventArgs e)
        {
            btnRefreshLicenseInformation.Enabled = false;
            btnBack.Enabled = false;
            btnNext.Enabled = false;

            UpgradeLicensesControl.RefreshResult res = await upgradeControl.RefreshLicenseInformation();
            if (res.SuccessfulUpdateAndCheck && res.LicensesAreOK)
            {
                btnCancel.Enabled = false;
                await Task.Delay(5000);

                DialogResult = DialogResult.OK;
                Environment.ExitCode = 0;
                Close();

                return;
            }

            btnRefreshLicenseInformation.Enabled = true;
            btnBack.Enabled = true;
            btnNext.Enabled = true;

            if (!res.SuccessfulUpdateAndCheck)
            {
                activePageIndex = 0;
                updateControls();
            }
        }


        /// <summary>
        /// Removes the other page's control, adds this page's control once, and puts it in row 3,
        /// the percent-sized row between the divider lines. The refresh button is shown only on
        /// page 1.
        /// </summary>
        private void updateControls()
        {
            if (activePageIndex == 0)
            {
                headerControl.Title = LocalizationHelper.Instance.GetString("LicenseCheckerMainFormNoLicenseHeader");
                headerControl.ShowWarningIcon = true;

                tableLayoutPanel.Controls.Remove(upgradeControl);

                if (!tableLayoutPanel.Controls.Contains(optionsControl))
                    tableLayoutPanel.Controls.Add(optionsControl);

                tableLayoutPanel.SetRow(optionsControl, 3);

                btnRefreshLicenseInformation.Visible = false;
            }
            else
            {
                headerControl.Title = LocalizationHelper.Instance.GetString("LicenseCheckerMainFormUpgradingLicenseHeader");
                headerControl.ShowWarningIcon = false;

                tableLayoutPanel.Controls.Remove(optionsControl);

                if (!tableLayoutPanel.Controls.Contains(upgradeControl))
                    tableLayoutPanel.Controls.Add(upgradeControl);

                tableLayoutPanel.SetRow(upgradeControl, 3);

                btnRefreshLicenseInformation.Visible = true;
            }
        }


        private void localize()
        {
            Text = LocalizationHelper.Instance.GetString("LicenseCheckerMainFormCaption");
            btnRefreshLicenseInformation.Text = LocalizationHelper.Instance.GetString("LicenseCheckerMainFormRefreshLicensInformationButton");
            btnBack.Text = LocalizationHelper.Instance.GetString("LicenseCheckerMainFormBackButton");
            btnNext.Text = LocalizationHelper.Instance.GetString("LicenseCheckerMainFormNextButton");
            btnCancel.Text = LocalizationHelper.Instance.GetString("LicenseCheckerMainFormCancelButton");
        }


        /// <summary>
        /// Any close without DialogResult OK, including Cancel and the title-bar close, asks for
        /// confirmation. No cancels the close, and Yes sets exit code 3.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult != DialogResult.OK)
            {
                string confirmCaption = LocalizationHelper.Instance.GetString("LicenseCheckerExitSetupCaption");
                string confirmText = LocalizationHelper.Instance.GetString("LicenseCheckerExitSetupText");
                if (MessageBox.Show(this, confirmText, confirmCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    e.Cancel = true;
                    return;
                }

                System.Environment.ExitCode = 3;
            }
        }
    }
}
