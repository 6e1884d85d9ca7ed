using RentaZo.Utils.Gui.CommonControls;
using System.ComponentModel;

namespace RentaZo.Controls.MailBox
{
	partial class MailBoxRowControl
	{
		private IContainer components;
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button btnClose;
		private HorizontalLine horizontalLine2;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblMessage = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.btnClose = new System.Windows.Forms.Button();
			this.horizontalLine2 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
			this.SuspendLayout();
			//
			// lblMessage
			//
			this.lblMessage.Location = new System.Drawing.Point(0, 0);
			this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lblMessage.Size = new System.Drawing.Size(268, 55);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
				((System.Byte)(238)));
			this.lblMessage.Text = "Messages";
			this.lblMessage.TextChanged += lblMessage_TextChanged;
			this.lblMessage.TabIndex = 4;
			this.lblMessage.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lblMessage_MouseClick);
			this.lblMessage.MouseEnter += lblMessage_MouseEnter;
			//
			// btnClose
			//
			this.btnClose.Location = new System.Drawing.Point(268, 0);
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(16, 20);
			this.btnClose.TabIndex = 5;
			this.btnClose.Text = "X";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnClose.FlatAppearance.BorderSize = 0;
			this.btnClose.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
			//
			// horizontalLine2
			//
			this.horizontalLine2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.horizontalLine2.Location = new System.Drawing.Point(0, 56);
			this.horizontalLine2.Name = "horizontalLine2";
			this.horizontalLine2.Size = new System.Drawing.Size(284, 2);
			this.horizontalLine2.TabIndex = 7;
			//
			// MailBoxRowControl
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.horizontalLine2);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.lblMessage);
			this.Name = "MailBoxRowControl";
			this.Size = new System.Drawing.Size(284, 58);
			this.ResumeLayout(false);
		}

		int IInfoRowControl<MailBoxRowControl, MailBoxDisplayedRecord>.Height
		{
			get
			{
				return base.Height;
			}
			set
			{
				base.Height = value;
			}
		}
	}
}
