// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars.Ribbon;

/// <summary>The gallery of a GalleryControl.</summary>
public class GalleryControlGallery : BaseGallery
{
	internal GalleryControlGallery(GalleryControl control) { GalleryControl = control; }

	public GalleryControl GalleryControl { get; }

	internal override void Changed() => GalleryControl.Rebuild();
}
