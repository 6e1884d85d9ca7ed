/*
 * The smallest group summary: id, name, description, origin and a built-in flag, each fixed by the
 * constructor.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Admin.Users.Enums;

namespace RentaZo.Networking.Common.MiroNex.Admin.Groups
{
    [DataContract]
    public class GroupInfoSlim
    {
        [DataMember]
        public Guid Id { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public string Description { get; private set; }

        [DataMember]
        public OriginType OriginType { get; private set; }

        /// <summary>
        /// Spelled IsBuiltin, unlike IsBuiltIn on the other group types, so its serialized name
        /// differs in letter case.
        /// </summary>
        [DataMember]
        public bool IsBuiltin { get; private set; }

        public GroupInfoSlim(Guid id, string name, string description, OriginType originType, bool isBuiltin)
        {
            Id = id;
            Name = name;
            Description = description;
            OriginType = originType;
            IsBuiltin = isBuiltin;
        }
    }
}
