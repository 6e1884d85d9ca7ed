/*
 * Combo box that paints its own border on top of the native drawing. After the base window
 * procedure handles a WM_PAINT message, it draws a border around the whole control in one of two
 * colours, picked by whether the control has focus, using the chosen border style. Each appearance
 * property setter stores its value and calls Invalidate, which brings another WM_PAINT and so
 * redraws the border with the new setting.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace RentaZo.Controls.Legacy
{
    public class FlatStyleComboBox : ComboBox
    {
        private static int WM_PAINT = 0x0F;
        private Color borderColor = Color.Black;
        private Color borderFocusColor = Color.AliceBlue;

        private ButtonBorderStyle borderStyle = ButtonBorderStyle.Solid;

        protected override void WndProc(ref Message m)
        {
            // The base call must come first so that the border is drawn over what the native combo
            // box painted; drawn before it, the border would be painted over.
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT)
            {
                Graphics g = Graphics.FromHwnd(this.Handle);
                // The rectangle spans the full control size from the window origin, so the border
                // sits on the outermost edge.
                Rectangle r = new Rectangle(0, 0, this.Width, this.Height);
                Color clr = (this.Focused == true) ? borderFocusColor : borderColor;
                 
                ControlPaint.DrawBorder(g, r, clr, borderStyle);
                // The Graphics from FromHwnd is created anew on every paint message and released
                // here each time.
                g.Dispose();
            }
        }

        [Category("Appearance")]
        public Color BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                borderColor = value;
                this.Invalidate();
            }
        }
        [Category("Appearance")]
        public Color BorderFocusColor
        {
            get
            {
                return borderFocusColor;
            }
            set
            {
                borderFocusColor = value;
                this.Invalidate();
            }
        }
        [Category("Appearance")]
        public ButtonBorderStyle BorderStyle
        {
            get
            {
                return borderStyle;
            }
            set
            {
                borderStyle = value;
                this.Invalidate();
            }
        }
        
    }
}
