// Stand-in for DevExpress XtraBars Ribbon Accessible (not served by any registry): only the members the program's files call.
using DevExpress.Accessibility;

namespace DevExpress.XtraBars.Ribbon.Accessible;

/// <summary>The part under the tabs.</summary>
public class AccessibleLowerRibbon : BaseAccessible
{
	public AccessibleLowerRibbon(AccessibleRibbon ribbon) { Ribbon = ribbon; }

	internal AccessibleRibbon Ribbon { get; }

	protected internal override void OnChildrenCountChanged() => Children.Add(new AccessibleSelectedPageContent(this));
}
