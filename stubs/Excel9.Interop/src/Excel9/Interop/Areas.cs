// Stand-in for the spreadsheet program's interop (Excel9.Interop): no program runs here.
namespace Excel9.Interop
{
    /// <summary>The separate areas of a range; indexes are 1-based. Callers also take it as a Range.</summary>
    public interface Areas : Range
    {
        Range this[int index] { get; }
    }
}
