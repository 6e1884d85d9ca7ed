using System.Windows.Controls;

namespace RentaZo.Controls.WPF.Common
{
    /// <summary>
    /// The WPF search box of the package import dialogs (their markup names it; they bind its Text).
    /// Written from its callers; no part holds it.
    /// </summary>
    public class WatermarkTextBox : TextBox
    {
    }
}
