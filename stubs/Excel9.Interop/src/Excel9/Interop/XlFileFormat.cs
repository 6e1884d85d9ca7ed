// Stand-in for the spreadsheet program's interop (Excel9.Interop): no program runs here.
namespace Excel9.Interop
{
    /// <summary>The callers only cast to and from it by number (their wrapper enum holds the values).</summary>
    public enum XlFileFormat
    {
    }
}
