// Stand-in for the word processor's interop (Microsoft.Office.Interop.Word): no program runs here.
using System.Collections;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>The words of a range, each a Range; indexes are 1-based.</summary>
    public interface Words : IEnumerable
    {
        int Count { get; }
        Range this[int index] { get; }
    }
}
