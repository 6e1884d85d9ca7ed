// Stand-in for DevExpress XtraBars (not served by any registry): only the members the program's files call.
using System.Windows.Forms;

namespace DevExpress.XtraBars;

public class BarCheckItem : BarItem
{
	private bool isChecked;

	public event ItemClickEventHandler CheckedChanged;

	public int GroupIndex { get; set; }

	internal override BarItemLink CreateLink(BarItemLinkCollection owner) => new BarCheckItemLink(this, owner);

	public bool Checked
	{
		get => isChecked;
		set
		{
			if (isChecked == value) return;
			isChecked = value;
			Refresh();
			CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, null));
		}
	}

	/// <summary>A click flips the check mark (a checked item of a group stays checked), then raises ItemClick.</summary>
	protected internal override void OnClick(BarItemLink link)
	{
		if (!(Checked && GroupIndex != 0)) Checked = !Checked;
		base.OnClick(link);
	}

	internal override Control CreateControl(BarItemLink link)
	{
		var c = new CheckBox { Appearance = Appearance.Button, AutoCheck = false, AutoSize = true, Tag = link };
		c.Click += (s, e) => OnClick(link);
		return Track(c, link);
	}

	internal override ToolStripItem CreateMenuItem(BarItemLink link)
	{
		var m = (ToolStripMenuItem)base.CreateMenuItem(link);
		m.Checked = Checked;
		return m;
	}

	internal override void UpdateControl(Control c, BarItemLink link)
	{
		base.UpdateControl(c, link);
		if (c is CheckBox cb) cb.Checked = Checked;
	}
}
