/*
 * Two wizard pages for a Language Terminal account: one where the user picks an operation, and one
 * that reports the result. The selector page's Initialize stores whether a credential already
 * exists. That flag then picks the radio button labels and the header texts, so Initialize must
 * run before SetWizardHeaderTexts. ConfigurationIsValid checks the login and password only when
 * the first option is chosen. ShowProgress and HideProgress lock and unlock the inputs around
 * network work. The result page's Initialize sets a DisplayMode that picks its message, its header
 * texts and whether the profile checkbox is offered.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Bridarix.Utils.GUI;
using RentaZo.Controls;
using RentaZo.Controls.CommonControls;
using RentaZo.Common;
using RentaZoLocalizedAttribute = RentaZo.Common.RentaZoLocalizedAttribute;
using WizardHeader = RentaZo.Controls.CommonControls.WizardHeader;



namespace RentaZo.Project.Dialogs.LanguageTerminal
{
	[RentaZoLocalizedAttribute]
	internal class LTOperationSelectorControl : UserControl, ILanguageTerminalAccountWizardControl
	{
		public LTOperationSelectorControl()
		{
			this.InitializeComponent();

            // Runs after InitializeComponent so the controls whose texts it sets already exist.
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// Initializes internal UI and data
		/// </summary>
		/// <param name="credentialAlreadyExists">True if there is already a stored credential for this copy of rentaZo</param>
		public void Initialize(bool credentialAlreadyExists)
		{
			// The flag is read by both updateControls and SetWizardHeaderTexts. Until Initialize
			// is called it stays false, which gives the "account already exists" / "create new
			// account" wording.
			this.credentialAlreadyExists = credentialAlreadyExists;

			this.updateControls();
		}

		/// <summary>
		/// Whether the user has indicated to create a new account or forget the current one
		/// </summary>
		public bool CreateNewOrForgetAccount
		{
			get
			{
				// What this choice means depends on credentialAlreadyExists: with a stored
				// credential the option is labelled "forget login details", otherwise "create new
				// account".
				return this.rbCreateNewOrForget.Checked;
			}
		}

		/// <summary>
		/// The login that the user specified in the wizard
		/// </summary>
		public string EMailAddress
		{
			get
			{
				// Returns the raw text, with no trimming. Only ConfigurationIsValid checks its
				// format.
				return this.tbLogin.Text;
			}
		}
		
		/// <summary>
		/// The password that the user specified in the wizard
		/// </summary>
		public string Password
		{
			get
			{
				return this.tbPassword.Text;
			}
		}

		/// <summary>
		/// Called to indicate that we're about to access the network
		/// </summary>
		public void ShowProgress()
		{
			// A chained assignment that disables both radio buttons and both text boxes, so the
			// choice and the credentials can't change while the network call is running.
			this.rbExistingOrDifferentAccount.Enabled = this.rbCreateNewOrForget.Enabled = this.tbLogin.Enabled = this.tbPassword.Enabled = false;
			// Marquee style animates on its own without needing a Value, because the length of the
			// operation isn't known.
			this.progressBar.Style = ProgressBarStyle.Marquee;
			this.progressBar.Visible = true;
		}

		/// <summary>
		/// Called to indicate that the network operation is complete
		/// </summary>
		public void HideProgress()
		{
			// The style goes back to Blocks before hiding, so the next ShowProgress starts from
			// the same state.
			this.progressBar.Style = ProgressBarStyle.Blocks;
			this.progressBar.Visible = false;
			this.rbExistingOrDifferentAccount.Enabled = this.rbCreateNewOrForget.Enabled = true;
			// The text boxes come back only if the first option is checked. This is the same rule
			// as rbExistingOrDifferentAccount_CheckedChanged, so create/forget leaves them
			// disabled.
			if (this.rbExistingOrDifferentAccount.Checked)
			{
				this.tbLogin.Enabled = this.tbPassword.Enabled = true;
			}
		}

		/// <summary>
		/// Updates control states depending on some internal properties
		/// </summary>
		private void updateControls()
		{
			if (this.credentialAlreadyExists)
			{
				this.rbExistingOrDifferentAccount.Text = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationSelectorConrol.SignInWithDifferentAccount");
				this.rbCreateNewOrForget.Text = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationSelectorConrol.ForgetLoginDetails");
			}
			else
			{
				this.rbExistingOrDifferentAccount.Text = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationSelectorConrol.AccountAlreadyExists");
				this.rbCreateNewOrForget.Text = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationSelectorConrol.CreateNewAccount");
			}
		}

		private void rbExistingOrDifferentAccount_CheckedChanged(object sender, EventArgs e)
		{
			// Only this radio button has a handler. Because the two buttons share a container and
			// are mutually exclusive, this handler fires whenever either one is selected, which
			// covers both directions.
			this.tbLogin.Enabled = this.tbPassword.Enabled = this.rbExistingOrDifferentAccount.Checked;
		}

		public void SetWizardHeaderTexts(WizardHeader wizardHeader)
		{
			// Uses the same flag as updateControls, so the header and the radio labels always
			// describe the same situation.
			if (this.credentialAlreadyExists)
			{
				wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationSelectorConrol.AccountAlreadyExists.Title");
				wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationSelectorConrol.AccountAlreadyExists.Description1");
				wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationSelectorConrol.AccountAlreadyExists.Description2");
			}
			else
			{
				wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationSelectorConrol.LoginOrCreateNewAccount.Title");
				wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationSelectorConrol.LoginOrCreateNewAccount.Description1");
				wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationSelectorConrol.LoginOrCreateNewAccount.Description2");
			}
		}

		public bool BackIsEnabled
		{
			get { return false; }
		}
	
		public bool CancelIsEnabled
		{
			get { return true; }
		}

		public bool IsLastPage
		{
			get { return false; }
		}

		/// <summary>
		/// Reading this property has a side effect: it sets or clears the error icons on both text
		/// boxes. The create/forget choice needs no input and is always valid.
		/// </summary>
		public bool ConfigurationIsValid
		{
			get
			{
				bool result = false;

				if (this.rbExistingOrDifferentAccount.Checked)
				{
                    result = true;

                    // Accepts 3 or more characters, none of them a double quote, semicolon, comma,
                    // slash, backslash, brace, single quote, square bracket or parenthesis. For
                    // example, "ab" fails on length and "a/bc" fails on the slash.
                    Regex rx = new Regex("^[^\";,/\\\\\\{\\}'\\[\\]\\(\\)]{3,}$");

                    // Empty is tested first so it gets its own message rather than the generic
                    // invalid one the regex would also produce.
                    if (String.IsNullOrEmpty(this.tbLogin.Text))
                    {
                        this.errorProvider.SetError(this.tbLogin, RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LoginIsEmpty"));
                        result = false;
                    }
                    else if (!rx.IsMatch(this.tbLogin.Text))
                    {
                        this.errorProvider.SetError(this.tbLogin, RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LoginIsInvalid"));
                        result = false;
                    }
                    else
                    {
                        // Passing an empty string removes any error icon left over from an earlier
                        // check.
                        this.errorProvider.SetError(this.tbLogin, string.Empty);
                    }

                    // The password is checked even when the login has already failed, so both
                    // errors can show at once. There is no format rule for it beyond being
                    // non-empty.
                    if (String.IsNullOrEmpty(this.tbPassword.Text))
                    {
                        this.errorProvider.SetError(this.tbPassword, RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.PasswordIsEmpty"));
                        result = false;
                    }
                    else
                    {
                        this.errorProvider.SetError(this.tbPassword, string.Empty);
                    }
				}
				else
				{
					result = true;
				}

				return result;
			}
		}

		#region Component Designer generated code

		/// <summary>
		/// Defaults to false until Initialize sets it.
		/// </summary>
		bool credentialAlreadyExists;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private RadioButton rbExistingOrDifferentAccount;
		private Label lblLogin;
		private Label lblPassword;
		private TextBox tbLogin;
		private TextBox tbPassword;
		private RadioButton rbCreateNewOrForget;
		private ProgressBar progressBar;
		/// <summary>
		/// Created with the components container, so the Dispose override releases it through
		/// components.Dispose.
		/// </summary>
		private ErrorProvider errorProvider;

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

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.rbExistingOrDifferentAccount = new System.Windows.Forms.RadioButton();
			this.lblLogin = new System.Windows.Forms.Label();
			this.lblPassword = new System.Windows.Forms.Label();
			this.tbLogin = new System.Windows.Forms.TextBox();
			this.tbPassword = new System.Windows.Forms.TextBox();
			this.rbCreateNewOrForget = new System.Windows.Forms.RadioButton();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// rbExistingOrDifferentAccount
			// 
			this.rbExistingOrDifferentAccount.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbExistingOrDifferentAccount.Checked = true;
			this.rbExistingOrDifferentAccount.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rbExistingOrDifferentAccount.Location = new System.Drawing.Point(8, 8);
			this.rbExistingOrDifferentAccount.Name = "rbExistingOrDifferentAccount";
			this.rbExistingOrDifferentAccount.Size = new System.Drawing.Size(460, 32);
			this.rbExistingOrDifferentAccount.TabIndex = 0;
			this.rbExistingOrDifferentAccount.TabStop = true;
			this.rbExistingOrDifferentAccount.Text = "I &already have a Language Terminal account";
			this.rbExistingOrDifferentAccount.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbExistingOrDifferentAccount.UseVisualStyleBackColor = true;
			this.rbExistingOrDifferentAccount.CheckedChanged += new System.EventHandler(this.rbExistingOrDifferentAccount_CheckedChanged);
			// 
			// lblLogin
			// 
			this.lblLogin.Location = new System.Drawing.Point(24, 44);
			this.lblLogin.Name = "lblLogin";
			this.lblLogin.Size = new System.Drawing.Size(192, 20);
			this.lblLogin.TabIndex = 1;
			this.lblLogin.Text = "&User name or e-mail";
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new System.Drawing.Point(24, 68);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(192, 20);
			this.lblPassword.TabIndex = 3;
			this.lblPassword.Text = "&Password";
			// 
			// tbLogin
			// 
			this.tbLogin.Location = new System.Drawing.Point(216, 44);
			this.tbLogin.Name = "tbLogin";
			this.tbLogin.Size = new System.Drawing.Size(236, 20);
			this.tbLogin.TabIndex = 2;
			// 
			// tbPassword
			// 
			this.tbPassword.Location = new System.Drawing.Point(216, 68);
			this.tbPassword.Name = "tbPassword";
			this.tbPassword.PasswordChar = '*';
			this.tbPassword.Size = new System.Drawing.Size(236, 20);
			this.tbPassword.TabIndex = 4;
			// 
			// rbCreateNewOrForget
			// 
			this.rbCreateNewOrForget.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbCreateNewOrForget.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rbCreateNewOrForget.Location = new System.Drawing.Point(8, 112);
			this.rbCreateNewOrForget.Name = "rbCreateNewOrForget";
			this.rbCreateNewOrForget.Size = new System.Drawing.Size(456, 32);
			this.rbCreateNewOrForget.TabIndex = 5;
			this.rbCreateNewOrForget.TabStop = true;
			this.rbCreateNewOrForget.Text = "I &wish to create a free Language Terminal account now";
			this.rbCreateNewOrForget.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbCreateNewOrForget.UseVisualStyleBackColor = true;
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(8, 208);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(456, 8);
			this.progressBar.TabIndex = 6;
			this.progressBar.Visible = false;
			// 
			// errorProvider
			// 
			this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this.errorProvider.ContainerControl = this;
			// 
			// LTOperationSelectorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.rbCreateNewOrForget);
			this.Controls.Add(this.tbPassword);
			this.Controls.Add(this.tbLogin);
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.lblLogin);
			this.Controls.Add(this.rbExistingOrDifferentAccount);
			this.Name = "LTOperationSelectorControl";
			this.Size = new System.Drawing.Size(470, 224);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}

	/// <summary>
	/// Final wizard page, reporting the outcome of the operation chosen on the selector page.
	/// </summary>
	internal class LTOperationResultControl : UserControl, ILanguageTerminalAccountWizardControl
	{
		/// <summary>
		/// Defaults to Login, the first enum value, until Initialize sets it.
		/// </summary>
		private DisplayMode displayMode;

		internal enum DisplayMode
		{
			Login,
			Register,
			Forget,
			Change
		}

		public LTOperationResultControl()
		{
			this.InitializeComponent();

            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// Initializes internal UI and data
		/// </summary>
		public void Initialize(DisplayMode displayMode)
		{
			this.displayMode = displayMode;
			this.updateControls();
		}

		/// <summary>
		/// Indicates whether the user wants to open the web page after successful
		/// operation.
		/// </summary>
		public bool OpenUserProfile
		{
			// In Forget mode the checkbox is hidden but keeps its designer default of checked. The
			// mode test stops that hidden state from being reported.
			get { return this.displayMode != DisplayMode.Forget && this.cbLanguageTerminalProfile.Checked; }
		}

		/// <summary>
		/// Updates control states depending on some internal properties
		/// </summary>
		private void updateControls()
		{
			// The Login, Register and Change modes show the profile checkbox; only Forget hides
			// it.
			switch (this.displayMode)
			{
				case DisplayMode.Login:
					this.cbLanguageTerminalProfile.Visible = true;
					this.lblResultMessage.Text = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationResultConrol.ResultMessage.Login");
					break;

				case DisplayMode.Register:
					this.cbLanguageTerminalProfile.Visible = true;
					this.lblResultMessage.Text = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationResultConrol.ResultMessage.Register");
					break;

				case DisplayMode.Forget:
					this.cbLanguageTerminalProfile.Visible = false;
					this.lblResultMessage.Text = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationResultConrol.ResultMessage.Forget");
					break;

				case DisplayMode.Change:
					this.cbLanguageTerminalProfile.Visible = true;
					// Change reuses the Login result message; only its header texts differ.
					this.lblResultMessage.Text = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationResultConrol.ResultMessage.Login");
					break;

				default:
					// Reached only for a value outside the four named members, such as an integer
					// cast to DisplayMode.
					throw new ApplicationException("Unexpected case");
			}
		}

		public void SetWizardHeaderTexts(WizardHeader wizardHeader)
		{
			switch (this.displayMode)
			{
				case DisplayMode.Login:
					wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationResultConrol.Login.Title");
					wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationResultConrol.Login.Description1");
					wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationResultConrol.Login.Description2");
					break;

				case DisplayMode.Register:
					wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationResultConrol.Register.Title");
					wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationResultConrol.Register.Description1");
					wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationResultConrol.Register.Description2");
					break;

				case DisplayMode.Forget:
					wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationResultConrol.Forget.Title");
					wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationResultConrol.Forget.Description1");
					wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationResultConrol.Forget.Description2");
					break;

				case DisplayMode.Change:
					wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationResultConrol.Change.Title");
					wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationResultConrol.Change.Description1");
					wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.LTOperationResultConrol.Change.Description2");
					break;


				default:
					throw new ApplicationException("Unexpected case");
			}
		}

		public bool BackIsEnabled
		{
			get { return false; }
		}

		public bool CancelIsEnabled
		{
			get { return false; }
		}

		public bool IsLastPage
		{
			// Together with Back and Cancel both disabled, this marks the page as the end of the
			// wizard.
			get { return true; }
		}

		public bool ConfigurationIsValid
		{
			get
			{
				// Constant false in every mode, whatever the checkbox state.
				return false;
			}
		}

		#region Component Designer generated code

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

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblResultMessage = new System.Windows.Forms.Label();
			this.cbLanguageTerminalProfile = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// lblResultMessage
			// 
			this.lblResultMessage.Location = new System.Drawing.Point(8, 8);
			this.lblResultMessage.Name = "lblResultMessage";
			this.lblResultMessage.Size = new System.Drawing.Size(456, 48);
			this.lblResultMessage.TabIndex = 0;
			this.lblResultMessage.Text = "rentaZo has successfully verified your account, and it has stored your login details" +
							   " so you can easily access Language Terminal services from your copy of rentaZo.";
			// 
			// cbLanguageTerminalProfile
			// 
			this.cbLanguageTerminalProfile.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cbLanguageTerminalProfile.Checked = true;
			this.cbLanguageTerminalProfile.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbLanguageTerminalProfile.Location = new System.Drawing.Point(8, 60);
			this.cbLanguageTerminalProfile.Name = "cbLanguageTerminalProfile";
			this.cbLanguageTerminalProfile.Size = new System.Drawing.Size(456, 40);
			this.cbLanguageTerminalProfile.TabIndex = 1;
			this.cbLanguageTerminalProfile.Text = "Open my Language Terminal profile when I click Finish";
			this.cbLanguageTerminalProfile.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cbLanguageTerminalProfile.UseVisualStyleBackColor = true;
			// 
			// LTOperationResultControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cbLanguageTerminalProfile);
			this.Controls.Add(this.lblResultMessage);
			this.Name = "LTOperationResultControl";
			this.Size = new System.Drawing.Size(470, 224);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Never assigned by InitializeComponent, so the null check in Dispose skips it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private Label lblResultMessage;
		private CheckBox cbLanguageTerminalProfile;

		#endregion
	}
}
