/*
 * A startup-wizard page creates a Language Terminal account, activates it, and then tests a login.
 * Registration reads the fields of ltAccountDetailsControl and runs through
 * LanguageTerminalAccountManager with a completion callback. On success, the credentials are saved
 * and the activation controls appear. The user can then submit an activation key through
 * ConfirmAccount, or use the already-activated link, which logs in through the base LTLogin and is
 * answered in OnLoginFinished. The registerSuccess and hasConfirmed flags record progress, and
 * OnNext reads them to decide whether to warn before the wizard moves on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.ServiceModel;
using System.Windows.Forms;
using Bridarix.Utils.Application;
using RentaZo.Common;
using RentaZo.Common.LanguageTerminal.Client;
using RentaZo.Controls;
using RentaZo.Controls.LanguageTerminal;
using RentaZo.Controls.LanguageTerminal.Preferences;
using RentaZo.Controls.LanguageTerminal.Proxies.OpenRentazoService;
using RentaZo.Controls.LanguageTerminal.User;
using RentaZo.Security;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.Project.Dialogs {
    public class StWizLTAccountControl : StWizBaseControl {
        /// <summary>
        /// Set only by onRegisterAccountFinished. OnNext reads it to ask the user before leaving
        /// without a registered account.
        /// </summary>
        private bool registerSuccess;
        /// <summary>
        /// Becomes true as soon as the user starts an activation or a login test, before any result
        /// arrives, so OnNext stops warning about confirmation from that point.
        /// </summary>
        private bool hasConfirmed;
        /// <summary>
        /// Starts empty so that login() does nothing until a successful registration fills in the
        /// name and password.
        /// </summary>
        private string ltUserName = "";
        private string ltPassword = "";
        private string ltFullName;
        private string ltEmail;
        /// <summary>
        /// Shared by several handlers to hold the text of the message box being built; each handler
        /// reassigns it before use.
        /// </summary>
        private string msg;
        private string caption;
        private System.ComponentModel.IContainer components;

        public StWizLTAccountControl() {
            InitializeComponent();
            // In the designer, the page returns before localization and event wiring.
            if (Bridarix.Utils.DesignHelper.IsDesigning()) {
                return;
            }

            ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly(), this);
            init();
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            ArrangeControls();
        }

        private void init() {
            SetHtmlPage("x_st_wiz_ltcreateaccount");
            this.lblTopText.Text = RentaZoResourceManager.Instance.GetString("StartupWizard.LTAccount.Text");
            // Activation controls stay hidden until a registration succeeds.
            hideActivation();
            lnkCreateAccount.Click += lnkCreateAccount_Click;
            lnkActivateAccount.Click += lnkActivateAccount_Click;
            lnkAlreadyActivated.Click += lnkAlreadyActivated_Click;
        }
        
        private void lnkAlreadyActivated_Click(object sender, EventArgs e) {
            this.hasConfirmed = true;
            login();
        }

        private void lnkActivateAccount_Click(object sender, EventArgs e) {
            // An empty key is rejected locally, with a warning and focus returned to the box, so
            // no server call is made.
            if (string.IsNullOrEmpty(this.txtActivationKey.Text)) {
                caption = RentaZoResourceManager.Instance.GetString("StartupWizard.Warning");
                msg = RentaZoResourceManager.Instance.GetString("StartupWizard.LTAccount.Activate.EmptyKey");
                MessageBox.Show(this.ParentForm, msg, caption);
                txtActivationKey.Focus();
                return;
            }
            this.hasConfirmed = true;
            // The e-mail stored at registration identifies the account; confirmation has no other
            // source for it.
            confirmAccount(txtActivationKey.Text, ltEmail);
        }

        private void lnkCreateAccount_Click(object sender, EventArgs e) {
            register();
        }

        /// <summary>
        /// With registration and confirmation both done, result stays None and the method returns
        /// true. Otherwise the user is asked, and only answering No keeps the wizard on this page.
        /// </summary>
        public override bool OnNext() {
            DialogResult result = DialogResult.None;
            caption = RentaZoResourceManager.Instance.GetString("StartupWizard.Warning");
            if (!this.registerSuccess) {
                msg = RentaZoResourceManager.Instance.GetString("StartupWizard.LTAccount.RegisterProblem");
                result = MessageBox.Show(this.ParentForm, msg, caption, MessageBoxButtons.YesNo);
            }
            else if (!this.hasConfirmed) {
                msg = RentaZoResourceManager.Instance.GetString("StartupWizard.LTAccount.ConfirmProblem");                
                result = MessageBox.Show(this.ParentForm, msg, caption, MessageBoxButtons.YesNo);
            }
            if (result == DialogResult.No) {
                return false;
            }
            return true;            
        }

        /// <summary>
        /// Re-enables navigation first, because a pending registration or activation may have left
        /// it disabled.
        /// </summary>
        public override void Undo() {
            enableMove();
            onJumpToPrev();
        }

        public override bool FinalSave() {
            return true;
        }

        private void register() {
            // Invalid details stop the registration here, before any progress display or call.
            if (!this.ltAccountDetailsControl.ConfigurationIsValid) {
                return;
            }

            registerAccount(ltAccountDetailsControl.UserName, ltAccountDetailsControl.EMailAddress,
                ltAccountDetailsControl.Password, ltAccountDetailsControl.FirstName, ltAccountDetailsControl.LastName);
        }


        private void registerAccount(string userName, string emailAddress, string password, string firstName,
            string lastName) {
            ltAccountDetailsControl.ShowProgress();

            disableMove();

            // Exceptions thrown synchronously are wrapped into a failed result and sent through
            // the same callback, so the UI is always restored on one path.
            try{                
                LanguageTerminalAccountManager.Instance.RegisterAccount(userName, emailAddress, password, firstName, lastName, onRegisterAccountFinished);
            }
            catch (Exception ex) {
                onRegisterAccountFinished(new RegisterAccountResult(ex));
            }            
        }

        private void onRegisterAccountFinished(RegisterAccountResult registerAccountResult) {
            ltAccountDetailsControl.HideProgress();

            // On success, the values are read back from the details control rather than from the
            // method arguments.
            if (registerAccountResult.IsSuccess) {
                this.registerSuccess = true;
                ltUserName = ltAccountDetailsControl.UserName;
                ltPassword = ltAccountDetailsControl.Password;
                ltEmail = ltAccountDetailsControl.EMailAddress;
                ltFullName = string.Format("{0} {1}", ltAccountDetailsControl.FirstName, ltAccountDetailsControl.LastName);
                LanguageTerminalUserData userData = new LanguageTerminalUserData();
                userData.UserName = this.ltUserName;
                userData.Password = this.ltPassword;
                userData.UserFullName = this.ltFullName;
                // The credentials are persisted so a later login can use them. Existing LT
                // sessions are then invalidated so none keeps using older credentials.
                UserDataStore.Save(userData);
                ClientSessionManager.Instance.InvalidateAllLTSessions();
                string msg = RentaZoResourceManager.Instance.GetString("StartupWizard.LTAccount.Activate");
                string captionResourceID = RentaZoResourceManager.Instance.GetString("StartupWizard.LTAccount.ActivateCaption");
                MessageBox.Show(this.ParentForm, msg, captionResourceID);
                enableMove();
                // Registration is locked once it succeeds; the user can only go on to activate or
                // test the account.
                showActivation();
                disableRegister();
            }
            else {
                this.registerSuccess = false;
                enableMove();
                // Stays null for exceptions that are not registration faults, so the handler shows
                // its default message for those.
                string userMessage = null;
                FaultException<RegistrationException> faultException = registerAccountResult.Exception as FaultException<RegistrationException>;

                if (faultException != null) {
                    // The fault message is matched by substring in a fixed order, and the first
                    // code found decides the text. Any other fault gets the unknown-error text.
                    if (faultException.Message.Contains("ERR_USERNAME_EXISTS"))
                        userMessage = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.RegisterAccount.UserNameExists.Message");
                    else if (faultException.Message.Contains("ERR_USERNAME_INVALID"))
                        userMessage = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.RegisterAccount.UserNameInvalidFormat.Message");
                    else if (faultException.Message.Contains("ERR_EMAIL_EXISTS"))
                        userMessage = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.RegisterAccount.EMailExists.Message");
                    else if (faultException.Message.Contains("ERR_EMAIL_INVALID"))
                        userMessage = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.RegisterAccount.EMailInvalidFormat.Message");
                    else if (faultException.Message.Contains("ERR_PASSWORD_INVALID"))
                        userMessage = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.RegisterAccount.PasswordInvalidFormat.Message");
                    else
                        userMessage = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.RegisterAccount.UnknownError.Message");
                }

                ExceptionHandler.Instance.ProcessException(registerAccountResult.Exception, userMessage, true);
            }
        }

        private void confirmAccount(string confirmationCode, string email){
            showActivationProgress();
            disableMove();
            try{
                LanguageTerminalAccountManager.Instance.ConfirmAccount(confirmationCode, email, onConfirmAccountFinished);
            }
            catch (Exception ex) {
                onConfirmAccountFinished(new ConfirmAccountResult(ex));
            }            
        }

        /// <summary>
        /// Hiding the progress also re-enables navigation. A success then advances the wizard
        /// automatically.
        /// </summary>
        private void onConfirmAccountFinished(ConfirmAccountResult confirmAccountResult) {
            hideActivationProgress();

            if (confirmAccountResult.IsSuccess) {
                enableMove();
                onJumpToNext();
            }
            else {
                caption = RentaZoResourceManager.Instance.GetString("StartupWizard.LTAccount.ActivationCaption");
                msg = RentaZoResourceManager.Instance.GetString("StartupWizard.LTAccount.Activate.WrongKey");
                // A wrong key gets a simple warning. Any other failure goes to the general
                // exception handler.
                if (confirmAccountResult.InvalidConfirmationCode) {
                    MessageBox.Show( this, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else {
                    ExceptionHandler.Instance.ProcessException(confirmAccountResult.Exception, true);
                }                
            }
        }

        /// <summary>
        /// Returns false without contacting anything when no credentials were stored by a
        /// registration. Otherwise it returns LTLogin's result, and the outcome is then handled in
        /// OnLoginFinished.
        /// </summary>
        private bool login() {
            bool result = false;
            if (!string.IsNullOrEmpty(ltUserName) && !string.IsNullOrEmpty(ltPassword)) {
                disableMove();
                result = LTLogin(ltUserName, ltPassword);
            }

            return result;
        }
        
        /// <summary>
        /// Both branches end by re-enabling the navigation that login() disabled.
        /// </summary>
        internal override void OnLoginFinished(LoginResult loginResult) {
            if (loginResult.IsSuccess) {
                this.loginSuccess = true;
                onJumpToNext();
            }
            else {
                this.loginSuccess = false;
                caption = RentaZoResourceManager.Instance.GetString("StartupWizard.Warning");
                msg = RentaZoResourceManager.Instance.GetString("StartupWizard.LTAccount.LoginProblem");
                DialogResult result = MessageBox.Show(this.ParentForm, msg, caption, MessageBoxButtons.YesNo);
                // Even after a failed login, the user may choose to move on.
                if (result == DialogResult.Yes) {
                    onJumpToNext();
                }
            }
            enableMove();
        }

        private void showActivationProgress() {
            ltAccountDetailsControl.Enabled = lnkCreateAccount.Enabled = false;
            progressBar.Style = ProgressBarStyle.Marquee;
            progressBar.Visible = true;
            disableMove();
        }

        private void hideActivationProgress() {
            // Registration controls stay disabled here as well, because activation is only shown
            // after registration has been locked.
            ltAccountDetailsControl.Enabled = lnkCreateAccount.Enabled = false;
            progressBar.Visible = false;
            enableMove();
        }

        private void hideActivation() {
            lnkActivateAccount.Visible = lnkAlreadyActivated.Visible = txtActivationKey.Visible = lblConfirmation.Visible = false;
        }

        private void showActivation() {
            lnkActivateAccount.Visible = lnkAlreadyActivated.Visible = txtActivationKey.Visible = lblConfirmation.Visible = true;
        }
        
        private void enableRegister() {
            ltAccountDetailsControl.Enabled = lnkCreateAccount.Enabled = true;
        }

        private void disableRegister() {
            ltAccountDetailsControl.Enabled = lnkCreateAccount.Enabled = false;
        }

        /// <summary>
        /// Enter, pressed while the details control is focused and enabled, starts a registration.
        /// The key is still passed on to the base handler afterwards.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            if ((keyData == Keys.Return) && ltAccountDetailsControl.Enabled && ltAccountDetailsControl.Focused) {
                lnkCreateAccount.Focus();
                register();
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// With the designer sizes, the details control spans from Left 3 to 475. The top text at
        /// 481 is therefore left as it is. If it started inside that span, it would move to 475,
        /// and its width would become 659 - 3 - 472 = 184.
        /// </summary>
        protected override void ArrangeControls() {
            base.ArrangeControls();
            if (lblTopText.Left < ltAccountDetailsControl.Left + ltAccountDetailsControl.Width) {
                lblTopText.Width = leftPanel.Width - ltAccountDetailsControl.Left - ltAccountDetailsControl.Width;
                lblTopText.Left = ltAccountDetailsControl.Left + ltAccountDetailsControl.Width;
            }
            // This places the create link just right of the details control, at X = 3 + 472 + 1 =
            // 476, and bottom-aligned to it: Y = 236 - 29 - 1 = 206.
            lnkCreateAccount.Location = new Point(ltAccountDetailsControl.Location.X + ltAccountDetailsControl.Width + 1, 
                ltAccountDetailsControl.Bottom - lnkCreateAccount.Height - 1);
        }

        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkActivateAccount;
        private RentaZo.Controls.LanguageTerminal.LTAccountDetailsControl ltAccountDetailsControl;

        /// <summary>
        /// Only components is disposed here. The child controls are left to the base class.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
    
        private void InitializeComponent() {
            this.lblConfirmation = new System.Windows.Forms.Label();
            this.ltAccountDetailsControl = new RentaZo.Controls.LanguageTerminal.LTAccountDetailsControl();
            this.lnkCreateAccount = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lnkAlreadyActivated = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lnkActivateAccount = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.txtActivationKey = new System.Windows.Forms.TextBox();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.leftPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // leftPanel
            // 
            this.leftPanel.Controls.Add(this.progressBar);
            this.leftPanel.Controls.Add(this.txtActivationKey);
            this.leftPanel.Controls.Add(this.lnkActivateAccount);
            this.leftPanel.Controls.Add(this.lnkAlreadyActivated);
            this.leftPanel.Controls.Add(this.lnkCreateAccount);
            this.leftPanel.Controls.Add(this.ltAccountDetailsControl);
            this.leftPanel.Size = new System.Drawing.Size(659, 420);
            this.leftPanel.Controls.SetChildIndex(this.lblTopText, 0);
            this.leftPanel.Controls.SetChildIndex(this.ltAccountDetailsControl, 0);
            this.leftPanel.Controls.SetChildIndex(this.lnkCreateAccount, 0);
            this.leftPanel.Controls.SetChildIndex(this.lnkAlreadyActivated, 0);
            this.leftPanel.Controls.SetChildIndex(this.lnkActivateAccount, 0);
            this.leftPanel.Controls.SetChildIndex(this.txtActivationKey, 0);
            this.leftPanel.Controls.SetChildIndex(this.progressBar, 0);
            // 
            // lblTopText
            // 
            this.lblTopText.Location = new System.Drawing.Point(481, 8);
            this.lblTopText.Size = new System.Drawing.Size(173, 179);
            // 
            // splitContainer
            // 
            this.splitContainer.Panel2MinSize = 0;
            this.splitContainer.SplitterDistance = 659;
            // 
            // lblConfirmation
            // 
            this.lblConfirmation.Location = new System.Drawing.Point(0, 228);
            this.lblConfirmation.Name = "lblConfirmation";
            this.lblConfirmation.Size = new System.Drawing.Size(372, 56);
            this.lblConfirmation.TabIndex = 1;
            // 
            // ltAccountDetailsControl
            // 
            this.ltAccountDetailsControl.BackIsEnabled = true;
            this.ltAccountDetailsControl.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.ltAccountDetailsControl.Location = new System.Drawing.Point(3, 8);
            this.ltAccountDetailsControl.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ltAccountDetailsControl.Name = "ltAccountDetailsControl";
            this.ltAccountDetailsControl.Size = new System.Drawing.Size(472, 228);
            this.ltAccountDetailsControl.TabIndex = 1;
            // 
            // lnkCreateAccount
            // 
            this.lnkCreateAccount.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(92)))), ((int)(((byte)(109)))));
            this.lnkCreateAccount.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lnkCreateAccount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(168)))), ((int)(((byte)(185)))));
            this.lnkCreateAccount.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.lnkCreateAccount.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(168)))), ((int)(((byte)(185)))));
            this.lnkCreateAccount.Location = new System.Drawing.Point(476, 187);
            this.lnkCreateAccount.Name = "lnkCreateAccount";
            this.lnkCreateAccount.Size = new System.Drawing.Size(204, 29);
            this.lnkCreateAccount.TabIndex = 22;
            this.lnkCreateAccount.TabStop = true;
            this.lnkCreateAccount.Text = "Create account";
            this.lnkCreateAccount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lnkCreateAccount.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(92)))), ((int)(((byte)(109)))));
            // 
            // lnkAlreadyActivated
            // 
            this.lnkAlreadyActivated.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(92)))), ((int)(((byte)(109)))));
            this.lnkAlreadyActivated.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lnkAlreadyActivated.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(168)))), ((int)(((byte)(185)))));
            this.lnkAlreadyActivated.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.lnkAlreadyActivated.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(168)))), ((int)(((byte)(185)))));
            this.lnkAlreadyActivated.Location = new System.Drawing.Point(12, 228);
            this.lnkAlreadyActivated.Name = "lnkAlreadyActivated";
            this.lnkAlreadyActivated.Size = new System.Drawing.Size(748, 29);
            this.lnkAlreadyActivated.TabIndex = 23;
            this.lnkAlreadyActivated.TabStop = true;
            this.lnkAlreadyActivated.Text = "I already activated my account through the e-mailed link. I want to test it now.";
            this.lnkAlreadyActivated.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lnkAlreadyActivated.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(92)))), ((int)(((byte)(109)))));
            // 
            // lnkActivateAccount
            // 
            this.lnkActivateAccount.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(92)))), ((int)(((byte)(109)))));
            this.lnkActivateAccount.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lnkActivateAccount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(168)))), ((int)(((byte)(185)))));
            this.lnkActivateAccount.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.lnkActivateAccount.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(168)))), ((int)(((byte)(185)))));
            this.lnkActivateAccount.Location = new System.Drawing.Point(16, 299);
            this.lnkActivateAccount.Name = "lnkActivateAccount";
            this.lnkActivateAccount.Size = new System.Drawing.Size(533, 29);
            this.lnkActivateAccount.TabIndex = 24;
            this.lnkActivateAccount.TabStop = true;
            this.lnkActivateAccount.Text = "Activate account";
            this.lnkActivateAccount.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lnkActivateAccount.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(92)))), ((int)(((byte)(109)))));
            // 
            // txtActivationKey
            // 
            this.txtActivationKey.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.txtActivationKey.Location = new System.Drawing.Point(16, 276);
            this.txtActivationKey.Name = "txtActivationKey";
            this.txtActivationKey.Size = new System.Drawing.Size(533, 22);
            this.txtActivationKey.TabIndex = 25;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(16, 343);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(533, 8);
            this.progressBar.TabIndex = 26;
            this.progressBar.Visible = false;
            // 
            // StWizLTAccountControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblConfirmation);
            this.Name = "StWizLTAccountControl";
            this.Controls.SetChildIndex(this.lblConfirmation, 0);
            this.Controls.SetChildIndex(this.splitContainer, 0);
            this.leftPanel.ResumeLayout(false);
            this.leftPanel.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private LinkLabelEx lnkAlreadyActivated;
        private LinkLabelEx lnkCreateAccount;
        private System.Windows.Forms.TextBox txtActivationKey;
        private System.Windows.Forms.Label lblConfirmation;
        private ProgressBar progressBar;
    }
}
