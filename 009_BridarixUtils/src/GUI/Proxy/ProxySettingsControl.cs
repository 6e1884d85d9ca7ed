/*
 * Lets the user pick no proxy, the system proxy settings, or a custom host and port, optionally
 * with integrated or basic authentication, and exposes the choice as a ProxySettings value. Each
 * radio or check box handler recomputes which controls are enabled from the current checks and
 * then raises Changed. The ProxySettings setter clears the form and refills it, and the getter
 * rebuilds a value from the controls. Detection runs as a task whose completion is marshalled back
 * to the UI thread. Testing calls the replaceable SendTestWebRequest delegate, which by default
 * sends an HTTP request through the chosen proxy.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Bridarix.Utils.Application;
using Bridarix.Utils.Net.Proxy;

namespace Bridarix.Utils.GUI.Proxy
{
    public partial class ProxySettingsControl : UserControl
    {
        /// <summary>
        /// Real basic-auth password from the last value assigned to ProxySettings; it is kept here
        /// and never shown in tbPassword.
        /// </summary>
        private string origPwd;

        public ProxySettingsControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the localizer sets texts on controls that
            // only exist after it runs.
            ControlLocalizerBase.ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            // Assigned here so the Load check passes unless a caller later sets the field to null.
            SendTestWebRequest = defaultSendTestWebRequest;
        }

        /// <summary>
        /// Placeholder shown in tbPassword in place of the real password; the getter treats this
        /// exact text as meaning the password was left unchanged.
        /// </summary>
        private string fakePwd = "aaaaaaa";
        
        /// <summary>
        /// Derives every enabled flag from the current checks. Example: custom proxy,
        /// authentication required and basic chosen enables the host/port panel and the user and
        /// password fields; switching to integrated disables only the user and password fields and
        /// their labels.
        /// </summary>
        private void updateControlStates()
        {
            pCustomProxy.Enabled = rbCustomSettings.Checked;
            gbAuthSettings.Enabled = !rbNoProxy.Checked;
            rbIntegreatedAuth.Enabled = rbBasicAuth.Enabled = cbRequiresAuth.Checked;
            label3.Enabled = label4.Enabled = tbUserName.Enabled = tbPassword.Enabled = cbRequiresAuth.Checked && rbBasicAuth.Checked;
        }

        private void rbCustomSettings_CheckedChanged(object sender, EventArgs e)
        {
            updateControlStates();
            fireChanged();
        }              
          
        private void cbRequiresAuth_CheckedChanged(object sender, EventArgs e)
        {
            updateControlStates();
            fireChanged();
        }

        private void rbBasicAuth_CheckedChanged(object sender, EventArgs e)
        {
            updateControlStates();
            fireChanged();
        }

        #region Public properties

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ProxySettings ProxySettings
        {
            get
            {
                ProxyAuthenticationSettings authSettings;
                if (!cbRequiresAuth.Checked)
                    authSettings = ProxyAuthenticationSettings.CreateNoAuth( );
                else
                    if (rbIntegreatedAuth.Checked)
                        authSettings = ProxyAuthenticationSettings.CreateIntegratedAuth( );
                    else
                    {
                        // If the box still shows the placeholder, the stored original is sent; any
                        // other text, including empty, is sent as typed.
                        string sendPwd = (tbPassword.Text == fakePwd) ? origPwd : tbPassword.Text;
                        authSettings = ProxyAuthenticationSettings.CreateBasicAuth( tbUserName.Text, sendPwd );
                    }

                // For no proxy, the authentication settings built above are discarded.
                if (rbNoProxy.Checked)
                    return ProxySettings.CreateNoPoxy( );
                if (rbSystemSettings.Checked)
                    return ProxySettings.CreateSystemSettings( authSettings );
                // The port comes from a decimal kept in 0..65535 by the designer, so the
                // conversion cannot overflow.
                return ProxySettings.CreateCustomSettings( authSettings, tbAddress.Text, Convert.ToInt32( nPort.Value ) );
            }
            // The value is dereferenced without a check, so it must not be null. Each Checked
            // assignment below fires its handler, so Changed can be raised several times during
            // one assignment.
            set
            {
                this.SuspendLayout();
                // Clearing first ensures that fields from the previous setting, such as the
                // address or user name, do not survive into the new one.
                ResetGui();

                switch (value.SettingType)
                {
                    case ProxySettingType.NoProxy:
                        rbNoProxy.Checked = true;
                        break;
                    case ProxySettingType.SystemSettings:
                        rbSystemSettings.Checked = true;
                        gbAuthSettings.Enabled = true;
                        break;
                    case ProxySettingType.CustomSettings:
                        rbCustomSettings.Checked = true;
                        tbAddress.Text = value.Address;
                        // NumericUpDown throws if the port is outside 0..65535.
                        nPort.Value = value.Port;
                        gbAuthSettings.Enabled = true;
                        break;
                }

                if (value.SettingType != ProxySettingType.NoProxy)
                {
                        cbRequiresAuth.Checked = value.AuthSettings.AuthenticationType != ProxyAuthenticationType.NoAuth;
                        if (value.AuthSettings.AuthenticationType != ProxyAuthenticationType.NoAuth)
                        {
                            // Both radios are set explicitly, so the last assignment decides which
                            // one ends up checked.
                            rbIntegreatedAuth.Checked = value.AuthSettings.AuthenticationType == ProxyAuthenticationType.IntegregatedAuth;
                            rbBasicAuth.Checked = value.AuthSettings.AuthenticationType == ProxyAuthenticationType.BasicAuth;
                            if (value.AuthSettings.AuthenticationType == ProxyAuthenticationType.BasicAuth)
                            {
                                tbUserName.Text = value.AuthSettings.UserName;
                                origPwd = value.AuthSettings.Password;
                                // The real password stays in origPwd, and only the placeholder is
                                // put into the visible box.
                                tbPassword.Text = fakePwd;
                            }
                        }
                }

                this.ResumeLayout( );
            }
        }

        #endregion

        /// <summary>
        /// Restores the designer defaults: no proxy, empty address, port 80, no authentication with
        /// integrated selected, and empty credentials.
        /// </summary>
        private void ResetGui()
        {
            rbNoProxy.Checked = true;

            tbAddress.Clear();
            nPort.Value = 80;

            cbRequiresAuth.Checked = false;
            rbIntegreatedAuth.Checked = true;
            tbUserName.Clear();
            tbPassword.Clear();

            gbAuthSettings.Enabled = false;
        }

        #region Events

        /// <summary>
        /// Raised whenever the proxy choice, address, port or authentication controls change,
        /// including during programmatic assignment.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event EventHandler Changed;

        #endregion

        private void fireChanged()
        {
            if (Changed != null)
                Changed.Invoke( this, new EventArgs() );
        }

        private void rbNoProxy_CheckedChanged(object sender, EventArgs e)
        {
            updateControlStates( );
            fireChanged( );
        }

        private void rbSystemSettings_CheckedChanged(object sender, EventArgs e)
        {
            updateControlStates( );
            fireChanged( );
        }

        private void tbAddress_TextChanged(object sender, EventArgs e)
        {
            fireChanged( );
        }

        private void nPort_ValueChanged(object sender, EventArgs e)
        {
            fireChanged( );
        }

        /// <summary>
        /// Calling updateControlStates is not needed here, because checking this radio unchecks
        /// rbBasicAuth, whose handler recomputes the enabled flags.
        /// </summary>
        private void rbIntegreatedAuth_CheckedChanged(object sender, EventArgs e)
        {
            fireChanged( );
        }

        private void tbUserName_TextChanged(object sender, EventArgs e)
        {
            fireChanged( );
        }

        private void tbPassword_TextChanged(object sender, EventArgs e)
        {
            fireChanged( );
        }

        /// <summary>
        /// Asks for confirmation, then disables the whole control and starts a detection task that
        /// uses the current SendTestWebRequest delegate.
        /// </summary>
        private void bDetect_Click(object sender, EventArgs e)
        {
            string sCaption, sText;

            sCaption = ResourceMgr.Instance.GetStringFromUtils( "ProxySettings.StartDetect.Caption" );
            sText = ResourceMgr.Instance.GetStringFromUtils( "ProxySettings.StartDetect.Text" ); 
            
            if (MessageBox.Show( this, sText, sCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation ) == DialogResult.No)
                return;

            // The control stays disabled until detectCompletedHandler re-enables it.
            this.Enabled = false;

            DetectProxySettingsTask task = new DetectProxySettingsTask(SendTestWebRequest);
            
            task.DetectCompleted += task_DetectCompleted;
            task.Start();
        }

        private void task_DetectCompleted(object sender, DetectProxySettingsArgs e)
        {
            Action<DetectProxySettingsArgs> handler = detectCompletedHandler;
            // Invoke runs the handler on the control's UI thread and blocks the caller until it
            // returns.
            this.Invoke(handler, e);
        }

        private void detectCompletedHandler(DetectProxySettingsArgs e)
        {
            // The control is re-enabled even when detection was cancelled; in that case the
            // settings are left unchanged and no message is shown.
            this.Enabled = true;
            if (!e.Cancelled)
            {
                if (e.ProxySettings != null)
                {
                    this.ProxySettings = e.ProxySettings;
                    string sCaption = ResourceMgr.Instance.GetStringFromUtils("ProxySettings.DetectSuccess.Caption");
                    string sText = ResourceMgr.Instance.GetStringFromUtils("ProxySettings.DetectSuccess.Text");
                    MessageBox.Show(this, sText, sCaption, MessageBoxButtons.OK, MessageBoxIcon.None);
                }
                else
                {
                    // When nothing is detected, the form is switched to custom settings with an
                    // empty address, port 80 and no authentication.
                    this.ProxySettings = ProxySettings.CreateCustomSettings(ProxyAuthenticationSettings.CreateNoAuth(), "", 80 );
                    string sCaption = ResourceMgr.Instance.GetStringFromUtils("ProxySettings.DetectFailed.Caption");
                    string sText = ResourceMgr.Instance.GetStringFromUtils("ProxySettings.DetectFailed.Text");
                    MessageBox.Show(this, sText, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

        }

        #region SendTestWebRequest

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SendTestWebRequestDlgt SendTestWebRequest;

        /// <summary>
        /// Sends a GET through the proxy from ProxyHelper with a 5 second timeout and reads the
        /// whole body. It returns true on success; any exception's message is returned with false.
        /// </summary>
        private bool defaultSendTestWebRequest(ProxySettings proxySettings, out string message)
        {
            message = "";
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://www.google.com");
                request.ServicePoint.Expect100Continue = false;
                request.Timeout = 5000; // 5 sec

                request.Proxy = ProxyHelper.GetProxy(proxySettings);

                using (Stream responseStream = request.GetResponse().GetResponseStream())
                {
                    using (StreamReader rdr = new System.IO.StreamReader(responseStream))
                    {
                        rdr.ReadToEnd();
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                message = e.Message;
                return false;
            }
        }

        #endregion

        private void bTest_Click( object sender, EventArgs e )
        {
            string sMessage;
            // Reads the ProxySettings getter, so a placeholder password is resolved to the stored
            // original before the request.
            if (SendTestWebRequest(ProxySettings, out sMessage))
            {
                string sCaption = ResourceMgr.Instance.GetStringFromUtils("ProxySettings.TestRequestSuccess.Caption");
                string sText = ResourceMgr.Instance.GetStringFromUtils("ProxySettings.TestRequestSuccess.Text");				
				MessageBox.Show( this, sText, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
            }
            else
            {
                string sText = ResourceMgr.Instance.GetStringFromUtils("ProxySettings.TestRequestFailed.Text");
                // The failure text from resources is used as a format string, with the error
                // message substituted as argument 0.
                sText = String.Format( sText, sMessage );

                string sCaption = ResourceMgr.Instance.GetStringFromUtils("ProxySettings.TestRequestFailed.Caption");
				MessageBox.Show(this, sText, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ProxySettingsControl_Load(object sender, EventArgs e)
        {
            // Fails on load if the delegate was set to null after construction.
            if (SendTestWebRequest == null) throw new InvalidOperationException("SendTestWebRequest delegate is not initialized.");
        }
    }
}
