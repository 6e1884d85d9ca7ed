// Stand-in for DevExpress XtraBars (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars;

public class BarButtonGroupLink : BarItemLink
{
	internal BarButtonGroupLink(BarItem item, BarItemLinkCollection owner) : base(item, owner) { }
}
