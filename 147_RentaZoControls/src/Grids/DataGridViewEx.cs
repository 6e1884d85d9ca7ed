using System.ComponentModel;
using System.Windows.Forms;

namespace RentaZo.Controls.Grids
{
	/// <summary>
	/// Grid that keeps its selection across sorting; in full-row selection Home and End go to the
	/// first and last row unless AllowHomeEndInFullRowSelect is off.
	/// </summary>
	public class DataGridViewEx : RentaZo.Controls.DataGridViewEx
	{
		[DefaultValue(true)]
		public bool AllowHomeEndInFullRowSelect { get; set; } = true;

		protected override bool ProcessDataGridViewKey(KeyEventArgs e)
		{
			if (AllowHomeEndInFullRowSelect && SelectionMode == DataGridViewSelectionMode.FullRowSelect
				&& (e.KeyCode == Keys.Home || e.KeyCode == Keys.End) && Rows.Count > 0 && CurrentCell != null)
			{
				CurrentCell = Rows[e.KeyCode == Keys.Home ? 0 : Rows.Count - 1].Cells[CurrentCell.ColumnIndex];
				return true;
			}
			return base.ProcessDataGridViewKey(e);
		}
	}
}
