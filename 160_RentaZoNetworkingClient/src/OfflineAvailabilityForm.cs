/*
 * Shows a small dialog that asks whether a termbase or translation-memory server resource may be
 * used offline as well as online, and returns the answer through AvailableOffline once the dialog
 * closes with OK or Cancel. The constructor fills the explanatory label from a resource string
 * picked by the isForTM flag, then grows the form so the text fits. It keeps both flags in fields
 * so the Shown handler can later raise a warning box before the user chooses. Help opens from the
 * Help button or F1.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Localizer;
using RentaZo.Controls;
using ControlLocalizer = RentaZo.Controls.ControlLocalizer;

#endregion

namespace RentaZo.Networking.Client
{
	/// <summary>
	/// Lets the user decide whether a server resource may also be used offline.
	/// </summary>
	public class OfflineAvailabilityForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.RadioButton rbOfflineEnable;
		private System.Windows.Forms.RadioButton rbOfflineDisable;
		private System.Windows.Forms.Label lblText;
		private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
        /// <summary>
        /// Set only by the constructor; when true, the Shown handler puts up a warning box as soon
        /// as the dialog appears.
        /// </summary>
        private bool displayOfflineAuthcodeError;
        /// <summary>
        /// Selects between the translation-memory and termbase resource keys, both for the label
        /// text and for the warning text.
        /// </summary>
        private bool isForTM;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.btnOk = new System.Windows.Forms.Button();
            this.rbOfflineEnable = new System.Windows.Forms.RadioButton();
            this.rbOfflineDisable = new System.Windows.Forms.RadioButton();
            this.lblText = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(120, 88);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(88, 23);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "&OK";
            // 
            // rbOfflineEnable
            // 
            this.rbOfflineEnable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.rbOfflineEnable.Checked = true;
            this.rbOfflineEnable.Location = new System.Drawing.Point(15, 39);
            this.rbOfflineEnable.Name = "rbOfflineEnable";
            this.rbOfflineEnable.Size = new System.Drawing.Size(369, 21);
            this.rbOfflineEnable.TabIndex = 1;
            this.rbOfflineEnable.TabStop = true;
            this.rbOfflineEnable.Text = "&Both online and offline use";
            // 
            // rbOfflineDisable
            // 
            this.rbOfflineDisable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.rbOfflineDisable.Location = new System.Drawing.Point(15, 62);
            this.rbOfflineDisable.Name = "rbOfflineDisable";
            this.rbOfflineDisable.Size = new System.Drawing.Size(369, 22);
            this.rbOfflineDisable.TabIndex = 2;
            this.rbOfflineDisable.Text = "O&nly online use";
            // 
            // lblText
            // 
            this.lblText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblText.Location = new System.Drawing.Point(12, 8);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(370, 28);
            this.lblText.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(212, 88);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "&Cancel";
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(304, 88);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(88, 23);
            this.btnHelp.TabIndex = 5;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // OfflineAvailabilityForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(394, 116);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.rbOfflineDisable);
            this.Controls.Add(this.rbOfflineEnable);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OfflineAvailabilityForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Set offline access";
            this.Shown += new System.EventHandler(this.OfflineAvailabilityForm_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OfflineAvailabilityForm_KeyDown);
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Texts are localized first, and only then is the label text replaced, so the label ends
        /// up with the resource text chosen below rather than a localized designer text.
        /// </summary>
        public OfflineAvailabilityForm( bool isForTM, bool displayOfflineAuthcodeError )
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly(), this );

			string glossarytext = RentaZoResourceManager.Instance.GetString(
				Assembly.GetExecutingAssembly(), "Server.TB.OfflineUse" );
			string tmtext = RentaZoResourceManager.Instance.GetString(
				Assembly.GetExecutingAssembly(), "Server.TM.OfflineUse" );
			
			lblText.Text = isForTM ? tmtext : glossarytext ;

			// Grows the form by the label's shortfall against its preferred size; for example, a
			// label 28 pixels high whose text needs 41 adds 13 to the form height. A negative
			// difference shrinks the form.
			this.Height += lblText.PreferredHeight - lblText.Height;
			this.Width += lblText.PreferredWidth - lblText.Width;

            this.displayOfflineAuthcodeError = displayOfflineAuthcodeError;
            this.isForTM = isForTM;
		}

		/// <summary>
		/// The user's selection: the server should be available offline or not.
		/// </summary>
		public bool AvailableOffline
		{
			get
			{
				return rbOfflineEnable.Checked;
			}
			set
			{
				// Both radio buttons sit directly on the form and share one group, so checking one
				// unchecks the other; that is why the setter never clears a button itself.
				if ( value )
				{
					rbOfflineEnable.Checked = true;
				}
				else
				{
					rbOfflineDisable.Checked = true;
				}
			}
		}

        /// <summary>
        /// Runs on Shown rather than in the constructor, so the warning box appears over a dialog
        /// that is already visible. The displayed selection is left as it is.
        /// </summary>
        private void OfflineAvailabilityForm_Shown( object sender, EventArgs e )
        {
            if ( displayOfflineAuthcodeError )
            {
                string message = isForTM 
                    ? RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "TranslationMemory.SetOfflineMode.CurrentyIgnored.Text" )
                    : RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "Termbase.SetOfflineMode.CurrentyIgnored.Text" );
                string caption = isForTM
                    ? RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "TranslationMemory.SetOfflineModeError.Caption" )
                    : RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "Termbase.SetOfflineModeError.Caption" );
                MessageBox.Show( message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning );
            }
        }

        private void btnHelp_Click( object sender, EventArgs e )
        {
            HelpHelper.ShowHelp( AppDefines.HelpFileName, "en_1800_serveradministratorform_offlineaccess.html" );
        }

        /// <summary>
        /// KeyPreview is enabled on the form, so F1 reaches this handler even while a button or
        /// radio button has focus. The help handler ignores its sender and event arguments, so null
        /// is passed for both.
        /// </summary>
        private void OfflineAvailabilityForm_KeyDown( object sender, KeyEventArgs e )
        {
            if ( e.KeyData == Keys.F1 )
            {
                btnHelp_Click( null, null );
            }
        }
    }
}
