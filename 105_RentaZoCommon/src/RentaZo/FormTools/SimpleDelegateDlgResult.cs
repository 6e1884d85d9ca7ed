using System.Windows.Forms;

namespace RentaZo.FormTools
{
    /// <summary>
    /// A callback without arguments that returns a dialog result (run on the main window's thread).
    /// </summary>
    public delegate DialogResult SimpleDelegateDlgResult();
}
