// Stand-in for the spreadsheet program's interop (Excel9.Interop): no program runs here.
using System.Collections;

namespace Excel9.Interop
{
    /// <summary>The shapes of a worksheet; enumerates Shape items.</summary>
    public interface Shapes : IEnumerable
    {
        int Count { get; }
    }
}
