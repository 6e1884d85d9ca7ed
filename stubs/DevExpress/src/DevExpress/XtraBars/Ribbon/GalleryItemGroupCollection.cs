// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System.Collections.ObjectModel;

namespace DevExpress.XtraBars.Ribbon;

public class GalleryItemGroupCollection : Collection<GalleryItemGroup>
{
	private readonly BaseGallery gallery;

	internal GalleryItemGroupCollection(BaseGallery gallery) { this.gallery = gallery; }

	public void AddRange(GalleryItemGroup[] groups)
	{
		foreach (var g in groups) Add(g);
	}

	protected override void InsertItem(int index, GalleryItemGroup group)
	{
		base.InsertItem(index, group);
		group.Gallery = gallery;
		gallery.Changed();
	}

	protected override void RemoveItem(int index)
	{
		this[index].Gallery = null;
		base.RemoveItem(index);
		gallery.Changed();
	}
}
