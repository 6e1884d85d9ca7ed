// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars.Ribbon;

/// <summary>The gallery of a RibbonGalleryBarItem.</summary>
public class InRibbonGallery : BaseGallery
{
	private readonly RibbonGalleryBarItem owner;

	internal InRibbonGallery(RibbonGalleryBarItem owner) { this.owner = owner; }

	public event InplaceGalleryEventHandler InitDropDownGallery;

	public int RowCount { get; set; }

	internal void RaiseInitDropDownGallery(object sender, InplaceGalleryEventArgs e) => InitDropDownGallery?.Invoke(sender, e);

	internal override void Changed() => owner.Refresh();
}
