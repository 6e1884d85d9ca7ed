// Stand-in for the spreadsheet program's interop (Excel9.Interop): no program runs here.
namespace Excel9.Interop
{
    /// <summary>A chart; the callers only hold it.</summary>
    public interface Chart
    {
    }
}
