// Stand-in for DevExpress XtraBars Ribbon Accessible (not served by any registry): only the members the program's files call.
using DevExpress.Accessibility;

namespace DevExpress.XtraBars.Ribbon.Accessible;

public class AccessibleQuickAccessToolbar : BaseAccessible
{
	public AccessibleQuickAccessToolbar(AccessibleRibbon ribbon, RibbonQuickAccessToolbar toolbar) { }
}
