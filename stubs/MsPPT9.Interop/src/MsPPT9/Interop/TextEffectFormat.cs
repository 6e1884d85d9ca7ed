// Stand-in for the presentation program's interop (MsPPT9.Interop): no program runs here.
using Office;

namespace MsPPT9.Interop
{
    /// <summary>Text and font style of a text effect shape.</summary>
    public interface TextEffectFormat
    {
        string Text { get; set; }
        MsoTriState FontBold { get; set; }
        MsoTriState FontItalic { get; set; }
    }
}
