// Stand-in for DevExpress XtraBars Ribbon ViewInfo (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars.Ribbon.ViewInfo;

public class RibbonSplitButtonItemViewInfo : RibbonItemViewInfo
{
	public RibbonSplitButtonItemViewInfo(BaseRibbonViewInfo viewInfo, IRibbonItem item) : base(viewInfo, item) { }
}
