/*
 * Wraps an array of language pairs as a serializable payload with a public setter.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Common;

namespace RentaZo.Networking.Common.MiroNex.Admin.Groups
{
    [DataContract]
    public class GroupLanguages
    {
        [DataMember]
        public LanguagePair[] LanguagePairs { get; set; }
    }
}
