// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System.Windows.Forms;

namespace DevExpress.XtraBars.Ribbon;

/// <summary>The client area of a GalleryControl, where the designer put its children.</summary>
public class GalleryControlClient : Panel { }
