/*
 * User control that loads its markup and, outside the designer, applies localized texts from the
 * executing assembly to itself.
 */
using System.Reflection;
using System.Windows.Controls;
using RentaZo.Controls;

namespace RentaZo.Project
{
	/// <summary>
	/// Interaction logic for AssignmentChecksView.xaml
	/// </summary>
	internal partial class AssignmentChecksView : UserControl
	{
		public AssignmentChecksView()
		{
			InitializeComponent();

			if (WPFDesignHelper.IsDesigning())
				return;

			ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
		}
	}
}
