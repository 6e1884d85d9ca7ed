/*
 * Sets up the package overview control. Outside the designer it left-aligns the Name column header
 * and attaches the expand and collapse triggers from its resources to that column's cell template.
 * It then binds a new PackageOverviewViewModel built from the project document.
 */
using System;
using System.Windows.Controls;

using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.Utils.Gui;
using System.Linq;

namespace RentaZo.Project.ServerProject.PackageHub
{
	/// <summary>
	/// Interaction logic for PackageOverviewView.xaml
	/// </summary>
	[NonLocalized]
	public partial class PackageOverviewView : UserControl
	{
		public PackageOverviewView(IProjectHandoffInformationAccessLayer projectDocument)
		{
			InitializeComponent();

			if (WPFDesignHelper.IsDesigning())
			{
				// In the designer, the column setup and the view model are both skipped.
				return;
			}

			// Single throws unless exactly one column has the Name id, and the casts require a
			// GridView whose columns are all HierarchicalListViewColumn.
			HierarchicalListViewColumn nameColumn = ((GridView)this.hlvPackages.View).Columns.Cast<HierarchicalListViewColumn>().Single(column => column.ColumnId == "Name");
			((GridViewColumnHeader)nameColumn.Header).HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
			nameColumn.CellTemplate.Triggers.Add((System.Windows.DataTrigger)this.Resources["ListViewNameColumnTextBlockExpandTrigger"]);
			nameColumn.CellTemplate.Triggers.Add((System.Windows.DataTrigger)this.Resources["ListViewNameColumnTextBlockCollapseTrigger"]);

			this.DataContext = new PackageOverviewViewModel(projectDocument);
		}
	}
}
