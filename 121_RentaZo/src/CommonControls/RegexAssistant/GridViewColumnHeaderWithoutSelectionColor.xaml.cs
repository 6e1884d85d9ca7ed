/*
 * Code-behind for a GridViewColumnHeader subclass whose only action is loading its XAML-defined
 * content in the constructor.
 */
using System.Windows.Controls;

namespace RentaZo.CommonControls.RegexAssistant
{
    /// <summary>
    /// Interaction logic for GridViewColumnHeaderWithoutSelectionColor.xaml
    /// </summary>
    public partial class GridViewColumnHeaderWithoutSelectionColor : GridViewColumnHeader
    {
        public GridViewColumnHeaderWithoutSelectionColor()
        {
            InitializeComponent();
        }
    }
}
