// Stand-in for the spreadsheet program's interop (Excel9.Interop): no program runs here.
namespace Excel9.Interop
{
    /// <summary>The application as reached from a workbook or a range.</summary>
    public interface Application
    {
        Sheets Worksheets { get; }
        object Selection { get; }
        bool Visible { get; set; }
        Range get_Range(object cell1, object cell2);
    }
}
