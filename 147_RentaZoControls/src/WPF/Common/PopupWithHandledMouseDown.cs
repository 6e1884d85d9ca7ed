using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace RentaZo.Controls.WPF.Common
{
    /// <summary>
    /// A popup that marks the mouse button presses inside it handled, so a click in a popup opened
    /// from a list row does not also reach the row (and change the list's selection).
    /// (In no part of the first commit; written from its callers, 064's ImportDocumentListView.)
    /// </summary>
    public class PopupWithHandledMouseDown : Popup
    {
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            e.Handled = true;
        }
    }
}
