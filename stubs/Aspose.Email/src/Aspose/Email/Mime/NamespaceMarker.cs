// Stand-in for Aspose.Email (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Email.Mime
{
    /// <summary>Holds the namespace that the callers import; none of its types is called.</summary>
    internal static class NamespaceMarker
    {
    }
}
