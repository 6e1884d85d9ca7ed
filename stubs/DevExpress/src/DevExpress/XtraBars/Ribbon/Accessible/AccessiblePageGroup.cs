// Stand-in for DevExpress XtraBars Ribbon Accessible (not served by any registry): only the members the program's files call.
using DevExpress.Accessibility;

namespace DevExpress.XtraBars.Ribbon.Accessible;

public class AccessiblePageGroup : BaseAccessible
{
	public AccessiblePageGroup(AccessibleSelectedPageContent pageContent, RibbonPageGroup pageGroup) { PageGroup = pageGroup; }

	public RibbonPageGroup PageGroup { get; }

	protected internal override string GetName() => PageGroup.Text;
}
