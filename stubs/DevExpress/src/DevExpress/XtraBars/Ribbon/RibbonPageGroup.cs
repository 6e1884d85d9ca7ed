// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace DevExpress.XtraBars.Ribbon;

/// <summary>A group of a ribbon page, showing its links as buttons.</summary>
public class RibbonPageGroup : Component
{
	private string text = "";
	private bool visible = true;
	private RibbonToolbarPopupItem toolbarItem;

	public RibbonPageGroup()
	{
		ItemLinks = new RibbonPageGroupItemLinkCollection(this);
		ItemLinks.Changed += e => { if (e.Action == CollectionChangeAction.Add && Ribbon != null) Ribbon.Register(((BarItemLink)e.Element).Item); Ribbon?.LayoutChanged(); };
	}

	public RibbonPageGroup(string text) : this() { this.text = text; }

	public RibbonPageGroupItemLinkCollection ItemLinks { get; }
	public string Name { get; set; } = "";
	public string Text { get => text; set { text = value; Ribbon?.LayoutChanged(); } }
	public bool Visible { get => visible; set { visible = value; Ribbon?.LayoutChanged(); } }
	public Image Glyph { get; set; }
	public bool AllowTextClipping { get; set; } = true;
	public bool ShowCaptionButton { get; set; } = true;
	public RibbonPage Page { get; internal set; }
	internal RibbonControl Ribbon => Page?.Ribbon;

	/// <summary>The toolbar link that drops down this group's links.</summary>
	public RibbonToolbarPopupItemLink ToolbarContentButtonLink
	{
		get
		{
			if (toolbarItem == null) toolbarItem = new RibbonToolbarPopupItem(this) { Caption = Text, Glyph = Glyph };
			return Ribbon?.Toolbar.ItemLinks.OfType<RibbonToolbarPopupItemLink>().FirstOrDefault(l => l.Item == toolbarItem)
				?? (RibbonToolbarPopupItemLink)toolbarItem.CreateLink(null);
		}
	}
}
