using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RentaZo.Project
{
	/// <summary>
	/// Stops a control's painting while its items are refilled and starts it again (written from its callers,
	/// ProjectTemplateAutomatedActionEditorControl and SuggestComboBoxWrapper; no part holds it). Calls must be paired.
	/// </summary>
	internal static class ControlHelper
	{
		private const int WM_SETREDRAW = 0x000B;

		[DllImport("user32.dll")]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		public static void SuspendDrawing(Control control)
		{
			// List and combo boxes have their own update lock; other controls get WM_SETREDRAW where Windows is there.
			if (control is ListBox listBox)
				listBox.BeginUpdate();
			else if (control is ComboBox comboBox)
				comboBox.BeginUpdate();
			else if (control.IsHandleCreated && Environment.OSVersion.Platform == PlatformID.Win32NT)
				SendMessage(control.Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
		}

		/// <summary>
		/// Starts painting again; with redraw the control is repainted at once.
		/// </summary>
		public static void ResumeDrawing(Control control, bool redraw = true)
		{
			if (control is ListBox listBox)
				listBox.EndUpdate();
			else if (control is ComboBox comboBox)
				comboBox.EndUpdate();
			else if (control.IsHandleCreated && Environment.OSVersion.Platform == PlatformID.Win32NT)
				SendMessage(control.Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
			if (redraw)
				control.Refresh();
		}
	}
}
