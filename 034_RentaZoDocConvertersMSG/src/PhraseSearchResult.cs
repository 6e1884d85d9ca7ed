/*
 * Holds whether a phrase was found, the text before and after it, and the subject phrase.
 */
namespace RentaZo.DocConverters.MSG
{
    public class PhraseSearchResult
    {
        public bool FoundPhrase { get; set; }
        public string BeforePhrase { get; set; }
        public string AfterPhrase { get; set; }
        public string PhraseInSubject { get; set; }
    }
}
