// Stand-in for DevExpress Skins (not served by any registry): only the members the program's files call.
namespace DevExpress.Skins;

public class SkinPaddingEdges
{
	public int Top { get; set; }
	public int Bottom { get; set; }
}
