// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DevExpress.XtraBars.Ribbon;

/// <summary>The pages of a ribbon or of a page category.</summary>
public class RibbonPageCollection : Collection<RibbonPage>
{
	private readonly RibbonControl ribbon;
	private readonly RibbonPageCategory category;

	internal RibbonPageCollection(RibbonControl ribbon, RibbonPageCategory category) { this.ribbon = ribbon; this.category = category; }

	internal IList<RibbonPage> List => Items;

	public RibbonPage GetPageByName(string name) => this.FirstOrDefault(p => p.Name == name);

	protected override void InsertItem(int index, RibbonPage page)
	{
		base.InsertItem(index, page);
		Attach(page, ribbon ?? category?.Ribbon);
	}

	protected override void RemoveItem(int index)
	{
		var page = this[index];
		base.RemoveItem(index);
		page.Ribbon?.LayoutChanged();
		page.Ribbon = null;
	}

	internal static void Attach(RibbonPage page, RibbonControl ribbon)
	{
		page.Ribbon = ribbon;
		if (ribbon == null) return;
		foreach (var l in page.Groups.SelectMany(g => g.ItemLinks)) ribbon.Register(l.Item);
		ribbon.LayoutChanged();
	}
}
