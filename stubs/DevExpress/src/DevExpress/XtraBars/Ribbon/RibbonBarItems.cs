// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars.Ribbon;

/// <summary>The items of a ribbon.</summary>
public class RibbonBarItems : BarItems
{
	internal RibbonBarItems(BarManager manager) : base(manager) { }
}
