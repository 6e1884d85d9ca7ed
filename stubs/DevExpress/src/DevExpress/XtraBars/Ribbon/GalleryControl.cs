// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraBars.Ribbon;

/// <summary>A control that shows a gallery's items as buttons.</summary>
public class GalleryControl : Control
{
	private readonly FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };

	public GalleryControl()
	{
		Gallery = new GalleryControlGallery(this);
		Controls.Add(panel);
	}

	public GalleryControlGallery Gallery { get; }

	protected override void OnHandleCreated(EventArgs e)
	{
		base.OnHandleCreated(e);
		Rebuild();
	}

	internal void Rebuild()
	{
		if (!IsHandleCreated) return;
		foreach (Control c in panel.Controls.Cast<Control>().ToList()) c.Dispose();
		foreach (var item in Gallery.Groups.SelectMany(g => g.Items).Where(i => i.Visible))
		{
			var b = new Button { Text = item.Caption, Image = item.Image, AutoSize = true, Enabled = item.Enabled, TextImageRelation = TextImageRelation.ImageBeforeText };
			b.Click += (s, e) => item.OnClick(Gallery, null);
			panel.Controls.Add(b);
		}
	}
}
