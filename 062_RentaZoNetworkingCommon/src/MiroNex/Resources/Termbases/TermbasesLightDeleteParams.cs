/*
 * Wraps an array of termbase GUIDs as a readonly data contract. Duplicate entries and empty or
 * null arrays pass through without checks.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbasesLightDeleteParams
    {
        [DataMember]
        public readonly System.Guid[] Guids;

        public TermbasesLightDeleteParams(System.Guid[] guids)
        {
            Guids = guids;
        }
    }
}
