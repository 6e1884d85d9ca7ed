// Stand-in for DevExpress XtraEditors Repository (not served by any registry): only the members the program's files call.
using System.Collections.ObjectModel;

namespace DevExpress.XtraEditors.Repository;

/// <summary>A combo box editor: a list of items and free text.</summary>
public class RepositoryItemComboBox : RepositoryItemButtonEdit
{
	public Collection<object> Items { get; } = new Collection<object>();
	public bool AutoComplete { get; set; }
	public int DropDownRows { get; set; } = 7;
	public bool UseCtrlScroll { get; set; } = true;
}
