// Stand-in for CefSharp (embedded Chromium browser): no browser engine runs here.
namespace CefSharp.Internal
{
    /// <summary>No page runs, so no cookie is ever set and there is nothing to delete.</summary>
    internal class CookieManager : ICookieManager
    {
        public void DeleteCookies()
        {
        }
    }
}
