/*
 * Provides a wizard page for getting a license from a server: it wraps a LoginControl, forwards
 * its events and validity, and logs in through ClientSessionManager. The owner reads the options
 * through GetLoginOptions or TryConnectToServer, and brackets the attempt with SetCommunicating.
 * Labels are localized at runtime but not in the designer.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls.Security;
using RentaZo.Controls;
using RentaZo.Security;
using RentaZo.Security.Client;
using RentaZo.Security.Client.Login;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.ActivatorGUI.ActivationWizard
{
    public class ActLicenseFromServerControl : UserControl
    {
        private System.ComponentModel.IContainer components = null;

        public ActLicenseFromServerControl()
        {
            InitializeComponent();
            // Returning early keeps the designer from calling the runtime localizer.
            if (DesignHelper.IsDesigning()) return;
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        #region HasValidLoginMode

        /// <summary>
        /// Handlers are attached directly to the inner loginControl, so the sender they receive is
        /// whatever that control passes, not this page.
        /// </summary>
        public event EventHandler LoginOptionsChanged
        {
            add { loginControl.LoginOptionsChanged += value; }
            remove { loginControl.LoginOptionsChanged -= value; }
        }

        public event EventHandler<LoginMode> LoginModesChanged
        {
            add { loginControl.LoginModesChanged += value; }
            remove { loginControl.LoginModesChanged -= value; }
        }

        public bool HasValidSettings
        {
            get { return loginControl.HasValidSettings; }
        }

        /// <summary>
        /// A plain stored flag that is not tied to loginControl; nothing in this class reads or
        /// sets it.
        /// </summary>
        public bool HasValidLoginMode { get; set; }

        #endregion


        public LoginDialogSettings GetLoginOptions()
        {
            return loginControl.GetLoginOptions();
        }


        /// <summary>
        /// Returns true only when the login yields a valid session key. On failure it shows a
        /// message itself and returns false. GetLoginOptions runs before the try block, so
        /// exceptions from it are not caught here.
        /// </summary>
        public bool TryConnectToServer()
        {
            LoginDialogSettings settings = GetLoginOptions();

            try
            {
                SessionKey sessionKey;
                LoginResult loginResult;
                sessionKey = ClientSessionManager.Instance.TryLoginAndSaveUserSession(settings, out loginResult);
                if (sessionKey.IsValid())
                {
                    return true;
                }
                else
                {
                    
                    // The manager builds the error dialog from the auth result and the server and
                    // minimum client versions.
                    ClientSessionManager.Instance.DisplayLoginError(
                        settings.ServerUrl, loginResult.AuthResult, sessionKey, new LoginExtraInfo(loginResult.ServerVersion, loginResult.MinClientVersion));

                    return false;
                }
            }
            catch (Exception)
            {
                // Any exception during login ends here, and the localized text is formatted with
                // the server URL.
                string txt = String.Format(RentaZoResourceManager.Instance.GetString("Security.ConnectionFailed"),
                           settings.ServerUrl);
            string title = RentaZoResourceManager.Instance.GetString("MessageBox.Error.Caption");
                MessageBox.Show(this, txt, title);
                return false;
            }
        }


        public void SetCommunicating(bool isCommunicating)
        {
            progressBar.Visible = isCommunicating;
            // Disabling the page also disables its child controls while the marquee runs.
            this.Enabled = !isCommunicating;
        }

        /// <summary>
        /// Children get a scaled 8 px margin on each side. If ScaleToHDPI returned its argument at
        /// 464x284, the progress bar top would be 284-8-8=268, and the login control height
        /// 268-32-8=228.
        /// </summary>
        private void ActLicenseFromServerControl_Load(object sender, EventArgs e)
        {
            lblDescription.Width = this.Width - DPIHelper.ScaleToHDPI(16);
            progressBar.Top = this.Height - progressBar.Height - DPIHelper.ScaleToHDPI(8);
            progressBar.Width = this.Width - DPIHelper.ScaleToHDPI(16);
            loginControl.Width = this.Width - DPIHelper.ScaleToHDPI(16);
            loginControl.Height = progressBar.Top - loginControl.Top - DPIHelper.ScaleToHDPI(8);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
            this.lblDescription = new System.Windows.Forms.Label();
            this.loginControl = new LoginControl();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            this.lblDescription.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.lblDescription.Location = new System.Drawing.Point(8, 8);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(448, 28);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = "Enter the rentaZo TMS\'s URL and your login details. Click next to proceed.";
            // 
            // loginControl
            // 
            this.loginControl.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.loginControl.BackColor = System.Drawing.SystemColors.Control;
            this.loginControl.IsAddressEditable = true;
            this.loginControl.IsAddressVisible = true;
            this.loginControl.IsUsernameEditable = true;
            this.loginControl.Location = new System.Drawing.Point(8, 32);
            this.loginControl.Name = "loginControl";
            this.loginControl.Size = new System.Drawing.Size(448, 199);
            this.loginControl.TabIndex = 1;
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.progressBar.Location = new System.Drawing.Point(8, 268);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(448, 8);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar.TabIndex = 2;
            this.progressBar.Visible = false;
            // 
            // ActLicenseFromServerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.loginControl);
            this.Controls.Add(this.lblDescription);
            this.Name = "ActLicenseFromServerControl";
            this.Size = new System.Drawing.Size(464, 284);
            this.Load += new System.EventHandler(this.ActLicenseFromServerControl_Load);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Label lblDescription;
        private LoginControl loginControl;
        private ProgressBar progressBar;
    }
}
