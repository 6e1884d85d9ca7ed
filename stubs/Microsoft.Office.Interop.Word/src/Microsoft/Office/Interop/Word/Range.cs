// Stand-in for the word processor's interop (Microsoft.Office.Interop.Word): no program runs here.
namespace Microsoft.Office.Interop.Word
{
    /// <summary>A run of a document; Start and End are document positions.</summary>
    public interface Range
    {
        string Text { get; set; }
        Words Words { get; }
        int Start { get; }
        int End { get; }
        WdLanguageID LanguageID { get; set; }
        void Delete();
    }
}
