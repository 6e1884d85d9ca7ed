// Stand-in for the spreadsheet program's interop (Excel9.Interop): no program runs here.
namespace Excel9.Interop
{
    /// <summary>General constants the callers name.</summary>
    public enum Constants
    {
        xlAutomatic,
        xlNone,
        xlPatternAutomatic,
        xlSolid
    }
}
