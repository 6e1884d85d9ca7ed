/*
 * Sends a POST from a CefSharp browser's main frame. It builds a request for the given URL and
 * puts the byte array in as a single post-data element. It sets Content-Type as the only header
 * and loads the request in that frame, so the response replaces the page shown there.
 */
using System.Collections.Specialized;
using CefSharp;

namespace RentaZo.Controls.WebSearch
{
    public static class ChromiumExtensions
    {
        public static void PostData(this IWebBrowser browser, string url, byte[] postDataBytes, string contentType)
        {
            IFrame mainFrame = browser.GetMainFrame();

            IRequest request = mainFrame.CreateRequest(true);
            request.Url = url;
            request.Method = "POST";

            request.InitializePostData();
            IPostDataElement postDataElement = request.PostData.CreatePostDataElement();
            postDataElement.Bytes = postDataBytes;

            request.PostData.AddElement(postDataElement);

            NameValueCollection headers = new NameValueCollection();
            headers.Add("Content-Type", contentType);
            request.Headers = headers;

            mainFrame.LoadRequest(request);
        }
    }
}
