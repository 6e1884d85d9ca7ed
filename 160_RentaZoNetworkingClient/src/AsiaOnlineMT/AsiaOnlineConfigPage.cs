/*
 * A settings page that reads two configurations from the server, shows them in its controls and
 * sends edited values back. onInit fetches the work-unit and Language Studio managers for
 * ServerURL and fills the controls through updateControls. Each designer-wired change handler
 * marks the page changed and enables Save. Save and Test connection both go through Apply to
 * onApply, which builds both config objects from the controls and sends them together, or sends
 * neither when the port is invalid. The stored password is kept in a field and shown only as a
 * mask, so it can be re-sent without being displayed.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using RentaZo.Common;
using RentaZo.Common.AsyncWorkUnit;
using RentaZo.Common.Model;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.AsiaOnlineMT;
using System.Text.RegularExpressions;

namespace RentaZo.Networking.Client.AsiaOnlineMT
{
    public partial class AsiaOnlineConfigPage : SAConfigPageBase
    {
        #region Members

        /// <summary>
        /// Remoting proxies set in onInit and used by updateControls, onApply and the ping, so
        /// onInit must run before any of those.
        /// </summary>
        private IServerWorkUnitManager workUnitManager;
        private IServerAsiaOnlineManager asiaOnlineManager;
        /// <summary>
        /// Cleared at the end of onInit; the designer-wired change handlers below do not check it.
        /// </summary>
        private bool initializing = true;
        /// <summary>
        /// Set when the password box gains focus, even if nothing is typed, and cleared after each
        /// collect; it decides whether the box text or existingPassword is sent.
        /// </summary>
        private bool textBoxChanged = false;
        /// <summary>
        /// The password read from the server, kept here because the box only shows a row of
        /// asterisks.
        /// </summary>
        private string existingPassword = null;

        #endregion Members

        #region Constructor & Destructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public AsiaOnlineConfigPage()
        {
            this.InitializeComponent();
            // Sets the base page's confirm-on-leave option; control texts are then replaced with
            // localized strings found by the executing assembly.
            this.AskUserToConfirmLeavingPageIfChanged = true;
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        #endregion Constructor & Destructor

        #region Protected Methods

        /// <summary>
        /// On init.
        /// </summary>
        /// <returns></returns>
        protected override bool onInit()
        {
            // At design time it returns false before creating any remoting proxy, so the page is
            // drawn without contacting a server.
            if (Bridarix.Utils.DesignHelper.IsDesigning())
            {
                return false;
            }

            this.workUnitManager = RemotingObjectFactory.GetWorkUnitManager(this.ServerURL);
            this.asiaOnlineManager = RemotingObjectFactory.GetAsiaOnlineManager(this.ServerURL);
            this.aoWorkUnitsControl.Init(this.ServerURL, null);

            // Filling the controls raises their TextChanged and ValueChanged handlers, which call
            // setChanged and enable Save.
            this.updateControls();

            this.initializing = false;

            // Disables Save again after the change handlers fired by updateControls enabled it.
            this.btnSave.Enabled = false;

            return true;
        }

        /// <summary>
        /// On apply.
        /// </summary>
        /// <returns></returns>
        protected override bool onApply()
        {
            RentaZo.Common.AsyncWorkUnit.WorkUnitServiceConfig aa_config = new RentaZo.Common.AsyncWorkUnit.WorkUnitServiceConfig();
            RentaZo.Networking.Common.AsiaOnlineMT.AsiaOnlineConfig ao_config = new RentaZo.Networking.Common.AsiaOnlineMT.AsiaOnlineConfig();

            aa_config.NumberOfWorkerThreads = (int)this.nudAOThreadNumber.Value;
            // Stores whole days only; a value of 3 becomes a span of exactly 3 days.
            aa_config.DiscardFinishedJobsAfter = TimeSpan.FromDays((int)this.nudJobPurgeTime.Value);

            // An invalid port returns false here, before either SetConfiguration or SetConfig
            // runs, so the thread and purge values are not sent either.
            if (!this.collectAsiaOnlineConfig(out ao_config))
                return false;

            this.workUnitManager.SetConfiguration(aa_config);

            this.asiaOnlineManager.SetConfig(ao_config);

            // Save is disabled again only after both configs have been sent.
            this.btnSave.Enabled = false;

            return true;
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Copies server values into the controls; assigning a NumericUpDown a value outside its
        /// Minimum and Maximum throws ArgumentOutOfRangeException, so a stored wait time above 1000
        /// or an account number above 1000000 fails here.
        /// </summary>
        private void updateControls()
        {
            RentaZo.Common.AsyncWorkUnit.WorkUnitServiceConfig aa_config = this.workUnitManager.GetConfiguration();
            RentaZo.Networking.Common.AsiaOnlineMT.AsiaOnlineConfig ao_config = this.asiaOnlineManager.GetConfig();

            this.nudAOThreadNumber.Value = aa_config.NumberOfWorkerThreads;
            // Reads the Days component only, so a stored span of 1.5 days shows as 1 and is saved
            // back as 1.
            this.nudJobPurgeTime.Value = aa_config.DiscardFinishedJobsAfter.Days;

            this.tbServiceUrl.Text = ao_config.WebserviceUrl ?? string.Empty;
            this.tbServicePort.Text = ao_config.WebservicePort.ToString() ?? string.Empty;
            this.tbUserName.Text = ao_config.Username ?? string.Empty;

            // Leaves the password box untouched when no password is stored.
            if (!string.IsNullOrEmpty(ao_config.Password))
            {
                existingPassword = ao_config.Password;
                // Shows a fixed mask instead of the real password; collectAsiaOnlineConfig sends
                // existingPassword while the box has not been focused.
                this.tbPassword.Text = "********************";
            }

            this.nudAccountNumber.Value = ao_config.AccountNumber;
            this.nudProjectNumber.Value = ao_config.ProjectNumber;
            this.nudWaitHours.Value = ao_config.WaitTime;
        }

        private void tb_TextChanged(object sender, EventArgs e)
        {
            if (!this.initializing)
                this.setChanged();
        }

        private void nud_ValueChanged(object sender, EventArgs e)
        {
            if (!this.initializing)
                this.setChanged();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            this.Apply();
        }

        private void linklblTestConnection_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Sends the current form values to the server first, so the ping uses what is on
            // screen.
            this.Apply();

            if (tbServiceUrl.Text.Trim() != "")
            {
                RentaZo.Networking.Common.AsiaOnlineMT.AsiaOnlineConfig ao_config = new RentaZo.Networking.Common.AsiaOnlineMT.AsiaOnlineConfig();

                ao_config = asiaOnlineManager.GetConfig();
                // If the ping throws, the exception leaves this handler before the success message
                // is shown.
                asiaOnlineManager.PingAsiaOnlineServer();

                MessageBox.Show(this.ParentForm, RentaZo.Common.RentaZoResourceManager.Instance.GetString("AsiaOnline.AsiaOnlineConfigPage.SuccessfulPing.Text"), RentaZo.Common.RentaZoResourceManager.Instance.GetString("AsiaOnline.AsiaOnlineConfigPage.SuccessfulPing.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                // A blank or whitespace-only URL skips the ping and only shows a warning.
                MessageBox.Show(this.ParentForm, RentaZo.Common.RentaZoResourceManager.Instance.GetString("AsiaOnline.AsiaOnlineConfigPage.TestConnection.MissingURL"), RentaZo.Common.RentaZoResourceManager.Instance.GetString("AsiaOnline.AsiaOnlineConfigPage.TestConnection.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Builds a config from the controls; returns false after showing an error when the port
        /// text cannot be parsed, and config is then a partly filled object.
        /// </summary>
        private bool collectAsiaOnlineConfig(out RentaZo.Networking.Common.AsiaOnlineMT.AsiaOnlineConfig config)
        {
            config = new RentaZo.Networking.Common.AsiaOnlineMT.AsiaOnlineConfig();
            config.WebserviceUrl = this.tbServiceUrl.Text.Trim();

            try
            {
                // An empty box raises FormatException and text such as "99999999999" raises
                // OverflowException; both show the same invalid-port message.
                int port = int.Parse(tbServicePort.Text.Trim());
                config.WebservicePort = port;
            }
            catch (ArgumentNullException)
            {
                MessageBox.Show(ParentForm, RentaZo.Common.RentaZoResourceManager.Instance.GetString("AsiaOnline.AsiaOnlineConfigPage.InvalidPortNumber.Text"), RentaZo.Common.RentaZoResourceManager.Instance.GetString("AsiaOnline.AsiaOnlineConfigPage.InvalidPortNumber.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (FormatException)
            {
                MessageBox.Show(ParentForm, RentaZo.Common.RentaZoResourceManager.Instance.GetString("AsiaOnline.AsiaOnlineConfigPage.InvalidPortNumber.Text"), RentaZo.Common.RentaZoResourceManager.Instance.GetString("AsiaOnline.AsiaOnlineConfigPage.InvalidPortNumber.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (OverflowException)
            {
                MessageBox.Show(ParentForm, RentaZo.Common.RentaZoResourceManager.Instance.GetString("AsiaOnline.AsiaOnlineConfigPage.InvalidPortNumber.Text"), RentaZo.Common.RentaZoResourceManager.Instance.GetString("AsiaOnline.AsiaOnlineConfigPage.InvalidPortNumber.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            config.Username = this.tbUserName.Text;

            // Password choice: after the box was focused its text is used as typed; otherwise the
            // stored password is re-sent; with nothing stored the box text is used.
            if (textBoxChanged == true)
            {
                config.Password = this.tbPassword.Text;
            }
            else if (existingPassword != null)
            {
                config.Password = existingPassword;
            }
            else
            {
                config.Password = this.tbPassword.Text;
            }

            // Reset so that a later collect falls back to existingPassword until the box is
            // focused again.
            textBoxChanged = false;

            config.AccountNumber = (int)this.nudAccountNumber.Value;
            config.ProjectNumber = (int)this.nudProjectNumber.Value;
            config.WaitTime = (int)this.nudWaitHours.Value;

            return true;
        }

        private void tbServicePort_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Rejects any non-digit character unless it is a control key such as Backspace.
            if (!Regex.IsMatch(e.KeyChar.ToString(), "^[0-9]*$") && !char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void tbPassword_Enter(object sender, EventArgs e)
        {
            // Selects all text on entry so typing replaces the mask in one step.
            if (tbPassword.Text != null && tbPassword.Text.Length != 0)
            {
                tbPassword.SelectionStart = 0;
                tbPassword.SelectionLength = tbPassword.Text.Length;
            }
        }

        private void lblExRefreshLangsDomains_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Runs the refresh job against ServerURL with a progress form owned by the parent
            // form.
            AORefreshLangsClientJob refreshLangsAndDomains = new AORefreshLangsClientJob(this.ServerURL);
            ClientJobExecuter.ExecuteWithProgressForm(refreshLangsAndDomains, this.ParentForm, false);
        }

        private void tbPassword_Enter_1(object sender, EventArgs e)
        {
            textBoxChanged = true;
        }

        /// <summary>
        /// Each handler from here down calls setChanged and enables Save whether or not the page is
        /// still initializing.
        /// </summary>
        private void tbServiceUrl_TextChanged(object sender, EventArgs e)
        {
            setChanged();
            btnSave.Enabled = true;
        }

        private void tbServicePort_TextChanged(object sender, EventArgs e)
        {
            setChanged();
            btnSave.Enabled = true;
        }

        private void tbUserName_TextChanged(object sender, EventArgs e)
        {
            setChanged();
            btnSave.Enabled = true;
        }

        private void tbPassword_TextChanged(object sender, EventArgs e)
        {
            setChanged();
            btnSave.Enabled = true;
        }

        private void nudAccountNumber_ValueChanged(object sender, EventArgs e)
        {
            setChanged();
            btnSave.Enabled = true;
        }

        private void nudProjectNumber_ValueChanged(object sender, EventArgs e)
        {
            setChanged();
            btnSave.Enabled = true;
        }

        private void nudWaitHours_ValueChanged(object sender, EventArgs e)
        {
            setChanged();
            btnSave.Enabled = true;
        }

        private void nudAOThreadNumber_ValueChanged(object sender, EventArgs e)
        {
            setChanged();
            btnSave.Enabled = true;
        }

        private void nudJobPurgeTime_ValueChanged(object sender, EventArgs e)
        {
            setChanged();
            btnSave.Enabled = true;
        }

        #endregion Private Methods
    }
}
