using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    /// <summary>
    /// Deletes one termbase; TermbasesLightDeleteParams deletes several at once.
    /// </summary>
    [DataContract]
    public class TermbaseLightDeleteParams
    {
        /// <summary>
        /// Guid of the termbase to be deleted
        /// </summary>
        [DataMember]
        public Guid Guid { get; private set; }

        public TermbaseLightDeleteParams(Guid guid)
        {
            Guid = guid;
        }
    }
}
