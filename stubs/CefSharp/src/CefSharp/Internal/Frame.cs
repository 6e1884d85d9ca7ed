// Stand-in for CefSharp (embedded Chromium browser): no browser engine runs here.
using CefSharp.WinForms;

namespace CefSharp.Internal
{
    /// <summary>The main frame of a stand-in browser: a loaded request navigates the browser to its address.</summary>
    internal class Frame : IFrame
    {
        private readonly ChromiumWebBrowser browser;

        public Frame(ChromiumWebBrowser browser)
        {
            this.browser = browser;
        }

        public IRequest CreateRequest()
        {
            return new Request();
        }

        public void LoadRequest(IRequest request)
        {
            browser.Load(request.Url);
        }
    }
}
