// Stand-in for the spreadsheet program's interop (Excel9.Interop): no program runs here.
namespace Excel9.Interop
{
    /// <summary>Values as the callers' wrapper enum gives them (they convert by cast).</summary>
    public enum XlReferenceStyle
    {
        xlR1C1 = -4150,
        xlA1 = 1
    }
}
