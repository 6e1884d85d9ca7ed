// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraBars.Ribbon;

public class BackstageViewItem : BackstageViewItemBase
{
	public event BackstageViewItemEventHandler ItemClick;

	public string Caption { get; set; }
	public Image Glyph { get; set; }
	public SuperToolTip SuperTip { get; set; }
}
