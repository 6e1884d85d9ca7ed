/*
 * Code-behind for a user control: it builds its XAML content and, outside the designer, applies
 * localized texts from this assembly.
 */
using System.Reflection;
using System.Windows.Controls;
using RentaZo.Common;
using RentaZo.Controls;

namespace RentaZo.Project
{
	internal partial class OnlineProjectView : UserControl
	{
		public OnlineProjectView()
		{
			this.InitializeComponent();
			if (WPFDesignHelper.IsDesigning()) { return; }
			ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
		}
	}
}
