// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System.Collections.ObjectModel;

namespace DevExpress.XtraBars.Ribbon;

public class RibbonPageCategoryCollection : Collection<RibbonPageCategory>
{
	private readonly RibbonControl ribbon;

	internal RibbonPageCategoryCollection(RibbonControl ribbon) { this.ribbon = ribbon; }

	protected override void InsertItem(int index, RibbonPageCategory category)
	{
		base.InsertItem(index, category);
		category.Ribbon = ribbon;
		foreach (var p in category.Pages) RibbonPageCollection.Attach(p, ribbon);
	}
}
