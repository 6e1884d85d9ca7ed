/*
 * Callback for a check box click, given a Windows Forms CheckState.
 */
using System.Windows.Forms;

namespace RentaZo.Controls.ResFx
{
    public delegate void CheckBoxClickedHandler(CheckState state);
}
