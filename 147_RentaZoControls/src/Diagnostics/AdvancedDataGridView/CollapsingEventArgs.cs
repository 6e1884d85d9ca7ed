using System;

namespace RentaZo.Controls.Diagnostics.AdvancedDataGridView
{
    /// <summary>The arguments of the grid's Collapsing event.</summary>
    public class CollapsingEventArgs : EventArgs
    {
    }
}
