// Stand-in for DevExpress XtraBars (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars;

public class BarButtonItemLink : BarItemLink
{
	internal BarButtonItemLink(BarItem item, BarItemLinkCollection owner) : base(item, owner) { }

	/// <summary>Opens the button's drop-down under the button that shows this link.</summary>
	public void ShowPopup()
	{
		var at = Item.ControlOf(this);
		if (at != null) PopupMenu.ShowDropDown(((BarButtonItem)Item).DropDownControl, at);
	}
}
