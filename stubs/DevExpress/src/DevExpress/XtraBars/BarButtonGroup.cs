// Stand-in for DevExpress XtraBars (not served by any registry): only the members the program's files call.
using System.Windows.Forms;

namespace DevExpress.XtraBars;

/// <summary>Items shown side by side as one group.</summary>
public class BarButtonGroup : BarLinkContainerItem
{
	internal override BarItemLink CreateLink(BarItemLinkCollection owner) => new BarButtonGroupLink(this, owner);

	internal override Control CreateControl(BarItemLink link)
	{
		var p = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Tag = link };
		foreach (var l in ItemLinks) p.Controls.Add(l.Item.CreateControl(l));
		return p;
	}
}
