// Stand-in for CefSharp (embedded Chromium browser): no browser engine runs here.
namespace CefSharp
{
    /// <summary>A browser whose main frame can be reached.</summary>
    public interface IWebBrowser
    {
        IFrame GetMainFrame();
    }
}
