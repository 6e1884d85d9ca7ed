/*
 * Holds a background colour and a text colour as two public fields.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls.EditBox
{
    public class ViewOptions
    {
        #region ViewOptions Members

        public Color BackColor;
        public Color TextColor;

        #endregion
    }
}
