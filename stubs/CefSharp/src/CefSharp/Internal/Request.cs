// Stand-in for CefSharp (embedded Chromium browser): no browser engine runs here.
using System.Collections.Specialized;

namespace CefSharp.Internal
{
    /// <summary>A request as the callers fill it in.</summary>
    internal class Request : IRequest
    {
        public string Url { get; set; }
        public string Method { get; set; } = "GET";
        public IPostData PostData { get; private set; }
        public NameValueCollection Headers { get; set; } = new NameValueCollection();

        public void InitializePostData()
        {
            PostData = new PostData();
        }
    }
}
