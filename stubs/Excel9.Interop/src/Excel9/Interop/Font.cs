// Stand-in for the spreadsheet program's interop (Excel9.Interop): no program runs here.
namespace Excel9.Interop
{
    /// <summary>Font of a run; a value can be mixed, hence object.</summary>
    public interface Font
    {
        object Bold { get; set; }
        object Italic { get; set; }
        object Underline { get; set; }
        object Subscript { get; }
        object Superscript { get; }
        object Color { get; set; }
        object Size { get; set; }
        object Name { get; set; }
    }
}
