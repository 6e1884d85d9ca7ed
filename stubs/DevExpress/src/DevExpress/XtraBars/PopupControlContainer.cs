// Stand-in for DevExpress XtraBars (not served by any registry): only the members the program's files call.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars;

/// <summary>A panel shown as a drop-down under a bar button.</summary>
public class PopupControlContainer : Panel, IPopupControl
{
	private ToolStripDropDown dropDown;

	internal void ShowPopup(Point screenPoint)
	{
		dropDown = new ToolStripDropDown { Padding = Padding.Empty };
		dropDown.Items.Add(new ToolStripControlHost(this) { Margin = Padding.Empty });
		dropDown.Show(screenPoint);
	}

	public void HidePopup() => dropDown?.Close();
}
