/*
 * First page of the account wizard, offering two radio choices: sign in with existing or different
 * credentials, or create a new account or forget the stored one. Initialize tells the page whether
 * credentials are already stored, and that flag picks the radio labels and header texts.
 * ConfigurationIsValid checks the login and password only when the sign-in choice is selected, and
 * marks bad fields through the ErrorProvider. The host reads CreateNewOrForgetAccount,
 * EMailAddress and Password after validation. It wraps its background work in ShowProgress and
 * HideProgress, which lock and restore the inputs.
 */
using System;
using System.Windows.Forms;

namespace RentaZo.Controls.LanguageTerminal
{
	public class LTOperationSelectorControl : UserControl, ILanguageTerminalAccountWizardControl
	{
		private System.ComponentModel.Container components = null;
		private RadioButton rbExistingOrDifferentAccount;
		private Label lblLogin;
		private Label lblPassword;
		private TextBox tbLogin;
		private TextBox tbPassword;
		private RadioButton rbCreateNewOrForget;
		private ProgressBar progressBar;

		/// <summary>
		/// False until Initialize is called, so the page shows the create-account texts by default.
		/// </summary>
		private bool credentialAlreadyExists;
		private ErrorProvider errorProvider;

		public LTOperationSelectorControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			ControlLocalizer.Instance.SetAllTexts( System.Reflection.Assembly.GetExecutingAssembly(), this );
		}

		public void Initialize( bool credentialAlreadyExists )
		{
			this.credentialAlreadyExists = credentialAlreadyExists;

			// Only label and header texts depend on the flag. Radio checked states and field
			// contents are left as they are.
			updateControls();
		}

		/// <summary>
		/// The meaning follows credentialAlreadyExists: true means "forget login details" when
		/// credentials exist, and "create new account" otherwise.
		/// </summary>
		public bool CreateNewOrForgetAccount
		{
			get { return rbCreateNewOrForget.Checked; }
		}

		/// <summary>
		/// Returns the raw login box text, which the label allows to be a user name as well as an
		/// e-mail. It is not trimmed; ConfigurationIsValid is what checks it.
		/// </summary>
		public string EMailAddress
		{
			get { return tbLogin.Text; }
		}

		public string Password
		{
			get { return tbPassword.Text; }
		}

		public void ShowProgress()
		{
			// The chained assignment disables both radios and both text boxes in one statement, so
			// nothing can change while the operation runs.
			rbExistingOrDifferentAccount.Enabled = rbCreateNewOrForget.Enabled =
				tbLogin.Enabled = tbPassword.Enabled = false;
			progressBar.Style = ProgressBarStyle.Marquee;
			progressBar.Visible = true;
		}

		public void HideProgress()
		{
			progressBar.Style = ProgressBarStyle.Blocks;
			progressBar.Visible = false;

			// The text boxes are re-enabled only for the sign-in choice, the same rule the
			// CheckedChanged handler keeps. In create or forget mode they stay disabled.
			rbExistingOrDifferentAccount.Enabled = rbCreateNewOrForget.Enabled = true;
			if( rbExistingOrDifferentAccount.Checked )
			{
				tbLogin.Enabled = tbPassword.Enabled = true;
			}
		}

		private void updateControls()
		{
			if( credentialAlreadyExists )
			{
				rbExistingOrDifferentAccount.Text = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationSelectorConrol.SignInWithDifferentAccount" );
				rbCreateNewOrForget.Text = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationSelectorConrol.ForgetLoginDetails" );
			}
			else
			{
				rbExistingOrDifferentAccount.Text = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationSelectorConrol.AccountAlreadyExists" );
				rbCreateNewOrForget.Text = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationSelectorConrol.CreateNewAccount" );
			}
		}

		/// <summary>
		/// Radio buttons in one container uncheck each other, so this single handler fires on both
		/// check and uncheck and covers both choices.
		/// </summary>
		private void rbExistingOrDifferentAccount_CheckedChanged( object sender, EventArgs e )
		{
			tbLogin.Enabled = tbPassword.Enabled = rbExistingOrDifferentAccount.Checked;
		}

		#region ILanguageTerminalAccountWizardControl Members

		public void SetWizardHeaderTexts( RentaZo.Controls.Wizard.WizardHeader wizardHeader )
		{
			if( credentialAlreadyExists )
			{
				wizardHeader.PageTitle = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationSelectorConrol.AccountAlreadyExists.Title" );
				wizardHeader.PageMessage1 = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationSelectorConrol.AccountAlreadyExists.Description1" );
				wizardHeader.PageMessage2 = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationSelectorConrol.AccountAlreadyExists.Description2" );
			}
			else
			{
				wizardHeader.PageTitle = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationSelectorConrol.LoginOrCreateNewAccount.Title" );
				wizardHeader.PageMessage1 = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationSelectorConrol.LoginOrCreateNewAccount.Description1" );
				wizardHeader.PageMessage2 = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationSelectorConrol.LoginOrCreateNewAccount.Description2" );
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
		/// Both fields are checked on every call without stopping at the first failure, so all
		/// errors show at once. A passing field gets string.Empty, which removes its earlier error
		/// mark. For example, an empty login with password "x" flags only the login and returns
		/// false.
		/// </summary>
		public bool ConfigurationIsValid
		{
			get
			{
				if( rbExistingOrDifferentAccount.Checked )
				{
					bool ok = true;
					// Accepts three or more characters, none of which may be a double quote,
					// semicolon, comma, slash, backslash, brace, single quote, square bracket or
					// parenthesis. For example, "ab" fails on length, "a(bc" fails on the
					// parenthesis, and "john doe" passes because spaces are allowed.
					System.Text.RegularExpressions.Regex regexp = new System.Text.RegularExpressions.Regex( "^[^\";,/\\\\\\{\\}'\\[\\]\\(\\)]{3,}$" );
					// The empty test comes before the pattern so that an empty login gets the
					// "empty" message rather than the "invalid" one.
					if( string.IsNullOrEmpty( tbLogin.Text ) )
					{
						errorProvider.SetError( tbLogin, RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LoginIsEmpty" ) );
						ok = false;
					}
					else if( !regexp.IsMatch( tbLogin.Text ) )
					{
						errorProvider.SetError( tbLogin, RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LoginIsInvalid" ) );
						ok = false;
					}
					else
					{
						errorProvider.SetError( tbLogin, string.Empty );
					}
					// The password is only checked for emptiness; any characters of any length are
					// accepted.
					if( string.IsNullOrEmpty( tbPassword.Text ) )
					{
						errorProvider.SetError( tbPassword, RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.PasswordIsEmpty" ) );
						ok = false;
					}
					else
					{
						errorProvider.SetError( tbPassword, string.Empty );
					}
					return ok;
				}
				// Create or forget needs no typed input, so the page is valid without reading the
				// text boxes.
				return true;
			}
		}

		#endregion

		/// <summary>
		/// Disposing components also disposes errorProvider, because it was created with this
		/// container.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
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
			this.errorProvider = new System.Windows.Forms.ErrorProvider( this.components );
			( (System.ComponentModel.ISupportInitialize)( this.errorProvider ) ).BeginInit();
			this.SuspendLayout();
			// 
			// rbExistingOrDifferentAccount
			// 
			this.rbExistingOrDifferentAccount.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbExistingOrDifferentAccount.Checked = true;
			this.rbExistingOrDifferentAccount.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.rbExistingOrDifferentAccount.Location = new System.Drawing.Point( 8, 8 );
			this.rbExistingOrDifferentAccount.Name = "rbExistingOrDifferentAccount";
			this.rbExistingOrDifferentAccount.Size = new System.Drawing.Size( 460, 32 );
			this.rbExistingOrDifferentAccount.TabIndex = 0;
			this.rbExistingOrDifferentAccount.TabStop = true;
			this.rbExistingOrDifferentAccount.Text = "I &already have a Language Terminal account";
			this.rbExistingOrDifferentAccount.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbExistingOrDifferentAccount.UseVisualStyleBackColor = true;
			this.rbExistingOrDifferentAccount.CheckedChanged += new System.EventHandler( this.rbExistingOrDifferentAccount_CheckedChanged );
			// 
			// lblLogin
			// 
			this.lblLogin.Location = new System.Drawing.Point( 24, 44 );
			this.lblLogin.Name = "lblLogin";
			this.lblLogin.Size = new System.Drawing.Size( 192, 20 );
			this.lblLogin.TabIndex = 1;
			this.lblLogin.Text = "&User name or e-mail";
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new System.Drawing.Point( 24, 68 );
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size( 192, 20 );
			this.lblPassword.TabIndex = 3;
			this.lblPassword.Text = "&Password";
			// 
			// tbLogin
			// 
			this.tbLogin.Location = new System.Drawing.Point( 216, 44 );
			this.tbLogin.Name = "tbLogin";
			this.tbLogin.Size = new System.Drawing.Size( 236, 20 );
			this.tbLogin.TabIndex = 2;
			// 
			// tbPassword
			// 
			this.tbPassword.Location = new System.Drawing.Point( 216, 68 );
			this.tbPassword.Name = "tbPassword";
			this.tbPassword.PasswordChar = '*';
			this.tbPassword.Size = new System.Drawing.Size( 236, 20 );
			this.tbPassword.TabIndex = 4;
			// 
			// rbCreateNewOrForget
			// 
			this.rbCreateNewOrForget.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbCreateNewOrForget.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.rbCreateNewOrForget.Location = new System.Drawing.Point( 8, 112 );
			this.rbCreateNewOrForget.Name = "rbCreateNewOrForget";
			this.rbCreateNewOrForget.Size = new System.Drawing.Size( 456, 32 );
			this.rbCreateNewOrForget.TabIndex = 5;
			this.rbCreateNewOrForget.TabStop = true;
			this.rbCreateNewOrForget.Text = "I &wish to create a free Language Terminal account now";
			this.rbCreateNewOrForget.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbCreateNewOrForget.UseVisualStyleBackColor = true;
			// 
			// progressBar
			// 
			this.progressBar.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.progressBar.Location = new System.Drawing.Point( 8, 191 );
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size( 456, 8 );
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
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.progressBar );
			this.Controls.Add( this.rbCreateNewOrForget );
			this.Controls.Add( this.tbPassword );
			this.Controls.Add( this.tbLogin );
			this.Controls.Add( this.lblPassword );
			this.Controls.Add( this.lblLogin );
			this.Controls.Add( this.rbExistingOrDifferentAccount );
			this.Name = "LTOperationSelectorControl";
			this.Size = new System.Drawing.Size( 470, 238 );
			( (System.ComponentModel.ISupportInitialize)( this.errorProvider ) ).EndInit();
			this.ResumeLayout( false );
			this.PerformLayout();

		}
		#endregion
	}
}
