namespace RentaZo.Project.ServerProject.Overview
{
	partial class ShowEventExceptionForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblErrorText = new System.Windows.Forms.Label();
			this.txtBErrorText = new System.Windows.Forms.TextBox();
			this.btnCopyToClipboard = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblErrorText
			// 
			this.lblErrorText.AutoSize = true;
			this.lblErrorText.Location = new System.Drawing.Point(3, 9);
			this.lblErrorText.Name = "lblErrorText";
			this.lblErrorText.Size = new System.Drawing.Size(253, 13);
			this.lblErrorText.TabIndex = 0;
			this.lblErrorText.Text = "Text of the exception that occured during the event:";
			// 
			// txtBErrorText
			// 
			this.txtBErrorText.BackColor = System.Drawing.SystemColors.Info;
			this.txtBErrorText.Location = new System.Drawing.Point(6, 25);
			this.txtBErrorText.Multiline = true;
			this.txtBErrorText.Name = "txtBErrorText";
			this.txtBErrorText.ReadOnly = true;
			this.txtBErrorText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtBErrorText.Size = new System.Drawing.Size(473, 111);
			this.txtBErrorText.TabIndex = 1;
			// 
			// btnCopyToClipboard
			// 
			this.btnCopyToClipboard.Location = new System.Drawing.Point(6, 142);
			this.btnCopyToClipboard.Name = "btnCopyToClipboard";
			this.btnCopyToClipboard.Size = new System.Drawing.Size(66, 25);
			this.btnCopyToClipboard.TabIndex = 2;
			this.btnCopyToClipboard.Text = "&Copy";
			this.btnCopyToClipboard.UseVisualStyleBackColor = true;
			this.btnCopyToClipboard.Click += new System.EventHandler(this.btnCopyToClipboard_Click);
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnOK.Location = new System.Drawing.Point(404, 142);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// ShowEventExceptionForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(491, 173);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCopyToClipboard);
			this.Controls.Add(this.txtBErrorText);
			this.Controls.Add(this.lblErrorText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ShowEventExceptionForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Error details";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label lblErrorText;
		private System.Windows.Forms.TextBox txtBErrorText;
		private System.Windows.Forms.Button btnCopyToClipboard;
		private System.Windows.Forms.Button btnOK;
	}
}
