/*
 * Extension that switches each image column in a grid to zoomed image layout with three pixels of
 * cell padding on every side.
 */
using System.Windows.Forms;

namespace RentaZo.Controls
{
	public static class DataGridViewImageColumnHelper
	{
		public static void AdjustImageColumnsOnHighDpi(this DataGridView gridView)
		{
			foreach (object obj in gridView.Columns)
			{
				if (obj is DataGridViewImageColumn)
				{
					(obj as DataGridViewImageColumn).ImageLayout = DataGridViewImageCellLayout.Zoom;
					(obj as DataGridViewImageColumn).DefaultCellStyle.Padding = new Padding(3);
				}
			}
		}
	}
}
