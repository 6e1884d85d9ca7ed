// Stand-in for DevExpress XtraBars (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars;

public class BarEditItemLink : BarItemLink
{
	internal BarEditItemLink(BarItem item, BarItemLinkCollection owner) : base(item, owner) { }
}
