// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon.Accessible;

namespace DevExpress.XtraBars.Ribbon;

/// <summary>
/// The ribbon: a row of page tabs and, under it, the groups of the selected page, each group
/// showing a button (check box, combo box, menu button) for every link it holds.
/// </summary>
public class RibbonControl : Control, ISupportInitialize
{
	private readonly FlowLayoutPanel tabs = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, WrapContents = false };
	private readonly FlowLayoutPanel content = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, AutoScroll = true };
	private RibbonBarManager manager;
	private RibbonPage selectedPage;
	private bool minimized;
	private int expandedHeight;
	private int initCount;
	private bool layoutPending;
	private BarAndDockingController controller;
	private object applicationMenu;

	public RibbonControl()
	{
		Dock = DockStyle.Top;
		Height = 140;
		Pages = new RibbonPageCollection(this, null);
		PageCategories = new RibbonPageCategoryCollection(this);
		Toolbar = new RibbonQuickAccessToolbar(this);
		ExpandCollapseItem = new RibbonExpandCollapseItem(this) { Caption = "^" };
		Controls.Add(content);
		Controls.Add(tabs);
	}

	public event RibbonCustomizationMenuEventHandler ShowCustomizationMenu;

	public RibbonBarManager Manager => manager ?? (manager = CreateBarManager());
	public RibbonBarItems Items => (RibbonBarItems)Manager.Items;
	public RibbonPageCollection Pages { get; }
	public RibbonPageCategoryCollection PageCategories { get; }
	public RibbonQuickAccessToolbar Toolbar { get; }
	public RibbonExpandCollapseItem ExpandCollapseItem { get; }
	public int MaxItemId { get; set; }
	public bool AutoHideEmptyItems { get; set; }
	public bool AllowKeyTips { get; set; } = true;
	public bool ShowToolbarCustomizeItem { get; set; } = true;
	public DefaultBoolean ShowApplicationButton { get; set; }
	public DefaultBoolean ShowExpandCollapseButton { get; set; }
	/// <summary>The application menu that the application button (first in the tab row) shows.</summary>
	public object ApplicationButtonDropDownControl { get => applicationMenu; set { applicationMenu = value; LayoutChanged(); } }
	public string ApplicationButtonText { get; set; } = "File";

	/// <summary>All pages: the ribbon's own and those of its categories.</summary>
	public RibbonPageCategory TotalPageCategory
	{
		get
		{
			var total = new RibbonPageCategory();
			foreach (var p in Pages.Concat(PageCategories.SelectMany(c => c.Pages))) total.Pages.List.Add(p);
			return total;
		}
	}

	public RibbonPage SelectedPage
	{
		get => selectedPage != null && selectedPage.Ribbon == this ? selectedPage : TotalPageCategory.Pages.FirstOrDefault(p => p.Visible);
		set
		{
			selectedPage = value;
			LayoutChanged();
		}
	}

	/// <summary>A minimized ribbon shows only its page tabs.</summary>
	public bool Minimized
	{
		get => minimized;
		set
		{
			if (minimized == value) return;
			minimized = value;
			if (value) expandedHeight = Height;
			content.Visible = !value;
			Height = value ? tabs.Height : expandedHeight;
		}
	}

	public BarAndDockingController GetController() => controller ?? (controller = new BarAndDockingController());

	public RibbonPageGroup GetGroupByName(string name) => TotalPageCategory.Pages.Select(p => p.Groups.GetGroupByName(name)).FirstOrDefault(g => g != null);

	/// <summary>Closes the application menu (the backstage views of the ribbon's form).</summary>
	public void HideApplicationButtonContentControl()
	{
		foreach (var view in FindForm()?.Controls.OfType<BackstageViewControl>() ?? Enumerable.Empty<BackstageViewControl>()) view.Hide();
	}

	protected virtual RibbonBarManager CreateBarManager() => new RibbonBarManager(this);

	protected virtual AccessibleRibbon CreateAccessibleRibbon() => new AccessibleRibbon(this);

	/// <summary>Shows the ribbon's context menu (the quick access toolbar commands) for a link.</summary>
	internal void OnShowCustomizationMenu(BarItemLink link, Control at)
	{
		var menu = new PopupMenu { Ribbon = this };
		var args = new RibbonCustomizationMenuEventArgs(menu, link);
		ShowCustomizationMenu?.Invoke(this, args);
		if (menu.CanShowPopup) MenuBuilder.Show(at, menu.ItemLinks);
	}

	public void BeginInit() => initCount++;

	public void EndInit()
	{
		initCount--;
		LayoutChanged();
	}

	protected override void OnHandleCreated(EventArgs e)
	{
		base.OnHandleCreated(e);
		Rebuild();
	}

	protected override AccessibleObject CreateAccessibilityInstance() => CreateAccessibleRibbon().ToAccessible(null);

	/// <summary>Lays the ribbon out again once the current changes are done.</summary>
	internal void LayoutChanged()
	{
		if (initCount > 0 || layoutPending || !IsHandleCreated) return;
		layoutPending = true;
		BeginInvoke((Action)Rebuild);
	}

	internal void Register(BarItem item)
	{
		if (item.Manager == null) Items.Add(item);
	}

	private void Rebuild()
	{
		layoutPending = false;
		SuspendLayout();
		foreach (Control c in tabs.Controls.Cast<Control>().Concat(content.Controls.Cast<Control>()).ToList()) c.Dispose();
		var selected = SelectedPage;
		if (ApplicationButtonDropDownControl is BackstageViewControl menu && ShowApplicationButton != DefaultBoolean.False)
		{
			var button = new Button { AutoSize = true, Text = ApplicationButtonText };
			button.Click += (s, e) => menu.ShowMenu();
			tabs.Controls.Add(button);
		}
		foreach (var link in Toolbar.ItemLinks) tabs.Controls.Add(link.Item.CreateControl(link));
		foreach (var page in TotalPageCategory.Pages.Where(p => p.Visible))
		{
			var tab = new RadioButton { Appearance = Appearance.Button, AutoSize = true, Text = page.Text, Checked = page == selected };
			tab.Click += (s, e) => SelectedPage = page;
			tabs.Controls.Add(tab);
		}
		if (ShowExpandCollapseButton == DefaultBoolean.True) tabs.Controls.Add(ExpandCollapseItem.CreateControl(null));
		if (selected != null)
		{
			foreach (var group in selected.Groups.Where(g => g.Visible))
			{
				var box = new GroupBox { Text = group.Text, Tag = group };
				var items = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
				foreach (var link in group.ItemLinks)
				{
					Register(link.Item);
					var c = link.Item.CreateControl(link);
					c.MouseUp += (s, e) => { if (e.Button == MouseButtons.Right) OnShowCustomizationMenu(link, c); };
					c.MouseEnter += (s, e) => Manager.Highlight(link);
					items.Controls.Add(c);
				}
				box.Controls.Add(items);
				SizeGroup(box, items);
				content.Controls.Add(box);
			}
		}
		ResumeLayout(true);
		if (minimized) Height = tabs.Height;
	}

	/// <summary>
	/// A group as wide as its buttons need: they stand in columns as high as the ribbon's group row leaves (the panel wraps
	/// them so), each column as wide as its widest button.
	/// </summary>
	private void SizeGroup(GroupBox box, FlowLayoutPanel items)
	{
		var frame = box.Size - box.DisplayRectangle.Size;
		int room = Math.Max((minimized ? expandedHeight : Height) - tabs.GetPreferredSize(Size.Empty).Height - SystemInformation.HorizontalScrollBarHeight - box.Margin.Vertical - frame.Height, 1);
		int width = 0, column = 0, used = 0;
		foreach (Control c in items.Controls)
		{
			var size = c.GetPreferredSize(Size.Empty) + new Size(c.Margin.Horizontal, c.Margin.Vertical);
			if (used > 0 && used + size.Height > room)
			{
				width += column;
				column = used = 0;
			}
			used += size.Height;
			column = Math.Max(column, size.Width);
		}
		width = Math.Max(width + column, TextRenderer.MeasureText(box.Text ?? "", box.Font).Width + 16);
		box.Size = new Size(width, room) + frame;
	}
}
