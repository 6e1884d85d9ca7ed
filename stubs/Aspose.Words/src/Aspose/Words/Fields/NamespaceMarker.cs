// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Words.Fields
{
    /// <summary>The program imports this namespace but uses none of its types; this class only makes the namespace exist.</summary>
    internal static class NamespaceMarker
    {
    }
}
