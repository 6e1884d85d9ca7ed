/*
 * Code-behind for a WPF user control that only builds its XAML-defined content; any data comes in
 * through bindings.
 */
using System.Windows;
using System.Windows.Controls;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Utils.Gui;

namespace RentaZo.Project.ManageProjects.Details
{
    /// <summary>
    /// Interaction logic for OnlineDetailsView.xaml
    /// </summary>
    [NonLocalized]
    public partial class OnlineDetailsView : UserControl
    {
        public OnlineDetailsView()
        {
            // Creates the elements declared in the XAML.
            InitializeComponent();
        }
    }
}
