/*
 * Runs the startup-wizard page where the user picks whether to sign in to an existing Language
 * Terminal account, create one, or skip. The three radio buttons set how many pages Next skips and
 * which text boxes are active. The user and password boxes show centered placeholder text until
 * entered; that centered alignment is the flag the other handlers test. Logging in goes through
 * login() and the base LTLogin; the outcome arrives in OnLoginFinished, which sets hasLoggedOn and
 * calls onJumpToNext so OnNext can decide whether to advance. Editing either box clears both login
 * flags.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using RentaZo.Common;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Client;
using RentaZo.Controls;
using RentaZo.Security;
using Bridarix.Utils.Application;
using Bridarix.Utils;

using RentaZo.Controls.LanguageTerminal;

namespace RentaZo.Project.Dialogs
{
	public class StWizLTControl : StWizBaseControl
	{
		/// <summary>
		/// True once OnLoginFinished has run for the current user and password; cleared by any edit
		/// or by reselecting the have-account option.
		/// </summary>
		private bool hasLoggedOn;
		private IContainer components;
		private TextBox txtPassword;
		private TextBox txtLTUser;
		private Label lblText;
		private RadioButton rbLTHaveAccount;
		private RadioButton rbLTCreateAccount;
		private RadioButton rbLTNoAccount;
		private ProgressBar progressBar;
		private Label lblLoginSuccessful;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkCheckLogin;

		public StWizLTControl()
		{
			this.InitializeComponent();
			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), (Control)this);

			// Stops here in the designer, so no stored credentials are read and no handlers are
			// attached.
			if (RentaZo.Common.DesignHelper.IsDesigning())
				return;

			// init runs before the handlers below are attached, so its Checked and Text changes do
			// not fire them and the loginSuccess it sets is kept.
			this.init();

			this.rbLTNoAccount.CheckedChanged += new EventHandler(this.rbLTNoAccount_CheckedChanged);
			this.rbLTCreateAccount.CheckedChanged += new EventHandler(this.rbLTCreateAccount_CheckedChanged);
			this.rbLTHaveAccount.CheckedChanged += new EventHandler(this.rbLTHaveAccount_CheckedChanged);
			this.txtPassword.TextChanged += new EventHandler(this.txtPassword_TextChanged);
			this.txtLTUser.TextChanged += new EventHandler(this.txtLTUser_TextChanged);
			this.txtLTUser.Enter += new EventHandler(this.txtLTUser_Enter);
			this.txtPassword.Enter += new EventHandler(this.txtPassword_Enter);
			this.lnkCheckLogin.Click += new EventHandler(this.lnkCheckLogin_Click);
		}

		private void init()
		{
			this.lblTopText.Text = RentaZoResourceManager.Instance.GetString("StartupWizard.LT.Text");
			this.SetHtmlPage("x_st_wiz_lt");

			LTCredential ltCredential;
			// With stored credentials the boxes are filled, left-aligned and masked, so they count
			// as real input rather than placeholders.
			if (JWTManager.Current.TryGetStoredOrForcedCredential(out ltCredential))
			{
				this.rbLTHaveAccount.Checked = true;
				this.txtLTUser.TextAlign = this.txtPassword.TextAlign = HorizontalAlignment.Left;
				this.txtPassword.PasswordChar = '*';
				this.txtLTUser.Text = ltCredential.UserName;
				this.txtPassword.Text = ltCredential.Password;
				this.txtPassword.Enabled = this.txtLTUser.Enabled = true;
				this.loginSuccess = true;
				// loginSuccess is already true here, so the check link is hidden.
				this.updateCheckButtonState();
			}
			else
				this.rbLTCreateAccount.Checked = true;

			this.IsUndoPossible = false;
			// Create-account moves one page; the other two options move two.
			if (this.rbLTCreateAccount.Checked)
				this.stepsToNextPage = 1;
			else if (this.rbLTHaveAccount.Checked)
				this.stepsToNextPage = 2;
			else
				this.stepsToNextPage = 2;
		}

		private void updateNextButtonEnabledState()
		{
			// Only the have-account option needs a successful login before Next is enabled;
			// onDataChanged fires only when the state actually flips.
			bool newState = this.rbLTCreateAccount.Checked || this.rbLTNoAccount.Checked || this.loginSuccess;
			if (this.NextEnabled != newState)
			{
				this.NextEnabled = newState;
				this.onDataChanged();
			}
		}

		private void updateCheckButtonState()
		{
			// Centered alignment means a box still shows its placeholder, so checking is allowed
			// only when both hold typed text.
			this.lnkCheckLogin.Enabled = !string.IsNullOrEmpty(this.txtLTUser.Text) && !string.IsNullOrEmpty(this.txtPassword.Text) &&
				this.txtLTUser.TextAlign == HorizontalAlignment.Left && this.txtPassword.TextAlign == HorizontalAlignment.Left;
			this.lnkCheckLogin.Visible = !this.loginSuccess;
			this.lblLoginSuccessful.Visible = false;
		}

		private void txtPassword_Enter(object sender, EventArgs e)
		{
			// A masked box already holds real input and is left alone; otherwise the placeholder
			// is cleared and masking turned on.
			if (this.txtPassword.PasswordChar == '*')
				return;
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Text = "";
			this.txtPassword.TextAlign = HorizontalAlignment.Left;
		}

		private void txtLTUser_Enter(object sender, EventArgs e)
		{
			if (this.txtLTUser.TextAlign != HorizontalAlignment.Center)
				return;
			this.txtLTUser.TextAlign = HorizontalAlignment.Left;
			this.txtLTUser.Text = "";
		}

		private void txtLTUser_TextChanged(object sender, EventArgs e)
		{
			// Any edit makes the earlier login result stale, so a new login is needed.
			this.loginSuccess = false;
			this.hasLoggedOn = false;
			this.updateCheckButtonState();
		}

		private void txtPassword_TextChanged(object sender, EventArgs e)
		{
			this.loginSuccess = false;
			this.hasLoggedOn = false;
			this.updateCheckButtonState();
		}

		private void rbLTNoAccount_CheckedChanged(object sender, EventArgs e)
		{
			// CheckedChanged also fires on the button being unchecked, so only the newly checked
			// button acts.
			if (!this.rbLTNoAccount.Checked)
				return;
			this.lnkCheckLogin.Enabled = false;
			// Placeholders are restored only when the password box is empty, so typed values
			// survive switching options.
			if (string.IsNullOrEmpty(this.txtPassword.Text))
				this.emptyTextboxes();
			this.txtPassword.Enabled = this.txtLTUser.Enabled = this.lnkCheckLogin.Enabled = false;
			this.stepsToNextPage = 2;
			this.enableMove();
		}

		private void rbLTHaveAccount_CheckedChanged(object sender, EventArgs e)
		{
			if (!this.rbLTHaveAccount.Checked)
				return;
			this.txtLTUser.Enabled = this.txtPassword.Enabled = true;
			this.stepsToNextPage = 2;
			this.enableMove();
			// Reselecting this option always asks for a fresh login, even when one succeeded
			// before.
			this.loginSuccess = false;
			this.hasLoggedOn = false;
		}

		private void rbLTCreateAccount_CheckedChanged(object sender, EventArgs e)
		{
			if (!this.rbLTCreateAccount.Checked)
				return;
			this.lnkCheckLogin.Enabled = false;
			if (string.IsNullOrEmpty(this.txtPassword.Text))
				this.emptyTextboxes();
			this.txtPassword.Enabled = this.txtLTUser.Enabled = this.lnkCheckLogin.Enabled = false;
			this.stepsToNextPage = 1;
			this.enableMove();
		}

		private void lnkCheckLogin_Click(object sender, EventArgs e)
		{
			// When this check returns true, no login is attempted.
			if (LTHelper.CheckForLTSessionsBeforeChangeUser())
				return;

			this.lnkCheckLogin.Enabled = false;
			this.login();
		}

		public override bool OnNext()
		{
			// First Next with no finished login starts one and stays on the page; after
			// OnLoginFinished, success advances two pages and failure switches to the no-account
			// option and stays.
			if (this.rbLTHaveAccount.Checked)
			{
				this.lnkCheckLogin.Enabled = false;
				if (!this.hasLoggedOn)
				{
					// The session check is skipped when a login has already succeeded, as it does
					// after init with stored credentials.
					if (!this.loginSuccess && LTHelper.CheckForLTSessionsBeforeChangeUser())
					{
						this.lnkCheckLogin.Enabled = true;
						return false;
					}

					this.login();
					return false;
				}
				if (this.loginSuccess)
				{
					this.stepsToNextPage = 2;
					return true;
				}
				this.rbLTNoAccount.Checked = true;
				return false;
			}
			else if (this.rbLTCreateAccount.Checked)
			{
				if (LTHelper.CheckForLTSessionsBeforeChangeUser())
					return false;
				this.stepsToNextPage = 1;
			}
			else if (this.rbLTNoAccount.Checked)
				this.stepsToNextPage = 2;
			return true;
		}

		private bool login()
		{
			this.showProgress();
			// The return value only decides whether focus goes back to the user box; the result
			// itself is handled in OnLoginFinished.
			bool ret = this.LTLogin(this.txtLTUser.Text, this.txtPassword.Text);

			if (!ret)				
				this.txtLTUser.Focus();

			return ret;
		}

		internal override void OnLoginFinished(RentaZo.Controls.LanguageTerminal.User.LoginResult loginResult)
		{
			this.hideProgress();
			if (loginResult.IsSuccess)
			{
				this.loginSuccess = true;
				this.enableMove();

				// Saves the name from the result together with the password typed in the box, and
				// reuses the name as the full name.
				RentaZo.Controls.LanguageTerminal.Preferences.UserDataStore.Save(
					new LanguageTerminalUserData()
					{
						UserName = loginResult.UserName,
						Password = this.txtPassword.Text,
						UserFullName = loginResult.UserName
					});

				ClientSessionManager.Instance.InvalidateAllLTSessions();
				this.updateCheckButtonState();
			}
			else
			{
				this.loginSuccess = false;
				ExceptionHandler.Instance.ProcessException(loginResult.Exception, true);
			}
			// Set on failure too, so the following OnNext sees a finished attempt and falls back
			// to the no-account option.
			this.hasLoggedOn = true;
			this.onJumpToNext();
		}

		private void showProgress()
		{
			// Locks every input and the wizard buttons until hideProgress runs from
			// OnLoginFinished.
			this.txtPassword.Enabled = this.txtLTUser.Enabled = this.rbLTNoAccount.Enabled = this.rbLTHaveAccount.Enabled = this.rbLTCreateAccount.Enabled = false;
			this.progressBar.Style = ProgressBarStyle.Marquee;
			this.progressBar.Visible = true;
			this.disableMove();
		}

		private void hideProgress()
		{
			this.txtPassword.Enabled = this.txtLTUser.Enabled = this.rbLTNoAccount.Enabled = this.rbLTHaveAccount.Enabled = this.rbLTCreateAccount.Enabled = true;
			this.progressBar.Visible = false;
			this.enableMove();
		}

		/// <summary>
		/// No undo is needed, matching IsUndoPossible = false set in init.
		/// </summary>
		public override void Undo()
		{
		}

		public override bool FinalSave()
		{
			return true;
		}

		private void emptyTextboxes()
		{
			// Centered text and PasswordChar set to char.MinValue mark the placeholder state that
			// the Enter handlers and updateCheckButtonState detect.
			this.txtLTUser.TextAlign = HorizontalAlignment.Center;
			this.txtLTUser.Text = RentaZoResourceManager.Instance.GetString("StartupWizard.LT.UserName");
			this.txtPassword.Text = RentaZoResourceManager.Instance.GetString("StartupWizard.LT.Password");
			this.txtPassword.PasswordChar = char.MinValue;
			this.txtPassword.TextAlign = HorizontalAlignment.Center;
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Enter in the password box under the have-account option starts a login just like the
			// check link; the key is still passed to the base class afterward.
			if (keyData == Keys.Return && this.rbLTHaveAccount.Checked && this.txtPassword.Focused)
			{
				if (LTHelper.CheckForLTSessionsBeforeChangeUser())
					return false;

				this.lnkCheckLogin.Focus();
				this.lnkCheckLogin.Enabled = false;
				this.login();
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.txtLTUser = new System.Windows.Forms.TextBox();
			this.lblText = new System.Windows.Forms.Label();
			this.rbLTHaveAccount = new System.Windows.Forms.RadioButton();
			this.rbLTCreateAccount = new System.Windows.Forms.RadioButton();
			this.rbLTNoAccount = new System.Windows.Forms.RadioButton();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.lblLoginSuccessful = new System.Windows.Forms.Label();
			this.lnkCheckLogin = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.leftPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// leftPanel
			// 
			this.leftPanel.Controls.Add(this.lnkCheckLogin);
			this.leftPanel.Controls.Add(this.progressBar);
			this.leftPanel.Controls.Add(this.rbLTHaveAccount);
			this.leftPanel.Controls.Add(this.rbLTNoAccount);
			this.leftPanel.Controls.Add(this.rbLTCreateAccount);
			this.leftPanel.Controls.Add(this.txtLTUser);
			this.leftPanel.Controls.Add(this.txtPassword);
			this.leftPanel.Controls.Add(this.lblLoginSuccessful);
			this.leftPanel.Controls.SetChildIndex(this.lblLoginSuccessful, 0);
			this.leftPanel.Controls.SetChildIndex(this.txtPassword, 0);
			this.leftPanel.Controls.SetChildIndex(this.txtLTUser, 0);
			this.leftPanel.Controls.SetChildIndex(this.rbLTCreateAccount, 0);
			this.leftPanel.Controls.SetChildIndex(this.rbLTNoAccount, 0);
			this.leftPanel.Controls.SetChildIndex(this.rbLTHaveAccount, 0);
			this.leftPanel.Controls.SetChildIndex(this.progressBar, 0);
			this.leftPanel.Controls.SetChildIndex(this.lblTopText, 0);
			this.leftPanel.Controls.SetChildIndex(this.lnkCheckLogin, 0);
			// 
			// lblTopText
			// 
			this.lblTopText.Size = new System.Drawing.Size(424, 80);
			// 
			// txtPassword
			// 
			this.txtPassword.Enabled = false;
			this.txtPassword.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.txtPassword.Location = new System.Drawing.Point(28, 165);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Size = new System.Drawing.Size(220, 29);
			this.txtPassword.TabIndex = 3;
			this.txtPassword.Text = "password";
			this.txtPassword.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// txtLTUser
			// 
			this.txtLTUser.Enabled = false;
			this.txtLTUser.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.txtLTUser.Location = new System.Drawing.Point(28, 132);
			this.txtLTUser.Name = "txtLTUser";
			this.txtLTUser.Size = new System.Drawing.Size(220, 29);
			this.txtLTUser.TabIndex = 2;
			this.txtLTUser.Text = "user name or e-mail address";
			this.txtLTUser.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// lblText
			// 
			this.lblText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lblText.BackColor = System.Drawing.SystemColors.Control;
			this.lblText.Location = new System.Drawing.Point(0, 0);
			this.lblText.Name = "lblText";
			this.lblText.Size = new System.Drawing.Size(440, 40);
			this.lblText.TabIndex = 14;
			// 
			// rbLTHaveAccount
			// 
			this.rbLTHaveAccount.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.rbLTHaveAccount.Location = new System.Drawing.Point(12, 104);
			this.rbLTHaveAccount.Name = "rbLTHaveAccount";
			this.rbLTHaveAccount.Size = new System.Drawing.Size(420, 28);
			this.rbLTHaveAccount.TabIndex = 1;
			this.rbLTHaveAccount.TabStop = true;
			this.rbLTHaveAccount.Text = "I &already have a Language Terminal account";
			this.rbLTHaveAccount.UseVisualStyleBackColor = true;
			// 
			// rbLTCreateAccount
			// 
			this.rbLTCreateAccount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.rbLTCreateAccount.Checked = true;
			this.rbLTCreateAccount.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.rbLTCreateAccount.Location = new System.Drawing.Point(12, 199);
			this.rbLTCreateAccount.Name = "rbLTCreateAccount";
			this.rbLTCreateAccount.Size = new System.Drawing.Size(420, 28);
			this.rbLTCreateAccount.TabIndex = 4;
			this.rbLTCreateAccount.TabStop = true;
			this.rbLTCreateAccount.Text = "I &wish to create a free Language Terminal account now";
			this.rbLTCreateAccount.UseVisualStyleBackColor = true;
			// 
			// rbLTNoAccount
			// 
			this.rbLTNoAccount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.rbLTNoAccount.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.rbLTNoAccount.Location = new System.Drawing.Point(12, 229);
			this.rbLTNoAccount.Name = "rbLTNoAccount";
			this.rbLTNoAccount.Size = new System.Drawing.Size(420, 28);
			this.rbLTNoAccount.TabIndex = 5;
			this.rbLTNoAccount.TabStop = true;
			this.rbLTNoAccount.Text = "I &do not want to sign up to Language Terminal now";
			this.rbLTNoAccount.UseVisualStyleBackColor = true;
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(8, 263);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(424, 8);
			this.progressBar.TabIndex = 18;
			this.progressBar.Visible = false;
			// 
			// lblLoginSuccessful
			// 
			this.lblLoginSuccessful.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblLoginSuccessful.Location = new System.Drawing.Point(252, 161);
			this.lblLoginSuccessful.Name = "lblLoginSuccessful";
			this.lblLoginSuccessful.Size = new System.Drawing.Size(180, 29);
			this.lblLoginSuccessful.TabIndex = 20;
			this.lblLoginSuccessful.Text = "Login successful";
			this.lblLoginSuccessful.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lnkCheckLogin
			// 
			this.lnkCheckLogin.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(92)))), ((int)(((byte)(109)))));
			this.lnkCheckLogin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lnkCheckLogin.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lnkCheckLogin.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(168)))), ((int)(((byte)(185)))));
			this.lnkCheckLogin.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
			this.lnkCheckLogin.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(168)))), ((int)(((byte)(185)))));
			this.lnkCheckLogin.Location = new System.Drawing.Point(252, 165);
			this.lnkCheckLogin.Name = "lnkCheckLogin";
			this.lnkCheckLogin.Size = new System.Drawing.Size(180, 29);
			this.lnkCheckLogin.TabIndex = 21;
			this.lnkCheckLogin.TabStop = true;
			this.lnkCheckLogin.Text = "Check login...";
			this.lnkCheckLogin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnkCheckLogin.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(92)))), ((int)(((byte)(109)))));
			// 
			// StWizLTControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblText);
			this.Name = "StWizLTControl";
			this.Controls.SetChildIndex(this.lblText, 0);
			this.Controls.SetChildIndex(this.splitContainer, 0);
			this.leftPanel.ResumeLayout(false);
			this.leftPanel.PerformLayout();
			this.splitContainer.Panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
			this.splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
