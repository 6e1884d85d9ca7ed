// Stand-in for the spreadsheet program's interop (Excel9.Interop): no program runs here.
using System.Collections;

namespace Excel9.Interop
{
    /// <summary>The sheets of a workbook; indexes are 1-based; enumerates the sheets.</summary>
    public interface Sheets : IEnumerable
    {
        int Count { get; }
        object this[object index] { get; }
        object Add(object before, object after, object count, object type);
    }
}
