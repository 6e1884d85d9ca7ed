using System.ComponentModel;
using System.Windows.Forms;

namespace RentaZo.Controls.MailBox
{
	partial class MailBoxPopupForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;
		private Panel pnlBorder;
		private Panel pnlText;
		private Button btnClose;
		private Panel pnlArrow;
		private Timer timerClose;
		private Timer timerFading;
		private Label lblMsg;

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
			pnlBorder = new Panel();
			pnlText = new Panel();
			lblMsg = new Label();
			btnClose = new Button();
			pnlArrow = new Panel();
			timerClose = new Timer();
			timerFading = new Timer();
			pnlBorder.SuspendLayout();
			pnlText.SuspendLayout();
			SuspendLayout();
			// 
			// pnlBorder
			// 
			pnlBorder.BackColor = System.Drawing.SystemColors.InactiveCaption;
			pnlBorder.BorderStyle = BorderStyle.FixedSingle;
			pnlBorder.Controls.Add(pnlText);
			pnlBorder.Location = new System.Drawing.Point(0, 0);
			pnlBorder.Margin = new Padding(3, 3, 3, 0);
			pnlBorder.Name = "pnlBorder";
			pnlBorder.Size = new System.Drawing.Size(280, 96);
			pnlBorder.TabIndex = 0;
			pnlBorder.MouseEnter += new System.EventHandler(MailBoxPopupForm_MouseEnter);
			pnlBorder.MouseLeave += new System.EventHandler(MailBoxPopupForm_MouseLeave);
			// 
			// pnlText
			// 
			pnlText.BackColor = System.Drawing.SystemColors.Control;
			pnlText.Controls.Add(lblMsg);
			pnlText.Controls.Add(btnClose);
			pnlText.Location = new System.Drawing.Point(2, 2);
			pnlText.Name = "pnlText";
			pnlText.Size = new System.Drawing.Size(274, 90);
			pnlText.TabIndex = 0;
			pnlText.MouseClick += new MouseEventHandler(pnlText_MouseClick);
			pnlText.MouseEnter += new System.EventHandler(MailBoxPopupForm_MouseEnter);
			pnlText.MouseLeave += new System.EventHandler(MailBoxPopupForm_MouseLeave);
			// 
			// lblMsg
			// 
			lblMsg.Location = new System.Drawing.Point(12, 0);
			lblMsg.Name = "lblMsg";
			lblMsg.Size = new System.Drawing.Size(244, 88);
			lblMsg.TabIndex = 4;
			lblMsg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblMsg.MouseClick += new MouseEventHandler(pnlText_MouseClick);
			lblMsg.MouseEnter += new System.EventHandler(MailBoxPopupForm_MouseEnter);
			lblMsg.MouseLeave += new System.EventHandler(MailBoxPopupForm_MouseLeave);
			// 
			// btnClose
			// 
			btnClose.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
			btnClose.FlatAppearance.BorderSize = 0;
			btnClose.FlatStyle = FlatStyle.Flat;
			btnClose.Location = new System.Drawing.Point(256, 0);
			btnClose.Margin = new Padding(0);
			btnClose.Name = "btnClose";
			btnClose.Size = new System.Drawing.Size(16, 20);
			btnClose.TabIndex = 0;
			btnClose.Text = "X";
			btnClose.UseVisualStyleBackColor = true;
			btnClose.Click += new System.EventHandler(btnClose_Click);
			btnClose.MouseEnter += new System.EventHandler(MailBoxPopupForm_MouseEnter);
			btnClose.MouseLeave += new System.EventHandler(MailBoxPopupForm_MouseLeave);
			// 
			// pnlArrow
			// 
			pnlArrow.BackColor = System.Drawing.Color.Transparent;
			pnlArrow.Location = new System.Drawing.Point(25, 92);
			pnlArrow.Margin = new Padding(0);
			pnlArrow.Name = "pnlArrow";
			pnlArrow.Size = new System.Drawing.Size(15, 16);
			pnlArrow.TabIndex = 1;
			// 
			// timerClose
			// 
			timerClose.Interval = 15000;
			timerClose.Tick += new System.EventHandler(timerClose_Tick);
			// 
			// timerFading
			// 
			timerFading.Interval = 30;
			timerFading.Tick += new System.EventHandler(timerFading_Tick);
			// 
			// MailBoxPopupForm
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(284, 110);
			ControlBox = false;
			Controls.Add(pnlArrow);
			Controls.Add(pnlBorder);
			FormBorderStyle = FormBorderStyle.None;
			Name = "MailBoxPopupForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			FormClosed += new FormClosedEventHandler(MailBoxPopupForm_FormClosed);
			MouseClick += new MouseEventHandler(MailBoxPopupForm_MouseClick);
			MouseEnter += new System.EventHandler(MailBoxPopupForm_MouseEnter);
			MouseLeave += new System.EventHandler(MailBoxPopupForm_MouseLeave);
			pnlBorder.ResumeLayout(false);
			pnlText.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
