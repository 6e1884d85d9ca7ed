/*
 * Immutable holder for a fenced code block's start index, end index and content text, all fixed
 * once by the constructor.
 */
namespace RentaZo.DocConverters.Markdown.Handlers
{
    internal class FencedCodeBlockContentContext
    {
        public FencedCodeBlockContentContext(int starIndex, int endIndex, string content)
        {
            StartIndex = starIndex;
            EndIndex = endIndex;
            Content = content;
        }

        public int StartIndex { get; }
        
        public int EndIndex { get; }
        
        public string Content { get; }
    }
}
