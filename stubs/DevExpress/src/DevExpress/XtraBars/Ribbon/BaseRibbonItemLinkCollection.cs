// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars.Ribbon;

/// <summary>Links of a ribbon page group or of the quick access toolbar.</summary>
public class BaseRibbonItemLinkCollection : BarItemLinkCollection
{
	internal BaseRibbonItemLinkCollection(object owner) : base(owner) { }
}
