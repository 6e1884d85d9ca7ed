/*
 * Per-request settings holding the formality level, such as a FormalityOptions value.
 */
namespace RentaZo.AmazonMT
{
    public class RequestSettings
    {
        public string Formality { get; set; }
    }
}
