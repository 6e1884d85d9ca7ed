// Stand-in for CefSharp (embedded Chromium browser): no browser engine runs here.
using System.Collections.Specialized;

namespace CefSharp
{
    /// <summary>A request; PostData is null until InitializePostData is called.</summary>
    public interface IRequest
    {
        string Url { get; set; }
        string Method { get; set; }
        IPostData PostData { get; }
        NameValueCollection Headers { get; set; }
        void InitializePostData();
    }
}
