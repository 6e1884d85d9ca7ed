/*
 * Code-behind for the termbase picker control: it builds the XAML tree and, outside the designer,
 * applies localized texts from this assembly to it.
 */
using RentaZo.Project.PackageImport.Wizard.TermBases.ImportDialog;
using System.Windows.Controls;
using System.Reflection;
using RentaZo.Controls;

namespace RentaZo.Project.PackageImport.Wizard.TermBases.ImportDialog
{
	/// <summary>
	/// Interaction logic for ImportTermbaseControl.xaml
	/// </summary>
	public partial class ImportTermbaseControl : UserControl
	{
		public ImportTermbaseControl()
		{
			InitializeComponent();
			if (!WPFDesignHelper.IsDesigning())
			{
				ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
			}
		}
	}
}
