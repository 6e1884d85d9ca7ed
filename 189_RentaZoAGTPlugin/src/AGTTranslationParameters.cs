/*
 * Carries the formality value that AGTRichSession copies into each translation request.
 */
namespace RentaZo.AGTPlugin
{
    public class AGTTranslationParameters
    {
        public ApiEntities.FormalityParameter Formality { get; set; } 
    }
}
