// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System.Collections.ObjectModel;
using System.Linq;

namespace DevExpress.XtraBars.Ribbon;

/// <summary>The groups of a ribbon page.</summary>
public class RibbonPageGroupCollection : Collection<RibbonPageGroup>
{
	private readonly RibbonPage page;

	internal RibbonPageGroupCollection(RibbonPage page) { this.page = page; }

	public RibbonPageGroup GetGroupByName(string name) => this.FirstOrDefault(g => g.Name == name);

	protected override void InsertItem(int index, RibbonPageGroup group)
	{
		base.InsertItem(index, group);
		group.Page = page;
		if (page.Ribbon != null)
		{
			foreach (var l in group.ItemLinks) page.Ribbon.Register(l.Item);
			page.Ribbon.LayoutChanged();
		}
	}

	protected override void RemoveItem(int index)
	{
		var group = this[index];
		base.RemoveItem(index);
		group.Page = null;
		page.Ribbon?.LayoutChanged();
	}
}
