// Stand-in for the word processor's interop (Microsoft.Office.Interop.Word): no program runs here.
using System.Collections;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>A set of dictionaries; enumerates Dictionary items.</summary>
    public interface Dictionaries : IEnumerable
    {
    }
}
