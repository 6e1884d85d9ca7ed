/*
 * Holds one language's single and double quote pairs, keyed by its language code; either pair may
 * be null.
 */
namespace RentaZo.TranslationEnvironment.AutoCorrect.CustomizeSmartQuotes.Models
{
    public class SmartQuoteLanguageModel
    {
        public string LangCode { get; set; }
        public SmartQuoteModel SingleQuote { get; set; }
        public SmartQuoteModel DoubleQuote { get; set; }
    }
}
