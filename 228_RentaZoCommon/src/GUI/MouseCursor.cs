/*
 * Hides or shows the mouse cursor only when its current visibility differs from the one requested.
 * The current state is read through the Win32 GetCursorInfo call into one shared static struct.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using POINT = RentaZo.Common.MouseWheelHook.POINT;

namespace RentaZo.Common.GUI
{
	public class MouseCursor
	{
		const int CURSOR_SHOWING = 0x00000001;

		[DllImport("user32.dll")]
		[SecuritySafeCritical]
		private static extern bool GetCursorInfo(ref CURSORINFO pci);

		static CURSORINFO ci = new CURSORINFO();

		private static bool Visible()
		{
			// GetCursorInfo needs cbSize set to the struct's size before each call.
			ci.cbSize = Marshal.SizeOf(typeof(CURSORINFO));

			GetCursorInfo(ref ci);
			// Flags must equal CURSOR_SHOWING exactly, so any other bit set counts as hidden.
			return ci.flags == CURSOR_SHOWING;
		}

		public static void Hide()
		{
			if (Visible())
			{
				Cursor.Hide();
			}
		}

		public static void Show()
		{
			if (!Visible())
			{
				Cursor.Show();
			}
		}
	}

	internal struct CURSORINFO
	{
		public Int32 cbSize;
		public Int32 flags;
		public IntPtr hCursor;
		public POINT ptScreenPos;
	}
}
