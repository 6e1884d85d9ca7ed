// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using DevExpress.Utils;

namespace DevExpress.XtraBars.Ribbon;

/// <summary>Groups of gallery items; the gallery raises ItemClick for any of its items.</summary>
public class BaseGallery
{
	internal BaseGallery() { Groups = new GalleryItemGroupCollection(this); }

	public event GalleryItemClickEventHandler ItemClick;

	public GalleryItemGroupCollection Groups { get; }
	public Gallery.ItemCheckMode ItemCheckMode { get; set; }
	public int ColumnCount { get; set; }
	public bool ShowItemText { get; set; }
	public bool DrawImageBackground { get; set; }
	public Locations ItemImageLocation { get; set; }
	public int MaxItemWidth { get; set; }
	public DevExpress.Skins.SkinPaddingEdges ItemImagePadding { get; set; }
	public DevExpress.Skins.SkinPaddingEdges ItemTextPadding { get; set; }
	public GalleryAppearances Appearance { get; } = new GalleryAppearances();

	internal virtual void Changed() { }

	internal void RaiseItemClick(GalleryItemClickEventArgs e) => ItemClick?.Invoke(this, e);
}
