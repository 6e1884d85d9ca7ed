/*
 * Wizard page shown while a new account's confirmation is being checked. The host runs a marquee
 * progress bar through ShowProgress and HideProgress, and calls ShowErrorMessage to reveal a red
 * label already laid out by the designer. The page never allows Back, always allows Cancel, is
 * never the last page and always reports itself valid, so Next is never blocked by its own
 * content.
 */
using System.Windows.Forms;

namespace RentaZo.Controls.LanguageTerminal
{
	public class LTConfirmationControl : UserControl, ILanguageTerminalAccountWizardControl
	{
		private System.ComponentModel.IContainer components;
		private ProgressBar progressBar;
		private Label lblMessage;
		private Label lblConfirmationError;
		private ErrorProvider errorProvider;

		public LTConfirmationControl()
		{
			InitializeComponent();

			// Runs after InitializeComponent so the child controls reachable from this control
			// already exist when texts are applied.
			ControlLocalizer.Instance.SetAllTexts( System.Reflection.Assembly.GetExecutingAssembly(), this );
		}

		public void ShowProgress()
		{
			// Marquee style animates on its own without a Value, so no percentage has to be
			// tracked while waiting.
			progressBar.Style = ProgressBarStyle.Marquee;
			progressBar.Visible = true;
		}

		public void HideProgress()
		{
			// Switching back to Blocks stops the marquee animation as well as hiding the bar.
			progressBar.Style = ProgressBarStyle.Blocks;
			progressBar.Visible = false;
		}
		#region ILanguageTerminalAccountWizardControl Members

		public void SetWizardHeaderTexts( RentaZo.Controls.Wizard.WizardHeader wizardHeader )
		{
			wizardHeader.PageTitle = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTConfirmationControl.Title" );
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

		public bool ConfigurationIsValid
		{
			get { return true; }
		}

		#endregion

		/// <summary>
		/// Nothing in this class hides the label again, so once shown it stays visible for the rest
		/// of the control's life.
		/// </summary>
		public void ShowErrorMessage()
		{
			this.lblConfirmationError.Visible = true;
		}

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( LTConfirmationControl ) );
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.lblMessage = new System.Windows.Forms.Label();
			this.lblConfirmationError = new System.Windows.Forms.Label();
			this.errorProvider = new System.Windows.Forms.ErrorProvider( this.components );
			( (System.ComponentModel.ISupportInitialize)( this.errorProvider ) ).BeginInit();
			this.SuspendLayout();
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point( 8, 208 );
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size( 456, 8 );
			this.progressBar.TabIndex = 3;
			this.progressBar.Visible = false;
			// 
			// lblMessage
			// 
			this.lblMessage.Location = new System.Drawing.Point( 8, 8 );
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size( 456, 60 );
			this.lblMessage.TabIndex = 0;
			this.lblMessage.Text = resources.GetString( "lblMessage.Text" );
			// 
			// lblConfirmationError
			// 
			this.lblConfirmationError.ForeColor = System.Drawing.Color.Red;
			this.lblConfirmationError.Location = new System.Drawing.Point( 8, 122 );
			this.lblConfirmationError.Name = "lblConfirmationError";
			this.lblConfirmationError.Size = new System.Drawing.Size( 445, 73 );
			this.lblConfirmationError.TabIndex = 1;
			this.lblConfirmationError.Text = "rentaZo has failed to connect to your new account. Please click the link in the e-m" +
				"ail first, and then click Next to retry.";
			this.lblConfirmationError.Visible = false;
			// 
			// errorProvider
			// 
			this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this.errorProvider.ContainerControl = this;
			// 
			// LTConfirmationControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.lblConfirmationError );
			this.Controls.Add( this.lblMessage );
			this.Controls.Add( this.progressBar );
			this.Name = "LTConfirmationControl";
			this.Size = new System.Drawing.Size( 470, 224 );
			( (System.ComponentModel.ISupportInitialize)( this.errorProvider ) ).EndInit();
			this.ResumeLayout( false );

		}
		#endregion
	}
}
