// Stand-in for DevExpress XtraBars (not served by any registry): only the members the program's files call.
using System.Windows.Forms;

namespace DevExpress.XtraBars;

/// <summary>A drop-down item: a click opens the menu of its links.</summary>
public class BarSubItem : BarLinkContainerItem
{
	internal override BarItemLink CreateLink(BarItemLinkCollection owner) => new BarSubItemLink(this, owner);

	internal override void Clicked(BarItemLink link, Control at)
	{
		OnClick(link);
		MenuBuilder.Show(at, ItemLinks);
	}
}
