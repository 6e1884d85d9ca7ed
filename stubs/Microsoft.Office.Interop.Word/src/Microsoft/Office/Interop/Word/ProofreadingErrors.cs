// Stand-in for the word processor's interop (Microsoft.Office.Interop.Word): no program runs here.
using System.Collections;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>Ranges reported as errors; enumerates Range items.</summary>
    public interface ProofreadingErrors : IEnumerable
    {
        int Count { get; }
    }
}
