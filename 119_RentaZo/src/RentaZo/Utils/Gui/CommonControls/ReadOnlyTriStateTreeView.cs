namespace RentaZo.Utils.Gui.CommonControls
{
	/// <summary>
	/// The three-state tree view of Bridarix.Utils under the name the program's screens use.
	/// </summary>
	public class ReadOnlyTriStateTreeView : Bridarix.Utils.GUI.CommonControls.ReadOnlyTriStateTreeView
	{
	}
}
