// Stand-in for DevExpress XtraBars (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars;

/// <summary>Base of the items that hold links of their own (sub-menus, button groups).</summary>
public class BarLinkContainerItem : BarItem
{
	public BarLinkContainerItem() { ItemLinks = new BarItemLinkCollection(this); }
	public BarItemLinkCollection ItemLinks { get; }
	public MenuDrawMode MenuDrawMode { get; set; }

	public void RemoveLink(BarItemLink link) => ItemLinks.Remove(link);
}
