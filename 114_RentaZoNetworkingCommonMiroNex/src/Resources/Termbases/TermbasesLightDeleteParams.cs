using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbasesLightDeleteParams
    {
        /// <summary>
        /// Guids of the termbases to be deleted
        /// </summary>
        [DataMember]
        public Guid[] Guids { get; private set; }

        /// <summary>
        /// An empty array is passed through without any check.
        /// </summary>
        public TermbasesLightDeleteParams(Guid[] guids)
        {
            Guids = guids;
        }
    }
}
