using System;

namespace RentaZo.Controls.Diagnostics.AdvancedDataGridView
{
    /// <summary>The arguments of the grid's Expanding event.</summary>
    public class ExpandingEventArgs : EventArgs
    {
    }
}
