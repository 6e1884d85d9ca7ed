using System.Windows.Forms;
using System.ComponentModel;

namespace RentaZo.Controls
{
	/// <summary>
	/// Provides a custom checkbox that can be disabled unlike the default one.
	/// </summary>
	public class DataGridViewDisableCheckBoxColumn : DataGridViewCheckBoxColumn
	{
		private bool enabled = true;

		public DataGridViewDisableCheckBoxColumn()
		{
			CellTemplate = new DataGridViewDisableCheckBoxCell();
		}

		[DefaultValue(true)]
		public bool Enabled
		{
			get { return enabled; }
			set
			{
				// Only the template is updated; cells already in the grid are copies and keep
				// their old setting.
				enabled = value;
				((DataGridViewDisableCheckBoxCell)CellTemplate).Enabled = value;
			}
		}
	}
}
