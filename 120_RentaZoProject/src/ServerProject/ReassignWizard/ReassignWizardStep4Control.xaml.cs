/*
 * Code-behind for the fourth wizard step view. After loading, it sets the texts localized from
 * this assembly, and skips this at design time.
 */
using System.Windows;
using System.Windows.Controls;
using RentaZo.Controls;
using System.Reflection;

namespace RentaZo.Project.ServerProject.ReassignWizard
{
	/// <summary>
	/// Interaction logic for ReassignWizardStep4Control.xaml
	/// </summary>
	public partial class ReassignWizardStep4Control : UserControl
	{
		public ReassignWizardStep4Control()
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
