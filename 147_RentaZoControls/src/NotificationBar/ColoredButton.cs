/*
 * Provides a flat button with its own colors, black text on a yellow background unless changed,
 * used by NotificationButton.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls.NotificationBar
{
    public class ColoredButton : Button
    {

        private static Color _defaultForeColor = Color.Black;
        private static Color _defaultBackColor = Color.Yellow;

        public AutoScaleMode AutoScaleMode
        {
            get;
            set;
        }

        /// <summary>
        /// The DefaultValue matches the color the constructor sets, so the designer treats an
        /// unchanged Black as default and does not serialize it.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(Color), "Black")]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set { base.ForeColor = value; }
        }

        [System.ComponentModel.DefaultValue(typeof(Color), "Yellow")]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        /// <summary>
        /// NotificationBar button constructor
        /// </summary>
        public ColoredButton()
        {
            base.FlatAppearance.BorderColor = Color.FromArgb(255, 250, 203, 48);
            base.FlatAppearance.BorderSize = 0;
            base.FlatStyle = FlatStyle.Flat;
            base.ForeColor = _defaultForeColor;
            base.BackColor = _defaultBackColor;
            // Turned off so the button paints its BackColor instead of the system visual style
            // background.
            base.UseVisualStyleBackColor = false;
        }
    }
}
