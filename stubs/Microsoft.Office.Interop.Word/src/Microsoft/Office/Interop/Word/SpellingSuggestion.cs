// Stand-in for the word processor's interop (Microsoft.Office.Interop.Word): no program runs here.
namespace Microsoft.Office.Interop.Word
{
    public interface SpellingSuggestion
    {
        string Name { get; }
    }
}
