/*
 * Code-behind for the restore progress page, which localizes its texts at run time but skips this
 * in the designer.
 */
using System.Reflection;
using System.Windows.Controls;
using RentaZo.Controls;

namespace RentaZo.ClientBackup.Wizard.Restore
{
	internal partial class RestoreProgressView : UserControl
	{
		public RestoreProgressView()
		{
			InitializeComponent();
			if (!WPFDesignHelper.IsDesigning())
			{
				ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
			}
		}
	}
}
