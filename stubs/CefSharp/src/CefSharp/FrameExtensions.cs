// Stand-in for CefSharp (embedded Chromium browser): no browser engine runs here.
namespace CefSharp
{
    /// <summary>The request factory that can also ready the request's post data.</summary>
    public static class FrameExtensions
    {
        public static IRequest CreateRequest(this IFrame frame, bool initializePostData)
        {
            IRequest request = frame.CreateRequest();
            if (initializePostData)
            {
                request.InitializePostData();
            }
            return request;
        }
    }
}
