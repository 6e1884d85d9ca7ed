/*
 * Adapts a WPF Window to IParentForm and IWin32Window, so code written for Windows Forms parents
 * can drive WPF windows too. Calls forward to the wrapped window: enum states are translated,
 * sizes and positions are scaled from device-independent units to pixels by the screen DPI, and
 * invocation goes through the window's Dispatcher. The window's closing is reported through the
 * Closed event with the wrapper's id, which also marks the wrapper as disposed. Two static
 * dictionaries translate cursors between the two UI libraries; the first constructor call builds
 * them, once per process.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Utils.Gui;
using Cursor = System.Windows.Input.Cursor;
using Cursors = System.Windows.Input.Cursors;

namespace RentaZo.Controls
{
    public class ParentWindow : IParentForm, System.Windows.Forms.IWin32Window
    {
        /// <summary>
        /// The window every member forwards to; set once in the constructor.
        /// </summary>
        private Window wrappedWindow;
        /// <summary>
        /// Identifier returned by ID and passed to Closed subscribers; Guid.Empty when the
        /// one-argument constructor is used.
        /// </summary>
        private Guid id;
        /// <summary>
        /// Guards the one-time build of both cursor tables, which all instances share.
        /// </summary>
        static readonly object syncRoot = new object();
        /// <summary>
        /// Set only after both tables are fully filled; volatile, so other threads read it fresh
        /// and skip the lock once it is true.
        /// </summary>
        static volatile bool cursorTablesReady = false;
        /// <summary>
        /// Static tables used by the Cursor property, one for each direction; null until
        /// InitCursorConverter fills them.
        /// </summary>
        static Dictionary<Cursor, System.Windows.Forms.Cursor> WPFToFormsCursors;
        static Dictionary<System.Windows.Forms.Cursor, Cursor> FormsToWPFCursors;
        /// <summary>
        /// Becomes true when the window raises Closed, and IsDisposed reports it.
        /// </summary>
        bool closed = false;

        /// <summary>
        /// Builds the cursor tables first if needed, then subscribes to the window's Closed event
        /// so the wrapper can notify its own listeners.
        /// </summary>
        public ParentWindow(Window windowToWrap, Guid id)
        {
            InitCursorConverter();
            wrappedWindow = windowToWrap;
            this.id = id;
            wrappedWindow.Closed += new EventHandler(wrappedWindow_Closed);
        }

        /// <summary>
        /// Forwards the window's closing as Closed(id), then detaches itself. Removing a new
        /// delegate for the same method and target matches the one added in the constructor.
        /// </summary>
        void wrappedWindow_Closed(object sender, EventArgs e)
        {
            if (Closed != null)
            {
                Closed(id);
            }
            wrappedWindow.Closed -= new EventHandler(wrappedWindow_Closed);
            closed = true;
        }

        /// <summary>
        /// Wraps a window with Guid.Empty as its ID.
        /// </summary>
        public ParentWindow(Window windowToWrap)
            : this(windowToWrap, Guid.Empty)
        {
        }

        public Guid ID
        {
            get { return id; }
        }

        #region Object implementation
        public override int GetHashCode()
        {
            return wrappedWindow.GetHashCode();
        }

        /// <summary>
        /// Equality follows the wrapped window: another ParentWindow is compared by its window, and
        /// any other object is compared to the window itself.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ParentWindow)
            {
                return this.wrappedWindow.Equals((obj as ParentWindow).wrappedWindow);
            }
            else
            {
                return this.wrappedWindow.Equals(obj);
            }
        }

        /// <summary>
        /// Same instance or both null gives true, and exactly one null gives false; otherwise the
        /// wrapped windows are compared by reference.
        /// </summary>
        public static bool operator ==(ParentWindow p1, ParentWindow p2)
        {
            if (ReferenceEquals(p1, p2))
            {
                return true;
            }
            if (ReferenceEquals(p1, null) || ReferenceEquals(p2, null))
            {
                return false;
            }
            return p1.wrappedWindow == p2.wrappedWindow;
        }

        public static bool operator !=(ParentWindow p1, ParentWindow p2)
        {
            return !(p1 == p2);
        }
        #endregion

        #region IParentForm implementation
        public void Close()
        {
            wrappedWindow.Close();
        }

        public void Activate()
        {
            wrappedWindow.Activate();
        }

        /// <summary>
        /// Runs the action through the window's Dispatcher via InvokeHelper and passes on its
        /// result; this is the WPF counterpart of the Form-based calls.
        /// </summary>
        public bool SyncInvoke(Action action)
        {
            return InvokeHelper.SyncInvokeWPF(wrappedWindow.Dispatcher, action);
        }

        public void AsyncInvoke(Action action)
        {
            InvokeHelper.AsyncInvokeWPF(wrappedWindow.Dispatcher, action);
        }

        /// <summary>
        /// Only Visibility.Visible counts, so Hidden and Collapsed both read as false.
        /// </summary>
        public bool Visible
        {
            get { return wrappedWindow.Visibility == Visibility.Visible; }
        }

        /// <summary>
        /// Maps between the WPF and Windows Forms state enums; in both directions, any value other
        /// than Normal or Minimized is treated as Maximized.
        /// </summary>
        public FormWindowState WindowState
        {
            get
            {
                if (wrappedWindow.WindowState == System.Windows.WindowState.Normal)
                {
                    return FormWindowState.Normal;
                }
                else if (wrappedWindow.WindowState == System.Windows.WindowState.Minimized)
                {
                    return FormWindowState.Minimized;
                }
                else // (wrappedWindow.WindowState == WindowState.Maximized)
                {
                    return FormWindowState.Maximized;
                }
            }
            set
            {
                if (value == FormWindowState.Normal)
                {
                    wrappedWindow.WindowState = System.Windows.WindowState.Normal;
                }
                else if (value == FormWindowState.Minimized)
                {
                    wrappedWindow.WindowState = System.Windows.WindowState.Minimized;
                }
                else // (value == FormWindowState.Maximized)
                {
                    wrappedWindow.WindowState = System.Windows.WindowState.Maximized;
                }
            }
        }

        /// <summary>
        /// Creates a new helper on each read; the handle is IntPtr.Zero while the window has no
        /// native window yet.
        /// </summary>
        public IntPtr Handle
        {
            get { return new WindowInteropHelper(wrappedWindow).Handle; }
        }

        /// <summary>
        /// Converts device-independent units (1/96 inch) to pixels using the screen DPI of a
        /// desktop Graphics, which is created and disposed on every call; the cast truncates.
        /// Example: at DpiX 144, a WPF Left of 100.5 gives 144 / 96 * 100.5 = 150.75, returned as
        /// 150.
        /// </summary>
        private int convertWpfToFormCoord(double wpfCoord, bool Xcoord)
        {
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
                return (int)((((Xcoord) ? g.DpiX : g.DpiY) / 96) * wpfCoord);
        }

        /// <summary>
        /// Sums Top and Height in WPF units first and scales the total, so this can differ by one
        /// pixel from the scaled Top plus the scaled Height.
        /// </summary>
        public int Bottom
        {
            get { return convertWpfToFormCoord(wrappedWindow.Top + wrappedWindow.Height, false); }
        }

        /// <summary>
        /// Like Bottom: Left plus Width is scaled as a whole, using the horizontal DPI.
        /// </summary>
        public int Right
        {
            get { return convertWpfToFormCoord(wrappedWindow.Left + wrappedWindow.Width, true); }
        }

        public int Top
        {
            get { return convertWpfToFormCoord(wrappedWindow.Top, false); }
        }

        public int Left
        {
            get { return convertWpfToFormCoord(wrappedWindow.Left, true); }
        }

        public int Height
        {
            get { return convertWpfToFormCoord(wrappedWindow.Height, false); }
        }

        public int Width
        {
            get { return convertWpfToFormCoord(wrappedWindow.Width, true); }
        }

        /// <summary>
        /// True when the caller is not on the thread that owns the window's Dispatcher.
        /// </summary>
        public bool InvokeRequired
        {
            get { return !wrappedWindow.Dispatcher.CheckAccess(); }
        }

        public bool Focus()
        {
            return wrappedWindow.Focus();
        }

        public bool Enabled
        {
            get { return wrappedWindow.IsEnabled; }
            set { wrappedWindow.IsEnabled = value; }
        }

        public void Show()
        {
            wrappedWindow.Show();
        }

        /// <summary>
        /// WPF windows have no Dispose, so this reports whether the Closed event has been seen.
        /// </summary>
        public bool IsDisposed
        {
            get { return closed; }
        }

        /// <summary>
        /// Help is shown with no parent control, because there is no Windows Forms control to pass.
        /// </summary>
        public void ShowHelp(string url, string keyword)
        {
            Help.ShowHelp(null, url, keyword);
        }

        public void ShowHelp(string url, HelpNavigator hn)
        {
            Help.ShowHelp(null, url, hn);
        }

        /// <summary>
        /// Always throws, because there is no Form behind this wrapper; callers must not use AsForm
        /// on it.
        /// </summary>
        public Form AsForm()
        {
            throw new InvalidOperationException();
        }

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong(HandleRef hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Writes the wrapped window's native handle into the form's window via SetWindowLong at
        /// index -8. The WPF window needs its native window to exist already, or a zero handle is
        /// written.
        /// </summary>
        public void SetAsOwner(Form form)
        {
            WindowInteropHelper wh = new WindowInteropHelper(this.wrappedWindow);
            SetWindowLong(new HandleRef(form, form.Handle), -8, wh.Handle.ToInt32());
        }

        public bool TopMost
        {
            get { return wrappedWindow.Topmost; }
            set { wrappedWindow.Topmost = value; }
        }

        /// <summary>
        /// Translates through the static tables; only cursors listed there can be read or written,
        /// and any other key makes the dictionary lookup throw.
        /// </summary>
        public System.Windows.Forms.Cursor Cursor
        {
            get { return WPFToFormsCursors[wrappedWindow.Cursor]; }
            set { wrappedWindow.Cursor = FormsToWPFCursors[value]; }
        }
        #endregion

        public event ParentFormClosedDelegate Closed;

        /// <summary>
        /// One-time setup with a double check: the volatile flag lets later calls skip the lock,
        /// and the null check inside the lock stops a thread that waited on the lock from filling
        /// the tables again.
        /// </summary>
        void InitCursorConverter()
        {
            if (!cursorTablesReady)
            {
                lock (syncRoot)
                {
                    if (WPFToFormsCursors == null)
                    {
                        WPFToFormsCursors = new Dictionary<Cursor, System.Windows.Forms.Cursor>();
                        FormsToWPFCursors = new Dictionary<System.Windows.Forms.Cursor, Cursor>();

                        WPFToFormsCursors.Add(Cursors.AppStarting, System.Windows.Forms.Cursors.AppStarting);
                        WPFToFormsCursors.Add(Cursors.Arrow, System.Windows.Forms.Cursors.Arrow);
                        WPFToFormsCursors.Add(Cursors.Cross, System.Windows.Forms.Cursors.Cross);
                        // Hand uses CursorsEx.Hand in both tables, so this pair converts back and
                        // forth.
                        WPFToFormsCursors.Add(Cursors.Hand, CursorsEx.Hand);
                        WPFToFormsCursors.Add(Cursors.Help, System.Windows.Forms.Cursors.Help);
                        WPFToFormsCursors.Add(Cursors.IBeam, System.Windows.Forms.Cursors.IBeam);
                        WPFToFormsCursors.Add(Cursors.No, System.Windows.Forms.Cursors.No);
                        // WPF None has no Forms counterpart and maps to Default.
                        WPFToFormsCursors.Add(Cursors.None, System.Windows.Forms.Cursors.Default);
                        WPFToFormsCursors.Add(Cursors.ScrollAll, System.Windows.Forms.Cursors.NoMove2D);
                        WPFToFormsCursors.Add(Cursors.ScrollE, System.Windows.Forms.Cursors.PanEast);
                        WPFToFormsCursors.Add(Cursors.ScrollN, System.Windows.Forms.Cursors.PanNorth);
                        WPFToFormsCursors.Add(Cursors.ScrollNE, System.Windows.Forms.Cursors.PanNE);
                        WPFToFormsCursors.Add(Cursors.ScrollNS, System.Windows.Forms.Cursors.NoMoveVert);
                        WPFToFormsCursors.Add(Cursors.ScrollNW, System.Windows.Forms.Cursors.PanNW);
                        WPFToFormsCursors.Add(Cursors.ScrollS, System.Windows.Forms.Cursors.PanSouth);
                        WPFToFormsCursors.Add(Cursors.ScrollSE, System.Windows.Forms.Cursors.PanSE);
                        WPFToFormsCursors.Add(Cursors.ScrollSW, System.Windows.Forms.Cursors.PanSW);
                        WPFToFormsCursors.Add(Cursors.ScrollW, System.Windows.Forms.Cursors.PanWest);
                        WPFToFormsCursors.Add(Cursors.ScrollWE, System.Windows.Forms.Cursors.NoMoveHoriz);
                        WPFToFormsCursors.Add(Cursors.SizeAll, System.Windows.Forms.Cursors.SizeAll);
                        WPFToFormsCursors.Add(Cursors.SizeNESW, System.Windows.Forms.Cursors.SizeNESW);
                        WPFToFormsCursors.Add(Cursors.SizeNS, System.Windows.Forms.Cursors.SizeNS);
                        WPFToFormsCursors.Add(Cursors.SizeNWSE, System.Windows.Forms.Cursors.SizeNWSE);
                        WPFToFormsCursors.Add(Cursors.SizeWE, System.Windows.Forms.Cursors.SizeWE);
                        WPFToFormsCursors.Add(Cursors.UpArrow, System.Windows.Forms.Cursors.UpArrow);
                        WPFToFormsCursors.Add(Cursors.Wait, System.Windows.Forms.Cursors.WaitCursor);

                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.AppStarting, Cursors.AppStarting);
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.Arrow, Cursors.Arrow);
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.Cross, Cursors.Cross);
                        FormsToWPFCursors.Add(CursorsEx.Hand, Cursors.Hand);
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.Help, Cursors.Help);
                        // HSplit and VSplit have no WPF counterpart and both map to Arrow, so
                        // these two do not convert back to themselves.
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.HSplit, Cursors.Arrow);
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.IBeam, Cursors.IBeam);
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.No, Cursors.No);
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.NoMove2D, Cursors.ScrollAll);
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.PanEast, Cursors.ScrollE);
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.PanNorth, Cursors.ScrollN);
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.PanNE, Cursors.ScrollNE);
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.NoMoveVert, Cursors.ScrollNS);
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.PanNW, Cursors.ScrollNW);
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.PanSouth, Cursors.ScrollS);
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.PanSE, Cursors.ScrollSE);
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.PanSW, Cursors.ScrollSW);
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.PanWest, Cursors.ScrollW);
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.NoMoveHoriz, Cursors.ScrollWE);
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.SizeAll, Cursors.SizeAll);
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.SizeNESW, Cursors.SizeNESW);
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.SizeNS, Cursors.SizeNS);
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.SizeNWSE, Cursors.SizeNWSE);
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.SizeWE, Cursors.SizeWE);
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.UpArrow, Cursors.UpArrow);
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.VSplit, Cursors.Arrow);
                        FormsToWPFCursors.Add(System.Windows.Forms.Cursors.WaitCursor, Cursors.Wait);
                        // Set last, after every entry is in place.
                        cursorTablesReady = true;
                    }
                }
            }
        }
    }
}
