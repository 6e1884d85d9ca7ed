// Stand-in for the word processor's interop (Microsoft.Office.Interop.Word): no program runs here.
namespace Microsoft.Office.Interop.Word
{
    /// <summary>Save options the callers name.</summary>
    public enum WdSaveOptions
    {
        wdDoNotSaveChanges
    }
}
