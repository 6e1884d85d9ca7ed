// Stand-in for CefSharp (embedded Chromium browser): no browser engine runs here.
namespace CefSharp.Internal
{
    /// <summary>One part of a POST body.</summary>
    internal class PostDataElement : IPostDataElement
    {
        public byte[] Bytes { get; set; }
    }
}
