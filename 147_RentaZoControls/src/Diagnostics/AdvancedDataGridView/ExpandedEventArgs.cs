using System;

namespace RentaZo.Controls.Diagnostics.AdvancedDataGridView
{
    /// <summary>The arguments of the grid's Expanded event.</summary>
    public class ExpandedEventArgs : EventArgs
    {
    }
}
