using System.Windows.Forms;

namespace RentaZo.Termbase.GUI.DirectEdit
{
	/// <summary>
	/// Grid row of the termbase direct edit screen (its RowTemplate). In duplicate mode the last row
	/// of a duplicate group carries GroupSeparator, and the grid draws a line under it.
	/// (In no part of the first commit: written from TBDirectEditControl, its only user.)
	/// </summary>
	public class TBDataGridViewRow : DataGridViewRow
	{
		public bool GroupSeparator { get; set; }

		/// <summary>
		/// Set while this row is the only selected one (single selection: only its ID cell is highlighted).
		/// </summary>
		public bool OnlySelected { get; set; }

		/// <summary>
		/// The grid makes its rows by cloning the template, so the flag is cloned too.
		/// </summary>
		public override object Clone()
		{
			TBDataGridViewRow row = (TBDataGridViewRow)base.Clone();
			row.GroupSeparator = GroupSeparator;
			row.OnlySelected = OnlySelected;
			return row;
		}
	}
}
