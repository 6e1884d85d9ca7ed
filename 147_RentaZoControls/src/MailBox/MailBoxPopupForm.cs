/*
 * Shows a borderless notice that fades in from 10% to 99% opacity. It stays until the close timer
 * fires, then fades out, closes and disposes itself. The close timer starts at 15 s and drops to 5
 * s once the mouse leaves. LightBlue is both the back color and the transparency key, so only the
 * bordered panel and the drawn arrow show. A left click on the text opens the reader form, while a
 * right click or the X button only fades the notice out.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Reflection;
using Bridarix.Utils.GUI;

namespace RentaZo.Controls.MailBox
{

	public class MailBoxPopupForm : Form
	{
		private System.ComponentModel.IContainer components;
		private Panel pnlBorder;
		private Panel pnlText;
		private Button btnClose;
		private Panel pnlArrow;
		private Timer timerClose;
		private Timer timerFading;
		private Label lblMsg;
		private bool fadeIn = true;

		public MailBoxPopupForm()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			BackColor = Color.LightBlue;
			TransparencyKey = Color.LightBlue;
			timerClose.Enabled = false;

			pnlArrow.Paint += new PaintEventHandler(pnlArrow_Paint);

			Opacity = 0.1;
			timerFading.Enabled = true;
		}

		private void pnlArrow_Paint(object sender, PaintEventArgs e)
		{
			// Draws a downward triangle filled with the panel color. Only its two slanted sides
			// get the 2 px caption-colored pen, so it reads as a tail of the border.
			Graphics g = pnlArrow.CreateGraphics();
			g.SmoothingMode = SmoothingMode.AntiAlias;

			List<Point> points = new List<Point>();
			points.Add(new Point(0, 0));
			points.Add(new Point(5, 16));
			points.Add(new Point(15, 0));
			Brush brush = new SolidBrush(SystemColors.Control);
			Pen pen = new Pen(new SolidBrush(SystemColors.ActiveCaption), 2);
			g.FillPolygon(brush, points.ToArray());
			g.DrawLine(pen, points[0], points[1]);
			g.DrawLine(pen, points[1], points[2]);
		}

		private void MailBoxPopupForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Disposing on close lets MailBox detect IsDisposed and build a fresh popup next time.
			this.Dispose();
		}

		private void MailBoxPopupForm_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right) this.FadeOutAndClose();
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			this.FadeOutAndClose();
		}

		public void FadeOutAndClose()
		{
			fadeIn = false;
			timerFading.Enabled = true;
		}

		public void ShowPopUp(Form mainWindow, String message)
		{
			// Stopping before starting restarts the countdown from the full interval when a new
			// message arrives.
			timerClose.Stop();
			timerClose.Enabled = true;
			timerClose.Start();

			lblMsg.Text = message;

			// This counts all stored messages. A single message is left-aligned raw text, while a
			// count summary is centered.
			if (MailBox.Instance.UnreadMessageCount == 1)
			{
				lblMsg.TextAlign = ContentAlignment.MiddleLeft;
			}
			else
			{
				lblMsg.TextAlign = ContentAlignment.MiddleCenter;
			}


			if (!this.Visible)
				this.Show(mainWindow);

		}

		private void timerClose_Tick(object sender, EventArgs e)
		{
			timerClose.Enabled = false;
			FadeOutAndClose();
		}

		private void MailBoxPopupForm_MouseLeave(object sender, EventArgs e)
		{
			// Leave events also fire when moving between child controls. The cursor check keeps
			// that from counting as leaving the form.
			if (this.ClientRectangle.Contains(PointToClient(Control.MousePosition)))
			{
				this.pnlBorder.BackColor = SystemColors.ActiveCaption;
				return;
			}
			this.pnlBorder.BackColor = SystemColors.InactiveCaption;
			// The timeout is shortened only once: after it is set to 5000 the condition is false.
			if (timerClose.Interval > 5000)
			{
				timerClose.Interval = 5000;
				timerClose.Enabled = true;
				timerClose.Start();
			}
		}

		private void MailBoxPopupForm_MouseEnter(object sender, EventArgs e)
		{
			if (this.ClientRectangle.Contains(PointToClient(Control.MousePosition)))
			{
				this.pnlBorder.BackColor = SystemColors.ActiveCaption;
				return;
			}
			this.pnlBorder.BackColor = SystemColors.InactiveCaption;
			if (timerClose.Interval > 5000)
			{
				timerClose.Interval = 5000;
				timerClose.Enabled = true;
				timerClose.Start();
			}
		}

		private void timerFading_Tick(object sender, EventArgs e)
		{
			// The fade steps 0.03 per 30 ms tick, so going from 0.1 to the 0.99 cap takes about 30
			// ticks, roughly 0.9 s, in either direction. The timer is switched off first and
			// re-enabled only while the value is between the bounds.
			double opacity = fadeIn ? Opacity + 0.03 : Opacity - 0.03;

			timerFading.Enabled = false;
			if (opacity >= 0.99)
			{
				opacity = 0.99;
			}
			else if (opacity <= 0.1)
			{
				opacity = 0.1;
			}
			else
			{
				timerFading.Enabled = true;
			}
			this.Opacity = opacity;

			// The form closes only once a fade-out has reached the 0.1 floor.
			if (!timerFading.Enabled && !fadeIn) this.Close();
		}

		private void pnlText_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right) this.FadeOutAndClose();

			if (e.Button == MouseButtons.Left)
			{
				this.FadeOutAndClose();
				// 25 is passed as the status strip height.
				MailBox.Instance.ShowMailBox(this.Owner, 25);
			}
		}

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
			this.pnlBorder = new Panel();
			this.pnlText = new Panel();
			this.lblMsg = new Label();
			this.btnClose = new Button();
			this.pnlArrow = new Panel();
			this.timerClose = new Timer();
			this.timerFading = new Timer();
			this.pnlBorder.SuspendLayout();
			this.pnlText.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlBorder
			// 
			this.pnlBorder.BackColor = SystemColors.InactiveCaption;
			this.pnlBorder.BorderStyle = BorderStyle.FixedSingle;
			this.pnlBorder.Controls.Add(this.pnlText);
			this.pnlBorder.Location = new Point(0, 0);
			this.pnlBorder.Margin = new Padding(3, 3, 3, 0);
			this.pnlBorder.Name = "pnlBorder";
			this.pnlBorder.Size = new Size(280, 96);
			this.pnlBorder.TabIndex = 0;
			this.pnlBorder.MouseEnter += new EventHandler(this.MailBoxPopupForm_MouseEnter);
			this.pnlBorder.MouseLeave += new EventHandler(this.MailBoxPopupForm_MouseLeave);
			// 
			// pnlText
			// 
			this.pnlText.BackColor = SystemColors.Control;
			this.pnlText.Controls.Add(this.lblMsg);
			this.pnlText.Controls.Add(this.btnClose);
			this.pnlText.Location = new Point(2, 2);
			this.pnlText.Name = "pnlText";
			this.pnlText.Size = new Size(274, 90);
			this.pnlText.TabIndex = 0;
			this.pnlText.MouseClick += new MouseEventHandler(this.pnlText_MouseClick);
			this.pnlText.MouseEnter += new EventHandler(this.MailBoxPopupForm_MouseEnter);
			this.pnlText.MouseLeave += new EventHandler(this.MailBoxPopupForm_MouseLeave);
			// 
			// lblMsg
			// 
			this.lblMsg.Location = new Point(12, 0);
			this.lblMsg.Name = "lblMsg";
			this.lblMsg.Size = new Size(244, 88);
			this.lblMsg.TabIndex = 4;
			this.lblMsg.TextAlign = ContentAlignment.MiddleCenter;
			this.lblMsg.MouseClick += new MouseEventHandler(this.pnlText_MouseClick);
			this.lblMsg.MouseEnter += new EventHandler(this.MailBoxPopupForm_MouseEnter);
			this.lblMsg.MouseLeave += new EventHandler(this.MailBoxPopupForm_MouseLeave);
			// 
			// btnClose
			// 
			this.btnClose.FlatAppearance.BorderColor = SystemColors.Control;
			this.btnClose.FlatAppearance.BorderSize = 0;
			this.btnClose.FlatStyle = FlatStyle.Flat;
			this.btnClose.Location = new Point(256, 0);
			this.btnClose.Margin = new Padding(0);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(16, 20);
			this.btnClose.TabIndex = 0;
			this.btnClose.Text = "X";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new EventHandler(this.btnClose_Click);
			this.btnClose.MouseEnter += new EventHandler(this.MailBoxPopupForm_MouseEnter);
			this.btnClose.MouseLeave += new EventHandler(this.MailBoxPopupForm_MouseLeave);
			// 
			// pnlArrow
			// 
			this.pnlArrow.BackColor = Color.Transparent;
			this.pnlArrow.Location = new Point(25, 92);
			this.pnlArrow.Margin = new Padding(0);
			this.pnlArrow.Name = "pnlArrow";
			this.pnlArrow.Size = new Size(15, 16);
			this.pnlArrow.TabIndex = 1;
			// 
			// timerClose
			// 
			this.timerClose.Interval = 15000;
			this.timerClose.Tick += new EventHandler(this.timerClose_Tick);
			// 
			// timerFading
			// 
			this.timerFading.Interval = 30;
			this.timerFading.Tick += new EventHandler(this.timerFading_Tick);
			// 
			// MailBoxPopupForm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(284, 110);
			this.ControlBox = false;
			this.Controls.Add(this.pnlArrow);
			this.Controls.Add(this.pnlBorder);
			this.FormBorderStyle = FormBorderStyle.None;
			this.Name = "MailBoxPopupForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.FormClosed += new FormClosedEventHandler(this.MailBoxPopupForm_FormClosed);
			this.MouseClick += new MouseEventHandler(this.MailBoxPopupForm_MouseClick);
			this.MouseEnter += new EventHandler(this.MailBoxPopupForm_MouseEnter);
			this.MouseLeave += new EventHandler(this.MailBoxPopupForm_MouseLeave);
			this.pnlBorder.ResumeLayout(false);
			this.pnlText.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
