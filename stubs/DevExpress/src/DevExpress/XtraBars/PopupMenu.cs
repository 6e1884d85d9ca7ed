// Stand-in for DevExpress XtraBars (not served by any registry): only the members the program's files call.
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;

namespace DevExpress.XtraBars;

/// <summary>A drop-down menu of links.</summary>
public class PopupMenu : Component, IPopupControl
{
	public PopupMenu() { ItemLinks = new BarItemLinkCollection(this); }

	public BarItemLinkCollection ItemLinks { get; }
	public string Name { get; set; }
	public MenuDrawMode MenuDrawMode { get; set; }
	public RibbonControl Ribbon { get; set; }
	public bool CanShowPopup => ItemLinks.Any(l => l.Visible && l.Item.Visibility != BarItemVisibility.Never);

	internal static void ShowDropDown(IPopupControl popup, Control at)
	{
		if (popup is PopupMenu m) MenuBuilder.Show(at, m.ItemLinks);
		else if (popup is PopupControlContainer c) c.ShowPopup(at.PointToScreen(new Point(0, at.Height)));
	}
}
