// Stand-in for DevExpress XtraBars Ribbon Accessible (not served by any registry): only the members the program's files call.
using DevExpress.Accessibility;

namespace DevExpress.XtraBars.Ribbon.Accessible;

/// <summary>The page tabs.</summary>
public class AccessibleRibbonPageList : BaseAccessible
{
	public AccessibleRibbonPageList(AccessibleRibbon ribbon) { Ribbon = ribbon; }

	public AccessibleRibbon Ribbon { get; }

	protected internal override void OnChildrenCountChanged()
	{
		foreach (var page in Ribbon.Ribbon.TotalPageCategory.Pages) Children.Add(new AccessibleRibbonPage(this, page));
	}
}
