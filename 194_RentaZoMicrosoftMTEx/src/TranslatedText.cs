/*
 * Holds one translated text with its target language code.
 */
using Newtonsoft.Json;

namespace RentaZo.MicrosoftMTEx
{
    public class TranslatedText
    {
        public string text { get; set; }
        public string to { get; set; }
    }
}
