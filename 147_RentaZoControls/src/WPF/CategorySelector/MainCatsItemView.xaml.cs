/*
 * Code-behind for a single category entry view. It only loads its markup and has no logic of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;
using RentaZo.Utils.Gui;

using SWMC = System.Windows.Media;
using CWC = RentaZo.Controls.WPF.CategorySelector;

namespace RentaZo.Controls.WPF.CategorySelector
{
    /// <summary>
    /// Interaction logic for MainCatsItemView.xaml
    /// </summary>
    [NonLocalized]
    public partial class MainCatsItemView : UserControl
    {
        public MainCatsItemView()
        {
            InitializeComponent();
        }
    }

}
