/*
 * Pairs a language code with the name shown for that language.
 */
namespace RentaZo.TranslationEnvironment.AutoCorrect.CustomizeSmartQuotes.Models
{
  public class LanguageUIItem
  {
    public string LangCode { get; set; }
    public string DisplayName { get; set; }
  }
}
