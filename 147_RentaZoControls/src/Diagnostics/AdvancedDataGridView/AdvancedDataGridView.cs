/*
 * Declares handler signatures for the grid's expand and collapse events, each taking the sender
 * and a matching event-argument type.
 */
using System.Windows.Forms;

namespace RentaZo.Controls.Diagnostics.AdvancedDataGridView
{
    public delegate void ExpandingEventHandler(object sender, ExpandingEventArgs e);
    public delegate void ExpandedEventHandler(object sender, ExpandedEventArgs e);
    public delegate void CollapsingEventHandler(object sender, CollapsingEventArgs e);
    public delegate void CollapsedEventHandler(object sender, CollapsedEventArgs e);
}
