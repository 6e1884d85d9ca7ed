using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.Project.ManageProjects
{
	/// <summary>
	/// In no part: written from its caller (the older project list, ManageProjectsControl), which has its grid drawn
	/// double-buffered so that refreshing the rows does not flicker.
	/// </summary>
	internal static class DataGridViewHelper
	{
		public static void SetGridDoubleBuffered(DataGridView grid)
		{
			// DoubleBuffered is protected on Control: set through reflection.
			PropertyInfo property = typeof(Control).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic);
			property.SetValue(grid, true, null);
		}
	}
}
