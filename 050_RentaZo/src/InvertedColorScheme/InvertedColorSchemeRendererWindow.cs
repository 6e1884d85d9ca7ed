/*
 * Shows the screen area under the main window through a Windows Magnification API child window
 * with an inverted color effect, inside a borderless overlay form that passes mouse input through.
 * The constructor sizes the overlay to the main window and subscribes to the color-scheme events.
 * OnLoad then makes the overlay layered and transparent, reads the toggle shortcut and starts the
 * inversion: the API is initialized, the magnifier child is created, a timer starts and the effect
 * is applied. On each tick the overlay follows the main window's bounds, the magnifier source is
 * pointed at the overlay's rectangle, and the overlay is re-placed in the z-order. A switch back
 * to the Default scheme, or an inversion shutdown event, uninitializes the API and closes the
 * form.
 */
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Utils.Gui;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RentaZo.InvertedColorScheme
{
    [NonLocalized]
    public class InvertedColorSchemeRendererWindow : Form
    {
        /// <summary>
        /// True only after MagInitialize succeeds; CreateMagnifierWindow, ResizeMagnifier,
        /// UpdateMagnifierWindow and Uninitialize all check it first.
        /// </summary>
        private bool initialized = false;
        /// <summary>
        /// Stays IntPtr.Zero when the API failed to initialize, because CreateMagnifierWindow
        /// returns early in that case.
        /// </summary>
        private IntPtr hwndMagnifierWindow;
        /// <summary>
        /// Buffer that GetClientRect refills before each creation or resize of the magnifier child.
        /// </summary>
        private RECT magWindowRect;
        private Timer rendererTimer;
        private IntPtr mainFormHandle;
        private ShortcutKey toggleInvertedShortcut;

        /// <summary>
        /// Timer period in milliseconds: 1000 / 40 gives about 25 position updates per second.
        /// </summary>
        private int interval = 40;

        /// <summary>
        /// Layered plus transparent lets mouse input pass through the overlay to the windows below
        /// it; the tool-window bit keeps it out of Alt-Tab.
        /// </summary>
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_LAYERED = 0x00080000;
        private const int WS_EX_TRANSPARENT = 0x00000020;
        private const int WS_EX_TOOLWINDOW = 0x00000080;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        private System.ComponentModel.IContainer components;

        //this is what we have to do initially
        public InvertedColorSchemeRendererWindow(IntPtr mainFormHandle)
        {

            // Runs before SetFormProperties, so the designer's 800x450 client size is replaced by
            // the main window's bounds.
            InitializeComponent();

            //set the window rect as the rect of the main form
            var mainWindowRect = GetWindowRect(mainFormHandle);
            SetFormProperties(mainWindowRect);
            //finally set a pointer to the main form
            this.mainFormHandle = mainFormHandle;

            // These static events keep a reference to this form until OnFormClosing detaches the
            // handlers.
            UIColorSchemeManager.UIColorSchemeChanged += UIColorSchemeManager_UIColorSchemeChanged;
            UIColorSchemeManager.InversionShuttingDown += UIColorSchemeManager_InversionShuttingDown;
        }

        /// <summary>
        /// MagInitialize is called at most once while the flag is true; later calls return the
        /// cached flag. Any exception returns false and leaves the flag unchanged. LaunchInversion
        /// ignores the return value and relies on the field.
        /// </summary>
        public bool InitializeAPI()
        {
            try
            {
                if (!initialized)
                {
                    initialized = MagnificationAPI.MagInitialize();
                }
                return initialized;
            }
            catch
            {
                return false;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The style bits are ORed into the existing extended style once the handle exists, so
            // bits set through CreateParams are kept.
            int windowExStyle = GetWindowLong(this.Handle, GWL_EXSTYLE);
            SetWindowLong(this.Handle, GWL_EXSTYLE, windowExStyle | WS_EX_LAYERED | WS_EX_TRANSPARENT);
            // The shortcut is loaded before KeyDown is hooked, so the handler never compares
            // against an unset shortcut.
            SetShortcut();

            this.KeyDown += InvertedColorSchemeRendererWindow_KeyDown;

            //now change the color scheme of the screen
            LaunchInversion();
        }

        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                cp.ExStyle |= WS_EX_TOOLWINDOW; //removes itself from the alt-tab order
                return cp;
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Stopping the timer and detaching here means every close path ends the updates and
            // releases the static event references, not only ShutdownForm.
            rendererTimer.Stop();
            UIColorSchemeManager.UIColorSchemeChanged -= UIColorSchemeManager_UIColorSchemeChanged;
            UIColorSchemeManager.InversionShuttingDown -= UIColorSchemeManager_InversionShuttingDown;

            base.OnFormClosing(e);
        }

        private void UIColorSchemeManager_InversionShuttingDown(object sender, UIColorSchemeChangedMessage e)
        {
            ShutdownForm();
        }

        private void UIColorSchemeManager_UIColorSchemeChanged(object sender, UIColorSchemeChangedMessage e)
        {
            // Only a change to Default closes the overlay; switching between other schemes leaves
            // it running.
            if (e.NewValue == RentaZo.Controls.Application.UserSettings.UIColorScheme.Default)
            {
                ShutdownForm();
            }
        }

        /// <summary>
        /// Invoke blocks the raising thread until the UI thread has uninitialized the API and
        /// closed the form.
        /// </summary>
        private void ShutdownForm()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    Uninitialize();
                    Close();
                }));
            }
            else
            {
                Uninitialize();
                Close();
            }
        }

        /// <summary>
        /// The overlay always moves, but the magnifier child is resized only on a size change,
        /// because it sits at client coordinates. Example: the main window moves 10 px right at the
        /// same size, so there is no resize.
        /// </summary>
        private void UpdateClientRectangle(Rectangle r)
        {
            //to know if we need to resize the magnifier afterwards
            bool needsToResizeMagnifier = false;
            //check if size has changed

            if (r.Width != Width || r.Height != Height)
            {
                needsToResizeMagnifier = true;
            }

            Left = r.Left;
            Top = r.Top;
            Width = r.Width;
            Height = r.Height;

            //now resize the magnifier if necessary
            if (needsToResizeMagnifier)
            {
                ResizeMagnifier();
            }
        }

        /// <summary>
        /// Example: a window rect of 100,50,900,650 becomes Rectangle(99, 49, 801, 601); the left
        /// and top edges move out by one pixel, while the right edge stays at 99 + 801 = 900.
        /// </summary>
        private static Rectangle GetWindowRect(IntPtr handleToWatch)
        {
            MainWindow.Rect rect = new MainWindow.Rect();
            MainWindow.GetWindowRect(handleToWatch, ref rect);

            //needs to be modified so that it catches dialogs(i.e. Find in translation) that are slightly wider/hiugher than main form
            //we add a 1-pixel margin 
            var frameBounds = new Rectangle(rect.Left - 1, rect.Top - 1, rect.Right - rect.Left + 1, rect.Bottom - rect.Top + 1);
            return frameBounds;
        }

        private void InvertedColorSchemeRendererWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Key and modifiers are compared as integers, so the app's key enum must match
            // WinForms key codes by numeric value; an unassigned shortcut (None) never toggles.
            if (toggleInvertedShortcut.Key != RentaZo.Common.LightResources.KeyboardShortcuts.Keys.None && (int)e.KeyCode == (int)toggleInvertedShortcut.Key && (int)e.Modifiers == (int)toggleInvertedShortcut.Modifiers)
            {
                UIColorSchemeManager.ToggleInvertedColorSchemeOnOff();
            }
        }

        private void SetShortcut()
        {
            toggleInvertedShortcut = ApplicationFramework.CommandManager.Instance.CommandShortcutManager.GetShortcutForCommand(ApplicationFramework.AppCommands.ToggleInvertedColorScheme);
        }

        private void SetFormProperties(Rectangle clientRect)
        {
            // Manual start position is needed for the Left and Top values set next to take effect
            // when the form is shown.
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Left = clientRect.X;
            Top = clientRect.Y;
            Width = clientRect.Width;
            Height = clientRect.Height;

            AllowTransparency = true;
            BackColor = Color.Empty; //empty, because it makes transparency easier, otherwise we'd need to set inversion for the transparency key - or some other color
            TransparencyKey = Color.Empty;
            // WinForms clamps Opacity values above 1.0 to 1.0, so the overlay is fully opaque.
            Opacity = 255;
        }

        private void LaunchInversion()
        {
            // Both run before the effect is set, because SetColorScheme targets
            // hwndMagnifierWindow, which stays zero if initialization failed.
            InitializeAPI();
            CreateMagnifierWindow();

            // A WinForms timer raises Tick on the UI thread, so the tick handler can move the form
            // and call window APIs without Invoke.
            rendererTimer = new Timer();
            rendererTimer.Tick += RendererTimer_Tick;
            rendererTimer.Interval = interval;
            rendererTimer.Start();

            SetColorScheme(ColorSchemeEffect.Inverted);
        }

        private void CreateMagnifierWindow()
        {
            if (!initialized)
            {
                return;
            }
            IntPtr hInstance = MagnificationAPI.GetModuleHandle(null);
            MagnificationAPI.GetClientRect(this.Handle, ref magWindowRect);

            // The styles are WS_EX_CLIENTEDGE and WS_CHILD | WS_VISIBLE | MS_CLIPAROUNDCURSOR
            // (0x40000000 | 0x10000000 | 0x2). Right and Bottom serve as width and height because
            // a client rect's Left and Top are 0.
            hwndMagnifierWindow = MagnificationAPI.CreateWindow(0x00000200, "Magnifier", "MagnifierWindow",
               0x50000002, magWindowRect.Left, magWindowRect.Top, magWindowRect.Right, magWindowRect.Bottom,
               this.Handle, IntPtr.Zero, hInstance, IntPtr.Zero);
        }

        private void ResizeMagnifier()
        {
            if (!initialized)
            {
                return;
            }
            MagnificationAPI.GetClientRect(this.Handle, ref magWindowRect);
            // Uses the same client-rect-as-size trick as creation; flags 0 means SetWindowPos both
            // moves and sizes the child.
            MagnificationAPI.SetWindowPos(hwndMagnifierWindow, IntPtr.Zero, magWindowRect.Left, magWindowRect.Top, magWindowRect.Right, magWindowRect.Bottom, 0);
        }

        private void SetColorScheme(MAGCOLOREFFECT effect)
        {
            // Applies the color matrix to the magnifier child only; the overlay form itself is
            // unaffected.
            MagnificationAPI.MagSetColorEffect(hwndMagnifierWindow, effect);
        }

        /// <summary>
        /// The flag is cleared in both branches, so a later InitializeAPI call initializes the API
        /// again.
        /// </summary>
        private void Uninitialize()
        {
            if (initialized)
            {
                MagnificationAPI.MagUninitialize();
            }
            initialized = false;
        }

        /// <summary>
        /// The overlay is repositioned before the magnifier update, so MagSetWindowSource reads the
        /// new bounds.
        /// </summary>
        private void RendererTimer_Tick(object sender, EventArgs e)
        {
            var mainWindowRect = GetWindowRect(mainFormHandle);
            UpdateClientRectangle(mainWindowRect);
            UpdateMagnifierWindow();
        }

        /// <summary>
        /// Steps: set the capture source to the overlay's screen rectangle, insert the overlay
        /// below the first window above the main form that is not app-related, then invalidate the
        /// child. When the inspector finds no such window it returns -1, which SetWindowPos treats
        /// as HWND_TOPMOST.
        /// </summary>
        private void UpdateMagnifierWindow()
        {
            if (!initialized || hwndMagnifierWindow == IntPtr.Zero)
            {
                return;
            }

            // Form.Right and Form.Bottom equal Left + Width and Top + Height, so the source is
            // exactly the area the overlay covers.
            MagnificationAPI.MagSetWindowSource(hwndMagnifierWindow, new RECT(Left, Top, Right, Bottom));

            //calculate the window above this renderer window - but excluding other RentaZo-related stuff (except for Windows dialogs, such as Colordialog) - to be able to feed it into the SetWindowPos funciton below
            IntPtr windowAbove = WindowZOrderInspector.FindFirstNonRentaZoWindowAboveForm(mainFormHandle);

            //get the client rectangle of the form, and then set the position of the Magnifier View with its coordinates

            MagnificationAPI.SetWindowPos(Handle, windowAbove, Left, Top, Width, Height,
                 (int)(SetWindowPosFlags.SWP_NOSIZE | SetWindowPosFlags.SWP_NOMOVE | SetWindowPosFlags.SWP_NOACTIVATE));

            //needs to redraw the bitmap of the children - because it will not refresh automatically by itself
            MagnificationAPI.InvalidateRect(hwndMagnifierWindow, IntPtr.Zero, true);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(800, 450);
            Text = "InvertedColorSchemeRendererWindow";
        }
    }
}
