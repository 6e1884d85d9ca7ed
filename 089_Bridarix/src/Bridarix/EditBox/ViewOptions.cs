/*
 * Mutable pair of background and text colors, held as public fields that default to Color.Empty.
 */
using System.Drawing;

namespace Bridarix.EditBox
{
    public class ViewOptions
    {
        public Color BackColor;
        public Color TextColor;

    }
}
