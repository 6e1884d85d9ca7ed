using System.Windows.Controls;

namespace RentaZo.Controls.WPF.Common
{
    /// <summary>
    /// A link in WPF screens: its Content is the link text, a click runs its Command.
    /// </summary>
    public class LinkLabelEx : Button
    {
    }
}
