/*
 * Wraps a single termbase GUID as a readonly data contract. TermbasesLightDeleteParams carries an
 * array of GUIDs instead.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseLightDeleteParams
    {
        [DataMember]
        public readonly System.Guid Guid;

        public TermbaseLightDeleteParams(System.Guid guid)
        {
            this.Guid = guid;
        }
    }
}
