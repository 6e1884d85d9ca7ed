/*
 * Code-behind for the second wizard step view. It localizes all texts from this assembly after
 * loading, and skips that step at design time.
 */
using System.Windows;
using System.Windows.Controls;
using RentaZo.Controls;
using System.Reflection;

namespace RentaZo.Project.ServerProject.ReassignWizard
{
	/// <summary>
	/// Interaction logic for ReassignWizardStep2Control.xaml
	/// </summary>
	public partial class ReassignWizardStep2Control : UserControl
	{
		public ReassignWizardStep2Control()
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
