// Stand-in for the GenuineChannels.Exceptions namespace of Genuine Channels (not served by any registry): the program's
// files name it in a using directive but call none of its types, so it holds only this marker.
namespace GenuineChannels.Exceptions
{
	internal static class NamespaceMarker
	{
	}
}
