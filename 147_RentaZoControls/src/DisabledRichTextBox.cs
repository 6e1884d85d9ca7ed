/*
 * Read-only rich text box that keeps the normal window look, hands focus on to another control,
 * and reports line counts, line lengths and a height estimate.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace RentaZo.Controls
{
    public class DisabledRichTextBox : RichTextBox
    {        
        private const int EM_GETLINECOUNT = 0xba;
        private const int EM_LINELENGTH = 0xc1;

        private int lineHeight;

        [DllImport("user32", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd ,
                                            int msg,
                                            int wParam,
                                            int lParam);

        public Control FocusedControl;

        /// <summary>
        /// Outside design time it is made read-only but stays enabled, with a window background, so
        /// the text looks active instead of greyed.
        /// </summary>
        public DisabledRichTextBox()
        {
            if (Bridarix.Utils.DesignHelper.IsDesigning())
            {
                return;
            }

            this.ReadOnly = true;
            this.Enabled = true;
            this.BackColor = SystemColors.Window;
            this.Font = new System.Drawing.Font(
                "Arial",
                RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.RTBFontSize);
            this.Cursor = Cursors.Arrow;

        }

        /// <summary>
        /// Passes focus to FocusedControl, or to the parent when that is unset. Base is not called,
        /// so GotFocus handlers are not notified.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (this.FocusedControl != null)
            {
                this.FocusedControl.Focus();
            }
            else
            {
                this.Parent.Focus();
            }
        }

        public int GetLineCount()
        {
            // Reading Handle creates the window if it does not exist yet; the count comes from the
            // native edit control.
            return (int)SendMessage(this.Handle, EM_GETLINECOUNT, 0, 0);
        }

        public int GetLineLength(int lineNumber)
        {
            return (int)SendMessage(this.Handle, EM_LINELENGTH, lineNumber, 0);
        }

        //! This is a misused function. It only calculates the line height used in GetHeightWithLines.
        public void UpdateFontSettings(Font newFont)
        {
            // A single line is measured as the preferred height of a temporary label with no
            // padding.
            Label l = new Label();
            l.Text = ".";
            l.Font = newFont;
            l.Padding = new Padding(0);
            l.Margin = new Padding(0);
            l.Update();
            lineHeight = l.PreferredHeight;
        }

        public int GetHeightWithLines(int lineCount)
        {
            // Returns 0 until UpdateFontSettings has run; with a 15-pixel line height, 4 lines
            // give 60.
            return lineHeight * lineCount;
        }
    }
}
