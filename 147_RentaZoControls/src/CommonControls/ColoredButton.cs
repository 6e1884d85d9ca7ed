/*
 * A flat, borderless button that starts with black text on yellow. When AutoForeColor is on, it
 * picks black or white text from a weighted lightness of the background. That check runs only
 * inside the BackColor setter, so turning AutoForeColor on afterwards leaves the text color
 * unchanged until BackColor is assigned again.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls.CommonControls
{
    /// <summary>
    /// A Windows Forms button that supports handling various colors.
    /// </summary>
    public class ColoredButton : Button
    {
        private static readonly Color defaultForeColor = Color.Black;
        private static readonly Color defaultBackColor = Color.Yellow;

        private bool autoForeColor;

        public ColoredButton()
        {
            FlatAppearance.BorderColor = Color.FromArgb(255, 250, 203, 48);
            FlatAppearance.BorderSize = 0;
            FlatStyle = FlatStyle.Flat;
            ForeColor = defaultForeColor;
            BackColor = defaultBackColor;
            // Turned off so the button paints BackColor rather than the visual-style background.
            UseVisualStyleBackColor = false;
        }

        [DefaultValue(typeof(Color), "Yellow")]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;

                if (AutoForeColor)
                {
                    // Threshold on the 0 to 255 weighted scale. Yellow (255,255,0) gives 0.3*255 +
                    // 0.59*255 = 226.95, so the text turns black. Pure blue (0,0,255) gives 28.05,
                    // so the text turns white.
                    if (calculateLightness() > 150)
                    {
                        ForeColor = Color.Black;
                    }
                    else
                    {
                        ForeColor = Color.White;
                    }
                }
            }
        }

        [DefaultValue(typeof(Color), "Black")]
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
            }
        }

        public bool AutoForeColor
        {
            get
            {
                return autoForeColor;
            }
            set
            {
                autoForeColor = value;
            }
        }

        public AutoScaleMode AutoScaleMode
        {
            get;
            set;
        }

        private double calculateLightness()
        {
            return 0.3 * BackColor.R + 0.59 * BackColor.G + 0.11 * BackColor.B;
        }
    }
}
