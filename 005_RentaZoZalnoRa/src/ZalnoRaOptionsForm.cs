/*
 * Edits the plugin's user name, client ID and proxy settings, and lets the user test a login
 * before accepting them. The constructor fills the text boxes from the options it receives. Any
 * later edit disables OK. OK is enabled again only after lnkTestLogin_LinkClicked runs loginCore
 * on a worker through LoginDelegate, and handleLoginFinished reports success back on the UI
 * thread. The worker and the callback share one LoginResult, created for each test and passed as
 * the async state. btnOK_Click copies the text boxes into the Options field, which EditOptions
 * assigns after construction and later serializes.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace RentaZo.ZalnoRa
{
    /// <summary>
    /// The "settings dialog" for <see cref="ZalnoRa"/> plugin. 
    /// </summary>
    public class ZalnoRaOptionsForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Handle returned by BeginInvoke; handleLoginFinished reads the test's LoginResult from
        /// its AsyncState.
        /// </summary>
        private IAsyncResult asyncResult;
        /// <summary>
        /// The LoginResult of the running test, set before BeginInvoke so the worker can fill it in.
        /// </summary>
        private LoginResult pendingLoginResult;
        /// <summary>
        /// Used only by btnHelp_Click to show help.
        /// </summary>
        private RentaZo.MTInterfaces.IEnvironment environment;
        /// <summary>
        /// Not set by the constructor, whose parameter of the same name shadows it; EditOptions
        /// assigns it through an object initializer, and btnOK_Click and lnkRegister_LinkClicked
        /// use it.
        /// </summary>
        internal ZalnoRaOptions Options;

        public ZalnoRaOptionsForm(ZalnoRaOptions Options, RentaZo.MTInterfaces.IEnvironment environment)
        {
            this.environment = environment;
            this.InitializeComponent();

            localizeContent();

            // Each Text assignment below raises TextChanged, whose handlers disable OK, so
            // enabling OK must come after them.
            if (Options.PluginIsConfigured)
            {
                this.tbUserName.Text = Options.SecureSettings.UserName;
                this.tbClientID.Text = Options.SecureSettings.ClientID;
                this.tbProxyIP.Text = Options.GeneralSettings.ProxyIP;
                this.tbProxyPort.Text = Options.GeneralSettings.ProxyPort;

                this.btnOK.Enabled = true;
            }
            else
            {
                // The text boxes are still empty here, so both the test link and OK start
                // disabled.
                this.lnkTestLogin.Enabled = btnOK.Enabled = false;
            }
        }

        /// <summary>
        /// Must run after InitializeComponent, because it overwrites the designer's default texts
        /// on controls that only exist after that call.
        /// </summary>
        private void localizeContent()
        {
            Text = LocalizationHelper.Instance.GetResourceString("OptionsFormCaption");
            groupBoxAuthentication.Text = LocalizationHelper.Instance.GetResourceString("GroupBoxAuthenticationText");
            labelUserName.Text = LocalizationHelper.Instance.GetResourceString("UserNameLabelText");
            labelAPIKey.Text = LocalizationHelper.Instance.GetResourceString("ApiKeyLabelText");
            lnkTestLogin.Text = LocalizationHelper.Instance.GetResourceString("TestLoginLinkText");
            lnkRegister.Text = LocalizationHelper.Instance.GetResourceString("RegisterLabelText");
            groupBoxAdvancedSetting.Text = LocalizationHelper.Instance.GetResourceString("AdvancedSettingGroupBoxText");
            labelProxyIP.Text = LocalizationHelper.Instance.GetResourceString("ProxyIPLabelText");
            labelProxyPort.Text = LocalizationHelper.Instance.GetResourceString("ProxyPortLabelText");
            btnOK.Text = LocalizationHelper.Instance.GetResourceString("OKButtonText");
            btnCancel.Text = LocalizationHelper.Instance.GetResourceString("CancelButtonText");
            btnHelp.Text = LocalizationHelper.Instance.GetResourceString("HelpButtonText");
        }

        /// <summary>
        /// Its BeginInvoke runs loginCore off the UI thread and calls handleLoginFinished when
        /// done.
        /// </summary>
        private delegate void LoginDelegate(string userName, string clientId,string proxyIP,string proxyPort);

        /// <summary>
        /// LoginSuccessful stays false when Exception is set, so readers must check Exception
        /// first.
        /// </summary>
        private class LoginResult
        {
            public string UserName;
            public string ClientId;
            public string ProxyIP;
            public string ProxyPort;
            public bool LoginSuccessful;
            public Exception Exception;
        }

        /// <summary>
        /// Runs on the worker thread and writes only into pendingLoginResult, never into controls;
        /// a false return means the credentials were rejected, while a thrown exception is stored
        /// as a communication failure.
        /// </summary>
        private void loginCore(string userName, string clientId,string proxyIP,string proxyPort)
        {
            try
            {
                if(ZalnoRaServiceHelper.Login(userName, clientId,proxyIP,proxyPort))
                {
                    pendingLoginResult.LoginSuccessful = true;
                }
                else
                {
                    pendingLoginResult.LoginSuccessful = false;
                }
            }
            catch(Exception exc)
            {
                pendingLoginResult.Exception = exc;
            }
        }

        /// <summary>
        /// Called on the worker thread, so all UI work is marshalled through Invoke; the IsDisposed
        /// check skips this when the dialog was closed during the test, since Invoke on a disposed
        /// form would throw.
        /// </summary>
        private void handleLoginFinished(IAsyncResult result)
        {
            if(!IsDisposed)
            {
                this.Invoke(new MethodInvoker(
                        delegate
                        {
                            // This is the same object loginCore filled through pendingLoginResult.
                            LoginResult loginResult = asyncResult.AsyncState as LoginResult;
                            if(loginResult.Exception != null)
                            {
                                string errorCaption = LocalizationHelper.Instance.GetResourceString("CommunicationErrorCaption");
                                string errorText = LocalizationHelper.Instance.GetResourceString("CommunicationErrorText");
                                // The localized text is used as a format string, with the
                                // exception message as argument 0.
                                MessageBox.Show(this,string.Format(errorText,loginResult.Exception.Message),errorCaption,MessageBoxButtons.OK,MessageBoxIcon.Error);
                            }
                            else if(!loginResult.LoginSuccessful)
                            {
                                string errorCaption = LocalizationHelper.Instance.GetResourceString("InvalidUserNameCaption");
                                string errorText = LocalizationHelper.Instance.GetResourceString("InvalidUserNameText");
                                MessageBox.Show(this,errorText,errorCaption,MessageBoxButtons.OK,MessageBoxIcon.Error);
                            }
                            else
                            {
                                string successCaption = LocalizationHelper.Instance.GetResourceString("LoginSuccessCaption");
                                string successText = LocalizationHelper.Instance.GetResourceString("LoginSuccessText");
                                MessageBox.Show(this,successText,successCaption,MessageBoxButtons.OK,MessageBoxIcon.Information);
                                // The only path that re-enables OK; after an error or rejected
                                // credentials it stays disabled.
                                this.btnOK.Enabled = true;
                            }
                            // Runs for all three outcomes, hiding the progress bar and unlocking
                            // the inputs.
                            this.setControlsEnabledState(true);
                        }));
            }
        }
        /// <summary>
        /// Leaves btnOK alone; callers set it separately, because re-enabling the inputs must not
        /// also allow OK.
        /// </summary>
        private void setControlsEnabledState(bool enabled)
        {
            this.tbUserName.Enabled = enabled;
            this.tbClientID.Enabled = enabled;
            this.lnkTestLogin.Enabled = enabled;
            this.tbProxyIP.Enabled = enabled;
            this.tbProxyPort.Enabled = enabled;
            this.progressBar.Visible = !enabled;
        }

        /// <summary>
        /// The text boxes are read here on the UI thread and passed as arguments, so the worker
        /// never touches controls. Disabling the inputs and the link keeps a second test from
        /// starting while one runs.
        /// </summary>
        private void lnkTestLogin_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.setControlsEnabledState(false);
            this.btnOK.Enabled = false;
            this.pendingLoginResult = new LoginResult()
                        {
                            UserName = this.tbUserName.Text,
                            ClientId = this.tbClientID.Text,
                            ProxyIP = this.tbProxyIP.Text,
                            ProxyPort = this.tbProxyPort.Text
                        };
            this.asyncResult = (new LoginDelegate(this.loginCore)).BeginInvoke(this.tbUserName.Text, this.tbClientID.Text,this.tbProxyIP.Text,this.tbProxyPort.Text,
                    new AsyncCallback(this.handleLoginFinished),
                    this.pendingLoginResult);

        }

        /// <summary>
        /// Writes into the Options field, not the options the constructor read. The button's
        /// DialogResult is OK, so ShowDialog returns OK after Close.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Options.SecureSettings.UserName = this.tbUserName.Text;
            Options.SecureSettings.ClientID = this.tbClientID.Text;
            Options.GeneralSettings.ProxyIP = this.tbProxyIP.Text;
            Options.GeneralSettings.ProxyPort = this.tbProxyPort.Text;

            this.Close();
        }

        private void lnkRegister_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string hostURL = "http://www.ralvolor.com/user/register";
            if(!string.IsNullOrEmpty(Options.GeneralSettings.ProxyIP))
            {
                if(!string.IsNullOrEmpty(Options.GeneralSettings.ProxyPort))
                {
                    hostURL = "http://" + Options.GeneralSettings.ProxyIP + ":" + Options.GeneralSettings.ProxyPort + "/user/register";
                }
                else
                {
                    hostURL = "http://" + Options.GeneralSettings.ProxyIP + "/user/register";
                }
            }

            // Any failure to start the browser is swallowed, and the user gets no message.
            try
            { 
                Process.Start(hostURL);
            }
            catch(Exception)
            { 
            }
        }
        /// <summary>
        /// Attached to TextChanged of both the user name and client ID boxes. The test link needs
        /// both to be non-empty, and any change requires a new successful test before OK.
        /// </summary>
        private void tbUserNameClientId_TextChanged(object sender, EventArgs e)
        {
            this.lnkTestLogin.Enabled = !string.IsNullOrEmpty(this.tbUserName.Text) && !string.IsNullOrEmpty(this.tbClientID.Text);
            this.btnOK.Enabled = false;
        }

        /// <summary>
        /// Attached to TextChanged of tbProxyIP. A proxy change invalidates an earlier test just as
        /// a credential change does.
        /// </summary>
        private void tbProxyIP_BindingContextChanged(object sender, EventArgs e)
        {
            this.lnkTestLogin.Enabled = !string.IsNullOrEmpty(this.tbUserName.Text) && !string.IsNullOrEmpty(this.tbClientID.Text);
            this.btnOK.Enabled = false;
        }

        private void tbProxyPort_BindingContextChanged(object sender, EventArgs e)
        {
            // The link follows the credentials rule; a port edit only requires a new test before OK.
            this.lnkTestLogin.Enabled = !string.IsNullOrEmpty(this.tbUserName.Text) && !string.IsNullOrEmpty(this.tbClientID.Text);
            this.btnOK.Enabled = false;
        }

        /// <summary>
        /// If the environment does not implement IEnvironment2, the null-conditional call does
        /// nothing and no help is shown.
        /// </summary>
        private void btnHelp_Click(object sender,EventArgs e)
        {
            (this.environment as RentaZo.MTInterfaces.IEnvironment2)?.ShowHelp("zalnora-plugin-settings.html");
        }

        /// <summary>
        /// A <see cref="T:System.IDisposable"/> implementation that cleans up all resources used by the <see cref="ZalnoRaOptionsForm"/> dialog.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support. 
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.groupBoxAuthentication = new System.Windows.Forms.GroupBox();
            this.tlpAuthentication = new System.Windows.Forms.TableLayoutPanel();
            this.labelUserName = new System.Windows.Forms.Label();
            this.labelAPIKey = new System.Windows.Forms.Label();
            this.tbClientID = new System.Windows.Forms.TextBox();
            this.tbUserName = new System.Windows.Forms.TextBox();
            this.tlpButtom = new System.Windows.Forms.TableLayoutPanel();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.groupBoxAdvancedSetting = new System.Windows.Forms.GroupBox();
            this.tlpAdvancedSettings = new System.Windows.Forms.TableLayoutPanel();
            this.labelProxyIP = new System.Windows.Forms.Label();
            this.labelProxyPort = new System.Windows.Forms.Label();
            this.tbProxyIP = new System.Windows.Forms.TextBox();
            this.tbProxyPort = new System.Windows.Forms.TextBox();
            this.lnkRegister = new System.Windows.Forms.LinkLabel();
            this.lnkTestLogin = new System.Windows.Forms.LinkLabel();
            this.tlpMain.SuspendLayout();
            this.groupBoxAuthentication.SuspendLayout();
            this.tlpAuthentication.SuspendLayout();
            this.tlpButtom.SuspendLayout();
            this.groupBoxAdvancedSetting.SuspendLayout();
            this.tlpAdvancedSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOK.Location = new System.Drawing.Point(270, 3);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 30);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 3;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMain.Controls.Add(this.groupBoxAuthentication, 0, 0);
            this.tlpMain.Controls.Add(this.tlpButtom, 0, 3);
            this.tlpMain.Controls.Add(this.groupBoxAdvancedSetting, 0, 1);
            this.tlpMain.Controls.Add(this.lnkRegister, 2, 2);
            this.tlpMain.Controls.Add(this.lnkTestLogin, 1, 2);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Location = new System.Drawing.Point(0, 0);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 4;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.Size = new System.Drawing.Size(516, 229);
            this.tlpMain.TabIndex = 1;
            // 
            // groupBoxAuthentication
            // 
            this.groupBoxAuthentication.AutoSize = true;
            this.groupBoxAuthentication.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpMain.SetColumnSpan(this.groupBoxAuthentication, 3);
            this.groupBoxAuthentication.Controls.Add(this.tlpAuthentication);
            this.groupBoxAuthentication.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxAuthentication.Location = new System.Drawing.Point(3, 3);
            this.groupBoxAuthentication.Name = "groupBoxAuthentication";
            this.groupBoxAuthentication.Size = new System.Drawing.Size(510, 71);
            this.groupBoxAuthentication.TabIndex = 0;
            this.groupBoxAuthentication.TabStop = false;
            this.groupBoxAuthentication.Text = "Authentication";
            // 
            // tlpAuthentication
            // 
            this.tlpAuthentication.AutoSize = true;
            this.tlpAuthentication.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpAuthentication.ColumnCount = 3;
            this.tlpAuthentication.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpAuthentication.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpAuthentication.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpAuthentication.Controls.Add(this.labelUserName, 0, 0);
            this.tlpAuthentication.Controls.Add(this.labelAPIKey, 0, 1);
            this.tlpAuthentication.Controls.Add(this.tbClientID, 1, 1);
            this.tlpAuthentication.Controls.Add(this.tbUserName, 1, 0);
            this.tlpAuthentication.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpAuthentication.Location = new System.Drawing.Point(3, 16);
            this.tlpAuthentication.Name = "tlpAuthentication";
            this.tlpAuthentication.RowCount = 2;
            this.tlpAuthentication.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpAuthentication.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpAuthentication.Size = new System.Drawing.Size(504, 52);
            this.tlpAuthentication.TabIndex = 0;
            // 
            // labelUserName
            // 
            this.labelUserName.AutoSize = true;
            this.labelUserName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelUserName.Location = new System.Drawing.Point(3, 0);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Size = new System.Drawing.Size(58, 26);
            this.labelUserName.TabIndex = 0;
            this.labelUserName.Text = "User name";
            this.labelUserName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelAPIKey
            // 
            this.labelAPIKey.AutoSize = true;
            this.labelAPIKey.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelAPIKey.Location = new System.Drawing.Point(3, 26);
            this.labelAPIKey.Name = "labelAPIKey";
            this.labelAPIKey.Size = new System.Drawing.Size(58, 26);
            this.labelAPIKey.TabIndex = 2;
            this.labelAPIKey.Text = "API key";
            this.labelAPIKey.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbClientID
            // 
            this.tlpAuthentication.SetColumnSpan(this.tbClientID, 2);
            this.tbClientID.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbClientID.Location = new System.Drawing.Point(67, 29);
            this.tbClientID.Name = "tbClientID";
            this.tbClientID.Size = new System.Drawing.Size(434, 20);
            this.tbClientID.TabIndex = 3;
            this.tbClientID.TextChanged += new System.EventHandler(this.tbUserNameClientId_TextChanged);
            // 
            // tbUserName
            // 
            this.tlpAuthentication.SetColumnSpan(this.tbUserName, 2);
            this.tbUserName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbUserName.Location = new System.Drawing.Point(67, 3);
            this.tbUserName.Name = "tbUserName";
            this.tbUserName.Size = new System.Drawing.Size(434, 20);
            this.tbUserName.TabIndex = 1;
            this.tbUserName.TextChanged += new System.EventHandler(this.tbUserNameClientId_TextChanged);
            // 
            // tlpButtom
            // 
            this.tlpButtom.AutoSize = true;
            this.tlpButtom.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpButtom.ColumnCount = 4;
            this.tlpMain.SetColumnSpan(this.tlpButtom, 3);
            this.tlpButtom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpButtom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpButtom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpButtom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpButtom.Controls.Add(this.progressBar, 0, 0);
            this.tlpButtom.Controls.Add(this.btnOK, 1, 0);
            this.tlpButtom.Controls.Add(this.btnCancel, 2, 0);
            this.tlpButtom.Controls.Add(this.btnHelp, 3, 0);
            this.tlpButtom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpButtom.Location = new System.Drawing.Point(3, 190);
            this.tlpButtom.Name = "tlpButtom";
            this.tlpButtom.RowCount = 1;
            this.tlpButtom.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpButtom.Size = new System.Drawing.Size(510, 36);
            this.tlpButtom.TabIndex = 1;
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(3, 8);
            this.progressBar.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(261, 20);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar.TabIndex = 2;
            this.progressBar.Visible = false;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCancel.Location = new System.Drawing.Point(351, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 30);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnHelp
            // 
            this.btnHelp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnHelp.Location = new System.Drawing.Point(432, 3);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 30);
            this.btnHelp.TabIndex = 3;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // groupBoxAdvancedSetting
            // 
            this.groupBoxAdvancedSetting.AutoSize = true;
            this.groupBoxAdvancedSetting.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpMain.SetColumnSpan(this.groupBoxAdvancedSetting, 3);
            this.groupBoxAdvancedSetting.Controls.Add(this.tlpAdvancedSettings);
            this.groupBoxAdvancedSetting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxAdvancedSetting.Location = new System.Drawing.Point(3, 80);
            this.groupBoxAdvancedSetting.Name = "groupBoxAdvancedSetting";
            this.groupBoxAdvancedSetting.Size = new System.Drawing.Size(510, 71);
            this.groupBoxAdvancedSetting.TabIndex = 1;
            this.groupBoxAdvancedSetting.TabStop = false;
            this.groupBoxAdvancedSetting.Text = "Proxy settings";
            // 
            // tlpAdvancedSettings
            // 
            this.tlpAdvancedSettings.AutoSize = true;
            this.tlpAdvancedSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpAdvancedSettings.ColumnCount = 4;
            this.tlpAdvancedSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 23.90572F));
            this.tlpAdvancedSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpAdvancedSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 76.09428F));
            this.tlpAdvancedSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpAdvancedSettings.Controls.Add(this.labelProxyIP, 0, 2);
            this.tlpAdvancedSettings.Controls.Add(this.labelProxyPort, 0, 3);
            this.tlpAdvancedSettings.Controls.Add(this.tbProxyIP, 1, 2);
            this.tlpAdvancedSettings.Controls.Add(this.tbProxyPort, 1, 3);
            this.tlpAdvancedSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpAdvancedSettings.Location = new System.Drawing.Point(3, 16);
            this.tlpAdvancedSettings.Name = "tlpAdvancedSettings";
            this.tlpAdvancedSettings.RowCount = 4;
            this.tlpAdvancedSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAdvancedSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAdvancedSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAdvancedSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAdvancedSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tlpAdvancedSettings.Size = new System.Drawing.Size(504, 52);
            this.tlpAdvancedSettings.TabIndex = 0;
            // 
            // labelProxyIP
            // 
            this.labelProxyIP.AutoSize = true;
            this.labelProxyIP.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelProxyIP.Location = new System.Drawing.Point(3, 0);
            this.labelProxyIP.Name = "labelProxyIP";
            this.labelProxyIP.Size = new System.Drawing.Size(65, 26);
            this.labelProxyIP.TabIndex = 2;
            this.labelProxyIP.Text = "Proxy ip";
            this.labelProxyIP.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelProxyPort
            // 
            this.labelProxyPort.AutoSize = true;
            this.labelProxyPort.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelProxyPort.Location = new System.Drawing.Point(3, 26);
            this.labelProxyPort.Name = "labelProxyPort";
            this.labelProxyPort.Size = new System.Drawing.Size(65, 26);
            this.labelProxyPort.TabIndex = 6;
            this.labelProxyPort.Text = "Proxy port";
            this.labelProxyPort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbProxyIP
            // 
            this.tbProxyIP.Location = new System.Drawing.Point(74, 3);
            this.tbProxyIP.Name = "tbProxyIP";
            this.tbProxyIP.Size = new System.Drawing.Size(200, 20);
            this.tbProxyIP.TabIndex = 9;
            this.tbProxyIP.TextChanged += new System.EventHandler(this.tbProxyIP_BindingContextChanged);
            // 
            // tbProxyPort
            // 
            this.tbProxyPort.Location = new System.Drawing.Point(74, 29);
            this.tbProxyPort.Name = "tbProxyPort";
            this.tbProxyPort.Size = new System.Drawing.Size(200, 20);
            this.tbProxyPort.TabIndex = 10;
            this.tbProxyPort.TextChanged += new System.EventHandler(this.tbProxyPort_BindingContextChanged);
            // 
            // lnkRegister
            // 
            this.lnkRegister.AutoSize = true;
            this.lnkRegister.Dock = System.Windows.Forms.DockStyle.Right;
            this.lnkRegister.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkRegister.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkRegister.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkRegister.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkRegister.Location = new System.Drawing.Point(459, 154);
            this.lnkRegister.Name = "lnkRegister";
            this.lnkRegister.Size = new System.Drawing.Size(54, 33);
            this.lnkRegister.TabIndex = 5;
            this.lnkRegister.TabStop = true;
            this.lnkRegister.Text = "Register";
            this.lnkRegister.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lnkRegister.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRegister_LinkClicked);
            // 
            // lnkTestLogin
            // 
            this.lnkTestLogin.AutoSize = true;
            this.lnkTestLogin.Dock = System.Windows.Forms.DockStyle.Left;
            this.lnkTestLogin.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkTestLogin.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkTestLogin.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkTestLogin.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkTestLogin.Location = new System.Drawing.Point(392, 154);
            this.lnkTestLogin.Name = "lnkTestLogin";
            this.lnkTestLogin.Size = new System.Drawing.Size(61, 33);
            this.lnkTestLogin.TabIndex = 4;
            this.lnkTestLogin.TabStop = true;
            this.lnkTestLogin.Text = "Test login";
            this.lnkTestLogin.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkTestLogin_LinkClicked);
            // 
            // ZalnoRaOptionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(516, 229);
            this.Controls.Add(this.tlpMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ZalnoRaOptionsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "ZalnoRa plugin settings";
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            this.groupBoxAuthentication.ResumeLayout(false);
            this.groupBoxAuthentication.PerformLayout();
            this.tlpAuthentication.ResumeLayout(false);
            this.tlpAuthentication.PerformLayout();
            this.tlpButtom.ResumeLayout(false);
            this.groupBoxAdvancedSetting.ResumeLayout(false);
            this.groupBoxAdvancedSetting.PerformLayout();
            this.tlpAdvancedSettings.ResumeLayout(false);
            this.tlpAdvancedSettings.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Enabled only after a successful test or when the constructor loads configured settings;
        /// its DialogResult ends ShowDialog with OK.
        /// </summary>
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TableLayoutPanel tlpMain;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.GroupBox groupBoxAuthentication;
        private System.Windows.Forms.TableLayoutPanel tlpAuthentication;
        private System.Windows.Forms.Label labelUserName;
        private System.Windows.Forms.LinkLabel lnkRegister;
        private System.Windows.Forms.Label labelAPIKey;
        private System.Windows.Forms.TextBox tbClientID;
        private System.Windows.Forms.TextBox tbUserName;
        /// <summary>
        /// Marquee bar shown only while a login test runs, toggled by setControlsEnabledState.
        /// </summary>
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.GroupBox groupBoxAdvancedSetting;
        private System.Windows.Forms.TableLayoutPanel tlpAdvancedSettings;
        private System.Windows.Forms.TableLayoutPanel tlpButtom;
        private System.Windows.Forms.Label labelProxyPort;
        private System.Windows.Forms.Label labelProxyIP;
        private System.Windows.Forms.TextBox tbProxyIP;
        private System.Windows.Forms.TextBox tbProxyPort;
        private System.Windows.Forms.LinkLabel lnkTestLogin;
    }
}
