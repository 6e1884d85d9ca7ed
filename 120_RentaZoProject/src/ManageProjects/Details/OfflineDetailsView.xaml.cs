/*
 * Code-behind for the offline project details view. It only loads its XAML layout and holds no
 * logic.
 */
using System.Windows.Controls;
using RentaZo.Utils.Gui;

namespace RentaZo.Project.ManageProjects.Details
{
    /// <summary>
    /// Interaction logic for OfflineDetailsView.xaml
    /// </summary>
    [NonLocalized]
    public partial class OfflineDetailsView : UserControl
    {
        public OfflineDetailsView()
        {
            InitializeComponent();
        }
    }
}
