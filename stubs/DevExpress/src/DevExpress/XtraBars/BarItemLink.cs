// Stand-in for DevExpress XtraBars (not served by any registry): only the members the program's files call.
using DevExpress.XtraBars.Ribbon;

namespace DevExpress.XtraBars;

/// <summary>One place where an item is shown (a ribbon page group, a menu, a sub-item, the toolbar).</summary>
public class BarItemLink : IRibbonItem
{
	private bool visible = true;
	private bool enabled = true;
	private string caption;

	internal BarItemLink(BarItem item, BarItemLinkCollection owner) { Item = item; Owner = owner; }

	internal BarItemLinkCollection Owner { get; set; }
	public BarItem Item { get; }
	public string Caption { get => caption ?? Item.Caption; set { caption = value; Item.Refresh(); } }
	public bool Visible { get => visible; set { visible = value; Item.Refresh(); } }
	public bool Enabled { get => enabled; set { enabled = value; Item.Refresh(); } }
	public bool BeginGroup { get; set; }
	public RibbonItemStyles UserRibbonStyle { get; set; }
	public object LinkedObject => Owner?.Owner;
	public bool IsChecked => Item is BarButtonItem b ? b.Down : Item is BarCheckItem c && c.Checked;
	public bool IsLinkInMenu => Owner?.Owner is PopupMenu || Owner?.Owner is BarLinkContainerItem;
}
