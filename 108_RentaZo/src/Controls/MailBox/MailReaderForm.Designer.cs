using System.ComponentModel;
using System.Windows.Forms;

namespace RentaZo.Controls.MailBox
{
	partial class MailReaderForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;
		private BindingSource mailBoxItemBindingSource;
		private Button btnClose;
		private MailBoxPanel pnlMailBox;
		private Panel panel1;
		private Timer timerClose;
		protected RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkClearAndClose;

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
			components = new Container();
			btnClose = new Button();
			panel1 = new Panel();
			lnkClearAndClose = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			pnlMailBox = new MailBoxPanel();
			timerClose = new Timer(components);
			mailBoxItemBindingSource = new BindingSource(components);
			panel1.SuspendLayout();
			((ISupportInitialize)mailBoxItemBindingSource).BeginInit();
			SuspendLayout();
			// 
			// btnClose
			// 
			btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnClose.DialogResult = DialogResult.Cancel;
			btnClose.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
			btnClose.FlatAppearance.BorderSize = 0;
			btnClose.FlatStyle = FlatStyle.Flat;
			btnClose.Location = new System.Drawing.Point(281, 0);
			btnClose.Margin = new Padding(0);
			btnClose.Name = "btnClose";
			btnClose.Size = new System.Drawing.Size(20, 20);
			btnClose.TabIndex = 60;
			btnClose.Text = "X";
			btnClose.UseVisualStyleBackColor = true;
			btnClose.Click += new System.EventHandler(btnClose_Click);
			btnClose.MouseEnter += pnlMailBox_MouseEnter;
			btnClose.MouseLeave += pnlMailBox_MouseLeave;
			// 
			// panel1
			// 
			panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			panel1.BackColor = System.Drawing.SystemColors.Control;
			panel1.Controls.Add(lnkClearAndClose);
			panel1.Controls.Add(btnClose);
			panel1.Controls.Add(pnlMailBox);
			panel1.Location = new System.Drawing.Point(2, 2);
			panel1.Name = "panel1";
			panel1.Size = new System.Drawing.Size(302, 255);
			panel1.TabIndex = 62;
			// 
			// lnkClearAndClose
			// 
			lnkClearAndClose.BackColor = System.Drawing.Color.Transparent;
			lnkClearAndClose.Location = new System.Drawing.Point(4, 2);
			lnkClearAndClose.Name = "lnkClearAndClose";
			lnkClearAndClose.Size = new System.Drawing.Size(272, 18);
			lnkClearAndClose.TabIndex = 62;
			lnkClearAndClose.TabStop = true;
			lnkClearAndClose.Text = "Clear and close";
			lnkClearAndClose.LinkClicked += new LinkLabelLinkClickedEventHandler(lnkClearAndClose_LinkClicked);
			// 
			// pnlMailBox
			// 
			pnlMailBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			pnlMailBox.BackColor = System.Drawing.SystemColors.Control;
			pnlMailBox.Location = new System.Drawing.Point(0, 20);
			pnlMailBox.Name = "pnlMailBox";
			pnlMailBox.Size = new System.Drawing.Size(300, 232);
			pnlMailBox.TabIndex = 61;
			// 
			// timerClose
			// 
			timerClose.Interval = 20000;
			timerClose.Tick += new System.EventHandler(timerClose_Tick);
			// 
			// mailBoxItemBindingSource
			// 
			mailBoxItemBindingSource.DataSource = typeof(RentaZo.Controls.MailBox.MailBoxItem);
			// 
			// MailReaderForm
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = System.Drawing.SystemColors.InactiveCaption;
			CancelButton = btnClose;
			ClientSize = new System.Drawing.Size(307, 260);
			ControlBox = false;
			Controls.Add(panel1);
			FormBorderStyle = FormBorderStyle.None;
			MinimizeBox = false;
			Name = "MailReaderForm";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Text = "Notifications";
			FormClosed += new FormClosedEventHandler(MailReaderForm_FormClosed);
			Load += new System.EventHandler(MailReaderForm_Load);
			MouseEnter += MailReaderForm_MouseEnter;
			MouseLeave += MailReaderForm_MouseLeave;
			panel1.ResumeLayout(false);
			((ISupportInitialize)mailBoxItemBindingSource).EndInit();
			ResumeLayout(false);

		}
	}
}
