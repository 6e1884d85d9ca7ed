/*
 * Carries one translation request: the language pair, the terminology names, the text and the
 * per-request settings.
 */
namespace RentaZo.AmazonMT
{
    public class AmazonRequestBody
    {
        public string SourceLanguageCode { get; set; }
        public string TargetLanguageCode { get; set; }
        public string[] TerminologyNames { get; set; }
        public string Text { get; set; }
        public RequestSettings Settings { get; set; }
    }
}
