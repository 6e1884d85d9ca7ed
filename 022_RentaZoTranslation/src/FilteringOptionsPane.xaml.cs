/*
 * WPF pane for filter options: its texts are localized from this assembly after the components
 * load, and Escape closes the window that contains it.
 */
using RentaZo.CoreStructures;
using RentaZo.Controls;

using System.Windows; 
using System.Windows.Controls; 
using System.Windows.Input;
using System.Reflection;

namespace RentaZo.Translation
{
	public partial class FilteringOptionsPane : UserControl
	{
		public FilteringOptionsPane()
		{
			InitializeComponent();
			RentaZo.Controls.ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
		}

		private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
			{
				Window.GetWindow(this).Close();
			}
		}
	}
}
