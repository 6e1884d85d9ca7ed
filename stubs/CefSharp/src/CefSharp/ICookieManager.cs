// Stand-in for CefSharp (embedded Chromium browser): no browser engine runs here.
namespace CefSharp
{
    /// <summary>The cookies a browser keeps.</summary>
    public interface ICookieManager
    {
        void DeleteCookies();
    }
}
