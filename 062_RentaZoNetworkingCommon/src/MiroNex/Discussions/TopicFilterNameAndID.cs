/*
 * Name, guid and built-in flag of a topic filter. KnownType(TopicFilter) lets a data contract
 * member typed as this base class carry a full TopicFilter instance.
 */
using RentaZo.Networking.Common.MiroNex.Configuration;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    [KnownType(typeof(TopicFilter))]
    public class TopicFilterNameAndID
    {
        [DataMember]
        public readonly string Name;

        [DataMember]
        public readonly Guid Guid;

        [DataMember]
        public readonly bool IsBuiltIn;

        public TopicFilterNameAndID(string name, Guid guid, bool isBuiltIn)
        {
            Name = name;
            Guid = guid;
            IsBuiltIn = isBuiltIn;
        }
    }
}
