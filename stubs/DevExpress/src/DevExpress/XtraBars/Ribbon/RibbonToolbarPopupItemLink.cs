// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars.Ribbon;

public class RibbonToolbarPopupItemLink : BarButtonItemLink
{
	internal RibbonToolbarPopupItemLink(RibbonToolbarPopupItem item, BarItemLinkCollection owner) : base(item, owner) { }

	public new RibbonToolbarPopupItem Item => (RibbonToolbarPopupItem)base.Item;
	public string PageGroupName => Item.PageGroup.Name;
}
