// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System.Collections.ObjectModel;

namespace DevExpress.XtraBars.Ribbon;

public class GalleryItemCollection : Collection<GalleryItem>
{
	private readonly GalleryItemGroup group;

	internal GalleryItemCollection(GalleryItemGroup group) { this.group = group; }

	protected override void InsertItem(int index, GalleryItem item)
	{
		base.InsertItem(index, item);
		item.Group = group;
		group.Gallery?.Changed();
	}

	protected override void RemoveItem(int index)
	{
		this[index].Group = null;
		base.RemoveItem(index);
		group.Gallery?.Changed();
	}

	protected override void ClearItems()
	{
		foreach (var i in this) i.Group = null;
		base.ClearItems();
		group.Gallery?.Changed();
	}
}
