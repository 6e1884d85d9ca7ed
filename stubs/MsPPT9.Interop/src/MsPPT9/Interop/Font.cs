// Stand-in for the presentation program's interop (MsPPT9.Interop): no program runs here.
using Office;

namespace MsPPT9.Interop
{
    /// <summary>Font of a text range.</summary>
    public interface Font
    {
        MsoTriState Bold { get; set; }
        MsoTriState Italic { get; set; }
        MsoTriState Underline { get; set; }
        ColorFormat Color { get; }
        float Size { get; }
        string Name { get; set; }
        MsoTriState Subscript { get; }
        MsoTriState Superscript { get; }
    }
}
