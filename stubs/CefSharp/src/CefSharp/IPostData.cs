// Stand-in for CefSharp (embedded Chromium browser): no browser engine runs here.
namespace CefSharp
{
    /// <summary>The body of a POST request, made of elements.</summary>
    public interface IPostData
    {
        IPostDataElement CreatePostDataElement();
        void AddElement(IPostDataElement element);
    }
}
