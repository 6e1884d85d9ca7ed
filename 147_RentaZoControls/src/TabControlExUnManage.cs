/*
 * Declares value types laid out like the Win32 POINT, RECT and WINDOWPOS structures, and a tab
 * control that paints itself. TabControlEx takes its back colour from user settings at
 * construction. It fills its whole client area with the parent's back colour and writes only the
 * selected tab's title, centred in the strip above the page area. Left mouse-button presses are
 * dropped before the base handler, so tabs cannot be picked by clicking, and each selection change
 * forces an immediate repaint.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RentaZo.Controls.Application;

namespace RentaZo.Controls
{
	internal struct POINT
	{
		public int x;
		public int y;

		public POINT(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public POINT(Point point)
		{
			x = point.X;
			y = point.Y;
		}
	}

	internal struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;

		public POINT Location
		{
			get { return new POINT(left, top); }
			set
			{
				// Shifts right and bottom by the same amounts as left and top, so the size is kept:
				// left 10, right 50, new x 30 gives right 70.
				right -= left - value.x;
				bottom -= top - value.y;
				left = value.x;
				top = value.y;
			}
		}
		internal uint Width
		{
			get { return (uint)Math.Abs(right - left); }  // Abs needed for BIDI OS
			set { right = left + (int)value; }
		}
		internal uint Height
		{
			get { return (uint)Math.Abs(bottom - top); }  // Abs needed for BIDI OS
			set { bottom = top + (int)value; }
		}

		public override string ToString()
		{
			return left + ":" + top + ":" + right + ":" + bottom;
		}
	}

	internal struct WINDOWPOS
	{
		public IntPtr hwnd;
		public IntPtr hwndAfter;
		public int x;
		public int y;
		public int cx;
		public int cy;
		public uint flags;

		public override string ToString()
		{
			return x + ":" + y + ":" + cx + ":" + cy + ":" + ((SWP_Flags)flags).ToString();
		}
	}

	public class TabControlEx : TabControl
	{
		private const int WM_LBUTTONDOWN = 0x201;
		private System.ComponentModel.Container components = null;

		#region Constructor

		public TabControlEx() : base()
		{
			InitializeComponent();

			// UserPaint hands all drawing to OnPaint; with DoubleBuffer and ResizeRedraw, the full
			// repaint is done off-screen on every resize.
			SetStyle(
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.UserPaint |
				ControlStyles.ResizeRedraw |
				ControlStyles.DoubleBuffer, true);

			BackColor = RentaZo.Controls.Application.UserSettings.UserApplicationData.CustomBackColor;
		}

		#endregion

		#region Destructor

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#endregion

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		#region Events

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Rectangle tabSpace = new Rectangle(ClientRectangle.Location, ClientRectangle.Size);
			using (SolidBrush backBrush = new SolidBrush(Parent.BackColor))
				e.Graphics.FillRectangle(backBrush, tabSpace);

			// The header strip height is what remains above the page area: a client height of 300
			// with a display area from 25 to 295 gives 300 - 270 - 5 = 25.
			tabSpace.Height = ClientSize.Height - DisplayRectangle.Height - (ClientRectangle.Bottom - DisplayRectangle.Bottom);
			using (StringFormat tabTitleFormat = new StringFormat())
			using (SolidBrush titleBrush = new SolidBrush(Control.DefaultForeColor))
			{
				tabTitleFormat.Alignment = StringAlignment.Center;
				tabTitleFormat.LineAlignment = StringAlignment.Center;
				// SelectedIndex is -1 when no tab is selected, and then only the background is
				// drawn.
				if(SelectedIndex != -1) e.Graphics.DrawString(TabPages[SelectedIndex].Text, this.Font, titleBrush, tabSpace, tabTitleFormat);
			}
		}

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_LBUTTONDOWN)
			{
				// Returning without calling base.WndProc means a left click never reaches the tab
				// control, so it never selects a tab.
				return;
			}
			
			try
			{
				//	SWP_FRAMECHANGED message is not handled for TabControl (actually for WM_NCCALCSIZE message).
				//	Unhandled message causes exception.
				//	• http://support.microsoft.com/kb/318019
				//	This trick catches the exceptions (that mean every message is handled) but
				//		it seems OK from behaviour aspect.
				base.WndProc(ref m);
			}
			catch (Exception)
			{
			}
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			// Refresh repaints at once, so the title strip shows the new tab's text.
			Refresh();
		}

		#endregion
	}
}
