// Stand-in for the spreadsheet program's interop (Excel9.Interop): no program runs here.
namespace Excel9.Interop
{
    /// <summary>The workbook interface that closes it.</summary>
    public interface _Workbook
    {
        void Close(object saveChanges, object filename, object routeWorkbook);
    }
}
