// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System.ComponentModel;

namespace DevExpress.XtraBars.Ribbon;

/// <summary>A tab of the ribbon, holding groups.</summary>
public class RibbonPage : Component
{
	private string text = "";
	private bool visible = true;

	public RibbonPage() { Groups = new RibbonPageGroupCollection(this); }
	public RibbonPage(string text) : this() { this.text = text; }

	public RibbonPageGroupCollection Groups { get; }
	public string Name { get; set; } = "";
	public string Text { get => text; set { text = value; Ribbon?.LayoutChanged(); } }
	public bool Visible { get => visible; set { visible = value; Ribbon?.LayoutChanged(); } }
	public RibbonControl Ribbon { get; internal set; }

	/// <summary>A new page with the same caption and copies of the groups, linking the same items.</summary>
	public RibbonPage Clone()
	{
		var page = new RibbonPage(Text) { Name = Name, Visible = Visible };
		foreach (var g in Groups)
		{
			var copy = new RibbonPageGroup(g.Text) { Name = g.Name, Glyph = g.Glyph, Visible = g.Visible, AllowTextClipping = g.AllowTextClipping, ShowCaptionButton = g.ShowCaptionButton };
			foreach (var l in g.ItemLinks) copy.ItemLinks.Add(l.Item).BeginGroup = l.BeginGroup;
			page.Groups.Add(copy);
		}
		return page;
	}
}
