// Stand-in for the word processor's interop (Microsoft.Office.Interop.Word): no program runs here.
namespace Microsoft.Office.Interop.Word
{
    /// <summary>The open documents.</summary>
    public interface Documents
    {
        Document Add(ref object template, ref object newTemplate, ref object documentType, ref object visible);
    }
}
