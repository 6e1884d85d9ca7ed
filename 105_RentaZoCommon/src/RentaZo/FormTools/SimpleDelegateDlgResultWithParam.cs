using System.Windows.Forms;

namespace RentaZo.FormTools
{
    /// <summary>
    /// A callback with one argument that returns a dialog result (run on the main window's thread).
    /// </summary>
    public delegate DialogResult SimpleDelegateDlgResultWithParam(object param);
}
