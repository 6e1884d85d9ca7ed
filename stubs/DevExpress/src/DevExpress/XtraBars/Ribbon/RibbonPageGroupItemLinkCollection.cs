// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars.Ribbon;

public class RibbonPageGroupItemLinkCollection : BaseRibbonItemLinkCollection
{
	internal RibbonPageGroupItemLinkCollection(RibbonPageGroup owner) : base(owner) { }
}
