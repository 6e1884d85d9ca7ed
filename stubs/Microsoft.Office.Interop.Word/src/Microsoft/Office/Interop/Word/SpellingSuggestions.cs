// Stand-in for the word processor's interop (Microsoft.Office.Interop.Word): no program runs here.
using System.Collections;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>The suggestions the program offers for a misspelled word (SpellingSuggestion items).</summary>
    public interface SpellingSuggestions : IEnumerable
    {
    }
}
