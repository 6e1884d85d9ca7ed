using System.Windows.Forms;

namespace RentaZo.Utils.Gui
{
	/// <summary>
	/// In no part: written from its caller (ImportOptionsDataGridViewWithLanguageSupport's action column). Each row
	/// offers its own choices (the record's Action options), so the column holds no shared item list: its cells show the
	/// bound value's text, and a choice is made through the grid's action selector.
	/// </summary>
	public class DataGridViewUniqueComboBoxColumn : DataGridViewColumn
	{
		public DataGridViewUniqueComboBoxColumn()
			: base(new DataGridViewTextBoxCell())
		{
			ReadOnly = true;
		}
	}
}
