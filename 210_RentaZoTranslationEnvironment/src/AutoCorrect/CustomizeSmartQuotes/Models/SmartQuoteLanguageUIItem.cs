/*
 * Carries one language's quote pairs for a list row, together with a label and flags that mark the
 * row's kind and whether it is selected. Every flag starts false.
 */
namespace RentaZo.TranslationEnvironment.AutoCorrect.CustomizeSmartQuotes.Models
{
    public class SmartQuoteLanguageUIItem
    {
        public LanguageUIItem Language { get; set; }
        public SmartQuoteModel SingleQuote { get; set; }
        public SmartQuoteModel DoubleQuote { get; set; }
        public bool IsCustom { get; set; } = false;
        public bool HasBuiltIn { get; set; } = false;
        public bool IsTitle { get; set; } = false;
        public bool IsSeparator { get; set; } = false;
        public bool IsPlaceholder { get; set; } = false;
        public string LabelName { get; set; }
        public bool IsSelected { get; set; } = false;
    }
}
