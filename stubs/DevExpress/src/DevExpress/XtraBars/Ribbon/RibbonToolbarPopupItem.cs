// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System.Windows.Forms;

namespace DevExpress.XtraBars.Ribbon;

/// <summary>A toolbar button that drops down the links of a ribbon page group.</summary>
public class RibbonToolbarPopupItem : BarButtonItem
{
	internal RibbonToolbarPopupItem(RibbonPageGroup group) { PageGroup = group; }

	public event ItemClickEventHandler DownChanged;

	public RibbonPageGroup PageGroup { get; }

	internal override BarItemLink CreateLink(BarItemLinkCollection owner) => new RibbonToolbarPopupItemLink(this, owner);

	internal override void Clicked(BarItemLink link, Control at)
	{
		Down = true;
		DownChanged?.Invoke(this, new ItemClickEventArgs(this, link));
		MenuBuilder.Show(at, PageGroup.ItemLinks);
		Down = false;
	}
}
