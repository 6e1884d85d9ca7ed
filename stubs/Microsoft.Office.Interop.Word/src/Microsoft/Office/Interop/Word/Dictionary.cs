// Stand-in for the word processor's interop (Microsoft.Office.Interop.Word): no program runs here.
namespace Microsoft.Office.Interop.Word
{
    /// <summary>A dictionary file: its folder and file name.</summary>
    public interface Dictionary
    {
        string Path { get; }
        string Name { get; }
    }
}
