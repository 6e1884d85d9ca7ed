// Stand-in for DevExpress XtraBars (not served by any registry): only the members the program's files call.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon;

namespace DevExpress.XtraBars;

/// <summary>A command of a bar, ribbon or menu; each place that shows it holds a link to it.</summary>
public class BarItem : Component
{
	private string caption = "";
	private bool enabled = true;
	private BarItemVisibility visibility;
	private Image glyph;
	private readonly List<Control> controls = new List<Control>();

	public event ItemClickEventHandler ItemClick;

	public string Caption { get => caption; set { caption = value ?? ""; Refresh(); } }
	public string Name { get; set; } = "";
	public int Id { get; set; }
	public object Tag { get; set; }
	public string AccessibleDescription { get; set; }
	public string ShortcutKeyDisplayString { get; set; }
	public bool Enabled { get => enabled; set { enabled = value; Refresh(); } }
	public BarItemVisibility Visibility { get => visibility; set { visibility = value; Refresh(); } }
	public Image Glyph { get => glyph; set { glyph = value; Refresh(); } }
	public Image LargeGlyph { get; set; }
	public SuperToolTip SuperTip { get; set; }
	public SuperToolTip DropDownSuperTip { get; set; }
	public RibbonItemStyles RibbonStyle { get; set; }
	public BarManager Manager { get; internal set; }

	public void ResetSuperTip() => SuperTip = null;

	protected internal virtual void OnClick(BarItemLink link) => ItemClick?.Invoke(this, new ItemClickEventArgs(this, link));

	internal virtual BarItemLink CreateLink(BarItemLinkCollection owner) => new BarItemLink(this, owner);

	/// <summary>The control that shows this item's link in a ribbon page group.</summary>
	internal virtual Control CreateControl(BarItemLink link)
	{
		var b = new Button { AutoSize = true, Tag = link };
		b.Click += (s, e) => Clicked(link, b);
		return Track(b, link);
	}

	internal virtual void Clicked(BarItemLink link, Control at) => OnClick(link);

	internal Control Track(Control c, BarItemLink link)
	{
		controls.Add(c);
		c.Disposed += (s, e) => controls.Remove(c);
		UpdateControl(c, link);
		return c;
	}

	/// <summary>The menu entry that shows this item's link in a drop-down menu.</summary>
	internal virtual ToolStripItem CreateMenuItem(BarItemLink link)
	{
		var m = new ToolStripMenuItem(link.Caption, Glyph) { Enabled = Enabled, Visible = link.Visible && Visibility != BarItemVisibility.Never };
		if (this is BarLinkContainerItem sub) MenuBuilder.Fill(m.DropDownItems, sub.ItemLinks);
		else m.Click += (s, e) => OnClick(link);
		return m;
	}

	internal Control ControlOf(BarItemLink link) => controls.FirstOrDefault(c => c.Tag == link && c.Visible);

	internal void Refresh()
	{
		foreach (var c in controls.ToArray()) UpdateControl(c, c.Tag as BarItemLink);
	}

	internal virtual void UpdateControl(Control c, BarItemLink link)
	{
		if (!(c is FlowLayoutPanel)) c.Text = link?.Caption ?? Caption;
		c.Enabled = Enabled && (link?.Enabled ?? true);
		c.Visible = Visibility != BarItemVisibility.Never && (link?.Visible ?? true);
		if (c is ButtonBase b) b.Image = Glyph;
	}
}
