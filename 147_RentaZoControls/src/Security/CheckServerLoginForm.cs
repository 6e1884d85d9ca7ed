/*
 * Runs one server login with the given settings shortly after the dialog opens and shows the
 * result. The constructor starts a 200 ms Windows Forms timer. Its first tick stops the timer and
 * calls checkLoginAndSaveUserSession on the UI thread, so the attempt runs from the message loop
 * and not inside the constructor. The check sets the result label and LoginSuccess, then enables
 * OK, and callers read LoginSuccess after the dialog closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Security;
using RentaZo.Security.Client;
using RentaZo.Security.Client.Login;

namespace RentaZo.Controls.Security
{
    public class CheckServerLoginForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelResult;
        private System.Windows.Forms.Button buttonOK;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private LoginDialogSettings loginOptions;
        /// <summary>
        /// Set once the check has run, so a later tick cannot attempt the login a second time.
        /// </summary>
        private bool loginChecked;

        private bool loginSuccess;
        public bool LoginSuccess
        {
            get { return loginSuccess; }
        }

        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Controls only the DisplayLoginError popup; the red result label is shown either way.
        /// </summary>
        private bool showLoginFailMessage = true;

        public CheckServerLoginForm(LoginDialogSettings loginOptions)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            this.loginOptions = loginOptions;

            timer.Interval = 200;
            timer.Tick += new EventHandler(timerEventProcessor);
            timer.Start();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.labelResult = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.SuspendLayout();

            this.label1.Location = new Point(4, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(260, 23);
            this.label1.TabIndex = 1;
            this.label1.Text = "Checking login, please wait...";
            this.label1.TextAlign = ContentAlignment.MiddleCenter;

            this.labelResult.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.labelResult.Location = new Point(54, 32);
            this.labelResult.Name = "labelResult";
            this.labelResult.Size = new Size(162, 23);
            this.labelResult.TabIndex = 2;
            this.labelResult.TextAlign = ContentAlignment.MiddleCenter;

            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Enabled = false;
            this.buttonOK.Location = new Point(100, 60);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "&OK";

            this.AcceptButton = this.buttonOK;
            this.AutoScaleBaseSize = new Size(5, 13);
            this.CancelButton = this.buttonOK;
            this.ClientSize = new Size(269, 91);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelResult);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CheckServerLoginForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Check server login";
            this.ResumeLayout(false);
        }

        private void timerEventProcessor(Object myObject, EventArgs myEventArgs)
        {
            timer.Stop();
            if (!loginChecked)
                checkLoginAndSaveUserSession();
        }

        /// <summary>
        /// Whether to show the login fail message or not. On default, we use it.
        /// </summary>
        public bool ShowLoginFailMessage
        {
            // Only takes effect if set before the first timer tick runs the check.
            set { this.showLoginFailMessage = value; }
        }

        private void checkLoginAndSaveUserSession()
        {
            try
            {
                LoginResult newLoginResult;
                // The session manager instance is cast to ClientSessionManagerLogic, and a failed
                // cast lands in the catch below as a plain failure. An invalid returned session
                // also counts as failure, even when no exception is thrown.
                SessionKey newSession = ((ClientSessionManagerLogic)ClientSessionManager.Instance).TryLoginAndSaveUserSession(this.loginOptions, out newLoginResult);
                if (newSession.IsValid())
                {
                    this.labelResult.Text = RentaZoResourceManager.Instance.GetString("ServerLogin.Success");
                    this.labelResult.ForeColor = Color.Green;
                    this.loginSuccess = true;
                }
                else
                {
                    this.labelResult.Text = RentaZoResourceManager.Instance.GetString("ServerLogin.Failed");
                    this.labelResult.ForeColor = Color.Red;
                    this.loginSuccess = false;
                    if (showLoginFailMessage)
                    {
                        ((ClientSessionManagerLogic)ClientSessionManager.Instance).DisplayLoginError(
                            this.loginOptions.ServerUrl, newLoginResult.AuthResult, newSession, new LoginExtraInfo(newLoginResult.ServerVersion, newLoginResult.MinClientVersion));
                    }
                }
            }
            catch (Exception)
            {
                // Any exception is reported only through the label. DisplayLoginError is not
                // called here, whatever ShowLoginFailMessage is set to.
                this.labelResult.Text = RentaZoResourceManager.Instance.GetString("ServerLogin.Failed");
                this.labelResult.ForeColor = Color.Red;
                this.loginSuccess = false;
            }

            // Runs after success, failure or exception alike, so OK always becomes usable once a
            // result is shown.
            this.loginChecked = true;
            this.buttonOK.Enabled = true;
        }
    }
}
