/*
 * Holds a set of colors as public, writable fields, each starting at a fixed value, so every new
 * instance has the same defaults and a caller can replace any one color on that instance alone.
 */
using System.Drawing;

namespace RentaZo.Controls
{
    public class MainTabColorScheme
    {
        /// <summary>
        /// The three-argument FromArgb sets alpha to 255, so these colors are fully opaque.
        /// </summary>
        public Color HeaderBgColor = Color.FromArgb(240, 240, 240);

        public Color ContentTabLineLeft = Color.FromArgb(175, 190, 205);

        public Color ContentTabLineRight = Color.FromArgb(100, 130, 155);

        public Color ContentVerticalLineTop = Color.FromArgb(190, 220, 255);

        public Color ContentVerticalLineBottom = Color.FromArgb(100, 130, 155);

        public Color ContentLightBgTop = Color.FromArgb(238, 241, 247);

        public Color ContentLightBgBottom = Color.FromArgb(247, 247, 247);

        public Color ContentDarkBgTop = Color.FromArgb(223, 228, 240);

        public Color ContentDarkBgBottom = Color.FromArgb(240, 240, 240);

        public Color ContentDocVerticalLineTop = Color.FromArgb(226, 236, 254);

        public Color ContentDocVerticalLineBottom = Color.FromArgb(100, 130, 155);

        public Color InactiveForeColor = Color.FromArgb(130, 130, 130);

        /// <summary>
        /// This is the only field set from a named color rather than explicit red, green and blue
        /// values.
        /// </summary>
        public Color ActiveForeColor = Color.Black;

        public Color DarkTextColor = Color.FromArgb(21, 66, 139);

        public Color ContentVerticalLineColor = Color.FromArgb(139, 144, 151);

        public Color MainTabHeaderBorderColor = Color.FromArgb(198, 198, 198);

        public Color MainBgColor = Color.FromArgb(235, 237, 247);
    }
}
