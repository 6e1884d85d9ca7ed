using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls
{
	public class FlatStyleComboBox : ComboBox
	{
		// Constant value was found in the "windows.h" header file.
		private static int WM_PAINT = 0x000F;
		private Color borderColor = Color.Black;
		private ButtonBorderStyle borderStyle = ButtonBorderStyle.Solid;
		protected override void WndProc(ref Message m)
		{
			// The default painting runs first so the border drawn afterwards is not painted over.
			base.WndProc(ref m);
			// Trap the WM_PAINT message.
			if(m.Msg == WM_PAINT)
			{
				// Paint a border around the ComboBox control.
				// Color and style are specified by the variables "borderColor"
				// and "borderStyle".
				Rectangle r = new Rectangle(0, 0, this.Width, this.Height);
				using (Graphics g = Graphics.FromHwnd(this.Handle))
					ControlPaint.DrawBorder(g, r, borderColor, borderStyle);
			}
		}

		[Category("Appearance")]
		public Color BorderColor
		{
			get{ return borderColor; }
			set
			{ 
				borderColor = value; 
				// Invalidating raises a new WM_PAINT, which redraws the border in the new color.
				this.Invalidate();
			}
		}
		[Category("Appearance")]
		public ButtonBorderStyle BorderStyle
		{
			get{ return borderStyle; }
			set
			{ 
				borderStyle = value; 
				this.Invalidate();
			}
		}
	}
}
