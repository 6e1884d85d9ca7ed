namespace RentaZo.TranslationEnvironment.AutoCorrect.CustomizeSmartQuotes.Models
{
    /// <summary>
    /// Opening and closing marks are strings, so a mark may be longer than one character.
    /// </summary>
    public class SmartQuoteModel
    {
        public string Opening { get; set; }
        public string Closing { get; set; }
    }
}
