// Stand-in for CefSharp (embedded Chromium browser): no browser engine runs here.
namespace CefSharp
{
    /// <summary>One part of a POST body.</summary>
    public interface IPostDataElement
    {
        byte[] Bytes { get; set; }
    }
}
