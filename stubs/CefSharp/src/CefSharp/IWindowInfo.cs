// Stand-in for CefSharp (embedded Chromium browser): no browser engine runs here.
namespace CefSharp
{
    /// <summary>Passed to a life span handler; the callers only pass it on.</summary>
    public interface IWindowInfo
    {
    }
}
