/*
 * Groups several rich lookup results into one object as an array.
 */
namespace RentaZo.TranslationEnvironment.MT.DTO
{
    public class ServerMtRichLookupTranslationResults
    {
        public ServerMTRichLookupTranslationResult[] Results { get; set; }
    }
}
