// Stand-in for Aspose.Pdf (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Pdf.Facades
{
    /// <summary>The program imports this namespace but uses none of its types; this class only makes the namespace exist.</summary>
    internal static class NamespaceMarker
    {
    }
}
