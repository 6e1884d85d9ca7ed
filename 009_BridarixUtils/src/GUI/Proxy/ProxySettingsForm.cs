/*
 * Fixed-size dialog that edits a ProxySettings value through an embedded ProxySettingsControl. OK
 * and Cancel only set DialogResult, which closes the form when it is shown modally. F1 help goes
 * to an optional delegate supplied by the caller, while the Help button opens a fixed web page.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;


using Bridarix.Utils.Net.Proxy;

namespace Bridarix.Utils.GUI.Proxy
{
	public class ProxySettingsForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// May be null; showHelp then does nothing.
		/// </summary>
		private readonly Action<Control, string> showHelpDelegate;

		private System.ComponentModel.IContainer components;
		private ProxySettingsControl proxySettingsControl;
		private System.Windows.Forms.Button bOk;
		private System.Windows.Forms.Button bCancel;
		private System.Windows.Forms.Button btnHelp;

		public ProxySettingsForm(Action<Control, string> showHelpDelegate = null)
		{
			InitializeComponent();
			// Must follow InitializeComponent, because the controls must exist before their texts
			// can be set.
			ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			this.showHelpDelegate = showHelpDelegate;
		}

		private void bCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void bOk_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Reads and writes the embedded control directly, so the form keeps no separate copy.
		/// </summary>
		public ProxySettings ProxySettings
		{
			get { return proxySettingsControl.ProxySettings; }
			set { proxySettingsControl.ProxySettings = value; }
		}

		private void ProxySettingsForm_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			showHelp();
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			// With a null parent, the help window is not tied to this form.
			Help.ShowHelp(null, @"https://help.docs-portal.example/current/en/server-deployment-tool/deptool-activate-content-connector.html");
		}

		private void showHelp()
		{
			// Hands this form and the page name to the caller's delegate.
			showHelpDelegate?.Invoke(this, @"RentaZo-menu-Proxy-settings.html");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer generated code
		private void InitializeComponent()
		{
			bOk = new Button();
			bCancel = new Button();
			btnHelp = new Button();
			proxySettingsControl = new ProxySettingsControl();
			SuspendLayout();
			// 
			// bOk
			// 
			bOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			bOk.Location = new Point(400, 388);
			bOk.Margin = new Padding(4, 4, 4, 4);
			bOk.Name = "bOk";
			bOk.Size = new Size(94, 23);
			bOk.TabIndex = 1;
			bOk.Text = "&OK";
			bOk.UseVisualStyleBackColor = true;
			bOk.Click += bOk_Click;
			// 
			// bCancel
			// 
			bCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			bCancel.Location = new Point(500, 388);
			bCancel.Margin = new Padding(4, 4, 4, 4);
			bCancel.Name = "bCancel";
			bCancel.Size = new Size(94, 23);
			bCancel.TabIndex = 2;
			bCancel.Text = "&Cancel";
			bCancel.UseVisualStyleBackColor = true;
			bCancel.Click += bCancel_Click;
			// 
			// btnHelp
			// 
			btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnHelp.Location = new Point(600, 388);
			btnHelp.Margin = new Padding(4, 4, 4, 4);
			btnHelp.Name = "btnHelp";
			btnHelp.Size = new Size(94, 23);
			btnHelp.TabIndex = 3;
			btnHelp.Text = "&Help";
			btnHelp.UseVisualStyleBackColor = true;
			btnHelp.Click += btnHelp_Click;
			// 
			// proxySettingsControl
			// 
			proxySettingsControl.Dock = DockStyle.Top;
			proxySettingsControl.Location = new Point(0, 0);
			proxySettingsControl.Margin = new Padding(4, 4, 4, 4);
			proxySettingsControl.Name = "proxySettingsControl";
			proxySettingsControl.Padding = new Padding(8, 8, 8, 8);
			proxySettingsControl.Size = new Size(701, 388);
			proxySettingsControl.TabIndex = 0;
			// 
			// ProxySettingsForm
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(701, 419);
			Controls.Add(btnHelp);
			Controls.Add(proxySettingsControl);
			Controls.Add(bCancel);
			Controls.Add(bOk);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Margin = new Padding(4, 4, 4, 4);
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "ProxySettingsForm";
			StartPosition = FormStartPosition.CenterParent;
			Text = "Proxy settings";
			HelpRequested += ProxySettingsForm_HelpRequested;
			ResumeLayout(false);
		}
		#endregion
	}
}
