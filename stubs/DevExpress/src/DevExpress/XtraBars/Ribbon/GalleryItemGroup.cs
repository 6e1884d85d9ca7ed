// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars.Ribbon;

public class GalleryItemGroup
{
	public GalleryItemGroup() { Items = new GalleryItemCollection(this); }

	public GalleryItemCollection Items { get; }
	internal BaseGallery Gallery { get; set; }
}
