/*
 * Code-behind for the first wizard step view. Once the XAML is loaded, it applies localized texts
 * from this assembly, except inside the designer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using RentaZo.Controls;

namespace RentaZo.Project.ServerProject.ReassignWizard
{
	/// <summary>
	/// Interaction logic for ReassignWizardStep1Control.xaml
	/// </summary>
	public partial class ReassignWizardStep1Control : UserControl
	{
		public ReassignWizardStep1Control()
		{
			this.InitializeComponent();
			if (WPFDesignHelper.IsDesigning())
			{
				return;
			}
			ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
		}
	}
}
