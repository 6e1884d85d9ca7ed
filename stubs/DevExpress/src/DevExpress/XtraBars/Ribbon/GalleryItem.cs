// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraBars.Ribbon;

/// <summary>An entry of a gallery.</summary>
public class GalleryItem
{
	private string caption = "";
	private bool visible = true;
	private bool enabled = true;
	private bool isChecked;

	public event GalleryItemClickEventHandler ItemClick;

	public string Caption { get => caption; set { caption = value; Changed(); } }
	public string Description { get; set; }
	public Image Image { get; set; }
	public object Tag { get; set; }
	public bool Visible { get => visible; set { visible = value; Changed(); } }
	public bool Enabled { get => enabled; set { enabled = value; Changed(); } }
	public bool Checked { get => isChecked; set { isChecked = value; Changed(); } }
	public SuperToolTip SuperTip { get; set; }
	public BaseGallery Gallery => Group?.Gallery;
	internal GalleryItemGroup Group { get; set; }

	public void ResetSuperTip() => SuperTip = null;

	internal void OnClick(BaseGallery gallery, BarItemLink link)
	{
		var args = new GalleryItemClickEventArgs(this);
		ItemClick?.Invoke(this, args);
		gallery?.RaiseItemClick(args);
	}

	private void Changed() => Gallery?.Changed();
}
