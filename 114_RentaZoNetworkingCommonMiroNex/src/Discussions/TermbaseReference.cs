/*
 * Refers to a termbase by Guid and name. It is the base for the entry and term references, which
 * pass both values up through this constructor.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class TermbaseReference : PrimaryRelationReference
    {
        [DataMember]
        public Guid TbGuid { get; private set; }

        [DataMember]
        public string TbName { get; private set; }

        public TermbaseReference(Guid tbGuid, string tbName)
        {
            TbGuid = tbGuid;
            TbName = tbName;
        }
    }
}
