// Stand-in for the spreadsheet program's interop (Excel9.Interop): no program runs here.
namespace Excel9.Interop
{
    /// <summary>Fill patterns the callers name.</summary>
    public enum XlPattern
    {
        xlPatternAutomatic,
        xlPatternSolid
    }
}
