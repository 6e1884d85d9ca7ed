// Stand-in for DevExpress XtraBars Ribbon ViewInfo (not served by any registry): only the members the program's files call.
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.XtraBars;

namespace DevExpress.XtraBars.Ribbon.ViewInfo;

/// <summary>How a ribbon link is drawn: its state and its skin element.</summary>
public class RibbonItemViewInfo
{
	public RibbonItemViewInfo(BaseRibbonViewInfo viewInfo, IRibbonItem item) { Item = item; }

	public IRibbonItem Item { get; }

	protected virtual ObjectState CalcState()
	{
		if (Item is BarItemLink l && !(l.Enabled && l.Item.Enabled)) return ObjectState.Disabled;
		return Item != null && Item.IsChecked ? ObjectState.Pressed : ObjectState.Normal;
	}

	public virtual SkinElementInfo GetItemInfo() => new SkinElementInfo { State = CalcState() };
}
