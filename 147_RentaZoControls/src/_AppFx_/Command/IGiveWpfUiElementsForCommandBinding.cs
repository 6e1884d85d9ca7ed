/*
 * Collects the WPF UI elements that take part in command binding.
 */
using System.Collections.Generic;
using System.Windows;

namespace RentaZo.Controls._AppFx_.Command
{
    public interface IGiveWpfUiElementsForCommandBinding
    {
        IEnumerable<UIElement> CollectBindables();
    }
}
