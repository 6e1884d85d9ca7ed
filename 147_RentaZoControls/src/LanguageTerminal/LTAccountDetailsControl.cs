using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls.LanguageTerminal
{
	/// <summary>
	/// Wizard page where a new Language Terminal account's details are entered: user name, e-mail address,
	/// password (typed twice), first and last name. Written from its callers (no part holds it).
	/// </summary>
	public class LTAccountDetailsControl : UserControl
	{
		private System.ComponentModel.IContainer components;
		private ProgressBar progressBar;
		private ErrorProvider errorProvider;
		private TextBox txtUserName;
		private TextBox txtEMail;
		private TextBox txtPassword;
		private TextBox txtPasswordAgain;
		private TextBox txtFirstName;
		private TextBox txtLastName;

		public LTAccountDetailsControl()
		{
			InitializeComponent();

			ControlLocalizer.Instance.SetAllTexts( System.Reflection.Assembly.GetExecutingAssembly(), this );
		}

		public string UserName { get { return txtUserName.Text.Trim(); } }

		public string EMailAddress { get { return txtEMail.Text.Trim(); } }

		public string Password { get { return txtPassword.Text; } }

		public string FirstName { get { return txtFirstName.Text.Trim(); } }

		public string LastName { get { return txtLastName.Text.Trim(); } }

		public bool BackIsEnabled { get; set; }

		/// <summary>
		/// True when every field is filled in, the e-mail address holds an '@' and both passwords match;
		/// otherwise the error provider marks the first field in error.
		/// </summary>
		public bool ConfigurationIsValid
		{
			get
			{
				errorProvider.Clear();
				foreach ( TextBox textBox in new[] { txtUserName, txtEMail, txtPassword, txtPasswordAgain, txtFirstName, txtLastName } )
				{
					if ( textBox.Text.Trim().Length == 0 )
					{
						errorProvider.SetError( textBox, RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTAccountDetailsControl.Required" ) );
						return false;
					}
				}
				if ( EMailAddress.IndexOf( '@' ) <= 0 )
				{
					errorProvider.SetError( txtEMail, RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTAccountDetailsControl.InvalidEMail" ) );
					return false;
				}
				if ( txtPassword.Text != txtPasswordAgain.Text )
				{
					errorProvider.SetError( txtPasswordAgain, RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTAccountDetailsControl.PasswordMismatch" ) );
					return false;
				}
				return true;
			}
		}

		public void ShowProgress()
		{
			progressBar.Style = ProgressBarStyle.Marquee;
			progressBar.Visible = true;
		}

		public void HideProgress()
		{
			progressBar.Style = ProgressBarStyle.Blocks;
			progressBar.Visible = false;
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private TextBox addField( string name, string labelText, int row, bool password )
		{
			Label label = new Label();
			label.Name = "lbl" + name;
			label.Text = labelText;
			label.Location = new Point( 8, 11 + row * 30 );
			label.Size = new Size( 150, 13 );
			TextBox textBox = new TextBox();
			textBox.Name = "txt" + name;
			textBox.Location = new Point( 170, 8 + row * 30 );
			textBox.Size = new Size( 280, 20 );
			textBox.TabIndex = row;
			textBox.UseSystemPasswordChar = password;
			this.Controls.Add( label );
			this.Controls.Add( textBox );
			return textBox;
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.errorProvider = new ErrorProvider( this.components );
			this.progressBar = new ProgressBar();
			this.SuspendLayout();
			this.txtUserName = addField( "UserName", "User name:", 0, false );
			this.txtEMail = addField( "EMail", "E-mail address:", 1, false );
			this.txtPassword = addField( "Password", "Password:", 2, true );
			this.txtPasswordAgain = addField( "PasswordAgain", "Password again:", 3, true );
			this.txtFirstName = addField( "FirstName", "First name:", 4, false );
			this.txtLastName = addField( "LastName", "Last name:", 5, false );
			this.errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
			this.errorProvider.ContainerControl = this;
			this.progressBar.Location = new Point( 8, 208 );
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new Size( 456, 8 );
			this.progressBar.Visible = false;
			this.Controls.Add( this.progressBar );
			this.Name = "LTAccountDetailsControl";
			this.Size = new Size( 472, 228 );
			this.ResumeLayout( false );
			this.PerformLayout();
		}
	}
}
