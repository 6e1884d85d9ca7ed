// Stand-in for the GenuineChannels namespace of Genuine Channels (not served by any registry): the program's
// files name it in a using directive but call none of its types, so it holds only this marker.
namespace GenuineChannels
{
	internal static class NamespaceMarker
	{
	}
}
