/*
 * Code-behind for the project details view; it only loads the XAML-defined components.
 */
using RentaZo.Utils.Gui;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Project.ManageProjects.Details
{
    /// <summary>
    /// Interaction logic for ProjectDetailsView.xaml
    /// </summary>
    [NonLocalized]
    public partial class ProjectDetailsView : UserControl
    {

        public ProjectDetailsView()
        {
            InitializeComponent();
        }
    }
}
