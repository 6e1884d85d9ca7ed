// Stand-in for DevExpress XtraBars ViewInfo (not served by any registry): only the members the program's files call.
using DevExpress.XtraBars.Ribbon;

namespace DevExpress.XtraBars.ViewInfo;

public class RibbonSelectionInfo : BarSelectionInfo
{
	public RibbonSelectionInfo(RibbonBarManager manager) : base(manager) { }
}
