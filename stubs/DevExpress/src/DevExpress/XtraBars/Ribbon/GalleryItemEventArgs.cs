// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System;

namespace DevExpress.XtraBars.Ribbon;

public delegate void GalleryItemEventHandler(object sender, GalleryItemEventArgs e);

public class GalleryItemEventArgs : EventArgs
{
	public GalleryItemEventArgs(GalleryItem item) { Item = item; }
	public GalleryItem Item { get; }
}
