// Stand-in for the spreadsheet program's interop (Excel9.Interop): no program runs here.
namespace Excel9.Interop
{
    /// <summary>One worksheet.</summary>
    public interface Worksheet
    {
        string Name { get; set; }
        XlSheetVisibility Visible { get; set; }
        Range UsedRange { get; }
        Shapes Shapes { get; }
        void Activate();
        void Delete();
    }
}
