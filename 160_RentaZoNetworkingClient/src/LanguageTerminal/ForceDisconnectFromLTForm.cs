/*
 * Shows a fixed-size dialog that asks the user to confirm a forced disconnect from the Language
 * Terminal. Clicking Force disconnect, or pressing Enter through AcceptButton, closes the dialog
 * with OK. Return to pane, or Escape through CancelButton, closes it with Cancel. The caller reads
 * that DialogResult to decide what to do.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;
using System.Reflection;

namespace RentaZo.Networking.Client.LanguageTerminal
{
	public class ForceDisconnectFromLTForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.Button btnForceDisconnect;
		private System.Windows.Forms.Button btnReturn;

		public ForceDisconnectFromLTForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // Must run after InitializeComponent, because the localizer works on controls that
            // only exist once they are created.
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            // Assigned after the localizer pass, so this resource string is the message text that
            // gets shown.
            lblMessage.Text = RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.LanguageTerminal.ForceDisconnectFromLTForm.Message");
		}
		private void btnForceDisconnect_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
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
        private void InitializeComponent()
		{
            this.lblMessage = new System.Windows.Forms.Label();
            this.btnForceDisconnect = new System.Windows.Forms.Button();
            this.btnReturn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMessage.Location = new System.Drawing.Point(8, 8);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(488, 70);
            this.lblMessage.TabIndex = 2;
            // 
            // btnForceDisconnect
            // 
            this.btnForceDisconnect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnForceDisconnect.Location = new System.Drawing.Point(56, 87);
            this.btnForceDisconnect.Name = "btnForceDisconnect";
            this.btnForceDisconnect.Size = new System.Drawing.Size(140, 23);
            this.btnForceDisconnect.TabIndex = 15;
            this.btnForceDisconnect.Text = "&Force disconnect";
            this.btnForceDisconnect.UseVisualStyleBackColor = true;
            this.btnForceDisconnect.Click += new System.EventHandler(this.btnForceDisconnect_Click);
            // 
            // btnReturn
            // 
            this.btnReturn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnReturn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnReturn.Location = new System.Drawing.Point(216, 87);
            this.btnReturn.Name = "btnReturn";
            this.btnReturn.Size = new System.Drawing.Size(240, 23);
            this.btnReturn.TabIndex = 16;
            this.btnReturn.Text = "&Return to Language Terminal pane";
            this.btnReturn.UseVisualStyleBackColor = true;
            // 
            // ForceDisconnectFromLTForm
            // 
            this.AcceptButton = this.btnForceDisconnect;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnReturn;
            this.ClientSize = new System.Drawing.Size(504, 118);
            this.Controls.Add(this.btnReturn);
            this.Controls.Add(this.btnForceDisconnect);
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ForceDisconnectFromLTForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Force disconnect";
            this.ResumeLayout(false);

		}
        #endregion
    }
}
