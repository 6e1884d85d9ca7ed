// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System;

namespace DevExpress.XtraBars.Ribbon;

public delegate void GalleryItemClickEventHandler(object sender, GalleryItemClickEventArgs e);

public class GalleryItemClickEventArgs : EventArgs
{
	public GalleryItemClickEventArgs(GalleryItem item) { Item = item; }
	public GalleryItem Item { get; }
}
