using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace RentaZo.InvertedColorScheme
{
    /// <summary>
    /// Walks the z-order above a window to find where the overlay has to sit so that the app's own
    /// windows stay covered and others do not.
    /// </summary>
    internal static class WindowZOrderInspector
    {
        /// <summary>
        /// Passed as the insert-after handle to SetWindowPos, it puts the overlay at the top when
        /// nothing foreign is above.
        /// </summary>
        static readonly System.IntPtr NO_WINDOW_ABOVE = new System.IntPtr(-1);
        private const uint GW_HWNDPREV = 3;
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_TOOLWINDOW = 0x00000080;

        /// <summary>
        /// The class names are compared in lower case, so entries must be lower case.
        /// </summary>
        private static readonly string[] windowsDialogClasses = { "colordialog", "#32770" };

        [DllImport("user32.dll")]
        private static extern System.IntPtr GetWindow(System.IntPtr hWnd, uint uCmd);

        [DllImport("user32.dll", SetLastError = true)]
        static extern int GetWindowText(System.IntPtr hWnd, StringBuilder lpString, int nMaxCount);


        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(System.IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(System.IntPtr hWnd, int nIndex);


        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetClassName(System.IntPtr hWnd, StringBuilder className, int maxCount);




        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(System.IntPtr hWnd, out uint lpdwProcessId);


        /// <summary>
        /// Returns NO_WINDOW_ABOVE when no window, or only app-owned ones, lie above the given
        /// handle.
        /// </summary>
        public static System.IntPtr FindFirstNonRentaZoWindowAboveForm(System.IntPtr currentWindowHandle)
        {
            // returns the first Form window 
            var windowsAbove = GetWindowsAbove(currentWindowHandle);

            if (windowsAbove.Count() == 0)
            {
                return NO_WINDOW_ABOVE;
            }

            var window = windowsAbove.FirstOrDefault(w => !w.IsRentaZoRelated);

            if (window == null)
            {
                return NO_WINDOW_ABOVE;
            }

            return window.Handle;
        }


        /// <summary>
        /// Collects windows upward from the given one; the walk ends at the first taskbar-style
        /// window from another process, which is the last item in the list.
        /// </summary>
        private static List<WindowAboveRendererWindow> GetWindowsAbove(System.IntPtr windowHandle)
        {
            var currentHandle = windowHandle;
            var hWndAbove = GetWindow(currentHandle, GW_HWNDPREV);
            var windowsAbove = new List<WindowAboveRendererWindow>(); //to return

            while (hWndAbove != System.IntPtr.Zero)
            {
                // Get the ProcessId of the window above
                uint processId;
                GetWindowThreadProcessId(hWndAbove, out processId);

                uint processIdMainWindow;
                // This reads the same process id on every pass; only windows that pass
                // IsTaskbarWindow are ever added.
                GetWindowThreadProcessId(windowHandle, out processIdMainWindow);


                //from taskbartab window excplicitly to ignore to display a worse looking version of THE INVERSION SCHEME(with black outline) + stop this from bringing the Window in front IF the window is maximzed
                //also ignore Windows Default IME(that works with Korean, Japanese and Chinese text entry) that gets display when clicking on DLA control
                var isTaskbarWindow = IsTaskbarWindow(hWndAbove);
                if (isTaskbarWindow)
                {
                    if (processIdMainWindow == processId) // it's the same - there is one 'TaskbarTab' for each window that's not off-screen - so we have to check for every window that's opened we can't just exceptionas any window and the form itself may be from the same processID
                    {
                        windowsAbove.Add(new WindowAboveRendererWindow(hWndAbove, isRentaZoRelated: true));
                    }
                    else
                    {
                        var windowClassName = GetClassName(hWndAbove);

                        // System dialogs such as the colour picker have their own process id but
                        // are still treated as part of the app, so they stay inverted.
                        if (IsWindowsDialog(windowClassName))
                        {
                            windowsAbove.Add(new WindowAboveRendererWindow(hWndAbove, isRentaZoRelated: true)); // it's a windows dialog - it doesn't have the same process ID - but we want to include in color scheme effect
                            break;
                        }
                        else
                        {
                            windowsAbove.Add(new WindowAboveRendererWindow(hWndAbove, isRentaZoRelated: false)); // it has a different process id, so it's not RentaZo related, i.e. set false
                            break;
                        }
                    }
                }

                hWndAbove = GetWindow(hWndAbove, GW_HWNDPREV);
            }
          

            return windowsAbove;
        }

        static string GetClassName(System.IntPtr windowHandle)
        {
            StringBuilder sb = new StringBuilder(256);
            GetClassName(windowHandle, sb, sb.Capacity);
            return sb.ToString();
        }


        private static bool IsWindowsDialog(string className)
        {
            // An empty class name, which GetClassName leaves when it fails, never matches.
            return windowsDialogClasses.Contains(className.ToLower());
        }


        /// <summary>
        /// A visible, titled window without the tool-window style counts as a taskbar window; the
        /// "Default IME" window is left out so it never sets the overlay's position.
        /// </summary>
        private static bool IsTaskbarWindow(System.IntPtr hWnd)
        {
            // Optionally, only consider windows that are visible.
            if (!IsWindowVisible(hWnd))
            {
                return false;
            }

            // Get the window's title.
            StringBuilder sb = new StringBuilder(256);
            GetWindowText(hWnd, sb, sb.Capacity);
            string title = sb.ToString();

            // Filter out windows with no title.
            if (string.IsNullOrWhiteSpace(title))
            {
                return false;
            }

            if (title == "Default IME")
            {
                return false;
            }

            // Get extended window style.
            int exStyle = GetWindowLong(hWnd, GWL_EXSTYLE);
            // If the tool window flag is set, then the window is removed from the taskbar.
            if ((exStyle & WS_EX_TOOLWINDOW) != 0)
            {
                return false;
            }

            // If all these conditions pass, assume it's a taskbar window.
            return true;
        }
    }
}
