using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace RentaZo.CommonControls.WPF
{
    /// <summary>
    /// Window helpers of the WPF dialogs (in no part of the first commit; written from its callers in 121, 160 and 210).
    /// </summary>
    public static class WindowExtensions
    {
        private const int GWL_STYLE = -16;
        private const int WS_MAXIMIZEBOX = 0x10000;
        private const int WS_MINIMIZEBOX = 0x20000;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>Takes the minimize and maximize buttons off the window's title bar; the native window must exist (OnSourceInitialized).</summary>
        public static void HideMinimizeAndMaximizeButtons(this Window window)
        {
            IntPtr hwnd = new WindowInteropHelper(window).Handle;
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_MAXIMIZEBOX & ~WS_MINIMIZEBOX);
        }
    }
}
