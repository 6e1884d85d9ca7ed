using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security;

namespace RentaZo.Controls
{
    /// <summary>
    /// Show and hide mouse cursor as soon as necessary.
    /// </summary>
    /// <remarks>
    /// handling great number of Cursor.Hide() and Cursor.Show() calls 
    /// </remarks>
    public class MouseCursor
    {
        /// <summary>
        /// Queries the real cursor state, because Cursor.Show and Cursor.Hide keep a counter, and
        /// unbalanced calls would leave it hidden or shown.
        /// </summary>
        [DllImport("user32.dll")]
        [SecuritySafeCritical]
        private static extern bool GetCursorInfo(ref CURSORINFO pci);

        /// <summary>
        /// Shared static buffer, so concurrent calls from several threads would overwrite each
        /// other's result.
        /// </summary>
        private static CURSORINFO ci;

        private const int CURSOR_SHOWING = 0x01;

        private static bool Visible()
        {
            // cbSize must be set before each call or GetCursorInfo fails.
            ci.cbSize = Marshal.SizeOf(typeof(CURSORINFO));
            GetCursorInfo(ref ci);
            // Counts as visible only when flags equals exactly CURSOR_SHOWING.
            return (ci.flags == CURSOR_SHOWING);
        }

        /// <summary>
        ///  Hides the cursor if it is not already hidden.
        /// </summary>
        public static void Hide()
        {
            if (Visible())
            {
                Cursor.Hide();
            }
        }

        /// <summary>
        /// Shows the cursor if it is not already visible.
        /// </summary>
        public static void Show()
        {
            if (!Visible())
            {
                Cursor.Show();
            }
        }



    }
}
