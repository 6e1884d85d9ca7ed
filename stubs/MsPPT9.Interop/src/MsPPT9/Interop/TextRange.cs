// Stand-in for the presentation program's interop (MsPPT9.Interop): no program runs here.
using Office;

namespace MsPPT9.Interop
{
    /// <summary>A run of text.</summary>
    public interface TextRange
    {
        int Length { get; }
        string Text { get; set; }
        int Start { get; }
        Font Font { get; }
        TextRange Characters(int start, int length);
        TextRange Find(string findWhat, int after, MsoTriState matchCase, MsoTriState wholeWords);
    }
}
