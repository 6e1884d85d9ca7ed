/*
 * Code-behind for a user control: it loads its XAML, then, outside the designer, has the localizer
 * set all its texts from resources of this assembly.
 */
using System.CodeDom.Compiler;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using RentaZo.Controls;

namespace RentaZo.ClientBackup.Wizard.Backup;

internal partial class BackupSuccessfulWithWarningsView : UserControl, System.Windows.Markup.IComponentConnector
{
	public BackupSuccessfulWithWarningsView()
	{
		InitializeComponent();
		if (!global::RentaZo.Controls.WPFDesignHelper.IsDesigning())
		{
			ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
		}
	}
}
