using System;

namespace RentaZo.Controls.Diagnostics.AdvancedDataGridView
{
    /// <summary>The arguments of the grid's Collapsed event.</summary>
    public class CollapsedEventArgs : EventArgs
    {
    }
}
