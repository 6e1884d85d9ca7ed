using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RentaZo.Utils.Gui
{
	/// <summary>
	/// The system hand cursor; the Windows Forms hand where the system one cannot be loaded.
	/// </summary>
	public static class CursorsEx
	{
		private const int IDC_HAND = 32649;

		public static Cursor Hand { get; } = loadHand();

		private static Cursor loadHand()
		{
			try
			{
				return new Cursor(LoadCursor(IntPtr.Zero, IDC_HAND));
			}
			catch (Exception)
			{
				return Cursors.Hand;
			}
		}

		[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern IntPtr LoadCursor(IntPtr hInstance, int lpCursorName);
	}
}
