/*
 * Extends SuggestComboBox with a configurable border colour, style and width that it paints itself
 * after the normal paint message is handled. Each appearance setter calls Invalidate so the next
 * WM_PAINT redraws the border with the new values.
 */
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Project.Dialogs.LanguageTerminal.SuggestCombobox;

namespace RentaZo.Project.Dialogs.LanguageTerminal.SuggestComboBox
{
    public class SuggestComboBoxWithBorder<T> : SuggestComboBox<T>
    {
        Color borderColor = Color.Black;
        ButtonBorderStyle borderStyle = ButtonBorderStyle.Solid;
        int borderWidth = 2;

        [System.ComponentModel.Category("Appearance")]
        public Color BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                borderColor = value;
                Invalidate();
            }
        }

        [System.ComponentModel.Category("Appearance")]
        public ButtonBorderStyle BorderStyle
        {
            get
            {
                return borderStyle;
            }
            set
            {
                borderStyle = value;
                Invalidate();
            }
        }

        [System.ComponentModel.Category("Appearance")]
        public int BorderWidth
        {
            get
            {
                return borderWidth;
            }
            set
            {
                borderWidth = value;
                Invalidate();
            }
        }

        public SuggestComboBoxWithBorder(string name)
            : base(name)
        { }

        static int WM_PAINT = 0x0F;

        protected override void WndProc(ref Message m)
        {
            // The base handler paints first so the border lands on top; it is drawn only in Simple
            // drop-down style and while unfocused, so a focused or DropDown-style box shows its
            // default look.
            base.WndProc(ref m);

            if (DropDownStyle == ComboBoxStyle.Simple && !Focused && m.Msg == WM_PAINT)
            {
                // The Graphics obtained from the window handle is disposed after each paint by the
                // using block.
                using (Graphics g = Graphics.FromHwnd(Handle))
                {
                    // The rectangle covers the whole control from its top-left corner, and all
                    // four sides get the same colour, width and style.
                    Rectangle rect = new Rectangle(0, 0, Width, Height);
                    ControlPaint.DrawBorder(g, rect, borderColor, borderWidth, borderStyle, borderColor, borderWidth, borderStyle, borderColor, borderWidth, borderStyle, borderColor, borderWidth, borderStyle);
                }
            }
        }
    }
}
