/*
 * Code-behind for the third wizard step view. It sets localized texts from this assembly once the
 * XAML loads, but not inside the designer.
 */
using System.Windows;
using System.Windows.Controls;
using RentaZo.Controls;
using System.Reflection;

namespace RentaZo.Project.ServerProject.ReassignWizard
{
	/// <summary>
	/// Interaction logic for ReassignWizardStep3Control.xaml
	/// </summary>
	public partial class ReassignWizardStep3Control : UserControl
	{
		public ReassignWizardStep3Control()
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
