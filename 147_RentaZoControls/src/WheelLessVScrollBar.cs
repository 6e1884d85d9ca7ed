/*
 * Vertical scroll bar that ignores mouse wheel input and keeps an arrow cursor while the mouse
 * moves over it.
 */
using System.Windows.Forms;
using RentaZo.Utils.Gui;

[NonLocalized]
internal class WheelLessVScrollBar : VScrollBar
{
    protected override void OnMouseWheel(MouseEventArgs e) { }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        Cursor = Cursors.Arrow;
    }
}
