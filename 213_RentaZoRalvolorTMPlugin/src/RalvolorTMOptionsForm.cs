/*
 * Runs the plugin's settings dialog. The constructor fills the controls from RalvolorTMSettings
 * when the plugin is configured. A "Test login" click runs loginCore on a worker thread through an
 * asynchronous delegate call, and handleLoginFinished then reports the outcome back on the UI
 * thread. OK stays disabled until the dialog opens with a configured plugin or a test login
 * succeeds, and any change to the credentials disables it again. Only btnOK_Click writes the
 * values back to the settings and saves them.
 */
using System;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.RalvolorTMPlugin
{
    public partial class RalvolorTMOptionsForm : Form
    {
        /// <summary>
        /// Lets loginCore be started with BeginInvoke, which runs it on a thread-pool thread so the
        /// dialog stays responsive during the service call.
        /// </summary>
        private delegate void LoginDelegate(string userName, string clientId);

        /// <summary>
        /// Handle of the running test login; handleLoginFinished reads the LoginResult back from
        /// its AsyncState.
        /// </summary>
        IAsyncResult asyncResult = null;
        // The LoginResult of the running test, set before BeginInvoke so the worker can fill it in.
        LoginResult pendingLoginResult = null;

        public RalvolorTMOptionsForm()
        {
            // Controls must exist before localizeContent and the settings loading below touch
            // them.
            InitializeComponent();

            localizeContent();

            // Setting the text boxes fires tbUserNameClientId_TextChanged, which disables OK, so
            // OK is re-enabled only after all values are loaded.
            if (RalvolorTMSettings.PluginIsConfigured)
            {
                tbUserName.Text = RalvolorTMSettings.Instance.UserName;
                tbClientID.Text = RalvolorTMSettings.Instance.ClientID;
                cbAdjustBIU.Checked = RalvolorTMSettings.Instance.AdjustBIU;
                cbInsertRequiredTags.Checked = RalvolorTMSettings.Instance.InsertRequiredTags;
                numericUpDownTmNum.Value = RalvolorTMSettings.Instance.TmNum;
                numericUpDownGlsNum.Value = RalvolorTMSettings.Instance.GlsNum;
                numericUpDownFuzzy.Value = RalvolorTMSettings.Instance.Fuzzy;
                btnOK.Enabled = true;
            }
            else
            {
                // With no saved settings both boxes start empty, so neither a test nor a save is
                // allowed until text is entered.
                lnkTestLogin.Enabled = btnOK.Enabled = false;
            }
        }

        /// <summary>
        /// Replaces the designer's English texts with localized resource strings.
        /// </summary>
        private void localizeContent()
        {
            Text = LocalizationHelper.Instance.GetResourceString("OptionsFormCaption");
            groupBoxAuthentication.Text = LocalizationHelper.Instance.GetResourceString("GroupBoxAuthenticationText");
            labelUserName.Text = LocalizationHelper.Instance.GetResourceString("UserNameLabelText");
            labelAPIKey.Text = LocalizationHelper.Instance.GetResourceString("ClientIdLabelText");
            lnkTestLogin.Text = LocalizationHelper.Instance.GetResourceString("TestLoginLinkText");
            lnkRegister.Text = LocalizationHelper.Instance.GetResourceString("RegisterLabelText");
            groupBoxAdvancedSetting.Text = LocalizationHelper.Instance.GetResourceString("AdvancedSettingGroupBoxText");
            cbInsertRequiredTags.Text = LocalizationHelper.Instance.GetResourceString("InsertRequiredTagsCheckBoxText");
            cbAdjustBIU.Text = LocalizationHelper.Instance.GetResourceString("AdjustBIUCheckBoxText");
            labelTMNum.Text = LocalizationHelper.Instance.GetResourceString("TMNumLabelText");
            labelFuzzy.Text = LocalizationHelper.Instance.GetResourceString("FuzzyLabelText");
            labelTermNum.Text = LocalizationHelper.Instance.GetResourceString("TermNumLabelText");
            btnOK.Text = LocalizationHelper.Instance.GetResourceString("OKButtonText");
            btnCancel.Text = LocalizationHelper.Instance.GetResourceString("CancelButtonText");
        }

        /// <summary>
        /// Runs on the worker thread and reports only through pendingLoginResult. A thrown
        /// exception is stored there, and LoginSuccessful keeps its default of false.
        /// </summary>
        private void loginCore(string userName, string clientId)
        {
            try
            {
                if (RalvolorTMServiceHelper.LoginCore(userName, clientId))
                {
                    pendingLoginResult.LoginSuccessful = true;
                }
                else
                {
                    pendingLoginResult.LoginSuccessful = false;
                }
            }
            catch (Exception ex)
            {
                pendingLoginResult.Exception = ex;
            }
        }

        /// <summary>
        /// Async callback, invoked on the worker thread once loginCore returns. It skips all UI
        /// work if the form was already closed and disposed.
        /// </summary>
        private void handleLoginFinished(IAsyncResult result)
        {
            if (!IsDisposed)
            {
                // Invoke marshals the message boxes and control changes onto the UI thread, where
                // WinForms controls must be touched.
                Invoke((MethodInvoker)delegate ()
                {
                    LoginResult asyncState = asyncResult.AsyncState as LoginResult;

                    // An exception takes precedence over the success flag; the service's message
                    // is put into the localized text.
                    if (asyncState.Exception != null)
                    {
                        string msgCaption = LocalizationHelper.Instance.GetResourceString("CommunicationErrorCaption");
                        string msgText = LocalizationHelper.Instance.GetResourceString("CommunicationErrorText");

                        MessageBox.Show(
                            this,
                            string.Format(msgText, asyncState.Exception.Message),
                            msgCaption,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error
                        );
                    }
                    else if (!asyncState.LoginSuccessful)
                    {
                        string msgCaption = LocalizationHelper.Instance.GetResourceString("InvalidUserNameCaption");
                        string msgText = LocalizationHelper.Instance.GetResourceString("InvalidUserNameText");

                        MessageBox.Show(
                            this,
                            msgText,
                            msgCaption,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error
                        );
                    }
                    else
                    {
                        string msgCaption = LocalizationHelper.Instance.GetResourceString("LoginSuccessCaption");
                        string msgText = LocalizationHelper.Instance.GetResourceString("LoginSuccessText");

                        MessageBox.Show(
                            this,
                            msgText,
                            msgCaption,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information
                        );
                        // Only a successful test unlocks OK, so saving requires verified
                        // credentials.
                        btnOK.Enabled = true;
                    }

                    // Runs after every outcome, so the inputs come back and the marquee bar hides
                    // even after an error.
                    setControlsEnabledState(true);
                });
            }
        }

        /// <summary>
        /// One switch for the "busy" state: false disables the inputs and shows the marquee
        /// progress bar, and true reverses both.
        /// </summary>
        private void setControlsEnabledState(bool enabled)
        {
            tbUserName.Enabled = enabled;
            tbClientID.Enabled = enabled;
            lnkTestLogin.Enabled = enabled;
            progressBar.Visible = !enabled;
        }

        private void lnkTestLogin_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            setControlsEnabledState(false);
            // Turned off separately because setControlsEnabledState leaves OK untouched.
            btnOK.Enabled = false;

            LoginDelegate login = this.loginCore;
            // Created before BeginInvoke so loginCore never sees null. The same object is passed
            // as the async state for handleLoginFinished.
            pendingLoginResult = new LoginResult { UserName = tbUserName.Text, ClientId = tbClientID.Text };
            asyncResult = login.BeginInvoke(tbUserName.Text, tbClientID.Text, this.handleLoginFinished, pendingLoginResult);
        }

        /// <summary>
        /// OK also carries DialogResult.OK in the designer, so the dialog's caller sees OK after
        /// Close.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            RalvolorTMSettings.Instance.UserName = tbUserName.Text;
            RalvolorTMSettings.Instance.ClientID = tbClientID.Text;
            RalvolorTMSettings.Instance.AdjustBIU = cbAdjustBIU.Checked;
            RalvolorTMSettings.Instance.InsertRequiredTags = cbInsertRequiredTags.Checked;
            // The up-down values are decimal; the hit counts are cast to int (3m becomes 3), while
            // Fuzzy is stored as a decimal.
            RalvolorTMSettings.Instance.TmNum = (int)numericUpDownTmNum.Value;
            RalvolorTMSettings.Instance.GlsNum = (int)numericUpDownGlsNum.Value;
            RalvolorTMSettings.Instance.Fuzzy = numericUpDownFuzzy.Value;

            RalvolorTMSettings.Instance.SaveSettings();
            Close();
        }

        private void lnkRegister_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string url = @"http://www.ralvolor.com/user/register";
            try
            {
                // Starting a URL hands it to the system's default handler, normally the browser.
                System.Diagnostics.Process.Start(url);
            }
            catch (System.ComponentModel.Win32Exception noBrowser)
            {
                string notFoundMessage = RentaZoResourceManager.Instance.GetString("OpenInBrowser.NoBrowserMessage");
                string notFoundCaption = RentaZoResourceManager.Instance.GetString("OpenInBrowser.NoBrowserCaption");
                // Only this exact error code shows the no-browser message; any other
                // Win32Exception ends without a message.
                if (noBrowser.ErrorCode == -2147467259)
                {
                    MessageBox.Show(this, notFoundMessage, notFoundCaption);
                }
            }
            catch (Exception)
            {
                string errorMessage = RentaZoResourceManager.Instance.GetString("OpenInBrowser.ErrorMessage");
                string errorCaption = RentaZoResourceManager.Instance.GetString("OpenInBrowser.ErrorCaption");
                MessageBox.Show(this, errorMessage, errorCaption);
            }
        }

        /// <summary>
        /// Shared by both text boxes' TextChanged and by the API key box's Click. Testing needs
        /// both fields non-empty, e.g. a user name with an empty key leaves the link disabled.
        /// </summary>
        private void tbUserNameClientId_TextChanged(object sender, EventArgs e)
        {
            lnkTestLogin.Enabled = !(string.IsNullOrEmpty(tbUserName.Text) || string.IsNullOrEmpty(tbClientID.Text));
            // Any edit drops OK, so changed credentials must be tested again before they can be
            // saved.
            btnOK.Enabled = false;
        }

        /// <summary>
        /// Shared between the worker thread, which fills in the outcome, and the UI-thread
        /// callback, which reads it.
        /// </summary>
        private class LoginResult
        {
            public string UserName;
            public string ClientId;
            public bool LoginSuccessful;
            public Exception Exception;
        }
    }
}
