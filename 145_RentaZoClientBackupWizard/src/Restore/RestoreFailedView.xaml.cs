/*
 * Code-behind for the restore failure page, which localizes its texts at run time but skips this
 * in the designer.
 */
using System.Reflection;
using System.Windows.Controls;
using RentaZo.Controls;

namespace RentaZo.ClientBackup.Wizard.Restore
{
	internal partial class RestoreFailedView : UserControl
	{
		public RestoreFailedView()
		{
			InitializeComponent();
			if (!WPFDesignHelper.IsDesigning())
			{
				ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
			}
		}
	}
}
