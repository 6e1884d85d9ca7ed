// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars.Ribbon;

/// <summary>The drop-down of an in-ribbon gallery: the gallery's items and the links of its menu.</summary>
public class InDropDownGallery : BaseGallery
{
	public GalleryDropDown GalleryDropDown { get; } = new GalleryDropDown();
	public bool SynchWithInRibbonGallery { get; set; }
}
