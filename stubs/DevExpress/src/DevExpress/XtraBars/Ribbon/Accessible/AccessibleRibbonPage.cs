// Stand-in for DevExpress XtraBars Ribbon Accessible (not served by any registry): only the members the program's files call.
using DevExpress.Accessibility;

namespace DevExpress.XtraBars.Ribbon.Accessible;

public class AccessibleRibbonPage : BaseAccessible
{
	public AccessibleRibbonPage(AccessibleRibbonPageList pageList, RibbonPage page) { Page = page; }

	public RibbonPage Page { get; }

	protected internal override string GetName() => Page.Text;
}
