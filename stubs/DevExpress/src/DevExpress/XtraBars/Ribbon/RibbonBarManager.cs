// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon.ViewInfo;
using DevExpress.XtraBars.ViewInfo;

namespace DevExpress.XtraBars.Ribbon;

/// <summary>The bar manager of a ribbon: it owns the ribbon's items.</summary>
public class RibbonBarManager : BarManager
{
	private BarItemLink highlighted;

	public RibbonBarManager(RibbonControl ribbon)
	{
		Ribbon = ribbon;
		Form = ribbon;
	}

	public RibbonControl Ribbon { get; }

	internal override BarItems CreateItems() => new RibbonBarItems(this);

	protected virtual RibbonItemViewInfo CreateItemViewInfo(BaseRibbonViewInfo viewInfo, IRibbonItem item) => new RibbonItemViewInfo(viewInfo, item);

	protected override BarSelectionInfo CreateSelectionInfo() => new RibbonSelectionInfo(this);

	internal void Highlight(BarItemLink link)
	{
		if (link == highlighted) return;
		highlighted = link;
		RaiseHighlightedLinkChanged(link);
	}
}
