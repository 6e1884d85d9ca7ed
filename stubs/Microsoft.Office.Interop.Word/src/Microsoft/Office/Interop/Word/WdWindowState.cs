// Stand-in for the word processor's interop (Microsoft.Office.Interop.Word): no program runs here.
namespace Microsoft.Office.Interop.Word
{
    /// <summary>Window states the callers name.</summary>
    public enum WdWindowState
    {
        wdWindowStateNormal
    }
}
