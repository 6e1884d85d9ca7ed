// Stand-in for the DotNetMagic2005.Grid.Cells namespace of DotNetMagic 2005 (not served by any registry): the program's
// files name it in a using directive but call none of its types, so it holds only this marker.
namespace DotNetMagic2005.Grid.Cells
{
	internal static class NamespaceMarker
	{
	}
}
