// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System;

namespace DevExpress.XtraBars.Ribbon;

public delegate void InplaceGalleryEventHandler(object sender, InplaceGalleryEventArgs e);

public class InplaceGalleryEventArgs : EventArgs
{
	public InplaceGalleryEventArgs(InDropDownGallery popupGallery) { PopupGallery = popupGallery; }
	public InDropDownGallery PopupGallery { get; }
}
