// Stand-in for CefSharp (embedded Chromium browser): no browser engine runs here.
namespace CefSharp
{
    /// <summary>Where a popup asks to open; the callers only pass it on.</summary>
    public enum WindowOpenDisposition
    {
    }
}
