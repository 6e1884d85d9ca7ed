using System.Windows.Controls;

namespace RentaZo.Controls.WPF.Common
{
    /// <summary>
    /// A text block of the WPF screens (in no part of the first commit; the quick find view places it, and nothing
    /// asks more of it than a TextBlock gives).
    /// </summary>
    public class TextBlockEx : TextBlock
    {
    }
}
