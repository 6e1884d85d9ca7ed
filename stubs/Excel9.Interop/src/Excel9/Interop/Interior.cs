// Stand-in for the spreadsheet program's interop (Excel9.Interop): no program runs here.
namespace Excel9.Interop
{
    /// <summary>The fill of a range.</summary>
    public interface Interior
    {
        object Color { get; set; }
        object ColorIndex { get; set; }
        object Pattern { get; set; }
        object PatternColorIndex { get; set; }
    }
}
