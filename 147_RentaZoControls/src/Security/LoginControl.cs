/*
 * Provides a WinForms login panel where the user enters a server address and picks one of three
 * login modes: Windows user, external identity provider, or user name and password. Changing the
 * address (on leave or Return) runs updateUI. It asks the server which modes it supports, then
 * enables, disables and pre-selects the radio buttons from that answer, any forced user, and
 * stored profile data. Radio and text changes flow into LoginOptionsChanged. GetLoginOptions and
 * HasValidSettings read the current state back out. Initialize should run before the control is
 * shown so that previous settings and the forced user are in place before the first server lookup.
 */
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Security;
using RentaZo.Security.Client;
using RentaZo.Security.Client.Login;
using Microsoft.Extensions.DependencyInjection;
using Bridarix.Utils;
using RentaZo.Utils.Gui;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Label = System.Windows.Forms.Label;
using TextBox = System.Windows.Forms.TextBox;
using Timer = System.Windows.Forms.Timer;
using DesignHelper = RentaZo.Common.DesignHelper;
using System.Threading.Tasks;
using System.Reflection;

namespace RentaZo.Controls.Security
{
    public class LoginControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Saved password from previous settings; it is never put into the text box and is used by
        /// Password until the user types.
        /// </summary>
        private string originalPassword = "";

        /// <summary>
        /// Password text saved while the user/password fields are disabled, so it can be restored
        /// when that mode is chosen again.
        /// </summary>
        private string passwordForRegularLoginType = "";
        private string userName = "";
        /// <summary>
        /// True while Password still returns a value taken from previous settings as hashed; any
        /// typing resets it.
        /// </summary>
        private bool passwordIsHashed;
        /// <summary>
        /// Set on the first password edit; from then on Password returns the text box content
        /// instead of originalPassword.
        /// </summary>
        private bool passwordChanged;

        /// <summary>
        /// Modes reported by the server for lastServerUrl; None means the lookup failed or found
        /// nothing.
        /// </summary>
        private LoginMode authOptions;
        private bool isConnecting;
        /// <summary>
        /// URL of the newest lookup; compared after each await so that answers for an older address
        /// are dropped.
        /// </summary>
        private string lastServerUrl = "";
        /// <summary>
        /// Designer top of the credentials group, restored by resize when the address panel is
        /// shown again.
        /// </summary>
        private readonly int credentialsOrigTop;
        private bool selectAfterUpdate = true; // try to auto select the auth. type
        /// <summary>
        /// When set, the username is fixed and each mode is enabled only if it matches this user's
        /// origin.
        /// </summary>
        private RentaZo.Security.Client.Login.IForcedLoginUserData fixedUser;

        #endregion Fields

        #region Public members

        public LoginControl()
        {
            InitializeComponent();
            // Runs before the design-time check, so localized texts also appear in the designer.
            Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            if (DesignHelper.IsDesigning()) return;
            pbProgress.Image = ImageProviderProxy.GetImage(ImageName.AsyncCircleProgress32);
            // Captured here because resize later moves the group box and needs the original
            // position to go back to.
            credentialsOrigTop = gbCredentials.Top;
            tbPassword.PasswordChar = '*';
            // With an empty address this takes the init path: user/password checked, the other two
            // modes disabled.
            updateUI(tbAddress.Text);
        }

        /// <summary>
        /// The order matters: the address and forced user are stored, saved credentials are
        /// restored, the saved mode is selected, and only then is updateUI run, so the server
        /// lookup sees the final state.
        /// </summary>
        public void Initialize(LoginDialogParams loginParams)
        {
            fixedUser = loginParams.FixedUser;
            tbAddress.Text = loginParams.ServerUrl;
            IsAddressEditable = loginParams.IsUrlEditable;
            IsUsernameEditable = loginParams.FixedUser == null;
            if (loginParams.PreviousSettings != null)
            {
                // Stops updateUI from auto-selecting a mode over the one restored from previous
                // settings.
                selectAfterUpdate = false;
                var lastSettings = loginParams.PreviousSettings;
                if (RentaZo.Security.Client.Login.LoginHelper.HasAnyLoginMode(lastSettings.SelectedAuthenticationType, LoginMode.UsernamePwd, LoginMode.UsernamePwdHashed))
                {
                    // The saved password is reused only for a non-SSO mode with no forced user, or
                    // when the forced user's Username equals the saved name, so a stored password
                    // is not applied to a different forced user.
                    if ((!(RentaZo.Security.Client.Login.LoginHelper.IsSSO(lastSettings.SelectedAuthenticationType))
                            && fixedUser == null)
                        || (fixedUser != null
                            && fixedUser.Username == lastSettings.UserName))
                    {
                        originalPassword = lastSettings.Password;
                        passwordIsHashed = lastSettings.PasswordIsHashed;
                    }

                    // Because the saved password is never shown, a watermark tells the user that
                    // one is stored.
                    if (loginParams.ShowPasswordHint && !string.IsNullOrEmpty(originalPassword))
                        tbPassword.WatermarkText = RentaZoResourceManager.Instance.GetString("Security.LoginControl.PasswordField.Watermark");

                    userName = lastSettings.UserName;
                }
                selectLoginMode(lastSettings.SelectedAuthenticationType);
            }
            updateUI(loginParams.ServerUrl);
            if (rbUsernamePwd.Checked)
            {
                // For a forced user the box shows DisplayedName, while the mode and password come
                // from the forced user data.
                userName = fixedUser == null ? userName : fixedUser.DisplayedName;
                tbUserName.Text = userName;
            }
        }

        private void init()
        {
            // Fallback state used when there is no address or the server lookup failed: only user
            // name and password can be chosen.
            rbUsernamePwd.Checked = true;
            rbWinUser.Enabled = rbIdentityProvider.Enabled = false;
        }

        #endregion Public members

        #region Events

        public event EventHandler ReturnPressed;

        public event EventHandler LoginOptionsChanged;

        public delegate void PasswordChangedHandler(string newPassword);

        public event PasswordChangedHandler PasswordChanged;

        public event EventHandler<LoginMode> LoginModesChanged;

        #endregion Events

        #region External usable members

        /// <summary>
        /// Builds the settings from the checked radio button; user/password starts as both flags
        /// combined and is narrowed only for a forced user whose data is complete.
        /// </summary>
        public LoginDialogSettings GetLoginOptions()
        {
            LoginMode loginMode = LoginMode.UsernamePwd | LoginMode.UsernamePwdHashed;

            if (rbWinUser.Checked)
            {
                loginMode = LoginMode.Negotiate;
            }
            else if (rbIdentityProvider.Checked)
            {
                loginMode = LoginMode.Oidc;
            }

            if (rbUsernamePwd.Checked && fixedUser != null)
            {
                if (fixedUser.HasAllInformation)
                    loginMode = string.IsNullOrEmpty(fixedUser.OriginDescription) ? LoginMode.UsernamePwd : LoginMode.UsernamePwdHashed;
            }

            // The key provider is resolved from the container on each call and is keyed by the
            // address text as it is now.
            var serverKeyProvider = MSDependencyContainer.Instance.ServiceProvider.GetService<IServerKeyProvider>();
            var serverKey = serverKeyProvider.GetServerKey(tbAddress.Text);

            // Password is used instead of tbPassword.Text, so an untouched saved password is still
            // sent along with its hashed flag.
            var loginOptions = new LoginDialogSettings(tbAddress.Text, serverKey, loginMode, tbUserName.Text, Password, passwordIsHashed);
            return loginOptions;
        }

        public bool IsUsernameEditable
        {
            get { return !tbUserName.ReadOnly; }

            set { tbUserName.ReadOnly = !value; }
        }

        public bool IsAddressEditable
        {
            get { return tbAddress.Enabled; }

            set { tbAddress.Enabled = value; }
        }

        public bool IsAddressVisible
        {
            get { return pnlAddress.Visible; }

            set
            {
                pnlAddress.Visible = value;
                // Example with designer sizes: shown, the group's top is 26 and its bottom 199, so
                // the control height is 203; hidden, the top becomes 0 and the height 177.
                resize(value);
            }
        }

        public bool HasValidSettings
        {
            get
            {
                // An address is always required; after that each mode has its own rule.
                if (string.IsNullOrEmpty(tbAddress.Text))
                    return false;
                if (rbUsernamePwd.Checked)
                {
                    return !string.IsNullOrEmpty(Password) && !string.IsNullOrEmpty(tbUserName.Text);
                }

                // Windows or identity provider mode counts only if that button is both enabled and
                // checked, since updateUI may disable a button that was checked earlier.
                return (rbWinUser.Enabled && rbWinUser.Checked) || (rbIdentityProvider.Enabled && rbIdentityProvider.Checked);
            }
        }

        public string Password
        {
            // Returns the saved password until the first edit, then the typed text even if it is
            // empty.
            get { return passwordChanged ? tbPassword.Text : originalPassword; }
        }

        #endregion External usable members

        #region Internal members

        private void selectLoginMode(LoginMode loginUserType)
        {
            switch (loginUserType)
            {
                case LoginMode.UsernamePwdHashed:
                case LoginMode.UsernamePwd:
                // The combined flags are what GetLoginOptions produces for user/password, so
                // settings saved from it map back here.
                case LoginMode.UsernamePwd | LoginMode.UsernamePwdHashed: //default
                    rbUsernamePwd.Checked = true;
                    break;

                case LoginMode.Negotiate:
                    // The username is cleared before the Windows mode is checked; its
                    // CheckedChanged handler then fills in the Windows account name.
                    tbUserName.Text = string.Empty;
                    // The button is enabled first because the saved mode may be restored before
                    // the server lookup has enabled it.
                    rbWinUser.Enabled = true;
                    rbWinUser.Checked = true;
                    break;

                case LoginMode.Oidc:
                    rbIdentityProvider.Enabled = true;
                    rbIdentityProvider.Checked = true;
                    break;

                default:
                    // Any other value, None included, throws, so previous settings must hold one
                    // of these modes.
                    throw new ArgumentException("Not supported loginUserType");
            }
        }

        private void refreshWinUserInformations()
        {
            if (fixedUser != null && fixedUser.UserOriginType.HasValue)
            {
                // For a forced user, Windows login is offered only if the server supports SSO, the
                // user comes from Ldap or WindowsOS, and the forced user matches Negotiate with an
                // empty name.
                var isConnectingAsDomainUser = fixedUser.UserOriginType.Value == OriginType.Ldap || fixedUser.UserOriginType.Value == OriginType.WindowsOS;
                var isProperLoginMode = ClientSessionManagerLogic.IsForcedLoginUserEqualsWithUser(fixedUser, LoginMode.Negotiate, "");
                rbWinUser.Enabled = RentaZo.Security.Client.Login.LoginHelper.IsSSOSupported(authOptions) && isConnectingAsDomainUser && isProperLoginMode;
            }
            else
            {
                rbWinUser.Enabled = RentaZo.Security.Client.Login.LoginHelper.IsSSOSupported(authOptions);
            }
        }

        private void refreshIdentityProviders()
        {
            rbIdentityProvider.Enabled = oidcEnabled;
        }

        private bool oidcEnabled = false;

        private void refreshUsernamePassword()
        {
            if (fixedUser != null && fixedUser.UserOriginType.HasValue)
            {
                // A forced user may use a password only if its origin is Unknown or Internal and
                // it matches either password mode under its own Username.
                var isUsernameWithPassword = fixedUser.UserOriginType == OriginType.Unknown || fixedUser.UserOriginType == OriginType.Internal;
                var isProperLoginMode = ClientSessionManagerLogic.IsForcedLoginUserEqualsWithUser(fixedUser, LoginMode.UsernamePwd, fixedUser.Username) || ClientSessionManagerLogic.IsForcedLoginUserEqualsWithUser(fixedUser, LoginMode.UsernamePwdHashed, fixedUser.Username);

                rbUsernamePwd.Enabled = isUsernameWithPassword && isProperLoginMode;
            }
            else
            {
                rbUsernamePwd.Enabled = true;
            }
        }

        /// <summary>
        /// Runs on each address commit. An empty address resets to init, and the same address,
        /// compared case-insensitively, is skipped. Otherwise the server is queried, and a result
        /// that arrives after a newer address was entered is thrown away.
        /// </summary>
        private async void updateUI(string serverUrl)
        {
            // The text box gets the trimmed value, but the checks below use serverUrl as passed
            // in.
            tbAddress.Text = serverUrl.Trim();

            if (string.IsNullOrEmpty(serverUrl))
            {
                init();
                lastServerUrl = serverUrl;
                return;
            }

            if (lastServerUrl.Equals(serverUrl, StringComparison.OrdinalIgnoreCase))
                return;

            // Reports None while the lookup runs, so listeners treat the modes as unknown until
            // the real set is sent.
            LoginModesChanged?.Invoke(this, LoginMode.None);
            await getAuthenticationOptionsAsync(serverUrl);
            // A newer call has changed lastServerUrl during the await, so that call owns the UI
            // now.
            if (!lastServerUrl.Equals(serverUrl, StringComparison.OrdinalIgnoreCase))
                return;
            LoginModesChanged?.Invoke(this, authOptions);
            oidcEnabled = RentaZo.Security.Client.Login.LoginHelper.HasAnyLoginMode(authOptions, LoginMode.Oidc);
            // The control may have been closed during the await; its child controls must not be
            // touched after that.
            if (this.IsDisposed)
                return;

            // The lookup finished, so the busy image is hidden and a timer tick still pending
            // cannot show it again.
            timerConnecting.Stop();
            isConnecting = false;
            pbProgress.Visible = false;
            pbProgress.Enabled = false;
            // Resets to user/password before the refresh methods run, so a mode left over from the
            // previous server is not kept.
            rbUsernamePwd.Enabled = true;
            rbUsernamePwd.Checked = true;
            // No supported modes is treated as a failed connection; the control falls back to init
            // and shows an error.
            if (authOptions == LoginMode.None)
            {
                init();
				string text = string.Format(RentaZoResourceManager.Instance.GetString("Security.ConnectionFailed"), serverUrl);
				string caption = RentaZoResourceManager.Instance.GetString("MessageBox.Error.Caption");
                MessageBox.Show(this, text, caption);
            }
            else
            {
                refreshWinUserInformations();
                refreshIdentityProviders();
                refreshUsernamePassword();

                // A profile stored for this server re-selects its last mode only if that button is
                // enabled; with no profile, data is null and no case matches.
                var data = ClientSessionManager.Instance.GetServerInfoAsProfileData(serverUrl);
                switch (data?.LoginMode)
                {
                    case LoginMode.Negotiate:
                        rbWinUser.Checked = rbWinUser.Enabled;
                        break;
                    case LoginMode.UsernamePwd:
                    case LoginMode.UsernamePwdHashed:
                        rbUsernamePwd.Checked = rbUsernamePwd.Enabled;
                        break;
                    case LoginMode.Oidc:
                        rbIdentityProvider.Checked = rbIdentityProvider.Enabled;
                        break;
                }

                // Priority order: Windows SSO if enabled, then the identity provider for an
                // OpenIdConnect forced user, then user/password for an Internal or Unknown forced
                // user.
                if (selectAfterUpdate)
                {
                    //auto select enabled ones
                    if (RentaZo.Security.Client.Login.LoginHelper.IsSSOSupported(authOptions) && rbWinUser.Enabled)
                    {
                        rbWinUser.Checked = true;
                    }
                    else if (rbIdentityProvider.Enabled && fixedUser != null && fixedUser.UserOriginType == OriginType.OpenIdConnect)
                    {
                        rbIdentityProvider.Checked = true;
                    }
                    else if (rbUsernamePwd.Enabled && fixedUser != null && (fixedUser.UserOriginType == OriginType.Internal || fixedUser.UserOriginType == OriginType.Unknown))
                    {
                        rbUsernamePwd.Checked = true;
                    }
                }
            }
        }

        private async Task getAuthenticationOptionsAsync(string serverUrl)
        {
            // Set before the await so that a later call overwrites it and this call's late result
            // is then ignored.
            lastServerUrl = serverUrl;
            isConnecting = true;
            timerConnecting.Stop();
            // Restarting gives a fresh 300 ms delay for each lookup before the progress image may
            // appear.
            timerConnecting.Start();
            var options = await RentaZo.Security.Client.Login.LoginHelper.GetSupportedLoginOptionsAsync(serverUrl);
            // Only the newest request may store its result in authOptions.
            if (lastServerUrl.Equals(serverUrl, StringComparison.OrdinalIgnoreCase))
                authOptions = options;
        }

        private void resize(bool isAddressVisible)
        {
            if (isAddressVisible)
                gbCredentials.Top = credentialsOrigTop;
            else
                gbCredentials.Top = pnlAddress.Top;
            // The control height follows the group box bottom plus a 4-pixel margin.
            Height = gbCredentials.Bottom + 4;
        }

        private void fireOptionsChanged()
        {
            if (LoginOptionsChanged != null)
            {
                LoginOptionsChanged(this, new EventArgs());
            }
        }

        private void tbAddress_Leave(object sender, EventArgs e)
        {
            // Leaving the field and pressing Return both commit the address; repeats of the same
            // URL stop at the check in updateUI.
            updateUI(tbAddress.Text);
        }

        private void tbAddress_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                updateUI(tbAddress.Text);
        }

        /// <summary>
        /// Fires once 300 ms after a lookup starts, so the progress image shows only if the server
        /// has not answered yet.
        /// </summary>
        private void timerConnecting_Tick(object sender, EventArgs e)
        {
            if (isConnecting)
            {
                pbProgress.Enabled = true;
                pbProgress.Visible = true;
            }
            timerConnecting.Stop();
        }

        private void rbWinUser_CheckedChanged(object sender, EventArgs e)
        {
            if (rbWinUser.Checked)
            {
                // Windows login has no password, so the box is cleared and the account name is
                // filled in automatically.
                tbPassword.Text = string.Empty;

                //Set winUserName
                tbUserName.Text = RentaZo.Security.Client.Login.LoginHelper.GetCurrentWindowsUserName();

                fireOptionsChanged();
            }
        }

        private void rbIdentityProvider_CheckedChanged(object sender, EventArgs e)
        {
            if (rbIdentityProvider.Checked)
                fireOptionsChanged();
        }

        /// <summary>
        /// Toggling Enabled raises tbPassword_EnabledChanged, which saves or restores the typed
        /// credentials as the mode changes.
        /// </summary>
        private void rbUsernamePwd_CheckedChanged(object sender, EventArgs e)
        {
            tbPassword.Enabled = tbUserName.Enabled = rbUsernamePwd.Checked;
            if (rbUsernamePwd.Checked)
                fireOptionsChanged();
        }

        /// <summary>
        /// Disabling saves the password and username entered for user/password login. Enabling
        /// brings them back, but the password only if the user had typed one; otherwise the saved
        /// originalPassword stays in use through Password.
        /// </summary>
        private void tbPassword_EnabledChanged(object sender, EventArgs e)
        {
            if (!tbPassword.Enabled)
            {
                passwordForRegularLoginType = tbPassword.Text;
                userName = tbUserName.Text;
            }
            else
            {
                tbPassword.Text = passwordChanged ? passwordForRegularLoginType : string.Empty;
                tbUserName.Text = userName;
            }
        }

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            fireOptionsChanged();
        }

        private void tbPassword_TextChanged(object sender, EventArgs e)
        {
            // Typed text is plain, so from now on the password is not treated as hashed.
            passwordIsHashed = false;

            // Clears the "password stored" hint once the box is empty, so the hint does not appear
            // again after an edit.
            if (string.IsNullOrEmpty(tbPassword.Text))
                tbPassword.WatermarkText = string.Empty;

            if (PasswordChanged != null)
                PasswordChanged(tbPassword.Text);

            // Set after the event is raised, so from here on Password returns the box text.
            passwordChanged = true;
            fireOptionsChanged();
        }

        #endregion Internal members

        #region Auto-Generated
        protected override void Dispose(bool disposing)
        {
            // components holds the connecting timer, so disposing the container also disposes the
            // timer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tbUserName = new TextBox();
            this.tbAddress = new TextBox();
            this.lName = new Label();
            this.lblAddress = new Label();
            this.rbUsernamePwd = new RadioButton();
            this.rbWinUser = new RadioButton();
            this.gbCredentials = new GroupBox();
            this.tlpLoginModes = new System.Windows.Forms.TableLayoutPanel(); 
            this.pbProgress = new PictureBox();
            this.tbPassword = new RentaZo.Controls.CommonControls.WatermarkTextBox();
            this.lPassword = new Label();
            this.timerConnecting = new Timer(this.components);
            this.pnlAddress = new System.Windows.Forms.Panel();
            this.rbIdentityProvider = new System.Windows.Forms.RadioButton();
            this.gbCredentials.SuspendLayout();
            this.tlpLoginModes.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbProgress)).BeginInit();
            this.pnlAddress.SuspendLayout();
            this.SuspendLayout();
            //
            // tbUserName
            //
            this.tbUserName.Location = new System.Drawing.Point(104, 116);
            this.tbUserName.Name = "tbUserName";
            this.tbUserName.Size = new System.Drawing.Size(290, 20);
            this.tbUserName.TabIndex = 10;
            this.tbUserName.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            //
            // tbAddress
            //
            this.tbAddress.Location = new System.Drawing.Point(128, 4);
            this.tbAddress.Name = "tbAddress";
            this.tbAddress.Size = new System.Drawing.Size(266, 20);
            this.tbAddress.TabIndex = 1;
            this.tbAddress.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            this.tbAddress.Leave += new System.EventHandler(this.tbAddress_Leave);
            this.tbAddress.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.tbAddress_PreviewKeyDown);
            //
            // lName
            //
            this.lName.Location = new System.Drawing.Point(16, 120);
            this.lName.Name = "lName";
            this.lName.Size = new System.Drawing.Size(88, 16);
            this.lName.TabIndex = 9;
            this.lName.Text = "&User name";
            //
            // lblAddress
            //
            this.lblAddress.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblAddress.Location = new System.Drawing.Point(8, 8);
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.Size = new System.Drawing.Size(120, 16);
            this.lblAddress.TabIndex = 0;
            this.lblAddress.Text = "Server &address";
            //
            // rbUsernamePwd
            //
            this.rbUsernamePwd.AutoSize = true;
            this.rbUsernamePwd.Checked = true;
            this.rbUsernamePwd.Location = new System.Drawing.Point(3, 72);
            this.rbUsernamePwd.Name = "rbUsernamePwd";
            this.rbUsernamePwd.Size = new System.Drawing.Size(204, 17);
            this.rbUsernamePwd.TabIndex = 8;
            this.rbUsernamePwd.Text = "Use rentaZo &user name and password";
            this.rbUsernamePwd.UseVisualStyleBackColor = true;
            this.rbUsernamePwd.CheckedChanged += new System.EventHandler(this.rbUsernamePwd_CheckedChanged);
            //
            // rbWinUser
            //
            this.rbWinUser.AutoSize = true;
            this.rbWinUser.Enabled = false;
            this.rbWinUser.Location = new System.Drawing.Point(3, 26);
            this.rbWinUser.Name = "rbWinUser";
            this.rbWinUser.Size = new System.Drawing.Size(166, 17);
            this.rbWinUser.TabIndex = 7;
            this.rbWinUser.Text = "Use my current &Windows user";
            this.rbWinUser.UseVisualStyleBackColor = true;
            this.rbWinUser.CheckedChanged += new System.EventHandler(this.rbWinUser_CheckedChanged);
            //
            // gbCredentials
            //
            this.gbCredentials.BackColor = System.Drawing.SystemColors.Control;
            this.gbCredentials.Controls.Add(this.tlpLoginModes);
            this.gbCredentials.Controls.Add(this.tbPassword);
            this.gbCredentials.Controls.Add(this.tbUserName);
            this.gbCredentials.Controls.Add(this.lName);
            this.gbCredentials.Controls.Add(this.lPassword);
            this.gbCredentials.Location = new System.Drawing.Point(0, 26);
            this.gbCredentials.Name = "gbCredentials";
            this.gbCredentials.Size = new System.Drawing.Size(402, 173);
            this.gbCredentials.TabIndex = 2;
            this.gbCredentials.TabStop = false;
            this.gbCredentials.Text = "Credentials";
            this.gbCredentials.Enter += new System.EventHandler(this.groupBox1_Enter);
            //
            // tlpLoginModes
            //
            this.tlpLoginModes.ColumnCount = 2;
            this.tlpLoginModes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpLoginModes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpLoginModes.Controls.Add(this.pbProgress, 1, 1);
            this.tlpLoginModes.Controls.Add(this.rbUsernamePwd, 0, 3);
            this.tlpLoginModes.Controls.Add(this.rbWinUser, 0, 1);
            this.tlpLoginModes.Controls.Add(this.rbIdentityProvider, 0, 2);
            this.tlpLoginModes.Location = new System.Drawing.Point(12, 16);
            this.tlpLoginModes.Name = "tlpLoginModes";
            this.tlpLoginModes.RowCount = 4;
            this.tlpLoginModes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tlpLoginModes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tlpLoginModes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tlpLoginModes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpLoginModes.Size = new System.Drawing.Size(388, 94);
            this.tlpLoginModes.TabIndex = 2;
            //
            // pbProgress
            //
            this.pbProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right))); 
            this.pbProgress.Location = new System.Drawing.Point(218, 26);
            this.pbProgress.Name = "pbProgress";
            this.tlpLoginModes.SetRowSpan(this.pbProgress, 3);
            this.pbProgress.Size = new System.Drawing.Size(167, 63);
            this.pbProgress.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbProgress.TabIndex = 22;
            this.pbProgress.TabStop = false;
            this.pbProgress.Visible = false;
            //
            // tbPassword
            //
            this.tbPassword.ForeColor = System.Drawing.SystemColors.GrayText;
            this.tbPassword.Location = new System.Drawing.Point(104, 140);
            this.tbPassword.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.Size = new System.Drawing.Size(290, 20);
            this.tbPassword.TabIndex = 12;
            this.tbPassword.WatermarkText = null;
            this.tbPassword.TextChanged += new System.EventHandler(this.tbPassword_TextChanged);
            this.tbPassword.EnabledChanged += new System.EventHandler(this.tbPassword_EnabledChanged);
            this.tbPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbPassword_KeyDown);
            //
            // lPassword
            //
            this.lPassword.Location = new System.Drawing.Point(16, 144);
            this.lPassword.Name = "lPassword";
            this.lPassword.Size = new System.Drawing.Size(88, 16);
            this.lPassword.TabIndex = 11;
            this.lPassword.Text = "&Password";
            //
            // timerConnecting
            //
            this.timerConnecting.Interval = 300;
            this.timerConnecting.Tick += new System.EventHandler(this.timerConnecting_Tick);
            //
            // pnlAddress
            //
            this.pnlAddress.BackColor = System.Drawing.SystemColors.Control;
            this.pnlAddress.Controls.Add(this.tbAddress);
            this.pnlAddress.Controls.Add(this.lblAddress);
            this.pnlAddress.Location = new System.Drawing.Point(0, 0);
            this.pnlAddress.Name = "pnlAddress";
            this.pnlAddress.Size = new System.Drawing.Size(404, 28);
            this.pnlAddress.TabIndex = 0;
            //
            // rbIdentityProvider
            //
            this.rbIdentityProvider.AutoSize = true;
            this.rbIdentityProvider.Location = new System.Drawing.Point(3, 49);
            this.rbIdentityProvider.Name = "rbIdentityProvider";
            this.rbIdentityProvider.Size = new System.Drawing.Size(178, 17);
            this.rbIdentityProvider.TabIndex = 23;
            this.rbIdentityProvider.Text = "Use an external identity provider";
            this.rbIdentityProvider.UseVisualStyleBackColor = true;
            this.rbIdentityProvider.CheckedChanged += new System.EventHandler(this.rbIdentityProvider_CheckedChanged);
            //
            // LoginControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.pnlAddress);
            this.Controls.Add(this.gbCredentials);
            this.Name = "LoginControl";
            this.Size = new System.Drawing.Size(406, 199);
            this.Load += new System.EventHandler(this.LoginControl_Load);
            this.gbCredentials.ResumeLayout(false);
            this.gbCredentials.PerformLayout();
            this.tlpLoginModes.ResumeLayout(false);
            this.tlpLoginModes.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbProgress)).EndInit();
            this.pnlAddress.ResumeLayout(false);
            this.pnlAddress.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        private System.ComponentModel.IContainer components;
        private TextBox tbUserName;
        private TextBox tbAddress;
        private Label lName;
        private Label lblAddress;
        private RadioButton rbUsernamePwd;
        private RadioButton rbWinUser;
        private GroupBox gbCredentials;
        private PictureBox pbProgress;
        private Timer timerConnecting;
        private Label lPassword;
        private System.Windows.Forms.Panel pnlAddress;
        private RentaZo.Controls.CommonControls.WatermarkTextBox tbPassword;
        private System.Windows.Forms.TableLayoutPanel tlpLoginModes;
        private System.Windows.Forms.RadioButton rbIdentityProvider;
        #endregion //Auto-Generated

        #region LoginControl_Load
        /// <summary>
        /// Each control's width is set to the parent width minus its left edge minus 3 before
        /// anchoring: with a width of 406 and a left of 0, that gives 403. After that the right
        /// edges follow the control when it resizes.
        /// </summary>
        private void LoginControl_Load(object sender, EventArgs e)
        {
            tlpLoginModes.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbPassword.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbUserName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbAddress.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            pbProgress.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            gbCredentials.Width = this.Width - gbCredentials.Left - 3;
            pnlAddress.Width = this.Width - pnlAddress.Left - 3;

            gbCredentials.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            pnlAddress.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            // Focus goes to the first field the user can edit: the address, then the username,
            // then the password.
            if (IsAddressEditable)
            {
                tbAddress.Select();
            }
            else if (tbUserName.Enabled && IsUsernameEditable)
            {
                tbUserName.Select();
            }
            else if (tbPassword.Enabled)
            {
                tbPassword.Select();
            }
        }
        #endregion
        #region groupBox1_Enter
        private void groupBox1_Enter(object sender, EventArgs e)
        {

        }
        #endregion
        #region tbPassword_KeyDown
        /// <summary>
        /// Raises ReturnPressed with the password box as sender, so a host dialog can start the
        /// login from there.
        /// </summary>
        private void tbPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.Return) && (ReturnPressed != null))
            {
                ReturnPressed(sender, new EventArgs());
            }
        }
        #endregion
    }

}
