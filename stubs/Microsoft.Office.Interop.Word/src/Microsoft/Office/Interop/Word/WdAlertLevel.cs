// Stand-in for the word processor's interop (Microsoft.Office.Interop.Word): no program runs here.
namespace Microsoft.Office.Interop.Word
{
    /// <summary>The callers only cast to and from it by number (their wrapper enum holds the values).</summary>
    public enum WdAlertLevel
    {
    }
}
