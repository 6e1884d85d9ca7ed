/*
 * Deletes a grid's selected rows from its BindingSource, falling back to the current item when no
 * row is selected.
 */
using System.Collections.Generic;

using RentaZo.Common;
using System.Windows.Forms;

namespace RentaZo.Controls
{
	public class DataHelper
	{
		public static void RemoveGridSelectedRows( DataGridView grid, BindingSource source )
		{
			if ( source.Count == 0 )
				return;

			if ( grid.SelectedRows.Count == 0 )
			{
				source.RemoveCurrent();
				return;
			}

			// Binding stays suspended while the loop removes several items, and resumes
			// afterwards.
			source.SuspendBinding();

			foreach ( DataGridViewRow row in grid.SelectedRows )
				source.Remove( row.DataBoundItem );

			source.ResumeBinding();
		}
	}
}
