using System.Windows.Controls;
using System.Windows.Input;

namespace RentaZo.CommonControls.WPF
{
    /// <summary>
    /// A combo box whose arrow and paging keys do not move its selection while its list is closed, so that
    /// navigating does not pick an entry (in no part of the first commit; the regex assistant's library and cheat
    /// sheet boxes, which act on a pick, use it).
    /// </summary>
    public class DisabledNavigationComboBox : ComboBox
    {
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (!IsDropDownOpen && (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.PageUp || e.Key == Key.PageDown))
                e.Handled = true;
            else
                base.OnPreviewKeyDown(e);
        }
    }
}
