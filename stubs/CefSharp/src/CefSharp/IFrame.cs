// Stand-in for CefSharp (embedded Chromium browser): no browser engine runs here.
namespace CefSharp
{
    /// <summary>A frame of a page: makes requests and navigates with them.</summary>
    public interface IFrame
    {
        IRequest CreateRequest();
        void LoadRequest(IRequest request);
    }
}
