using System.Collections.Generic;
using System.Collections.Specialized;
using CefSharp;
using RentaZo.Controls.Chromium;
using Xunit;

namespace RentaZo.Tests
{
    public class ChromiumExtensionsTests
    {
        private class Browser : IWebBrowser, IFrame
        {
            public Request Loaded;
            public IFrame GetMainFrame() => this;
            public IRequest CreateRequest() => new Request();
            public void LoadRequest(IRequest request) => Loaded = (Request)request;
        }

        private class Request : IRequest, IPostData, IPostDataElement
        {
            public List<IPostDataElement> Elements = new List<IPostDataElement>();
            public string Url { get; set; }
            public string Method { get; set; }
            public IPostData PostData { get; private set; }
            public NameValueCollection Headers { get; set; }
            public void InitializePostData() => PostData = this;
            public IPostDataElement CreatePostDataElement() => new Request();
            public void AddElement(IPostDataElement element) => Elements.Add(element);
            public byte[] Bytes { get; set; }
        }

        [Fact]
        public void PostDataLoadsPostRequestWithBodyAndContentType()
        {
            var browser = new Browser();
            browser.PostData("http://127.0.0.1/search", new byte[] { 1, 2 }, "application/x-www-form-urlencoded");

            var request = browser.Loaded;
            Assert.Equal("http://127.0.0.1/search", request.Url);
            Assert.Equal("POST", request.Method);
            Assert.Equal(new byte[] { 1, 2 }, Assert.Single(request.Elements).Bytes);
            Assert.Equal("application/x-www-form-urlencoded", request.Headers["Content-Type"]);
        }
    }
}
