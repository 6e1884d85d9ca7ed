/*
 * A borderless notification bubble with a drawn arrow that fades in, shows a message and fades out
 * to close. One timer steps Opacity by 0.03 every 30 ms, with fadeIn choosing the direction. A
 * second timer fires once, after 15 s, or after 5 s once the cursor has left, and starts the
 * fade-out. Closing the form also disposes it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using static Bridarix.Utils.GUI.ControlLocalizerBase;

namespace RentaZo.Controls.MailBox
{
	public partial class MailBoxPopupForm : Form
	{
		public MailBoxPopupForm()
		{
			InitializeComponent();
			ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			// With BackColor and TransparencyKey set to the same color, the form's own background
			// is see-through, so only the bordered panel and the arrow show.
			this.BackColor = Color.LightBlue;
			this.TransparencyKey = Color.LightBlue;
			this.timerClose.Enabled = false;

			pnlArrow.Paint += pnlArrow_Paint;
			this.Opacity = 0.1;
			this.timerFading.Enabled = true;
		}

		private bool fadeIn = true;

		/// <summary>
		/// Fills a downward triangle in the text panel's color and outlines only its two slanted
		/// sides, so the open top joins the bubble.
		/// </summary>
		void pnlArrow_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = this.pnlArrow.CreateGraphics();
			g.SmoothingMode = SmoothingMode.AntiAlias;
			List<Point> points = new List<Point>();
			points.Add(new Point(0, 0));
			points.Add(new Point(5, 16));
			points.Add(new Point(15, 0));

			Brush brush = new SolidBrush(SystemColors.Control);
			Pen myQuadraticsPen = new Pen(new SolidBrush(SystemColors.ActiveCaption), 2);
			g.FillPolygon(brush, points.ToArray());
			g.DrawLine(myQuadraticsPen, points[0], points[1]);
			g.DrawLine(myQuadraticsPen, points[1], points[2]);
		}

		private void MailBoxPopupForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			Dispose();
		}

		private void MailBoxPopupForm_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				FadeOutAndClose();
			}
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			FadeOutAndClose();
		}

		public void FadeOutAndClose()
		{
			fadeIn = false;
			timerFading.Enabled = true;
		}

		public void ShowPopUp(Form mainWindow, String message)
		{
			// Stop then Start restarts the countdown, so each new message gets the whole interval
			// again; the interval keeps any earlier cut to 5 s.
			timerClose.Stop();
			timerClose.Enabled = true;
			timerClose.Start();
			lblMsg.Text = message;
			if (MailBox.Instance.UnreadMessageCount == 1)
			{
				lblMsg.TextAlign = ContentAlignment.MiddleLeft;
			}
			else
			{
				lblMsg.TextAlign = ContentAlignment.MiddleCenter;
			}
			// Show with an owner sets Owner, which a left click later passes on when it opens the
			// mailbox.
			if (!Visible)
			{
				Show(mainWindow);
			}
		}

		private void timerClose_Tick(object sender, EventArgs e)
		{
			timerClose.Enabled = false;
			FadeOutAndClose();
		}

		private void MailBoxPopupForm_MouseLeave(object sender, EventArgs e)
		{
			// Moving between child controls raises leave and enter pairs, so the real cursor
			// position decides whether the pointer is still over the form.
			if (this.ClientRectangle.Contains(this.PointToClient(Control.MousePosition)))
			{
				pnlBorder.BackColor = SystemColors.ActiveCaption;
			}
			else
			{
				pnlBorder.BackColor = SystemColors.InactiveCaption;

				// Cuts the close delay once, from 15 s to 5 s, and restarts it.
				if (timerClose.Interval > 5000)
				{
					timerClose.Interval = 5000;
					timerClose.Enabled = true;
					timerClose.Start();
				}
			}
		}
		private void MailBoxPopupForm_MouseEnter(object sender, EventArgs e)
		{
			if (this.ClientRectangle.Contains(this.PointToClient(Control.MousePosition)))
			{
				pnlBorder.BackColor = SystemColors.ActiveCaption;
			}
			else
			{
				pnlBorder.BackColor = SystemColors.InactiveCaption;
				if (timerClose.Interval > 5000)
				{
					timerClose.Interval = 5000;
					timerClose.Enabled = true;
					timerClose.Start();
				}
			}

		}

		private void timerFading_Tick(object sender, EventArgs e)
		{
			double newOpacity = fadeIn ? this.Opacity + 0.03 : this.Opacity - 0.03;

			// The timer is disabled first and re-enabled only between the limits, so a stopped
			// timer marks the end of a fade. Starting from 0.1, about 30 ticks, roughly 0.9 s,
			// reach the 0.99 ceiling.
			timerFading.Enabled = false;

			if (newOpacity >= .99)
			{
				newOpacity = .99;
			}
			else if (newOpacity <= .1)
			{
				newOpacity = .1;
			}
			else
			{
				timerFading.Enabled = true;
			}

			this.Opacity = newOpacity;

			// Only the end of a fade-out closes the form.
			if (timerFading.Enabled == false && !fadeIn)
			{
				Close();
			}
		}

		private void pnlText_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				FadeOutAndClose();
			}
			if (e.Button == MouseButtons.Left)
			{
				this.FadeOutAndClose();
				MailBox.Instance.ShowMailBox(this.Owner, 25);
			}
		}
	}
}
