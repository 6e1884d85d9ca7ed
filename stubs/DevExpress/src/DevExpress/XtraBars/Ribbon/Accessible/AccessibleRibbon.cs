// Stand-in for DevExpress XtraBars Ribbon Accessible (not served by any registry): only the members the program's files call.
using DevExpress.Accessibility;

namespace DevExpress.XtraBars.Ribbon.Accessible;

/// <summary>The accessibility node of a ribbon: application button, toolbar, page tabs, selected page.</summary>
public class AccessibleRibbon : BaseAccessible
{
	public AccessibleRibbon(RibbonControl ribbon) { Ribbon = ribbon; }

	public RibbonControl Ribbon { get; }

	protected internal override void OnChildrenCountChanged()
	{
		Children.Add(new AccessibleApplicationButton(this));
		Children.Add(new AccessibleQuickAccessToolbar(this, Ribbon.Toolbar));
		Children.Add(new AccessibleRibbonPageList(this));
		Children.Add(new AccessibleLowerRibbon(this));
	}
}
