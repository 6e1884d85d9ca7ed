using System.Runtime.Serialization;

namespace RentaZo.MicrosoftMT
{
    /// <summary>
    /// Maps the token service's JSON reply; only access_token is read, and expires_in is kept as a
    /// string.
    /// </summary>
    [DataContract]
    class TokenDC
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
