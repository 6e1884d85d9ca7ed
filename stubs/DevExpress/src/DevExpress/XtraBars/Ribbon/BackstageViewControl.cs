// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraBars.Ribbon;

/// <summary>
/// The application (File) menu: hidden until the ribbon's application button shows it over the form; its items stand in a
/// column on the left (a button runs its click, a tab shows its page on the right), a back button closes it.
/// </summary>
public class BackstageViewControl : Control
{
	private readonly FlowLayoutPanel menu = new FlowLayoutPanel { Dock = DockStyle.Left, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true, AutoScroll = true };
	private readonly Panel client = new Panel { Dock = DockStyle.Fill };

	public BackstageViewControl()
	{
		Dock = DockStyle.Fill;
		Visible = false;
		Items = new BackstageViewItemCollection(this);
		Controls.Add(client);
		Controls.Add(menu);
	}

	public BackstageViewItemCollection Items { get; }
	public RibbonControl Ribbon { get; set; }
	public BackstageViewTabItem SelectedTab { get; set; }

	/// <summary>Shows the menu over the form, its selected tab's page (else the first tab's) beside it.</summary>
	public void ShowMenu()
	{
		if (SelectedTab == null || !Items.Contains(SelectedTab)) SelectedTab = Items.OfType<BackstageViewTabItem>().FirstOrDefault(t => t.Visible);
		Visible = true;
		BringToFront();
		Rebuild();
	}

	/// <summary>An item changed: the shown menu follows it.</summary>
	internal void ItemChanged()
	{
		if (Visible) Rebuild();
	}

	private void Rebuild()
	{
		SuspendLayout();
		foreach (Control c in menu.Controls.Cast<Control>().ToList()) c.Dispose();
		client.Controls.Clear();
		var back = new Button { Text = "\u2190", AutoSize = true };
		back.Click += (s, e) => Hide();
		menu.Controls.Add(back);
		foreach (var item in Items.Where(i => i.Visible))
		{
			if (item is BackstageViewItem entry)
			{
				var b = new Button { Text = entry.Caption, Image = entry.Glyph, Enabled = entry.Enabled, AutoSize = true, TextImageRelation = TextImageRelation.ImageBeforeText, TextAlign = ContentAlignment.MiddleLeft };
				b.Click += (s, e) =>
				{
					if (entry is BackstageViewTabItem tab) { SelectedTab = tab; Rebuild(); }
					entry.RaiseItemClick();
				};
				menu.Controls.Add(b);
			}
			else
				menu.Controls.Add(new Label { BorderStyle = BorderStyle.Fixed3D, AutoSize = false, Height = 2, Width = 150 });
		}
		if (SelectedTab?.ContentControl != null)
		{
			SelectedTab.ContentControl.Dock = DockStyle.Fill;
			client.Controls.Add(SelectedTab.ContentControl);
		}
		ResumeLayout(true);
	}
}
