// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars.Ribbon;

public class GalleryAppearances
{
	public StateAppearances ItemCaptionAppearance { get; } = new StateAppearances();
	public StateAppearances ItemDescriptionAppearance { get; } = new StateAppearances();
}
