// Stand-in for DevExpress XtraBars (not served by any registry): only the members the program's files call.
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;

namespace DevExpress.XtraBars;

/// <summary>A gallery of items shown in a ribbon page group.</summary>
public class RibbonGalleryBarItem : BarItem
{
	public RibbonGalleryBarItem() { Gallery = new InRibbonGallery(this); }

	public event GalleryItemEventHandler GalleryItemHover;
	public event GalleryItemEventHandler GalleryItemLeave;
	public event InplaceGalleryEventHandler GalleryInitDropDownGallery;

	public InRibbonGallery Gallery { get; }

	internal override Control CreateControl(BarItemLink link)
	{
		var p = new FlowLayoutPanel { AutoSize = true, Tag = link };
		Fill(p, link);
		return Track(p, link);
	}

	private void Fill(FlowLayoutPanel p, BarItemLink link)
	{
		foreach (Control c in p.Controls.Cast<Control>().ToList()) c.Dispose();
		foreach (var gi in Gallery.Groups.SelectMany(g => g.Items).Where(i => i.Visible))
		{
			var b = new Button { Text = gi.Caption, Image = gi.Image, AutoSize = true, Enabled = gi.Enabled };
			b.Click += (s, e) => gi.OnClick(Gallery, link);
			b.MouseEnter += (s, e) => GalleryItemHover?.Invoke(this, new GalleryItemEventArgs(gi));
			b.MouseLeave += (s, e) => GalleryItemLeave?.Invoke(this, new GalleryItemEventArgs(gi));
			p.Controls.Add(b);
		}
		var more = new Button { Text = "\u25BE", AutoSize = true };
		more.Click += (s, e) => ShowDropDownGallery(more, link);
		p.Controls.Add(more);
	}

	/// <summary>Opens the drop-down: the gallery's items, then the links the handlers put in its menu.</summary>
	private void ShowDropDownGallery(Control at, BarItemLink link)
	{
		var popup = new InDropDownGallery();
		var args = new InplaceGalleryEventArgs(popup);
		GalleryInitDropDownGallery?.Invoke(this, args);
		Gallery.RaiseInitDropDownGallery(Gallery, args);
		MenuBuilder.Show(popup.GalleryDropDown.ItemLinks, menu =>
		{
			var entries = Gallery.Groups.SelectMany(g => g.Items).Where(i => i.Visible).Select(gi =>
			{
				var m = new ToolStripMenuItem(gi.Caption, gi.Image) { Enabled = gi.Enabled, Checked = gi.Checked };
				m.Click += (s, e) => gi.OnClick(popup, link);
				return (ToolStripItem)m;
			}).ToList();
			if (entries.Count > 0 && menu.Items.Count > 0) entries.Add(new ToolStripSeparator());
			for (int i = 0; i < entries.Count; i++) menu.Items.Insert(i, entries[i]);
			menu.Show(at, new Point(0, at.Height));
		});
	}

	internal override void UpdateControl(Control c, BarItemLink link)
	{
		if (c is FlowLayoutPanel p) Fill(p, link);
		c.Enabled = Enabled;
		c.Visible = Visibility != BarItemVisibility.Never && (link?.Visible ?? true);
	}
}
