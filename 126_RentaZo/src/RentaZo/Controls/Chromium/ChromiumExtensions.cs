/*
 * Adds a CefSharp browser extension that sends an HTTP POST through the main frame. The request
 * carries a raw byte body and a caller-supplied Content-Type header. Loading it in the frame
 * replaces whatever page that frame currently shows.
 */
using CefSharp;
using System.Collections.Specialized;

namespace RentaZo.Controls.Chromium
{
    public static class ChromiumExtensions
    {
        public static void PostData(this IWebBrowser browser, string url, byte[] postDataBytes, string contentType)
        {
            IFrame mainFrame = browser.GetMainFrame();

            IRequest httpRequest = mainFrame.CreateRequest();
            httpRequest.Url = url;
            httpRequest.Method = "POST";
            // The post data object must be initialized before elements can be created and added to
            // it.
            httpRequest.InitializePostData();

            var dataElement = httpRequest.PostData.CreatePostDataElement();
            dataElement.Bytes = postDataBytes;
            httpRequest.PostData.AddElement(dataElement);

            var headers = new NameValueCollection();
            headers.Add("Content-Type", contentType);
            // Assigning a new collection means Content-Type is the only header this method sets.
            httpRequest.Headers = headers;

            mainFrame.LoadRequest(httpRequest);
        }
    }
}
