// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars.Ribbon;

/// <summary>The item behind the ribbon's expand/collapse button.</summary>
public class RibbonExpandCollapseItem : BarButtonItem
{
	private readonly RibbonControl ribbon;

	internal RibbonExpandCollapseItem(RibbonControl ribbon) { this.ribbon = ribbon; }

	public bool AllowDrawArrow { get; set; }

	protected internal override void OnClick(BarItemLink link)
	{
		ribbon.Minimized = !ribbon.Minimized;
		base.OnClick(link);
	}
}
