// Stand-in for the spreadsheet program's interop (Excel9.Interop): no program runs here.
namespace Excel9.Interop
{
    /// <summary>The open workbooks.</summary>
    public interface Workbooks
    {
        Workbook Open(string filename, object updateLinks, object readOnly, object format, object password, object writeResPassword, object ignoreReadOnlyRecommended, object origin, object delimiter, object editable, object notify, object converter, object addToMru);
        Workbook Add(object template);
    }
}
