// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars.Ribbon;

/// <summary>The quick access toolbar above the ribbon.</summary>
public class RibbonQuickAccessToolbar
{
	internal RibbonQuickAccessToolbar(RibbonControl ribbon)
	{
		ItemLinks = new RibbonQuickToolbarItemLinkCollection(this);
		ItemLinks.Changed += e => { LinksChanged?.Invoke(e); ribbon.LayoutChanged(); };
	}

	public event LinksChangedEventHandler LinksChanged;

	public RibbonQuickToolbarItemLinkCollection ItemLinks { get; }
	public bool ShowCustomizeItem { get; set; } = true;
}
