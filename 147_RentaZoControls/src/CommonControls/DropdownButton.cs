/*
 * Turns an image button into a toggle that opens a borderless WPF window holding the Content
 * control and closes it again. A click shows the window when isShowing is false and hides it
 * otherwise; the window's Closing event also clears the flag, and losing activation hides it
 * unless the mouse is pressed on the button itself. Each show creates a new window, moves the
 * content into it, and places it either below the button or with its right edge at a point
 * returned by CalculateWindowPosition. Content must be set before the first click.
 */
using System;
using System.Windows.Forms.Integration;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows;
using System.Drawing;
using RentaZo.Controls.FancyControls;
using Point = System.Drawing.Point;

namespace RentaZo.Controls.CommonControls
{
    public class DropdownButton : ImageButton
    {
        private bool isShowing;
        private Window dropdownWindow;
        private UserControl content;
        private int offsetX;
        private int offsetY;
        private Func<Point> calculateWindowPosition;
        private Alignments alignment;

        public enum Alignments
        {
            RightFromButton = 0,
            LeftFromPosition = 1
        }

        public Func<Point> CalculateWindowPosition { get => calculateWindowPosition; set => calculateWindowPosition = value; }
        public UserControl Content { get => content; set => content = value; }
        public int WindowOffsetY  { get => offsetY; set => offsetY = value; }
        public int WindowOffsetX { get => offsetX; set => offsetX = value; }
        public Alignments Alignment { get => alignment; set => alignment = value; }

        public DropdownButton()
        {
            // Needs a WPF Application instance when the button is created, otherwise
            // Application.Current is null; explicit shutdown keeps the application running when
            // these windows close.
            System.Windows.Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            isShowing = false;
            Click += DropdownButton_Click;
            alignment = Alignments.RightFromButton;
        }

        private void DropdownButton_Click(object sender, EventArgs e)
        {
            if (!isShowing) ShowDropdownWindow(); else HideDropdownWindow();
        }

        private void DropdownWindow_Deactivated(object sender, EventArgs e)
        {
            // A press on the button itself is left to its click, which closes the window.
            if (MouseButtons != System.Windows.Forms.MouseButtons.None && ClientRectangle.Contains(PointToClient(MousePosition))) return;
            HideDropdownWindow();
        }

        private void ShowDropdownWindow()
        {
            if (!isShowing)
            {
                isShowing = true;
                IsChecked = true;
                // Detaches the content from the previous window so it can be placed in the new one.
                if (dropdownWindow != null) dropdownWindow.Content = null;
                // A new window is made on every show, because the previous one has been closed.
                dropdownWindow = new Window();
                // Lets the modeless WPF window receive keyboard input while shown from a Windows
                // Forms message loop.
                ElementHost.EnableModelessKeyboardInterop(dropdownWindow);
                dropdownWindow.Content = content;
                dropdownWindow.WindowStyle = WindowStyle.None;
                dropdownWindow.SizeToContent = SizeToContent.WidthAndHeight;
                dropdownWindow.ResizeMode = ResizeMode.NoResize;
                // Keeps the flag correct when the window closes by any path, not only through
                // HideDropdownWindow.
                dropdownWindow.Closing += (object sender, CancelEventArgs e) => { isShowing = false; };
                dropdownWindow.Deactivated += DropdownWindow_Deactivated;
                dropdownWindow.Show();
                // Runs after Show so the content has been laid out; LeftFromPosition reads its
                // ActualWidth, which is zero before layout.
                AlignWindow();
            }
        }

        private void AlignWindow()
        {
            switch (alignment)
            {
                case Alignments.RightFromButton:
                    Align_RightFromButton();
                    break;
                case Alignments.LeftFromPosition:
                    Align_LeftFromPosition();
                    break;
                default:
                    throw new NotImplementedException("No such alignment!");
            }
        }

        private void Align_RightFromButton()
        {
            Point totA = new Point(0, 0);
            Point tot = this.PointToScreen(totA);
            dropdownWindow.Left = DPIHelper.ScaleFromHDPI(tot.X + offsetX);
            // Places the window directly under the button: for a button at screen (100, 200) with
            // Height 30 and zero offsets, the position is (100, 230) before DPI scaling.
            dropdownWindow.Top = DPIHelper.ScaleFromHDPI(tot.Y + offsetY + Height);
        }

        private void Align_LeftFromPosition()
        {
            // LeftFromPosition can't work without a position callback.
            if (calculateWindowPosition == null) throw new Exception("Calculateposition is not set!");
            Point tot = calculateWindowPosition.Invoke();
            // Subtracting the content width puts the window's right edge at the point, e.g. a
            // scaled X of 500 and width 200 gives Left = 300.
            dropdownWindow.Left = DPIHelper.ScaleFromHDPI(tot.X + offsetX) - content.ActualWidth;
            dropdownWindow.Top = DPIHelper.ScaleFromHDPI(tot.Y + offsetY);
        }

        private void HideDropdownWindow()
        {
            if (isShowing)
            {
                // Inside this branch the flag is true, so this sets it to false before the window
                // closes.
                isShowing = !isShowing;
                IsChecked = false;
                dropdownWindow.Close();
            }
        }
    }
}
