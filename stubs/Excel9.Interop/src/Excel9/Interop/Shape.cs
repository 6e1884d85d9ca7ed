// Stand-in for the spreadsheet program's interop (Excel9.Interop): no program runs here.
using Office;

namespace Excel9.Interop
{
    /// <summary>One shape of a worksheet.</summary>
    public interface Shape
    {
        TextFrame TextFrame { get; }
        MsoTriState Visible { get; }
        float Height { get; }
        float Width { get; }
        GroupShapes GroupItems { get; }
    }
}
