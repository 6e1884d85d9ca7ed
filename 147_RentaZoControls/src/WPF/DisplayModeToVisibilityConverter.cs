/*
 * Shows an element only in hierarchical display mode; the filter mode, the flat mode and any
 * non-mode value all collapse it.
 */
using System.Windows;

namespace RentaZo.Controls.WPF
{
    public sealed class DisplayModeToVisibilityConverter : GenericDisplayModeConverter<Visibility>
    {
        
        public DisplayModeToVisibilityConverter():
            base(Visibility.Collapsed,Visibility.Collapsed,Visibility.Visible)
        {   
        }
    }
}
