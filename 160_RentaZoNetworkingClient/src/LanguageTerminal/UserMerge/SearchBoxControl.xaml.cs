/*
 * Code-behind for the search box view; its constructor only loads the XAML-defined content.
 */
using RentaZo.Utils.Gui;
using System.Windows.Controls;

namespace RentaZo.Networking.Client.LanguageTerminal.UserMerge
{
    [NonLocalized]
    public partial class SearchBoxControl : UserControl
    {
        public SearchBoxControl()
        {
            InitializeComponent();
        }
    }
}
