/*
 * A small borderless modal form that stays open until either LoginSuccess stores a result and
 * closes it with OK, or its Cancel button resets the result and closes it with Cancel.
 */
using System;
using Bridarix.Utils.GUI;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Utils.Gui;

namespace RentaZo.Controls.Security.Oidc
{
	public class WaitAuthenticationForm<T> : Form
	{
		private System.ComponentModel.IContainer components;
		private Button btnCancel;
		private Label lblAuthenticating;
		public T AuthenticationResult { get; private set; } = default(T);

		public WaitAuthenticationForm()
		{
			InitializeComponent();
			ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// May be called only on the UI thread; setting DialogResult on a modal form closes it.
		/// </summary>
		public void LoginSuccess(T result)
		{
			AuthenticationResult = result;
			DialogResult = DialogResult.OK;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// Resets the result so that the caller sees the default value after a cancel.
			AuthenticationResult = default(T);
			DialogResult = DialogResult.Cancel;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblAuthenticating = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(35, 66);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 0;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lblAuthenticating
			// 
			this.lblAuthenticating.AutoSize = true;
			this.lblAuthenticating.Location = new System.Drawing.Point(32, 32);
			this.lblAuthenticating.Name = "lblAuthenticating";
			this.lblAuthenticating.Size = new System.Drawing.Size(84, 13);
			this.lblAuthenticating.TabIndex = 1;
			this.lblAuthenticating.Text = "Authenticating...";
			// 
			// WaitAuthenticationForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(145, 120);
			this.Controls.Add(this.lblAuthenticating);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WaitAuthenticationForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "WaitAuthenticationForm";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
