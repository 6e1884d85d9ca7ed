/*
 * Code-behind for a WPF user control whose content comes entirely from its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using RentaZo.Utils.Gui;

namespace RentaZo.Project.ManageProjects.Details
{
    /// <summary>
    /// Interaction logic for PackageView.xaml
    /// </summary>
    [NonLocalized]
    public partial class PackageView : UserControl
    {
        public PackageView()
        {
            InitializeComponent();
        }
    }
}
