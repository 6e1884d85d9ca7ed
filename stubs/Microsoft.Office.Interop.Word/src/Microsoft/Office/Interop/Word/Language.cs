// Stand-in for the word processor's interop (Microsoft.Office.Interop.Word): no program runs here.
namespace Microsoft.Office.Interop.Word
{
    /// <summary>One language the program knows; a dictionary is null where no proofing tool is installed.</summary>
    public interface Language
    {
        WdLanguageID ID { get; }
        string NameLocal { get; }
        Dictionary ActiveSpellingDictionary { get; }
        Dictionary ActiveGrammarDictionary { get; }
    }
}
