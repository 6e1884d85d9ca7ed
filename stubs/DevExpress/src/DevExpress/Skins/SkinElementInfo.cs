// Stand-in for DevExpress Skins (not served by any registry): only the members the program's files call.
using DevExpress.Utils.Drawing;

namespace DevExpress.Skins;

/// <summary>What part of a skin image draws an element, in which state.</summary>
public class SkinElementInfo
{
	public ObjectState State { get; set; }
	public int ImageIndex { get; set; } = -1;
}
