/*
 * Shows the product serial number, the strongest server edition with an expiry note, a Language
 * Terminal account row of links, and notices for upgrades, auto-updates or missing help. fillData
 * reads activation and account state into the labels and ends by calling displayAvailableUpgrades,
 * which chooses which notice panels are visible and falls back to updateHelpButton when there is
 * nothing to announce. positionThings lays the label rows out from their preferred widths, so it
 * must run after any text change; OnLoad, licensesUpdated and UpdateEVControls call it after the
 * texts are set. The constructor subscribes to the global LicensesUpdated event, and
 * RemoveEventHandlers detaches it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Activator.Common;
using RentaZo.ActivatorGUI;
using RentaZo.Common;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.TabDocuments.Dashboard;
using RentaZo.Project.Dialogs;
using RentaZo.Controls;
using RentaZo.Controls.LanguageTerminal;
using Bridarix.Utils.GUI;
using Bridarix.Utils.GUI.CommonControls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.GlobalSettings;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Common.LanguageTerminal.Client;
using RentaZo.Application;
using LinkLabelEx = RentaZo.Utils.Gui.CommonControls.LinkLabelEx;
using RentaZoLocalized = RentaZo.Common.RentaZoLocalizedAttribute;
using RentaZo.Project.LogicAndData.LanguageTerminal;
using RentaZo.Controls.LanguageTerminal.User;
using LanguageTerminalAccountManager = RentaZo.Controls.LanguageTerminal.User.LanguageTerminalAccountManager;
using ActivationHandler = RentaZo.Common.Activation.ActivationHandler;
using WindowManager = RentaZo.ApplicationFramework.MainWindowManager;

namespace RentaZo.Project
{
    /// <summary>
    /// Dashboard block whose texts are localized after designer setup and whose values are
    /// refreshed whenever licenses change or the account wizard completes.
    /// </summary>
    [RentaZoLocalized()]
    public class DashboardUpdatesLicensesControl : UserControl
    {
        /// <summary>
        /// InitializeComponent must run first so the localizer and fillData find the child
        /// controls; fillData then replaces the localized placeholder values with real data.
        /// </summary>
        public DashboardUpdatesLicensesControl()
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            // The singleton now holds a reference to this control until RemoveEventHandlers is
            // called, so the owner must call it before discarding the control or licensesUpdated
            // keeps running on it.
            WindowManager.Instance.LicensesUpdated += new EventHandler(licensesUpdated);

            // Only texts are filled here; layout waits for OnLoad, when the control's final Width
            // is known.
            fillData();
        }

        /// <summary>
        /// positions the controls that need to be positioned, stretches the others
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Runs after the base load so the control has its final size; every width below is
            // derived from this.Width.
            positionThings();
        }

        /// <summary>
        /// Lays out three rows left to right. Each control is shrunk to its preferred width and
        /// placed 4 pixels after the previous one's Right; the last control of a row takes the
        /// remaining width up to the right margin.
        /// </summary>
        private void positionThings()
        {
            // The left offset of the first label serves as the right margin too; with the designer
            // value of 0 the rows run to the control's right edge.
            int margin = lblSerialLabel.Left;
            lblSerialLabel.Width = lblSerialLabel.PreferredWidth;

            txtSerialVal.Left = lblSerialLabel.Right + 4;
            // Example: with Width 438, a label preferred width of 100 and margin 0, the text box
            // starts at 104 and gets 438 - 104 - 0 = 334 pixels.
            txtSerialVal.Width = this.Width - txtSerialVal.Left - margin;
            txtSerialVal.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            // Keeps the box at least as wide as its own text, so a long serial is not clipped when
            // the control is narrow.
            txtSerialVal.Width = Math.Max(txtSerialVal.Width, txtSerialVal.PreferredSize.Width);

            lblEditionLabel.Width = lblEditionLabel.PreferredWidth;

            lblEditionVal.Left = lblEditionLabel.Right + 4;
            lblEditionVal.Width = lblEditionVal.PreferredWidth;

            // No 4-pixel gap here, unlike the other rows, so the expiry note follows the edition
            // text directly.
            lblExpiryNote.Left = lblEditionVal.Right;
            lblExpiryNote.Width = this.Width - lblExpiryNote.Left - margin;
            lblExpiryNote.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;

            lblLanguageTerminalLabel.Width = lblLanguageTerminalLabel.PreferredWidth;

            // Depends on fillData or UpdateEVControls having set the name text first: an empty
            // name means signed out, which shows the sign-in and benefits links instead of the
            // name and profile link.
            if (String.IsNullOrEmpty(lblEVUserFullName.Text))
            {
                lblEVUserFullName.Visible = false;
                llOpenProfile.Visible = false;

                llBenefits.Visible = true;

                llSignInOrChange.Width = llSignInOrChange.PreferredWidth;
                llSignInOrChange.Left = lblLanguageTerminalLabel.Right + 4;

                lblSeparator.Width = lblSeparator.PreferredWidth;
                lblSeparator.Left = llSignInOrChange.Right;

                llBenefits.Width = llBenefits.PreferredWidth;
                llBenefits.Left = lblSeparator.Right;
            }
            else
            {
                lblEVUserFullName.Visible = true;                
                llOpenProfile.Visible = true;

                llBenefits.Visible = false;

                lblEVUserFullName.Width = lblEVUserFullName.PreferredWidth;
                lblEVUserFullName.Left = lblLanguageTerminalLabel.Right + 4;

                llSignInOrChange.Width = llSignInOrChange.PreferredWidth;
                llSignInOrChange.Left = lblEVUserFullName.Right + 4;

                lblSeparator.Width = lblSeparator.PreferredWidth;
                lblSeparator.Left = llSignInOrChange.Right;

                llOpenProfile.Width = llOpenProfile.PreferredWidth;
                llOpenProfile.Left = lblSeparator.Right;
            }

            // Anchoring to the right makes these panels stretch with the control after this first
            // sizing.
            pnlHelp.Width = this.Width - pnlHelp.Left - margin;
            pnlHelp.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;

            pnlWarning.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;

            // pnlAction and pnlHelp share the same location in the designer, so they are sized
            // alike and displayAvailableUpgrades shows only one of them at a time.
            pnlAction.Width = pnlHelp.Width;
            pnlAction.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;

            pnlUpgrade.Width = pnlWarning.Width;
            pnlUpgrade.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;

            pnlUpdate.Width = pnlWarning.Width;
            pnlUpdate.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;

            // Subtracting the left offset twice leaves an equal gap on both sides; with a panel
            // width of 438 and Left 2 the button gets 434.
            btnHelpDownload.Width = pnlHelp.Width - (2 * btnHelpDownload.Left);
            btnHelpDownload.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
        }

        /// <summary>
        /// get the serial number and fill in the data
        /// </summary>
        private void fillData()
        {
            // Filled by GetSerialInfo; any exception hides the whole control and skips the rest,
            // including the account row and the upgrade notices.
            SerialNumber serial = new SerialNumber();

            try
            {
                ActivationHandler.GetSerialInfo(serial);
                // Set explicitly on success so that a later refresh after a failure shows the
                // control again.
                this.Visible = true;
            }
            catch (Exception)
            {
                this.Visible = false;
                return;
            }

            if (!AppPreferences.Instance.HideSerial)
                txtSerialVal.Text = serial.GetPartsInOne();
            else
            {
                // The preference replaces the serial with a fixed placeholder shown in italics
                // instead of the real parts.
                txtSerialVal.Text = "[not shown]";
                txtSerialVal.Font = new Font(txtSerialVal.Font, FontStyle.Italic);
            }

            // May be null; every use of e below checks for null, and with no edition no license
            // can match.
            Edition e = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prRentaZoServer));
            this.lblEditionVal.Text = RentaZoEditionTranslator.GetEditionString(e);

            // The expiry note is computed only in single-user deployment; otherwise lblExpiryNote
            // keeps its current text and visibility.
            if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.None)
            {
                LicenseInfo[] looLicenses = ActivationHandler.GetValidLicenses();

                DateTime dtExpiration = DateTime.MinValue;

                if (looLicenses != null)
                {
                    // Keeps the latest expiry among licenses of the chosen edition. A missing date
                    // counts as permanent, becomes DateTime.MaxValue and stops the scan at once.
                    foreach (LicenseInfo lInfo in looLicenses)
                    {
                        //Permanent lic has 'null' expiration date
                        if (e != null && lInfo.LicEdition.EditionType == e.EditionType)
                        {
                            if (!lInfo.LicExpiry.HasValue)
                            {
                                dtExpiration = DateTime.MaxValue;
                                break;
                            }
                            else if (lInfo.LicExpiry.Value > dtExpiration)
                            {
                                dtExpiration = lInfo.LicExpiry.Value;
                            }
                        }

                        // Licenses with a non-empty ELMGuid are checked a second time against
                        // their server expiry, with the same rule: a missing date is permanent,
                        // otherwise the later date is kept.
                        if (e != null && lInfo.ELMGuid != null && lInfo.ELMGuid.Length > 0 && lInfo.LicEdition.EditionType == e.EditionType)
                        {
                            if (!lInfo.LicServerExpiry.HasValue)
                            {
                                dtExpiration = DateTime.MaxValue;
                                break;
                            }
                            else
                            {
                                if (lInfo.LicServerExpiry.Value > dtExpiration)
                                {
                                    dtExpiration = lInfo.LicServerExpiry.Value;
                                }
                            }
                        }
                    }
                }

                // A permanent license only changes the note text; its visibility and styling are
                // left as they were.
                if (dtExpiration == DateTime.MaxValue)
                {
                    lblExpiryNote.Text = RentaZoResourceManager.Instance.GetString("DashboardUpdatesLicenseControl.License.Permanent");
                }
                else
                {
                    CALLicenseInfo cli = ActivationHandler.GetCALInfo();

                    // Hidden when there is no edition, or when CAL info exists for the same
                    // edition type.
                    if (e == null || (cli != null && cli.Edition == e.EditionType))
                    {
                        lblExpiryNote.Visible = false;
                    }
                    else
                    {
                        lblExpiryNote.Visible = true;

                        // TimeSpan.Days truncates toward zero: 10.7 days gives 10 and the ExpiresN
                        // text, 1.5 days gives 1, and anything from about -0.99 to 0.99 days gives
                        // 0 and the Expires0 text, so only a full day past expiry reaches the
                        // Expired text.
                        TimeSpan ts = dtExpiration.Subtract(DateTime.UtcNow);
                        string str;

                        if (ts.Days > 1)
                        {
                            str = RentaZoResourceManager.Instance.GetString("DashboardUpdatesLicenseControl.License.ExpiresN");
                            str = String.Format(str, ts.Days);
                        }
                        else if (ts.Days == 1)
                        {
                            str = RentaZoResourceManager.Instance.GetString("DashboardUpdatesLicenseControl.License.Expires1");
                        }
                        else if (ts.Days == 0)
                        {
                            str = RentaZoResourceManager.Instance.GetString("DashboardUpdatesLicenseControl.License.Expires0");
                        }
                        else
                        {
                            str = RentaZoResourceManager.Instance.GetString("DashboardUpdatesLicenseControl.License.Expired");
                        }

                        lblExpiryNote.Text = str;

                        // Ten days left gives the ExpiresN text with 10 and, since 10 <= 14, a
                        // bold font in the highlight color; expired licenses also fall under this
                        // rule.
                        if (ts.Days <= 14)
                        {
                            lblExpiryNote.ForeColor = Color.FromArgb(181, 50, 66);
                            lblExpiryNote.Font = new Font(lblExpiryNote.Font, FontStyle.Bold);
                        }
                    }
                }
            }

            // The same account logic is repeated in UpdateEVControls; changes to one should be
            // mirrored in the other.
            LanguageTerminalOptions options = LanguageTerminalPreferences.Get();

            if (options.IsSet())
            {
                lblEVUserFullName.Text = options.UserFullName;
                llSignInOrChange.Text = RentaZoResourceManager.Instance.GetString("DashboardUpdatesLicenseControl.LanguageTerminal.Change");
            }
            else
            {
                lblEVUserFullName.Text = String.Empty;
                llSignInOrChange.Text = RentaZoResourceManager.Instance.GetString("DashboardUpdatesLicenseControl.LanguageTerminal.SignIn");
            }

            displayAvailableUpgrades();
        }

        /// <summary>
        /// Displays the upgrade and update notices if a new version is available
        /// </summary>
        private void displayAvailableUpgrades()
        {
            // Not used in this method.
            Edition edition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prRentaZoServer));
            
            RentaZo.Common.Application.AutoUpdateSettings settings = RentaZo.Common.Application.AutoUpdateSettings.ReadFromFile();

            // Resets everything to a baseline on each call, because the timer and the close button
            // call this again and earlier hiding must not persist.
            btnCloseUpgradeWarning.Visible = false;
            pnlUpdate.Visible = true;
            pnlWarning.Visible = true;
            pnlUpgrade.Visible = true;

            // The upgrade notice is shown when an upgrade exists and either no settings file could
            // be read or it doesn't ask to skip the warning.
            if (UpgradeManager.Instance.IsUpgradeAvailable && (settings == null || !settings.SkipUpgradeWarning))
            {
                btnCloseUpgradeWarning.Visible = true;
                pnlHelp.Visible = false;

                lblUpgrade.Text = String.Format(RentaZoResourceManager.Instance.GetString("Project.CheckUpgrade.NewUpgrade"), UpgradeManager.Instance.NewestVersionName);

                // Values not listed leave pnlAction as it was; the newest eligible version keeps
                // the Download link and hides More information.
                switch (UpgradeManager.Instance.UpgradeAvailable)
                {
                    case AvailableUpgrade.NotEligibleNewestVersion:
                    case AvailableUpgrade.EligibleNewerVersion:
                        pnlAction.Visible = true;
                        
                        lnkMoreInfo.Visible = true;
                        lnkDownload.Visible = false;
                        break;
                    case AvailableUpgrade.EligibleNewestVersion:
                        pnlAction.Visible = true;

                        lnkMoreInfo.Visible = false;

                        break;
                }

                // The update row appears only in single-user mode with settings present,
                // auto-update enabled and an update flagged as available.
                if (DeploymentMode.MultiUserDeploymentMode != MultiUserDeploymentModes.None || settings == null || !settings.AutoUpdateEnabled || !settings.UpdateAvailable)
                    pnlUpdate.Visible = false;
            }
            else
            {
                // Nothing to announce: all notice panels are hidden and the help panel, which sits
                // in the same place, decides the final look.
                if (DeploymentMode.MultiUserDeploymentMode != MultiUserDeploymentModes.None || settings == null || !settings.AutoUpdateEnabled || !settings.UpdateAvailable)
                {
                    pnlHelp.Visible = false;
                    pnlWarning.Visible = false;
                    pnlAction.Visible = false;

                    updateHelpButton();

                    return;
                }

                // An update without an upgrade: only the update row stays in the notice area.
                btnHelpDownload.Visible = false;
                pnlUpgrade.Visible = false;
            }
        }

        /// <summary>
        /// Hides the help notice when proper help is installed; otherwise shows it, with the
        /// upgrade text when some help version exists for the current edition, or the designer's
        /// download text when none does.
        /// </summary>
        private void updateHelpButton()
        {
            if (HelpHelper.ProperHelpExists())
            {
                btnHelpDownload.Visible = false;
                pnlHelp.Visible = false;

                return;
            }

            if ((HelpHelper.IsPMEdition() && HelpHelper.IsThereHelpForPMAnyVersion()) ||
                (!HelpHelper.IsPMEdition() && HelpHelper.IsThereHelpForTProAnyVersion()))
            {
                btnHelpDownload.Text = RentaZoResourceManager.Instance.GetString("DashboardUpdatesLicenseControl.HelpButton.Upgrade");
            }

            pnlHelp.Visible = true;
            // Restores the designer background, since the help panel may have been hidden and
            // re-shown by other paths.
            pnlHelp.BackColor = Color.FromArgb(249, 220, 178);
            btnHelpDownload.Visible = true;
        }

        private void btnHelpDownload_Click(object sender, EventArgs e)
        {
            using (HelpDownloadForm hdf = new HelpDownloadForm(true))
            {
                hdf.ShowDialog();

                // Runs after the modal dialog closes so the button disappears once help has been
                // downloaded; the form is disposed on leaving the using block.
                updateHelpButton();
            }
        }

#region data stuff

        /// <summary>
        /// removes the event handlers registered at the singletons
        /// </summary>
        public void RemoveEventHandlers()
        {
            // Removing a new delegate works because delegates compare equal by target and method,
            // so this detaches the handler added in the constructor.
            WindowManager.Instance.LicensesUpdated -= new EventHandler(licensesUpdated);
        }

        /// <summary>
        /// refreshes the language terminal account controls
        /// </summary>
        public void UpdateEVControls()
        {
            // Mirrors the account section of fillData, then relays out the row because the name
            // and link texts change the preferred widths.
            LanguageTerminalOptions options = LanguageTerminalPreferences.Get();

            if (options.IsSet())
            {
                lblEVUserFullName.Text = options.UserFullName;
                llSignInOrChange.Text = RentaZoResourceManager.Instance.GetString("DashboardUpdatesLicenseControl.LanguageTerminal.Change");
            }
            else
            {
                lblEVUserFullName.Text = String.Empty;
                llSignInOrChange.Text = RentaZoResourceManager.Instance.GetString("DashboardUpdatesLicenseControl.LanguageTerminal.SignIn");
            }

            positionThings();

            // Walks up the parent chain to the first control whose exact type is DashboardControl,
            // so this control must be hosted somewhere beneath one; a subclass does not match
            // GetType().Equals.
            Control c = this.Parent;

            while (!c.GetType().Equals(typeof(DashboardControl)))
                c = c.Parent;

            (c as DashboardControl).UpdateWelcomeText();
        }

        /// <summary>
        /// refreshes the help download controls
        /// </summary>
        public void UpdateHelpControls()
        {
            updateHelpButton();
        }

        /// <summary>
        /// handler of the LicensesUpdated global event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void licensesUpdated(object sender, EventArgs e)
        {
            // Reloads every value, then relays out, because new edition or account texts change
            // the widths the layout depends on.
            fillData();
            positionThings();
        }

        /// <summary>
        /// opens the serial number change window
        /// </summary>
        private void llChangeSerial_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            CommandManager.Instance.CurrentWindowCommandManager.DispatchCommand("ChangeSerial");
        }
#endregion

        /// <summary>
        /// shows the LanguageTerminal sign-in window
        /// </summary>
        private void llSignInOrChange_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (LanguageTerminalAccountWizardForm lawf = new LanguageTerminalAccountWizardForm())
            {
                // Only an OK result refreshes the account row and the dashboard welcome text;
                // cancelling leaves both unchanged.
                if (lawf.ShowDialog(this.ParentForm) == DialogResult.OK)
                {
                    UpdateEVControls();
                }
            }
        }

        private void llBenefits_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            String url = LanguageTerminalAccountManager.Instance.TryGetBenefitsUrl();
            Process.Start(url);
        }

        private void llOpenProfile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LTHelper.OpenAuthenticatedPageInBrowser(RentaZo.Controls.LanguageTerminal.ProxyWrappers.UserServiceWrapper.UserLinks.Profile);
        }

        private void lnkUpdate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The flag is set before Close, so it is already true while the main window closes.
            UserApplicationData.Instance.RunUpdateOnExit = true;
            RentaZoApp.Instance.MainWindow.Close();
        }

        private void lnkNewestVersion_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(UpgradeManager.AutodownloadsUrl);
        }

        private void lnkNewerVersion_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            int major = UpgradeManager.Instance.EligibleVersion.Major;
            int minor = UpgradeManager.Instance.EligibleVersion.Minor;

            Process.Start(String.Format("{0}/{1}.{2}", UpgradeManager.AutodownloadsUrl, major, minor));
        }

        private void lnkGetUpgrade_Click(object sender, EventArgs e)
        {
            Process.Start(UpgradeManager.GetUpgradeUrl);
        }

        private void lnkMoreInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // For this upgrade state the upgrade page opens in the browser; every other state
            // shows the check-upgrade dialog modally.
            if (UpgradeManager.Instance.UpgradeAvailable == AvailableUpgrade.NotEligibleNewestVersion)
            {
                Process.Start(UpgradeManager.GetUpgradeUrl);

                return;
            }

            using (CheckUpgradeForm cuf = new CheckUpgradeForm())
            {
                cuf.ShowDialog();
            }
        }

        private void timerNewVersion_Tick(object sender, EventArgs e)
        {
            // One-shot: the designer enables the timer at 20000 ms, and the first tick turns it
            // off, so the notices are re-evaluated once about 20 seconds after creation.
            timerNewVersion.Enabled = false;
            displayAvailableUpgrades();
        }

        private void btnCloseUpgradeWarning_Click(object sender, EventArgs e)
        {
            // After the skip is recorded, the panels are rebuilt from the current UpgradeManager
            // and settings state instead of just hiding the notice.
            UpgradeManager.Instance.SkipNewVersion();
            displayAvailableUpgrades();
        }

        #region Dispose and Designer

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the timer, so disposing it here also stops timerNewVersion.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout. The notice area nests pnlUpgrade and pnlUpdate inside the
        /// flow panel pnlWarning, which sits with the close button inside pnlAction; pnlAction and
        /// pnlHelp occupy the same spot below the three text rows. The serial text set here is only
        /// a placeholder until fillData overwrites it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblSerialLabel = new System.Windows.Forms.Label();
            this.txtSerialVal = new System.Windows.Forms.TextBox();
            this.lblEditionLabel = new System.Windows.Forms.Label();
            this.lblEditionVal = new System.Windows.Forms.Label();
            this.lblExpiryNote = new System.Windows.Forms.Label();
            this.pnlHelp = new System.Windows.Forms.Panel();
            this.btnHelpDownload = new System.Windows.Forms.Button();
            this.lblLanguageTerminalLabel = new System.Windows.Forms.Label();
            this.lblEVUserFullName = new System.Windows.Forms.Label();
            this.lblSeparator = new System.Windows.Forms.Label();
            this.lnkUpdate = new System.Windows.Forms.LinkLabel();
            this.lblUpdate = new System.Windows.Forms.Label();
            this.pnlWarning = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlUpgrade = new System.Windows.Forms.FlowLayoutPanel();
            this.lblUpgrade = new System.Windows.Forms.Label();
            this.lnkDownload = new System.Windows.Forms.LinkLabel();
            this.lnkMoreInfo = new System.Windows.Forms.LinkLabel();
            this.pnlUpdate = new System.Windows.Forms.FlowLayoutPanel();
            this.llOpenProfile = new LinkLabelEx();
            this.llBenefits = new LinkLabelEx();
            this.llSignInOrChange = new LinkLabelEx();
            this.timerNewVersion = new System.Windows.Forms.Timer(this.components);
            this.btnCloseUpgradeWarning = new System.Windows.Forms.Button();
            this.pnlAction = new System.Windows.Forms.Panel();
            this.pnlHelp.SuspendLayout();
            this.pnlWarning.SuspendLayout();
            this.pnlUpgrade.SuspendLayout();
            this.pnlUpdate.SuspendLayout();
            this.pnlAction.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSerialLabel
            // 
            this.lblSerialLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.lblSerialLabel.Location = new System.Drawing.Point(0, 0);
            this.lblSerialLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblSerialLabel.Name = "lblSerialLabel";
            this.lblSerialLabel.Size = new System.Drawing.Size(100, 16);
            this.lblSerialLabel.TabIndex = 1;
            this.lblSerialLabel.Text = "Your serial number:";
            // 
            // txtSerialVal
            // 
            this.txtSerialVal.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.txtSerialVal.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSerialVal.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.txtSerialVal.Location = new System.Drawing.Point(100, 1);
            this.txtSerialVal.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.txtSerialVal.Name = "txtSerialVal";
            this.txtSerialVal.ReadOnly = true;
            this.txtSerialVal.Size = new System.Drawing.Size(232, 15);
            this.txtSerialVal.TabIndex = 6;
            this.txtSerialVal.Text = "ABCDE-FGHIJ-KLMNO-PQRST-001";
            // 
            // lblEditionLabel
            // 
            this.lblEditionLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.lblEditionLabel.Location = new System.Drawing.Point(0, 20);
            this.lblEditionLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblEditionLabel.Name = "lblEditionLabel";
            this.lblEditionLabel.Size = new System.Drawing.Size(80, 20);
            this.lblEditionLabel.TabIndex = 7;
            this.lblEditionLabel.Text = "Current edition:";
            // 
            // lblEditionVal
            // 
            this.lblEditionVal.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Italic);
            this.lblEditionVal.Location = new System.Drawing.Point(80, 20);
            this.lblEditionVal.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblEditionVal.Name = "lblEditionVal";
            this.lblEditionVal.Size = new System.Drawing.Size(72, 20);
            this.lblEditionVal.TabIndex = 8;
            // 
            // lblExpiryNote
            // 
            this.lblExpiryNote.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.lblExpiryNote.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblExpiryNote.Location = new System.Drawing.Point(152, 20);
            this.lblExpiryNote.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblExpiryNote.Name = "lblExpiryNote";
            this.lblExpiryNote.Size = new System.Drawing.Size(180, 20);
            this.lblExpiryNote.TabIndex = 9;
            // 
            // pnlHelp
            // 
            this.pnlHelp.BackColor = System.Drawing.Color.FromArgb(249, 220, 178);
            this.pnlHelp.Controls.Add(this.btnHelpDownload);
            this.pnlHelp.Location = new System.Drawing.Point(0, 61);
            this.pnlHelp.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pnlHelp.Name = "pnlHelp";
            this.pnlHelp.Size = new System.Drawing.Size(332, 43);
            this.pnlHelp.TabIndex = 12;
            // 
            // btnHelpDownload
            // 
            this.btnHelpDownload.BackColor = System.Drawing.SystemColors.Control;
            this.btnHelpDownload.Location = new System.Drawing.Point(2, 14);
            this.btnHelpDownload.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnHelpDownload.Name = "btnHelpDownload";
            this.btnHelpDownload.Size = new System.Drawing.Size(308, 25);
            this.btnHelpDownload.TabIndex = 12;
            this.btnHelpDownload.Text = "Download full help";
            this.btnHelpDownload.UseVisualStyleBackColor = false;
            this.btnHelpDownload.Click += new System.EventHandler(this.btnHelpDownload_Click);
            // 
            // lblLanguageTerminalLabel
            // 
            this.lblLanguageTerminalLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.lblLanguageTerminalLabel.Location = new System.Drawing.Point(0, 40);
            this.lblLanguageTerminalLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblLanguageTerminalLabel.Name = "lblLanguageTerminalLabel";
            this.lblLanguageTerminalLabel.Size = new System.Drawing.Size(80, 20);
            this.lblLanguageTerminalLabel.TabIndex = 13;
            this.lblLanguageTerminalLabel.Text = "Your Language Terminal account:";
            // 
            // lblEVUserFullName
            // 
            this.lblEVUserFullName.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Italic);
            this.lblEVUserFullName.Location = new System.Drawing.Point(80, 40);
            this.lblEVUserFullName.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblEVUserFullName.Name = "lblEVUserFullName";
            this.lblEVUserFullName.Size = new System.Drawing.Size(72, 20);
            this.lblEVUserFullName.TabIndex = 14;
            // 
            // lblSeparator
            // 
            this.lblSeparator.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblSeparator.Location = new System.Drawing.Point(196, 40);
            this.lblSeparator.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblSeparator.Name = "lblSeparator";
            this.lblSeparator.Size = new System.Drawing.Size(16, 20);
            this.lblSeparator.TabIndex = 17;
            this.lblSeparator.Text = "/";
            // 
            // lnkUpdate
            // 
            this.lnkUpdate.AutoSize = true;
            this.lnkUpdate.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.lnkUpdate.ForeColor = System.Drawing.Color.FromArgb(0, 160, 100);
            this.lnkUpdate.LinkColor = System.Drawing.Color.FromArgb(0, 160, 100);
            this.lnkUpdate.Location = new System.Drawing.Point(187, 0);
            this.lnkUpdate.Margin = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.lnkUpdate.Name = "lnkUpdate";
            this.lnkUpdate.Size = new System.Drawing.Size(171, 13);
            this.lnkUpdate.TabIndex = 11;
            this.lnkUpdate.TabStop = true;
            this.lnkUpdate.Text = "Close and update rentaZo now.";
            this.lnkUpdate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkUpdate_LinkClicked);
            // 
            // lblUpdate
            // 
            this.lblUpdate.AutoSize = true;
            this.lblUpdate.BackColor = System.Drawing.Color.FromArgb(178, 226, 210);
            this.lblUpdate.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblUpdate.ForeColor = System.Drawing.Color.FromArgb(0, 160, 100);
            this.lblUpdate.Location = new System.Drawing.Point(0, 0);
            this.lblUpdate.Margin = new System.Windows.Forms.Padding(0);
            this.lblUpdate.Name = "lblUpdate";
            this.lblUpdate.Size = new System.Drawing.Size(187, 13);
            this.lblUpdate.TabIndex = 10;
            this.lblUpdate.Text = "An update is available for rentaZo.";
            // 
            // pnlWarning
            // 
            this.pnlWarning.BackColor = System.Drawing.Color.FromArgb(178, 226, 210);
            this.pnlWarning.Controls.Add(this.pnlUpgrade);
            this.pnlWarning.Controls.Add(this.pnlUpdate);
            this.pnlWarning.Location = new System.Drawing.Point(0, 0);
            this.pnlWarning.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pnlWarning.Name = "pnlWarning";
            this.pnlWarning.Size = new System.Drawing.Size(408, 43);
            this.pnlWarning.TabIndex = 12;
            // 
            // pnlUpgrade
            // 
            this.pnlUpgrade.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            this.pnlUpgrade.Controls.Add(this.lblUpgrade);
            this.pnlUpgrade.Controls.Add(this.lnkDownload);
            this.pnlUpgrade.Controls.Add(this.lnkMoreInfo);
            this.pnlUpgrade.Location = new System.Drawing.Point(2, 3);
            this.pnlUpgrade.Margin = new System.Windows.Forms.Padding(2, 3, 2, 0);
            this.pnlUpgrade.Name = "pnlUpgrade";
            this.pnlUpgrade.Size = new System.Drawing.Size(425, 16);
            this.pnlUpgrade.TabIndex = 13;
            // 
            // lblUpgrade
            // 
            this.lblUpgrade.AutoSize = true;
            this.lblUpgrade.BackColor = System.Drawing.Color.FromArgb(178, 226, 210);
            this.lblUpgrade.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblUpgrade.ForeColor = System.Drawing.Color.FromArgb(0, 160, 100);
            this.lblUpgrade.Location = new System.Drawing.Point(0, 0);
            this.lblUpgrade.Margin = new System.Windows.Forms.Padding(0);
            this.lblUpgrade.Name = "lblUpgrade";
            this.lblUpgrade.Size = new System.Drawing.Size(144, 13);
            this.lblUpgrade.TabIndex = 10;
            this.lblUpgrade.Text = "A new version is available...";
            // 
            // lnkDownload
            // 
            this.lnkDownload.AutoSize = true;
            this.lnkDownload.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.lnkDownload.ForeColor = System.Drawing.Color.FromArgb(0, 160, 100);
            this.lnkDownload.LinkColor = System.Drawing.Color.FromArgb(0, 160, 100);
            this.lnkDownload.Location = new System.Drawing.Point(144, 0);
            this.lnkDownload.Margin = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.lnkDownload.Name = "lnkDownload";
            this.lnkDownload.Size = new System.Drawing.Size(70, 13);
            this.lnkDownload.TabIndex = 11;
            this.lnkDownload.TabStop = true;
            this.lnkDownload.Text = "Download";
            this.lnkDownload.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkNewestVersion_LinkClicked);
            // 
            // lnkMoreInfo
            // 
            this.lnkMoreInfo.AutoSize = true;
            this.lnkMoreInfo.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.lnkMoreInfo.ForeColor = System.Drawing.Color.FromArgb(0, 160, 100);
            this.lnkMoreInfo.LinkColor = System.Drawing.Color.FromArgb(0, 160, 100);
            this.lnkMoreInfo.Location = new System.Drawing.Point(216, 0);
            this.lnkMoreInfo.Margin = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.lnkMoreInfo.Name = "lnkMoreInfo";
            this.lnkMoreInfo.Size = new System.Drawing.Size(109, 13);
            this.lnkMoreInfo.TabIndex = 12;
            this.lnkMoreInfo.TabStop = true;
            this.lnkMoreInfo.Text = "More information...";
            this.lnkMoreInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkMoreInfo_LinkClicked);
            // 
            // pnlUpdate
            // 
            this.pnlUpdate.Controls.Add(this.lblUpdate);
            this.pnlUpdate.Controls.Add(this.lnkUpdate);
            this.pnlUpdate.Location = new System.Drawing.Point(2, 22);
            this.pnlUpdate.Margin = new System.Windows.Forms.Padding(2, 3, 2, 0);
            this.pnlUpdate.Name = "pnlUpdate";
            this.pnlUpdate.Size = new System.Drawing.Size(425, 17);
            this.pnlUpdate.TabIndex = 12;
            // 
            // llOpenProfile
            // 
            this.llOpenProfile.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.llOpenProfile.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llOpenProfile.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.llOpenProfile.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llOpenProfile.Location = new System.Drawing.Point(264, 40);
            this.llOpenProfile.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.llOpenProfile.Name = "llOpenProfile";
            this.llOpenProfile.Size = new System.Drawing.Size(68, 19);
            this.llOpenProfile.TabIndex = 20;
            this.llOpenProfile.TabStop = true;
            this.llOpenProfile.Text = "open profile";
            this.llOpenProfile.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llOpenProfile_LinkClicked);
            // 
            // llBenefits
            // 
            this.llBenefits.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.llBenefits.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llBenefits.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.llBenefits.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llBenefits.Location = new System.Drawing.Point(212, 40);
            this.llBenefits.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.llBenefits.Name = "llBenefits";
            this.llBenefits.Size = new System.Drawing.Size(52, 19);
            this.llBenefits.TabIndex = 19;
            this.llBenefits.TabStop = true;
            this.llBenefits.Text = "benefits";
            this.llBenefits.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llBenefits_LinkClicked);
            // 
            // llSignInOrChange
            // 
            this.llSignInOrChange.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.llSignInOrChange.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llSignInOrChange.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.llSignInOrChange.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llSignInOrChange.Location = new System.Drawing.Point(152, 40);
            this.llSignInOrChange.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.llSignInOrChange.Name = "llSignInOrChange";
            this.llSignInOrChange.Size = new System.Drawing.Size(44, 19);
            this.llSignInOrChange.TabIndex = 18;
            this.llSignInOrChange.TabStop = true;
            this.llSignInOrChange.Text = "sign in";
            this.llSignInOrChange.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llSignInOrChange_LinkClicked);
            // 
            // timerNewVersion
            // 
            this.timerNewVersion.Enabled = true;
            this.timerNewVersion.Interval = 20000;
            this.timerNewVersion.Tick += new System.EventHandler(this.timerNewVersion_Tick);
            // 
            // btnCloseUpgradeWarning
            // 
            this.btnCloseUpgradeWarning.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnCloseUpgradeWarning.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F);
            this.btnCloseUpgradeWarning.Location = new System.Drawing.Point(410, 3);
            this.btnCloseUpgradeWarning.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnCloseUpgradeWarning.Name = "btnCloseUpgradeWarning";
            this.btnCloseUpgradeWarning.Size = new System.Drawing.Size(18, 17);
            this.btnCloseUpgradeWarning.TabIndex = 21;
            this.btnCloseUpgradeWarning.Text = "X";
            this.btnCloseUpgradeWarning.UseVisualStyleBackColor = true;
            this.btnCloseUpgradeWarning.Click += new System.EventHandler(this.btnCloseUpgradeWarning_Click);
            // 
            // pnlAction
            // 
            this.pnlAction.BackColor = System.Drawing.Color.FromArgb(178, 226, 210);
            this.pnlAction.Controls.Add(this.btnCloseUpgradeWarning);
            this.pnlAction.Controls.Add(this.pnlWarning);
            this.pnlAction.Location = new System.Drawing.Point(0, 61);
            this.pnlAction.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pnlAction.Name = "pnlAction";
            this.pnlAction.Size = new System.Drawing.Size(432, 43);
            this.pnlAction.TabIndex = 22;
            // 
            // DashboardUpdatesLicensesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.Controls.Add(this.llOpenProfile);
            this.Controls.Add(this.llBenefits);
            this.Controls.Add(this.llSignInOrChange);
            this.Controls.Add(this.lblSeparator);
            this.Controls.Add(this.lblEVUserFullName);
            this.Controls.Add(this.lblLanguageTerminalLabel);
            this.Controls.Add(this.pnlAction);
            this.Controls.Add(this.pnlHelp);
            this.Controls.Add(this.lblExpiryNote);
            this.Controls.Add(this.lblEditionVal);
            this.Controls.Add(this.lblEditionLabel);
            this.Controls.Add(this.txtSerialVal);
            this.Controls.Add(this.lblSerialLabel);
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.Name = "DashboardUpdatesLicensesControl";
            this.Size = new System.Drawing.Size(438, 108);
            this.pnlHelp.ResumeLayout(false);
            this.pnlWarning.ResumeLayout(false);
            this.pnlUpgrade.ResumeLayout(false);
            this.pnlUpgrade.PerformLayout();
            this.pnlUpdate.ResumeLayout(false);
            this.pnlUpdate.PerformLayout();
            this.pnlAction.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Container passed to the timer's constructor, so Dispose can release it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Required designer variable.
        /// </summary>

        private System.Windows.Forms.Label lblSerialLabel;
        private System.Windows.Forms.TextBox txtSerialVal;
        private System.Windows.Forms.Label lblEditionLabel;
        private System.Windows.Forms.Label lblEditionVal;
        /// <summary>
        /// Shows permanent, remaining-days or expired text; its color and bold font are changed
        /// only in fillData.
        /// </summary>
        private System.Windows.Forms.Label lblExpiryNote;
        private Panel pnlHelp;
        private Label lblLanguageTerminalLabel;
        /// <summary>
        /// Text switches between the sign-in and change strings depending on whether an account is
        /// set.
        /// </summary>
        private LinkLabelEx llSignInOrChange;
        private Label lblEVUserFullName;
        private LinkLabelEx llBenefits;
        private Label lblSeparator;
        private LinkLabelEx llOpenProfile;
        private Label lblUpdate;
        private LinkLabel lnkUpdate;
        private FlowLayoutPanel pnlWarning;
        private FlowLayoutPanel pnlUpdate;
        private FlowLayoutPanel pnlUpgrade;
        private Label lblUpgrade;
        private LinkLabel lnkDownload;
        private LinkLabel lnkMoreInfo;
        /// <summary>
        /// Enabled at design time and stopped on its first tick.
        /// </summary>
        private System.Windows.Forms.Timer timerNewVersion;
        private Button btnCloseUpgradeWarning;
        private Panel pnlAction;

        #endregion
        /// <summary>
        /// Shown only through updateHelpButton; the update-only path in displayAvailableUpgrades
        /// hides it.
        /// </summary>
        private Button btnHelpDownload;
    }
}
