// Stand-in for the spreadsheet program's interop (Excel9.Interop): no program runs here.
namespace Excel9.Interop
{
    /// <summary>The text of a shape.</summary>
    public interface TextFrame
    {
        Characters Characters(object start, object length);
    }
}
