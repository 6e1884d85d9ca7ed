/*
 * Data contract for deserializing an access-token response, with properties named like the
 * payload's fields; expires_in is kept as text.
 */
using System.Runtime.Serialization;

namespace RentaZo.MicrosoftMT
{
    [DataContract]
    internal class TokenDC
    {
        [DataMember]
        public string access_token { get; set; }

        [DataMember]
        public string token_type { get; set; }

        [DataMember]
        public string expires_in { get; set; }

        [DataMember]
        public string scope { get; set; }
    }
}
