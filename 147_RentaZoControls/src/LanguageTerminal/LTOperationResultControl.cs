/*
 * Final wizard page that reports the outcome of an account operation. Initialize stores a
 * DisplayMode and updateControls picks the result message and whether the profile checkbox is
 * visible. SetWizardHeaderTexts reads the same mode to fill the header. OpenUserProfile combines
 * the mode with the checkbox to tell the host whether to open the profile on Finish. Until
 * Initialize runs, the mode is the field's default, Login.
 */
using System;
using System.Windows.Forms;

namespace RentaZo.Controls.LanguageTerminal
{
	public class LTOperationResultControl : UserControl, ILanguageTerminalAccountWizardControl
	{
		private System.ComponentModel.Container components = null;
		private Label lblResultMessage;
		private CheckBox cbLanguageTerminalProfile;

		/// <summary>
		/// An enum field starts at 0, which is Login, so before Initialize the page behaves as the
		/// Login result.
		/// </summary>
		private DisplayMode displayMode;

		public LTOperationResultControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			ControlLocalizer.Instance.SetAllTexts( System.Reflection.Assembly.GetExecutingAssembly(), this );
		}

		/// <summary>
		/// The mode is stored before updateControls runs because that method and
		/// SetWizardHeaderTexts both read the field, not the argument.
		/// </summary>
		public void Initialize( DisplayMode displayMode )
		{
			this.displayMode = displayMode;

			updateControls();
		}

		/// <summary>
		/// The mode check is needed because the checkbox is only hidden in Forget and RegisterInSA,
		/// not unchecked. For example, in RegisterInSA the designer default Checked = true stays
		/// set, yet this returns false. In Register with the box left checked it returns true.
		/// </summary>
		public bool OpenUserProfile
		{
			get { return displayMode != DisplayMode.Forget && displayMode != DisplayMode.RegisterInSA && cbLanguageTerminalProfile.Checked; }
		}

		/// <summary>
		/// Register and RegisterInSA show the same message but differ in checkbox visibility.
		/// Change reuses the Login message.
		/// </summary>
		private void updateControls()
		{
			switch( displayMode )
			{
				case DisplayMode.Login:
					cbLanguageTerminalProfile.Visible = true;
					lblResultMessage.Text = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationResultConrol.ResultMessage.Login" );
					break;
				case DisplayMode.Register:
					cbLanguageTerminalProfile.Visible = true;
					lblResultMessage.Text = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationResultConrol.ResultMessage.Register" );
					break;
				case DisplayMode.RegisterInSA:
					cbLanguageTerminalProfile.Visible = false;
					lblResultMessage.Text = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationResultConrol.ResultMessage.Register" );
					break;
				case DisplayMode.Forget:
					cbLanguageTerminalProfile.Visible = false;
					lblResultMessage.Text = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationResultConrol.ResultMessage.Forget" );
					break;
				case DisplayMode.Change:
					cbLanguageTerminalProfile.Visible = true;
					lblResultMessage.Text = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationResultConrol.ResultMessage.Login" );
					break;
				// Any value outside the five members, for example an integer cast to DisplayMode,
				// ends here and throws, leaving the label text unchanged.
				default:
					throw new ApplicationException( "Unexpected case" );
			}
		}

		#region ILanguageTerminalAccountWizardControl Members

		/// <summary>
		/// Register and RegisterInSA share header texts here, although updateControls treats them
		/// differently for the checkbox.
		/// </summary>
		public void SetWizardHeaderTexts( RentaZo.Controls.Wizard.WizardHeader wizardHeader )
		{
			switch( displayMode )
			{
				case DisplayMode.Login:
					wizardHeader.PageTitle = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationResultConrol.Login.Title" );
					wizardHeader.PageMessage1 = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationResultConrol.Login.Description1" );
					wizardHeader.PageMessage2 = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationResultConrol.Login.Description2" );
					break;
				case DisplayMode.Register:
				case DisplayMode.RegisterInSA:
					wizardHeader.PageTitle = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationResultConrol.Register.Title" );
					wizardHeader.PageMessage1 = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationResultConrol.Register.Description1" );
					wizardHeader.PageMessage2 = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationResultConrol.Register.Description2" );
					break;
				case DisplayMode.Forget:
					wizardHeader.PageTitle = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationResultConrol.Forget.Title" );
					wizardHeader.PageMessage1 = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationResultConrol.Forget.Description1" );
					wizardHeader.PageMessage2 = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationResultConrol.Forget.Description2" );
					break;
				case DisplayMode.Change:
					wizardHeader.PageTitle = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationResultConrol.Change.Title" );
					wizardHeader.PageMessage1 = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationResultConrol.Change.Description1" );
					wizardHeader.PageMessage2 = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "LanguageTerminalAccountWizard.LTOperationResultConrol.Change.Description2" );
					break;
				// Same guard as in updateControls: an unknown mode throws before any header text
				// is changed.
				default:
					throw new ApplicationException( "Unexpected case" );
			}
		}

		/// <summary>
		/// Result page: Back and Cancel are both off and IsLastPage is true, so finishing is the
		/// only way out.
		/// </summary>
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
			get { return true; }
		}

		public bool ConfigurationIsValid
		{
			get { return false; }
		}

		#endregion

		/// <summary>
		/// Lets the host branch on Forget without seeing the stored mode directly.
		/// </summary>
		public bool IsForgetMode
		{
			get { return displayMode == DisplayMode.Forget; }
		}

		/// <summary>
		/// Login is declared first, so it is the value an uninitialized field holds. Reordering
		/// members changes that default.
		/// </summary>
		public enum DisplayMode
		{
			Login,
			Register,
			RegisterInSA,
			Forget,
			Change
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
			this.lblResultMessage = new System.Windows.Forms.Label();
			this.cbLanguageTerminalProfile = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// lblResultMessage
			// 
			this.lblResultMessage.Location = new System.Drawing.Point( 8, 8 );
			this.lblResultMessage.Name = "lblResultMessage";
			this.lblResultMessage.Size = new System.Drawing.Size( 456, 48 );
			this.lblResultMessage.TabIndex = 0;
			this.lblResultMessage.Text = "rentaZo has successfully verified your account, and it has stored your login detail" +
				"s so you can easily access Language Terminal services from your copy of rentaZo.";
			// 
			// cbLanguageTerminalProfile
			// 
			this.cbLanguageTerminalProfile.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cbLanguageTerminalProfile.Checked = true;
			this.cbLanguageTerminalProfile.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbLanguageTerminalProfile.Location = new System.Drawing.Point( 8, 60 );
			this.cbLanguageTerminalProfile.Name = "cbLanguageTerminalProfile";
			this.cbLanguageTerminalProfile.Size = new System.Drawing.Size( 456, 40 );
			this.cbLanguageTerminalProfile.TabIndex = 1;
			this.cbLanguageTerminalProfile.Text = "Open my Language Terminal profile when I click Finish";
			this.cbLanguageTerminalProfile.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cbLanguageTerminalProfile.UseVisualStyleBackColor = true;
			// 
			// LTOperationResultControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.cbLanguageTerminalProfile );
			this.Controls.Add( this.lblResultMessage );
			this.Name = "LTOperationResultControl";
			this.Size = new System.Drawing.Size( 470, 224 );
			this.ResumeLayout( false );

		}
		#endregion
	}
}
