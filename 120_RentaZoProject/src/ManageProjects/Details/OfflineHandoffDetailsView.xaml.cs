/*
 * Code-behind for a WPF user control with no logic of its own; its layout and bindings live in the
 * matching XAML.
 */
using System.Windows;
using System.Windows.Controls;
using RentaZo.Utils.Gui;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Project.ProjectList;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.ManageProjects.Details
{
    /// <summary>
    /// Interaction logic for OfflineHandoffDetailsView.xaml
    /// </summary>
    [NonLocalized]
    public partial class OfflineHandoffDetailsView : UserControl
    {
        public OfflineHandoffDetailsView()
        {
            // Builds the elements declared in the XAML, so no named element exists before this
            // call.
            InitializeComponent();
        }
    }
}
