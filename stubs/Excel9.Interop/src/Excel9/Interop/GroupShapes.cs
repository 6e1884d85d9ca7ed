// Stand-in for the spreadsheet program's interop (Excel9.Interop): no program runs here.
using System.Collections;

namespace Excel9.Interop
{
    /// <summary>The members of a grouped shape; enumerates Shape items.</summary>
    public interface GroupShapes : IEnumerable
    {
        int Count { get; }
    }
}
