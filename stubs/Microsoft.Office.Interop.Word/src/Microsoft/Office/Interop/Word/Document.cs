// Stand-in for the word processor's interop (Microsoft.Office.Interop.Word): no program runs here.
namespace Microsoft.Office.Interop.Word
{
    /// <summary>One open document.</summary>
    public interface Document
    {
        Range Content { get; }
        ProofreadingErrors GrammaticalErrors { get; }
        void Activate();
        void Close(ref object saveChanges, ref object originalFormat, ref object routeDocument);
    }
}
