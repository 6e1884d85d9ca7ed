// Stand-in for DevExpress XtraBars (not served by any registry): only the members the program's files call.
using System.Windows.Forms;

namespace DevExpress.XtraBars;

public class BarButtonItem : BarItem
{
	private BarButtonStyle buttonStyle;
	private bool down;

	public virtual BarButtonStyle ButtonStyle { get => buttonStyle; set => buttonStyle = value; }
	public virtual bool CanDown => ButtonStyle == BarButtonStyle.Check || ButtonStyle == BarButtonStyle.CheckDropDown;
	internal bool Down { get => down; set { down = value; Refresh(); } }
	public bool ActAsDropDown { get; set; }
	public IPopupControl DropDownControl { get; set; }

	/// <summary>Flips the down state of a check button.</summary>
	public void Toggle()
	{
		if (CanDown) Down = !Down;
	}

	internal override BarItemLink CreateLink(BarItemLinkCollection owner) => new BarButtonItemLink(this, owner);

	/// <summary>A drop-down button opens its drop-down; a split button does so when clicked on its arrow.</summary>
	internal override void Clicked(BarItemLink link, Control at)
	{
		bool onArrow = ButtonStyle == BarButtonStyle.DropDown && at.PointToClient(Cursor.Position).X > at.Width - 16;
		if (DropDownControl != null && (ActAsDropDown || onArrow)) PopupMenu.ShowDropDown(DropDownControl, at);
		else OnClick(link);
	}

	internal override void UpdateControl(Control c, BarItemLink link)
	{
		base.UpdateControl(c, link);
		if (DropDownControl != null) c.Text += " \u25BE";
	}

	internal override ToolStripItem CreateMenuItem(BarItemLink link)
	{
		var m = (ToolStripMenuItem)base.CreateMenuItem(link);
		m.Checked = Down;
		if (DropDownControl is PopupMenu menu) MenuBuilder.Fill(m.DropDownItems, menu.ItemLinks);
		return m;
	}
}
