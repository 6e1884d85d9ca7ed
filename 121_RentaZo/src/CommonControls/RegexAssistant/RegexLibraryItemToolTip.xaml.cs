/*
 * Loads the XAML of a tooltip user control; unlike the other controls here, it does not call
 * SetAllWPFTexts.
 */
using System.Windows.Controls;
using RentaZo.Utils.Gui;

namespace RentaZo.CommonControls.RegexAssistant
{
    /// <summary>
    /// Interaction logic for RegexLibraryItemToolTip.xaml
    /// </summary>
    [NonLocalized]
    public partial class RegexLibraryItemToolTip : UserControl
    {
        public RegexLibraryItemToolTip()
        {
            InitializeComponent();
        }
    }
}
