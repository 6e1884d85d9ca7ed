// Stand-in for the word processor's interop (Microsoft.Office.Interop.Word): no program runs here.
using System.Collections;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>The languages the program knows; enumerates Language items.</summary>
    public interface Languages : IEnumerable
    {
    }
}
