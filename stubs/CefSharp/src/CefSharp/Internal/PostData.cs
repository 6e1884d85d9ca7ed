// Stand-in for CefSharp (embedded Chromium browser): no browser engine runs here.
using System.Collections.Generic;

namespace CefSharp.Internal
{
    /// <summary>A POST body: the elements added to it.</summary>
    internal class PostData : IPostData
    {
        public List<IPostDataElement> Elements { get; } = new List<IPostDataElement>();

        public IPostDataElement CreatePostDataElement()
        {
            return new PostDataElement();
        }

        public void AddElement(IPostDataElement element)
        {
            Elements.Add(element);
        }
    }
}
