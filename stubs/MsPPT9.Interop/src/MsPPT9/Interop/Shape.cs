// Stand-in for the presentation program's interop (MsPPT9.Interop): no program runs here.
using Office;

namespace MsPPT9.Interop
{
    /// <summary>One shape.</summary>
    public interface Shape
    {
        MsoShapeType Type { get; }
        TextEffectFormat TextEffect { get; }
        MsoTriState HasTextFrame { get; }
        TextFrame TextFrame { get; }
        Table Table { get; }
        GroupShapes GroupItems { get; }
    }
}
