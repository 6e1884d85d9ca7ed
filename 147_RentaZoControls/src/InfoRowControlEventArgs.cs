/*
 * Describes a selectable row control that exposes its data item, height and background colors, and
 * raises activation and button-click events carrying itself.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls
{
    public delegate void RowEventHandler<ControlType>(ControlType sender);

    public interface IInfoRowControl<ControlType, DataType>
    {
        event RowEventHandler<ControlType> Activated;
        event RowEventHandler<ControlType> ButtonClicked;
        Color SelectedBackColor { get; set; }
        Color NotSelectedBackColor { get; set; }
        bool Selected { get; set; }
        DataType Info { get; }
        int Height { get; set; }
    }
}
