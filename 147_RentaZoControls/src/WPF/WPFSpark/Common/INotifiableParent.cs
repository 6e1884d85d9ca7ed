/*
 * A parent that takes a UI element as a child and returns an int.
 */
using System.Windows;

namespace RentaZo.Controls.WPF.WPFSpark.Common
{
    public interface INotifiableParent
    {
        int AddChild(UIElement child);
    }
}
