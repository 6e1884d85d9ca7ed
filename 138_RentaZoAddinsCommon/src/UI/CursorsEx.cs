/*
 * Supplies a hand cursor created once in the static constructor from the system cursor IDC_HAND,
 * loaded through LoadCursor with a null instance handle. If creating it throws, the WinForms
 * Cursors.Hand is used instead.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RentaZo.Addins.Common.UI
{
    public static class CursorsEx
    {
        private const int IDC_HAND = 32649;

        private static readonly Cursor SystemHandCursor;

        static CursorsEx()
        {
            try
            {
                SystemHandCursor = new Cursor(LoadCursor(IntPtr.Zero, IDC_HAND));
            }
            catch (Exception)
            {
                SystemHandCursor = Cursors.Hand;
            }
        }

        public static Cursor Hand
        {
            get { return SystemHandCursor; }
        }

        [DllImport("user32.dll")]
        public static extern int SetCursor(int hCursor);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr LoadCursor(IntPtr hInstance, Int32 lpCursorName);
    }
}
