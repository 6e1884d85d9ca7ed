/*
 * Code-behind for one sort-column combo box item; it is marked non-localized and only loads its
 * XAML.
 */
using System.Windows.Controls;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Utils.Gui;

namespace RentaZo.Project
{
	[NonLocalized]
	internal partial class SortedByComboBoxItemView : UserControl
	{
		public SortedByComboBoxItemView()
		{
			this.InitializeComponent();
		}
	}
}
