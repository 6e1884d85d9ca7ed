/*
 * Declares delegates that return a DialogResult, one with no parameters and one taking an untyped
 * object argument.
 */
using System.Windows.Forms;

namespace RentaZo.Controls.Async
{
    public delegate DialogResult SimpleDelegateWithDlgResultRetVal();

    public delegate DialogResult SimpleDelegateWithDlgResultRetValAndParam(object param);
}
