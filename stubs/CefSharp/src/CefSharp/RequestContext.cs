// Stand-in for CefSharp (embedded Chromium browser): no browser engine runs here.
namespace CefSharp
{
    /// <summary>A browser's own context (cookies, cache) apart from the other browsers'.</summary>
    public class RequestContext
    {
    }
}
